using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
    private const string Field = "FiledUI_obj(Clone)/";
    private const string Places = "TataGaiView(Clone)/";

    /// <summary>
    /// A save at level, at story step 1, with the expedition page (building 114), gold, fish, a knight
    /// and the fallen adventurers; three fish and the knight set out into area 1.
    /// </summary>
    private void SetOutAtLevel(int level, params string[] fallen)
    {
        StartWith(u =>
        {
            u.level = level;
            u.Section = 1;
            u.DeathRis.AddRange(fallen);
            u.buildData.Add("114");
            u.packeageData["1"] = 500;
            u.packeageData["2"] = 0;
            u.packeageData["4"] = 10;
            u.armyData["5"] = 1;
        });
        SetOut(3, 5);
    }

    /// <summary>Sets the player on a cell, as a move there would, and lets the triggers run.</summary>
    private static void PlaceAt(float x, float y)
    {
        Host.Find("Map_objs/Player_obj(Clone)").transform.position = new Vector3(x, y, 0);
        Host.Wait(1);
    }

    [Fact]
    public void StoryDialogAdvancesTheStoryAndTheChapterEndReloadsIntoTheNextArea()
    {
        Random.InitState(1);
        SetOutAtLevel(0);
        Assert.Equal("海盗来袭", TextOf("StoryLine_obj(Clone)/Script_img/Title_txt"));
        Assert.Contains("( 0.5 , 0 )", TextOf("StoryLine_obj(Clone)/Script_img/Script_txt"));
        Assert.Equal(2, User.Section);
        Host.Click("Script_img/Next_btn");
        Assert.Null(Host.Find("StoryLine_obj(Clone)"));

        // A call for a step other than the saved one only hides the panel.
        Switch_script.Instance.ShowStory().SetScript(1, 4);
        Assert.Null(Host.Find("StoryLine_obj(Clone)"));
        Assert.Equal(2, User.Section);

        // The sea witch beaten at 1-5 (BagsView_script): its dialog's button opens chapter 2,
        // which unlocks area 2 and reloads the field there.
        User.Section = 5;
        Switch_script.Instance.ShowStory().SetScript(1, 5);
        Assert.Equal("新的海域", TextOf("Script_img/Title_txt"));
        Host.Click("Script_img/Next_btn");
        Assert.Equal("骷髅岛", TextOf("Script_img/Title_txt"));
        Assert.Equal((2, 2, 2), (User.Chapter, User.Section, User.Close));
        Host.Wait(5);
        Assert.Equal("2.骷髅岛", TextOf(Field + "Top/FiledName_txt"));
    }

    [Fact]
    public void CourierTaskFromTheGrassIsTakenListedAndPaidOnDelivery()
    {
        SetOutAtLevel(3);
        // A random encounter in the grass offers the drifting bottle on a roll above 8.
        Random.InitState(4);
        Object.FindObjectOfType<Debris_script>().TataGai();
        Assert.Equal("漂流瓶", TextOf("SlideQuests_img/TaskName"));
        Assert.Contains("金币X50\n鱼X5", TextOf("SlideQuests_img/Contents_txt"));
        Host.Click("SlideQuests_img/Get_btn");
        Assert.Null(Host.Find("StoryLine_obj(Clone)"));
        Assert.Equal(1, Count("54"));

        Host.Click(Field + "Top/Tasks_btn");
        Assert.Equal("支线：漂流瓶", TextOf("FiledTask/TaskView/Viewport/Content/Tasks_obj(Clone)[1]/Text"));
        Host.Click("FiledTask/Exit_btn");

        // Delivered at (-1.5, 1) of area 1.
        Host.Key(KeyCode.W);
        Host.Wait(1);
        Host.Key(KeyCode.A);
        Host.Wait(1);
        Assert.Empty(User.TasksType.Courier);
        Assert.Equal((0, 550, 5), (Count("54"), Count("1"), Count("3")));
        Assert.Contains("漂流瓶任务完成", TextOf("KeepAboveUIRoot/BttleRecord(Clone)"));
    }

    [Fact]
    public void CollectTaskAtTheScientistIsPaidOnlyWithTheStonesAndNotOfferedTwice()
    {
        Random.InitState(3);
        SetOutAtLevel(3);
        User.packeageData["6"] = 4;
        PlaceAt(1.5f, 1);
        Assert.Equal("科学家的研究", TextOf("SlideQuests_img/TaskName"));
        Host.Click("SlideQuests_img/Get_btn");
        Assert.Equal(new[] { "3" }, User.TasksType.Collect);

        // Four stones of five: nothing is taken; the taken task only gives a tip.
        PlaceAt(1.5f, 0);
        PlaceAt(1.5f, 1);
        Assert.Null(Host.Find("StoryLine_obj(Clone)"));
        Assert.Contains("已接受该任务", Host.Show("TipsUi(Clone)"));
        Assert.Equal((4, 500), (Count("6"), Count("1")));

        // Quit on the scientist's cell: the resumed run knows the task and does not offer it again.
        Restart();
        Assert.Null(Host.Find("StoryLine_obj(Clone)"));
        Assert.Equal(new[] { "3" }, User.TasksType.Collect);

        User.packeageData["6"] = 7;
        PlaceAt(1.5f, 0);
        PlaceAt(1.5f, 1);
        Assert.Empty(User.TasksType.Collect);
        Assert.Equal((2, 550), (Count("6"), Count("1")));
    }

    [Fact]
    public void TaskListTogglesSetMusicAndEffectVolumesAndCloses()
    {
        SetOutAtLevel(3);
        // A collect task with no config entry, as from another version's save, gets no row.
        User.TasksType.Collect.Add("99");
        Host.Click(Field + "Top/Tasks_btn");
        Host.Click("FiledTask/Bgm_tog");
        Host.Click("FiledTask/Effect_tog");
        Assert.Equal((0f, 0f), (AudioManager.Instance.musicSource.volume, AudioManager.Instance.effectSource.volume));
        Assert.Equal("音乐：关", TextOf("FiledTask/Bgm_tog/Text"));
        Host.Click("FiledTask/Bgm_tog");
        Assert.Equal(0.3f, AudioManager.Instance.musicSource.volume);
        Assert.Equal("音乐：开", TextOf("FiledTask/Bgm_tog/Text"));
        Host.Click("FiledTask/Exit_btn");
        Assert.Null(Host.Find(Field + "FiledTask"));
    }

    [Fact]
    public void DungeonShopSellsItemsAdventurersAndTalentsAtDoubleForGoldOnce()
    {
        Random.InitState(4);
        SetOutAtLevel(3);
        PlaceAt(-2.5f, 0);
        Assert.Equal("副本商店", TextOf(Places + "FrigorLeave/MonNumber_txt"));
        Host.Click(Places + "FrigorLeave/Fright_btn");
        string rows = Places + "Shops/View/Viewport/Content/Product_obj(Clone)";
        Assert.Equal("火把", TextOf(rows + "[1]/text_btn/Text"));
        Assert.Equal("100金币", TextOf(rows + "[4]/Buy_btn/Text"));

        Host.Click(rows + "[4]/Buy_btn");
        Host.Click(rows + "[3]/Buy_btn");
        Host.Click(rows + "[1]/Buy_btn");
        Assert.Equal((1, 1, 240), (Count("31"), User.armyData["4"], Count("1")));
        Assert.Contains("1", User.talentList);

        User.packeageData["1"] = 50;
        Host.Click(rows + "[2]/Buy_btn");
        Assert.Contains("金币不足无法购买", TipsTextManager.Instance.TipsText);
        Assert.DoesNotContain("2", User.talentList);

        // Sold entries stay off the shelf when the shop opens again.
        Host.Click(Places + "Shops/Exit_btn");
        PlaceAt(-1.5f, 1);
        PlaceAt(-2.5f, 0);
        Host.Click(Places + "FrigorLeave/Fright_btn");
        Assert.Equal(new[] { "鱼干", "食盐", "鹰眼" }, System.Array.ConvertAll(new[] { 0, 1, 2 }, i => TextOf(rows + "[" + i + "]/text_btn/Text")));
    }

    [Fact]
    public void CavesEntryNeedsATorch()
    {
        Random.InitState(5);
        SetOutAtLevel(3);
        PlaceAt(-1.5f, 2);
        Assert.Equal("进入需要火把!", TextOf(Field + "ResAccess/Contents_txt"));
        Host.Click(Field + "ResAccess/Enter_btn");
        Assert.Null(Host.Find(Field + "ResAccess"));
        Assert.Null(Host.Find("TataGaiView(Clone)"));
        Assert.Contains("没有火把无法进入", Host.Show("TipsUi(Clone)"));
        Assert.False(Switch_script.Instance.IsFrighting);

        User.packeageData["31"] = 1;
        PlaceAt(-1.5f, 1);
        PlaceAt(-1.5f, 2);
        Host.Click(Field + "ResAccess/Enter_btn");
        Assert.Equal("漆黑的洞穴", TextOf(Places + "FrigorLeave/Envi_txt"));
    }

    [Fact]
    public void CemeteryRevivesOneFallenAdventurerForGoldAndBuriesAnother()
    {
        Random.InitState(6);
        SetOutAtLevel(3, "1", "2");
        User.armyData["1"] = 0;
        User.armyData["2"] = 0;
        PlaceAt(-2.5f, 1);
        Host.Click(Places + "FrigorLeave/Fright_btn");
        string rows = Places + "Cemetery/View/Viewport/Content/DeaRis_btn(Clone)";
        Assert.Equal("战士", TextOf(rows + "[1]/Name_txt"));
        Assert.Equal("金币-10", TextOf(rows + "[0]/Redo_btn/Text"));
        Assert.Equal("金币+20", TextOf(rows + "[1]/Die_btn/Text"));

        Host.Click(rows + "[0]/Redo_btn");
        Assert.Equal(490, Count("1"));
        // The warrior costs 50 gold to revive: with 40 he stays fallen.
        User.packeageData["1"] = 40;
        Host.Click(rows + "[0]/Redo_btn");
        Assert.Equal(new[] { "2" }, User.DeathRis);
        Assert.Contains("金币数量不足", TipsTextManager.Instance.TipsText);
        Host.Click(rows + "[0]/Die_btn");
        Assert.Empty(User.DeathRis);
        Assert.Equal((1, 0, 60), (User.armyData["1"], User.armyData["2"], Count("1")));
        Assert.Null(Host.Find(rows + "[0]"));
    }
}
