/*
 * Tests walking on the field map. StartInArea writes a save for a chosen area, StartAndSetOut also
 * packs fish and one adventurer and sets out, and Move presses a key, then waits half a second so
 * the step finishes before the next check. PlayerAt reads the player object's world position,
 * which the tests compare against exact cell coordinates. Most tests seed before setting out so
 * fog, portals and encounters come out the same. FogCanHideAMonsterThatStopsTheWalk seeds after
 * setting out, so only the rolls of the following step are fixed.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FieldTests : GameTest
{
    /// <summary>Starts on a save with the expedition page (building 114), ten dried fish and two adventurers, in area close.</summary>
    private void StartInArea(int close = 1)
    {
        // The save's armyData gives id 1 a count of 2, shown as one row on the expedition page.
        // With a one-place boat, only one of the two can join.
        StartWith(u =>
        {
            u.level = 6;
            u.Section = 1;
            u.TipsLevel = 6;
            u.Close = close;
            u.buildData.Add("114");
            u.packeageData["2"] = 0;
            u.packeageData["4"] = 10;
            u.armyData.Add("1", 2);
        });
    }

    /// <summary>Starts in area close, packs fish and one adventurer and sets out to FieldScene.</summary>
    private void StartAndSetOut(int fish, int close = 1)
    {
        StartInArea(close);
        // SetOut waits three seconds, which covers the loading screen the first test checks.
        SetOut(fish, 3);
    }

    private static void Move(KeyCode key)
    {
        Host.Key(key);
        // The half-second wait matters because a key pressed while the arrow animation still runs
        // is ignored.
        Host.Wait(0.5f);
    }

    private static Vector3 PlayerAt()
    {
        return Host.Find("Map_objs/Player_obj(Clone)").transform.position;
    }

    [Fact]
    public void ExpeditionPicksTeamWithinBoatAndSetsOutThroughLoading()
    {
        StartInArea();
        OpenExpedition();
        // Packing only fish (row 0) and no adventurer is refused with a tip, and the page stays
        // open.
        Host.Click("TeamContent/SelectCountItem(Clone)[0]/Select/AddBtn");
        Host.Click("Left/expeditionBtn");
        Assert.Contains("请先训练军队!", TextOf("RecordUi(Clone)/RecordText"));
        Assert.NotNull(Host.Find("ExpeditionUi(Clone)"));

        // One boat place: the second adventurer does not fit.
        Host.Click("TeamContent/SelectCountItem(Clone)[1]/Select/AddBtn");
        Host.Click("TeamContent/SelectCountItem(Clone)[1]/Select/AddBtn");
        // After two clicks on the adventurers' row, both the team text and expeditionTeam count a
        // single member.
        Assert.Equal("队伍人数 1/1", TextOf("ExpeditionUi(Clone)/TeamCountText"));
        Assert.Equal(1, User.expeditionTeam["1"]);

        Host.Click("Left/expeditionBtn");
        // The loading screen and its tip are up right after the click and gone three seconds
        // later.
        Assert.NotNull(Host.Find("KeepAboveUIRoot/LoadingUi(Clone)/TipText"));
        Host.Wait(3);
        Assert.Null(Host.Find("KeepAboveUIRoot/LoadingUi(Clone)"));
        Assert.Equal("1.海盗湾", TextOf("FiledUI_obj(Clone)/Top/FiledName_txt"));
        Assert.Equal("鱼干 X 1", TextOf("FiledUI_obj(Clone)/Top/DriedFish_txt"));
        // Nine fish remain at home: ten less the one packed, which the field's top bar shows.
        Assert.Equal(9, Count("4"));
        Assert.Equal("冒险者", Switch_script.Instance.Riskers[0].Name);
    }

    [Fact]
    public void WalkRevealsFogCrossesPortalsAndComesHomeWithTheHaul()
    {
        Random.InitState(3);
        StartAndSetOut(8);
        // Under seed 3, setting out already reveals 30% of area 1.
        Assert.Equal("本图探索：30.00%", TextOf("FiledUI_obj(Clone)/Top/FiledExplore_txt"));

        // A second key before the arrow animation ends is ignored.
        Host.Key(KeyCode.S);
        Host.Key(KeyCode.D);
        Host.Wait(0.5f);
        Assert.Equal(new Vector3(-0.5f, -1, 0), PlayerAt());
        Move(KeyCode.S);
        Assert.Equal(new Vector3(-0.5f, -1, 0), PlayerAt());
        // This step right reveals more fog, raising exploration from 30% to 40%, and writes the
        // revealed cells to UserMapData.json. The field's fish count has dropped from eight to
        // six.
        Move(KeyCode.D);
        Assert.Equal("本图探索：40.00%", TextOf("FiledUI_obj(Clone)/Top/FiledExplore_txt"));
        Assert.Contains("11.5-1", File.ReadAllText(Path.Combine(DataPath, "UserMapData.json")));
        Assert.Equal("鱼干 X 6", TextOf("FiledUI_obj(Clone)/Top/DriedFish_txt"));

        // The portal to area 2, then area 2's send list back to area 1, still revealed.
        Move(KeyCode.D);
        // The two-second wait covers the change of area, after which User.Close already holds 2.
        Host.Wait(2);
        Assert.Equal("2.骷髅岛", TextOf("FiledUI_obj(Clone)/Top/FiledName_txt"));
        Assert.Equal(2, User.Close);
        // Two more steps right reach the send point, whose list offers area 1.
        Move(KeyCode.D);
        Move(KeyCode.D);
        Assert.Equal("1.海盗湾", TextOf("SendList/View/Viewport/Content/Point_1/Text"));
        Host.Click("SendList/View/Viewport/Content/Point_1");
        Host.Wait(2);
        // Area 1 still reads 40% on return, so the revealed fog was kept across the trip.
        Assert.Equal("本图探索：40.00%", TextOf("FiledUI_obj(Clone)/Top/FiledExplore_txt"));

        // Away from the start point and back onto it.
        Move(KeyCode.S);
        Move(KeyCode.W);
        Host.Wait(2);
        // Stepping back onto the start cell ends the expedition: the map is destroyed, the main
        // screen returns, and the record lists one dried fish brought home.
        Assert.Null(Host.Find("Map_objs"));
        Assert.NotNull(Host.Find("MainUi(Clone)/Content/GoodsItem(Clone)"));
        Assert.Contains("你的探险队带回了,鱼干X1", TextOf("RecordUi(Clone)/RecordText"));
        // Three fish at home: the two left after packing eight, plus the one carried back.
        Assert.Equal(3, Count("4"));
    }

    [Fact]
    public void PortalAfterFocusLossStartsTheNextAreaAtItsStartCell()
    {
        Random.InitState(3);
        StartAndSetOut(8);
        Move(KeyCode.S);
        // Focus is lost between steps, and after the portal the player still stands on area 2's
        // start cell.
        Host.Focus(false);
        Move(KeyCode.D);
        Move(KeyCode.D);
        Host.Wait(2);
        Assert.Equal("2.骷髅岛", TextOf("FiledUI_obj(Clone)/Top/FiledName_txt"));
        Assert.Equal(new Vector3(-0.5f, 0.5f, 0), PlayerAt());
    }

    [Fact]
    public void SendListNamesEachAreaByItsNumberAndCloses()
    {
        // Only area 2 seen so far: its one button is area 2's.
        Random.InitState(3);
        // Sets out straight into area 2 with three fish.
        StartAndSetOut(3, 2);
        Move(KeyCode.D);
        Move(KeyCode.D);
        Assert.Equal("2.骷髅岛", TextOf("SendList/View/Viewport/Content/Point_2/Text"));
        // The exit button closes the send view, and the next step left still moves the player.
        Host.Click("SendList/Exit_btn");
        Assert.Null(Host.Find("TataGaiView(Clone)"));
        Move(KeyCode.A);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), PlayerAt());
    }

    [Fact]
    public void FogCanHideAMonsterThatStopsTheWalk()
    {
        StartAndSetOut(3);
        // Seeding after setting out fixes only this step's rolls, and this step meets a monster
        // hidden in fog.
        Random.InitState(35);
        Move(KeyCode.S);
        // IsFrighting is already true right after the step, before the fight view has opened.
        Assert.True(Switch_script.Instance.IsFrighting);
        Host.Wait(1);
        Assert.NotNull(Host.Find("TataGaiView(Clone)/Frighting/Monster/MonsterName_txt"));
        Assert.Null(Host.Find("RanMonsterAnim"));
    }

    [Fact]
    public void FieldBagListsItemsShowsTheirTextAndCloses()
    {
        StartAndSetOut(3);
        // The bag window lists the three packed fish, and walking still works while it is open.
        Host.Click("FiledUI_obj(Clone)/Top/Bag_btn");
        Assert.Equal("鱼干X3", TextOf("BagWin/BagView/Viewport/Content/BagItem_obj(Clone)/Get_btn/Item_txt"));
        Move(KeyCode.S);
        Assert.Equal(new Vector3(-0.5f, 0, 0), PlayerAt());

        // The row's second button opens the item's info text, and ReFiled closes both the bag and
        // the info window.
        Host.Click("BagWin/BagView/Viewport/Content/BagItem_obj(Clone)/Get_1_btn");
        Assert.StartsWith("鱼干\n远征的食物", TextOf("InfoUi(Clone)/Bg/InfoText"));
        Host.Click("BagWin/ReFiled");
        Assert.Null(Host.Find("BagWin"));
        Assert.Null(Host.Find("InfoUi(Clone)"));
        Move(KeyCode.S);
        // Once both windows are closed, the next step down moves the player on to (-0.5, -1).
        Assert.Equal(new Vector3(-0.5f, -1, 0), PlayerAt());
    }

    [Fact]
    public void CameraFollowsPansOnDragZoomsWithinLimitsAndTapsMove()
    {
        Random.InitState(3);
        StartAndSetOut(3);
        Transform camera = Host.Find("Main Camera").transform;
        Move(KeyCode.S);
        // The camera follows the step, to two decimals on y.
        Assert.Equal(-1, camera.position.y, 2);

        // The drag pans the camera up and to the right, away from the player at (-0.5, -1).
        Host.Drag(-86, -86);
        Host.Wait(1);
        Assert.True(camera.position.x > -0.3f && camera.position.y > -0.8f, camera.position.ToString());
        // The first tap after a drag only brings the camera back to the player; the next one moves.
        Host.Tap(100, 960);
        Host.Wait(1);
        Assert.Equal(-0.5f, camera.position.x, 2);
        Host.Tap(100, 960);
        Host.Wait(1);
        // The second tap at the same screen point moves the player one cell left, to (-1.5, -1).
        Assert.Equal(new Vector3(-1.5f, -1, 0), PlayerAt());

        // Forty scroll steps in hold the field of view at its lower limit near 24, and ninety out
        // hold it at its upper limit near 40.
        for (int i = 0; i < 40; i++)
        {
            Host.Scroll(1);
        }
        Assert.InRange(camera.GetComponent<Camera>().fieldOfView, 24, 24.2f);
        for (int i = 0; i < 90; i++)
        {
            Host.Scroll(-1);
        }
        Assert.InRange(camera.GetComponent<Camera>().fieldOfView, 39.8f, 40);
        // Area 1 shows the cloud layer, which area 7 replaces with rain.
        Assert.NotNull(Host.Find("Clound_obj(Clone)"));
    }

    [Fact]
    public void Area7RainsOnATranslucentBackground()
    {
        Random.InitState(3);
        // In area 7, rain replaces the cloud, the background is drawn at alpha 0.6, and the island
        // still has a sprite.
        StartAndSetOut(3, 7);
        Assert.Equal("7.风暴云海", TextOf("FiledUI_obj(Clone)/Top/FiledName_txt"));
        Assert.NotNull(Host.Find("Rain_obj(Clone)"));
        Assert.Null(Host.Find("Clound_obj(Clone)"));
        Assert.Equal(0.6f, Host.Find("Map_objs/BG_obj(Clone)").GetComponent<SpriteRenderer>().color.a);
        Assert.NotNull(Host.Find("Map_objs/Island_obj(Clone)").GetComponent<SpriteRenderer>().sprite);
    }
}
