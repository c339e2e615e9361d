/*
 * Checks saving and resuming. Field and territory runs that are cut off by a focus loss or a
 * restart come back in their scene. A run that ends in defeat, or is quit during loading, does not
 * come back. It also covers what pause, focus loss and quit save, offline earnings, and on Android
 * the push registration and the double back-key quit. StartWithTeam edits the live User data and
 * then restarts, so each run starts from that state after a reload. ExitSave reads the exit file
 * from disk.
 */
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>A save with the expedition hall (114), one adventurer in the team and 3 dried fish packed.</summary>
    private void StartWithTeam(int close = 1)
    {
        StartGame();
        User.buildData.Add("114");
        User.armyData["1"] = 1;
        User.expeditionTeam["1"] = 1;
        User.territoryTeam["1"] = 1;
        User.packeageData["4"] = 5;
        User.expeditionKnapsack["4"] = 3;
        // close 1 gives level 4, and any other value gives level 8.
        User.Close = close;
        User.level = close == 1 ? 4 : 8;
        Restart();
    }

    private ExitGameData ExitSave()
    {
        // The exit file is read from DataPath, not from memory, so the asserts check what was
        // actually written.
        return JsonMapper.ToObject<ExitGameData>(File.ReadAllText(Path.Combine(DataPath, "ExitGameData.json")));
    }

    [Fact]
    public void FieldRunInterruptedByFocusLossResumesAndAFinishedOneDoesNot()
    {
        StartWithTeam();
        SetOut(0, 10);
        Host.Key(KeyCode.S);
        Host.Wait(2);

        Host.Focus(false);
        ExitGameData exit = ExitSave();
        Assert.Equal(SceneType.Field, exit.sceneType);
        // The exit record keeps the Field scene and the player's y of -1. The fish count in its
        // bag is read here for the text check after the restart.
        Assert.Equal(-1, exit.PY);
        int fish = (int)exit.Bagitemes.Single(b => b.Id == "4").Amount;

        // Killed after the focus loss: the home stock was saved without the 3 fish packed.
        Kill();
        StartGame();
        // Home stock of 5 minus the 3 packed fish leaves 2.
        Assert.Equal(2, Count("4"));
        Assert.Equal("FieldScene", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(-0.5f, -1, 0), Host.Find("Map_objs/Player_obj(Clone)").transform.position);
        Assert.Equal("鱼干 X " + fish, TextOf("FiledUI_obj(Clone)/Top/DriedFish_txt"));
        Assert.Equal("冒险者", Switch_script.Instance.Riskers[0].Name);
        // The resumed run shows its tips at once.
        Host.Click("FiledUI_obj(Clone)/Top/ReScene_btn");
        Host.Wait(0.1f);
        Assert.Equal("没有起点罗盘无法快速回到起点。", TextOf("KeepAboveUIRoot/TipsUi(Clone)/TipsText(Clone)"));

        // Back on the return point the run ends; the haul is home, no stale tip pours out, and a
        // restart stays home.
        Host.Key(KeyCode.W);
        Host.Wait(5);
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Assert.Null(Host.Find("TipsUi(Clone)/TipsText(Clone)"));
        int home = Count("4");
        Assert.Contains("你的探险队带回了,鱼干X" + (home - 2), TextOf("RecordUi(Clone)/RecordText"));
        Restart();
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(Host.Find("MainUi(Clone)"));
        Assert.Equal(home, Count("4"));
    }

    [Fact]
    public void TerritoryRunResumesInTerritoryScene()
    {
        StartWithTeam();
        OpenExpedition();
        Host.Click("ExpeditionUi(Clone)/Top/GotoLeft");
        Host.Wait(1);
        Host.Click("TerritoryUi(Clone)/PatrolBtn");
        Host.Wait(10);
        Host.Key(KeyCode.S);
        Host.Wait(2);

        Restart();
        // The patrol resumes in the territory scene, with the player's y at -0.5 and the home
        // button present.
        Assert.Equal("TerritoryScene", SceneManager.GetActiveScene().name);
        Assert.True(Switch_script.Instance.IsTerrScene);
        Assert.Equal(-0.5f, Host.Find("Map_objs/Player_obj(Clone)").transform.position.y);
        Assert.NotNull(Host.Find("TerrUI_obj(Clone)/GoHome_btn"));
    }

    [Fact]
    public void RunEndedByDefeatOrQuitDuringLoadIsNotResumed()
    {
        UnityEngine.Random.InitState(1);
        // The fixed seed and close 9 (level 8) make the run repeatable. A restart while the
        // loading panel is up clears the exit record's scene to Null.
        StartWithTeam(9);
        OpenExpedition();
        Host.Click("ExpeditionUi(Clone)/Left/expeditionBtn");
        Assert.NotNull(Host.Find("KeepAboveUIRoot/LoadingUi(Clone)"));
        Restart();
        Assert.Equal(SceneType.Null, DataManager.Instance.exitGameData.sceneType);
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);

        SetOut(0, 10);
        Host.Key(KeyCode.W);
        Host.Wait(1);
        Host.Click("TataGaiView(Clone)/FrigorLeave/Fright_btn");
        Host.Wait(30);
        // After the defeat panel shows, a restart lands on the main screen, not back in the field.
        Assert.NotNull(Host.Find("TataGaiView(Clone)/DefeatResult"));
        Restart();
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(Host.Find("MainUi(Clone)"));
    }

    [Fact]
    public void PauseFocusAndQuitSaveAndOfflineEarningsArriveOnRestart()
    {
        StartGame();
        User.workerData["1"] = 1;
        CollectManager.Instance.Alchemy5x = true;
        Host.Pause(true);
        Assert.NotEqual(0, PlayerPrefs.GetInt("OffLineTime"));
        // The exit file is deleted first, so the Null scene read next proves that this focus loss
        // wrote it anew.
        File.Delete(Path.Combine(DataPath, "ExitGameData.json"));
        Host.Focus(false);
        Assert.Equal(SceneType.Null, ExitSave().sceneType);
        // The back key is mobile only.
        Host.Key(KeyCode.Escape);
        Host.Key(KeyCode.Escape);
        Assert.False(Host.QuitRequested);

        Host.Quit();
        Host.Reset(DataPath);
        // An hour away: 200 cycles of the fisher (one fish each 18 s).
        PlayerPrefs.SetInt("OffLineTime", PlayerPrefs.GetInt("OffLineTime") - 3600);
        int fish = Count("3");
        StartGame();
        Assert.Equal(1, User.workerData["1"]);
        // Contains also matches "鱼x200" and any longer count that starts with 20.
        Assert.True(Count("3") >= fish + 200);
        Assert.Contains("鱼x20", TextOf("RecordUi(Clone)/RecordText"));
        // The Alchemy5x flag survives the quit and the reload.
        Assert.True(CollectManager.Instance.Alchemy5x);
    }

    [Fact]
    public void AndroidRegistersPingsEvery180sAndBackTwiceQuits()
    {
        Host.Reset(DataPath, RuntimePlatform.Android);
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        // Console output is captured so that the push errors can be counted. The finally block
        // puts the old writer back even if StartGame throws.
        Console.SetOut(log);
        try
        {
            StartGame();
            Host.Wait(360);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(JPush.JPushBinding.GetRegistrationId(), JPushManager.Instance.RegisId);
        // At the start, at 180 s and at 360 s; outside addresses fail at once.
        Assert.Equal(3, log.ToString().Split("Error While Sending:").Length - 1);

        Host.Key(KeyCode.Escape);
        Host.Step(2);
        Assert.Equal("再按一次返回键退出!", TextOf("TipsUi(Clone)/TipsText(Clone)"));
        Host.Wait(1.5f);
        // A press 1.5 s after the first does not quit. A press 0.5 s after that one does, so the
        // quit window is shorter than 1.5 s and counts from the latest lone press.
        Host.Key(KeyCode.Escape);
        Assert.False(Host.QuitRequested);
        Host.Wait(0.5f);
        Host.Key(KeyCode.Escape);
        Assert.True(Host.QuitRequested);
        Host.Quit();
    }
}
