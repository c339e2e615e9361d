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
        Host.Reset(DataPath);
        Host.SceneBuilder = Scenes.Build;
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
