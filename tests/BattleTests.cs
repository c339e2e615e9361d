/*
 * Plays battles from start to finish through the Host. Each test seeds the random generator,
 * writes a save and sets out through ToField, steps onto the map, then clicks through the fight,
 * loot and result panels. The checks cover the bag held by Switch_script, the user data and
 * whether UserPointData.json exists in the test's data folder. The seed is set before ToField, so
 * the encounters and rolls that follow are fixed only for that seed and that route.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets a fresh world and an empty data folder from GameTest, so the point save file is
/// absent until a fight writes it.
/// </summary>
public class BattleTests : GameTest
{
    /// <summary>Starts from a save with the harbour (114), a ship for two (84) and the adventurers, and sets out into the given area.</summary>
    void ToField(int close, params string[] riskers)
    {
        // The edit runs on the seeded save before it is written, so these values replace the
        // seeded ones: item 2 goes from 20 to 0, and each risker id gets a count of 1.
        StartWith(u =>
        {
            u.Close = close;
            u.buildData.Add("114");
            u.packeageData["2"] = 0;
            u.packeageData["4"] = 10;
            u.packeageData["84"] = 1;
            foreach (string risker in riskers)
            {
                u.armyData.Add(risker, 1);
            }
        });
        // Packs three fish, then rows 1 to riskers.Length in page order, and waits eight seconds
        // for loading to finish.
        SetOut(3, 8, riskers.Length);
        // Areas other than 1 skip this click and start straight on the field.
        if (close == 1)
        {
            // Area 1 opens with the first story page.
            Host.Click("StoryLine_obj(Clone)/Script_img/Next_btn");
            Host.Wait(1);
        }
    }

    [Fact]
    public void RoomFightsAreWonLootTakenAndRoomSavedClearedAfterItsLastMonster()
    {
        // Seed 1 and this route fix which room, monsters and loot follow, so the names and bag
        // contents below hold only for them.
        Random.InitState(1);
        ToField(1, "2");
        Host.Key(KeyCode.D);
        Host.Wait(1);
        Assert.Equal("大海盗带着手下拦住了去路", TextOf("FrigorLeave/Envi_txt"));
        Host.Click("FrigorLeave/Fright_btn");
        Assert.Equal("海盗喽啰", TextOf("Frighting/Monster/MonsterName_txt"));
        // Twenty seconds lets the fight reach its result panel, where the loot buttons appear.
        Host.Wait(20);
        Host.Click("FallingView/Viewport/Content/Item_btn(Clone)");
        Host.Click("FallingView/Viewport/Content/Item_btn(Clone)");
        // Two clicks, each taking the first loot button, leave the loot list empty.
        Assert.Null(Host.Find("FallingView/Viewport/Content/Item_btn(Clone)"));
        Assert.Equal(new[] { "4", "3", "7" }, Switch_script.Instance.BagItemes.Select(i => i.Id));
        Assert.Equal(4, Switch_script.Instance.BagRAM);
        // No point save exists yet, because the room still has its second monster.
        Assert.False(File.Exists(Path.Combine(DataPath, "UserPointData.json")));

        // The room's second monster waits behind the prepare panel.
        Host.Click("WinResult/ReFiled_btn");
        // The prepare panel comes back, naming the same room's next layer, instead of the battle
        // view closing.
        Assert.Equal("大海盗第(1)层", TextOf("FrigorLeave/MonNumber_txt"));
        Host.Click("FrigorLeave/Fright_btn");
        Assert.Equal("大海盗", TextOf("Frighting/Monster/MonsterName_txt"));
        Host.Wait(20);
        Assert.Equal("鱼X1", TextOf("FallingView/Viewport/Content/Item_btn(Clone)/Text"));
        // The point file is written only after the room's last monster falls.
        Assert.Contains("10.50", File.ReadAllText(Path.Combine(DataPath, "UserPointData.json")));
        Host.Click("WinResult/ReFiled_btn");
        // Closing the win panel now closes the whole battle view, and the room object stays on the
        // map flagged IsPass.
        Assert.Null(Host.Find("TataGaiView(Clone)"));
        Assert.True(Host.Find("Map_objs/BigPirates_obj(Clone)").GetComponent<Room_script>().IsPass);
    }

    [Fact]
    public void RandomEncounterIsWonAndHeldLootMovesIntoBag()
    {
        // Seed 102 makes the step up start a fight without a prepare panel, as the next two checks
        // confirm.
        Random.InitState(102);
        ToField(1, "2");
        Host.Key(KeyCode.W);
        Host.Wait(1.5f);
        Assert.Null(Host.Find("TataGaiView(Clone)/FrigorLeave"));
        Assert.NotNull(Host.Find("TataGaiView(Clone)/Frighting"));
        Host.Wait(20);

        // Two dried fish put back from the bag, then a hold on the loot's fish repeats until both are back.
        Host.Click("BagsView/Viewport/Content/Item_btn(Clone)");
        Host.Click("BagsView/Viewport/Content/Item_btn(Clone)");
        Assert.Equal("鱼干X2", TextOf("FallingView/Viewport/Content/Item_btn(Clone)[2]/Text"));
        Host.PointerDown("FallingView/Viewport/Content/Item_btn(Clone)[2]");
        Host.Wait(1);
        Assert.Null(Host.Find("FallingView/Viewport/Content/Item_btn(Clone)[2]"));
        Host.Click("FallingView/Viewport/Content/Item_btn(Clone)");
        Host.Click("FallingView/Viewport/Content/Item_btn(Clone)");
        Assert.Null(Host.Find("FallingView/Viewport/Content/Item_btn(Clone)"));
        // The two dried fish went back into the bag, so the bag ends as it did after the room
        // fight: ids 4, 3, 7 and BagRAM 4.
        Assert.Equal(new[] { "4", "3", "7" }, Switch_script.Instance.BagItemes.Select(i => i.Id));
        Assert.Equal(4, Switch_script.Instance.BagRAM);
        Host.Click("WinResult/ReFiled_btn");
        Assert.Null(Host.Find("TataGaiView(Clone)"));
        Assert.False(Switch_script.Instance.IsFrighting);
        // A random encounter clears IsFrighting when its view closes and, unlike a room's last
        // fight, writes no point save.
        Assert.False(File.Exists(Path.Combine(DataPath, "UserPointData.json")));
    }

    [Fact]
    public void FreezeMayFallOnTheLastAdventurerWhoseReadySkillThenWaits()
    {
        Random.InitState(102);
        // Two riskers give two skill slots, Skill_1 and Skill_2, which the freeze checks below
        // tell apart.
        ToField(1, "2", "3");
        Host.Key(KeyCode.W);
        Host.Wait(1.5f);
        // Auto mode is switched on, and after four seconds Skill_2's slider is at zero before the
        // freeze is cast.
        Host.Click("Frighting/AutoMode_togg");
        Host.Wait(4);
        Assert.Equal(0, Host.Find("Skill_2/SkillName_slider").GetComponent<Slider>().value);

        // The monster's freeze may fall on the last of the two; its ready skill then does not fire.
        Random.InitState(0);
        // MonsterSkill is called directly instead of waiting for the monster to use it.
        Host.Find("Frighting/Monster").GetComponent<MonsterReading_script>().MonsterSkill("冻结", 1);
        Assert.Null(Host.Find("Skill_1/Frozen"));
        Assert.NotNull(Host.Find("Skill_2/Frozen"));
        Host.Click("Frighting/Skills/Skill_2");
        Assert.Equal(0, Host.Find("Skill_2/SkillName_slider").GetComponent<Slider>().value);
    }

    [Fact]
    public void LostFightCostsTheBagAndTheFallenAdventurerAndGoesHome()
    {
        Random.InitState(1);
        // Seed 1 in area 2 with risker 1 meets a monster the party cannot beat, and forty seconds
        // covers the whole fight.
        ToField(2, "1");
        Host.Key(KeyCode.W);
        Host.Wait(1);
        Assert.Equal("怨灵之地", TextOf("FrigorLeave/MonNumber_txt"));
        Host.Click("FrigorLeave/Fright_btn");
        Host.Wait(40);

        Assert.Null(Host.Find("TataGaiView(Clone)/WinResult"));
        Assert.Contains("<color=red>冒险者,</color>在某片海域消失了", TextOf("DefeatResult/Defeat_txt"));
        // The fallen id is added to DeathRis, and its armyData entry stays but drops to zero.
        Assert.Equal(new[] { "1" }, User.DeathRis);
        Assert.Equal(0, User.armyData["1"]);
        Host.Click("DefeatResult/ReScenes_btn");
        Host.Wait(5);
        Assert.NotNull(Host.Find("MainUi(Clone)"));
        Assert.Contains("你失去了副本背包里的所有物品", TextOf("RecordUi(Clone)/RecordText"));
        // Seven dried fish remain at home: the ten in the save less the three packed, which are
        // lost with the bag and not given back.
        Assert.Equal(7, Count("4"));
        Assert.Empty(Switch_script.Instance.BagItemes);
    }

    [Fact]
    public void PartyBleedingToDeathLosesTheFight()
    {
        // With these rolls the monster's first hit leaves the party at 10 HP and bleeding 5, and the bleed ends it.
        Random.InitState(0);
        ToField(4, "2");
        Host.Key(KeyCode.W);
        Host.Wait(1);
        Host.Click("FrigorLeave/Fright_btn");
        // Fifteen seconds is enough for the bleed to finish the party, so the defeat panel shows
        // instead of the win panel.
        Host.Wait(15);
        Assert.Null(Host.Find("TataGaiView(Clone)/WinResult"));
        Assert.NotNull(Host.Find("TataGaiView(Clone)/DefeatResult"));
        // A lost fight writes no point save.
        Assert.False(File.Exists(Path.Combine(DataPath, "UserPointData.json")));
    }
}
