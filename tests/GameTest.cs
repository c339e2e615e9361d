using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a fresh engine world with its own data folder, with scenes built by the
/// player's Scenes, and fails on any exception a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Kill();
        Host.SceneBuilder = Scenes.Build;
    }

    /// <summary>Ends the process as a kill does: a new world with no listener of the old one.</summary>
    protected void Kill()
    {
        Host.Reset(DataPath);
        foreach (E_MessageType type in Enum.GetValues(typeof(E_MessageType)))
        {
            SendMessageCenter.RemoveAllListenerByMessage(type);
        }
    }

    /// <summary>Starts the game and waits past the intro to the main screen.</summary>
    protected void StartGame(float seconds = 10)
    {
        Host.LoadScene("StartScene");
        Host.Wait(seconds);
    }

    /// <summary>Quits as the player does, then starts again on the same data folder.</summary>
    protected void Restart()
    {
        Host.Quit();
        Kill();
        StartGame();
    }

    /// <summary>Writes a new player's save (as DataManager seeds it) changed by edit, then starts.</summary>
    protected void StartWith(Action<UserData> edit)
    {
        UserData data = new UserData { level = 2 };
        for (int i = 1; i <= 53; i++)
        {
            data.packeageData[i.ToString()] = 0;
        }
        data.packeageData["2"] = 20;
        edit(data);
        File.WriteAllText(Path.Combine(DataPath, "UserData.json"), LitJson.JsonMapper.ToJson(data));
        StartGame();
    }

    /// <summary>Goes from the main screen to the expedition page.</summary>
    protected static void OpenExpedition()
    {
        Host.Click("MainUi(Clone)/Top/GotoLeft");
        Host.Wait(1);
    }

    /// <summary>Packs fish and the adventurers of rows 1 to adventurers on the expedition page, sets out and waits seconds.</summary>
    protected static void SetOut(int fish, float seconds, int adventurers = 1)
    {
        OpenExpedition();
        for (int i = 0; i < fish; i++)
        {
            Host.Click("TeamContent/SelectCountItem(Clone)[0]/Select/AddBtn");
        }
        for (int i = 1; i <= adventurers; i++)
        {
            Host.Click("TeamContent/SelectCountItem(Clone)[" + i + "]/Select/AddBtn");
        }
        Host.Click("Left/expeditionBtn");
        Host.Wait(seconds);
    }

    protected UserData User
    {
        get { return DataManager.Instance.userData; }
    }

    protected int Count(string itemId)
    {
        return User.packeageData.TryGetValue(itemId, out int n) ? n : 0;
    }

    protected static string TextOf(string path)
    {
        return Host.Find(path).GetComponent<Text>().text;
    }

    public void Dispose()
    {
        Assert.Empty(Host.Exceptions);
    }
}
