/*
 * Reads the command-line options, sets up Host with the save folder and platform, and installs
 * Scenes.Build as the scene builder before StartScene is loaded. It then reads standard input one
 * line at a time and hands each line to Run. Run splits off the command word and turns the rest
 * into calls on Host. The loop ends on a quit line, at end of input, or when Host reports a quit
 * request, and Host.Quit runs in each of these cases.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Console host: starts the engine stand-in on StartScene and runs typed commands, one a line.
/// </summary>
public static class Program
{
    private const string Help =
        "commands:\n" +
        "  click PATH            pointer down, up and click on an object\n" +
        "  hold PATH SECONDS     pointer down, wait, pointer up\n" +
        "  key KEY               press a key (W, A, S, D, Escape)\n" +
        "  type PATH TEXT        set an input field's text\n" +
        "  drag DX DY            drag the mouse by DX, DY pixels\n" +
        "  tap X Y               click the mouse at screen X, Y (1080 x 1920)\n" +
        "  scroll DY             turn the mouse wheel\n" +
        "  wait SECONDS          run the game for SECONDS of game time\n" +
        "  show [PATH]           print the active objects (under PATH)\n" +
        "  focus on|off          application focus\n" +
        "  pause on|off          application pause\n" +
        "  quit                  quit the game\n" +
        "a path part Name[N] is the Nth (from 0) active child of that name\n" +
        "options: --data DIR (save folder, default ./save), --platform Android";

    public static int Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "save");
        RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        // The --data and --platform options each take the next argument. Any other argument, or
        // either option given last with no value, prints the help and ends the program. It returns
        // 0 only for "help" or "--help" and 1 otherwise, so "--data" alone returns 1.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                data = args[++i];
            }
            else if (args[i] == "--platform" && i + 1 < args.Length)
            {
                // Enum.Parse ignores case here, so "android" matches Android; an unknown name
                // throws before the command loop's catch.
                platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
            }
            else
            {
                Console.WriteLine(Help);
                return args[i] == "help" || args[i] == "--help" ? 0 : 1;
            }
        }
        Host.Reset(data, platform);
        // Scenes.Build makes each scene's root objects by name; it is set before the first load.
        Host.SceneBuilder = Scenes.Build;
        Host.LoadScene("StartScene");
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so command scripts can carry
            // notes.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            // Only these three exception kinds become an "error:" line and let the loop go on; any
            // other exception leaves Main.
            try
            {
                Run(line);
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        Host.Quit();
        return 0;
    }

    private static void Run(string line)
    {
        // The command is the text up to the first space and the rest is trimmed, so "wait  2.5"
        // gives "wait" and "2.5".
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "click":
                Host.Click(rest);
                break;
            case "hold":
                // The seconds come after the last space, so the path may contain spaces: "A/B C
                // 1.5" gives the path "A/B C". With no space, last is -1 and Substring throws
                // ArgumentOutOfRangeException, which is reported as an error.
                int last = rest.LastIndexOf(' ');
                string path = rest.Substring(0, last).Trim();
                Host.PointerDown(path);
                Host.Wait(Number(rest.Substring(last + 1)));
                Host.PointerUp(path);
                break;
            case "key":
                Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                break;
            case "type":
                // The first space splits the path from the text, so the text may contain spaces
                // but the path may not; with no text, the field is set to "".
                int split = rest.IndexOf(' ');
                Host.Type(split < 0 ? rest : rest.Substring(0, split), split < 0 ? "" : rest.Substring(split + 1));
                break;
            case "drag":
                string[] d = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Host.Drag(Number(d[0]), Number(d[1]));
                break;
            case "tap":
                string[] p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Host.Tap(Number(p[0]), Number(p[1]));
                break;
            case "scroll":
                Host.Scroll(Number(rest));
                break;
            case "wait":
                Host.Wait(Number(rest));
                break;
            case "show":
                // An empty argument becomes null, which lists every active object.
                Console.Write(Host.Show(rest.Length == 0 ? null : rest));
                break;
            case "focus":
                // Any argument except "off" counts as on, the empty one included.
                Host.Focus(rest != "off");
                break;
            case "pause":
                Host.Pause(rest != "off");
                break;
            case "help":
                Console.WriteLine(Help);
                break;
            default:
                Console.WriteLine("error: unknown command " + command + " (help lists commands)");
                break;
        }
    }

    /// <summary>
    /// Invariant culture means "2.5" parses the same on every system locale; bad text throws
    /// FormatException, reported by Main's catch.
    /// </summary>
    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
