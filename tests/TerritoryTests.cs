/*
 * Checks the territory page. A patrol is refused without a team. The team size is capped at one
 * place. A patrol loads the territory map, saves a move and returns home. Collecting pays stored
 * items for whole hours only. OpenTerritory builds a level-4 save with three of adventurer 1 and
 * one of adventurer 2 and the given stored items, then slides from the expedition page to the
 * territory page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TerritoryTests : GameTest
{
    /// <summary>A save with the expedition page (building 114, level 4), three adventurers and a warrior.</summary>
    private void OpenTerritory(Dictionary<string, int> terrItems)
    {
        StartWith(u =>
        {
            u.level = 4;
            u.Section = 1;
            u.TipsLevel = 6;
            u.TerrItems = terrItems;
            u.buildData.Add("114");
            u.packeageData["2"] = 0;
            u.armyData.Add("1", 3);
            u.armyData.Add("2", 1);
        });
        OpenExpedition();
        Host.Click("ExpeditionUi(Clone)/Top/GotoLeft");
        Host.Wait(1);
    }

    [Fact]
    public void TeamPatrolsTerritoryMapAndComesHome()
    {
        OpenTerritory(new Dictionary<string, int>());
        Host.Click("TerritoryUi(Clone)/PatrolBtn");
        Host.Wait(0.1f);
        Assert.Contains("请携带队伍再出征!", TextOf("RecordUi(Clone)/RecordText"));

        // One boat-less team place: the warrior no longer fits.
        Host.Click("TeamContent/SelectCountItem(Clone)[0]/Select/AddBtn");
        Host.Click("TeamContent/SelectCountItem(Clone)[1]/Select/AddBtn");
        Assert.Equal(1, User.territoryTeam["1"]);
        // The single place is filled by adventurer 1, so the add click on the warrior row leaves
        // him at 0.
        Assert.Equal(0, User.territoryTeam["2"]);
        Assert.Equal("队伍人数 1/1", TextOf("TerritoryUi(Clone)/TeamCountText"));

        Host.Click("TerritoryUi(Clone)/PatrolBtn");
        Host.Wait(3);
        Assert.NotNull(Host.Find("NormalUIRoot/TerrUI_obj(Clone)/GoHome_btn"));
        Assert.NotNull(Host.Find("Map_objs/Forests_obj(Clone)"));
        Assert.Equal("冒险者", Switch_script.Instance.Riskers[0].Name);

        Host.Key(KeyCode.D);
        Host.Wait(1);
        // One move to the right writes the territory file.
        Assert.Contains("10.50.5", File.ReadAllText(Path.Combine(DataPath, "UserTerrData.json")));
        Host.Key(KeyCode.A);
        Host.Wait(3);
        Assert.NotNull(Host.Find("MainUi(Clone)/Content"));
        Assert.Null(Host.Find("Map_objs"));
        Assert.False(Switch_script.Instance.IsTerrScene);
    }

    [Fact]
    public void CollectPaysWholeHoursAndKeepsThePartHour()
    {
        int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The last collect time is set 2 h 10 min back. Three of item 6 per stored entry over two
        // whole hours shows 6.
        PlayerPrefs.SetInt("TerritoryGetTime", now - 2 * 3600 - 600);
        OpenTerritory(new Dictionary<string, int> { { "6", 3 } });
        Assert.Equal("6", TextOf("ItemContent/ManorItem(Clone)/ItemCount"));
        // The unpaid 10 minutes count towards the next hour.
        Assert.InRange(PlayerPrefs.GetInt("TerritoryGetTime"), now - 600, now - 595);

        Host.Click("TerritoryUi(Clone)/CollectBtn");
        Assert.Equal(6, Count("6"));
        Assert.Null(Host.Find("ItemContent/ManorItem(Clone)"));
        // The first collect moves the 6 into the pack and empties the list. A second collect adds
        // nothing.
        Host.Click("TerritoryUi(Clone)/CollectBtn");
        Assert.Equal(6, Count("6"));
    }
}
