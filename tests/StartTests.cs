/*
 * Checks the start scene. On a first launch it shows the part of config script "1" before the
 * first '$'. After 10 s it swaps to the main screen with goods and a record line, and quitting
 * writes UserData.json. Reloading the start scene from a running game keeps one MainCanvas.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstRunShowsIntroThenMainScreenAndQuitSaves()
    {
        Host.LoadScene("StartScene");
        string intro = Singleton<CfgController>.Instance.ReadScript("1").Contents.Split('$')[0];
        Assert.Equal(intro, TextOf("StartUi(Clone)/BgText"));
        Assert.Null(Host.Find("MainUi(Clone)"));

        Host.Wait(10);
        Assert.NotNull(Host.Find("MainUi(Clone)/Content/GoodsItem(Clone)"));
        Assert.Contains("探险队", TextOf("RecordUi(Clone)/RecordText"));
        Assert.Null(Host.Find("StartUi(Clone)"));

        TipsTextManager.Instance.InfoText = "info";
        Assert.Equal("info", TextOf("InfoUi(Clone)/Bg/InfoText"));

        Host.Quit();
        Assert.True(File.Exists(Path.Combine(DataPath, "UserData.json")));
    }

    [Fact]
    public void ReturnToStartSceneShowsMainScreenWithoutSecondCanvas()
    {
        StartGame();
        Singleton<SceneController>.Instance.LoadSceneAsync("StartScene");
        Host.Wait(2);
        Assert.NotNull(Host.Find("MainUi(Clone)"));
        // Host.Show dumps the scene tree as text, and exactly one "MainCanvas" in it means no
        // second canvas was made.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Host.Show(), "MainCanvas"));
    }
}
