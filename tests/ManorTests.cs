/*
 * Drives the running game through Host, which clicks UI paths, holds pointers, advances simulated
 * seconds and reads texts, to check the manor: the worker cap, timed production and its inputs,
 * the manual harvest cooldown, offline earnings, recruiting and levelling adventurers, the talent
 * list and random events. Each test first builds a game with StartGame or StartWith, whose lambda
 * edits the save data before the start. OpenManor has to run before any click on a manor path.
 * EventDue makes a random event due on demand, and the seed it is given decides which event
 * appears.
 */
using System;
using UnityEngine;
using Xunit;

public class ManorTests : GameTest
{
    /// <summary>
    /// The add button of the first worker row. The "[0]" picks the first clone. The hiring and
    /// offline tests use this row as the fisher.
    /// </summary>
    private const string FisherAdd = "WorkerContent/SelectCountItem(Clone)[0]/Select/AddBtn";

    private static void OpenManor()
    {
        Host.Click("MainUi(Clone)/Top/GotoRight");
        // The page slides in, and the one-second wait lets it settle before any of its buttons are
        // clicked.
        Host.Wait(1);
    }

    [Fact]
    public void HiredWorkersStayWithinCapAndTheirGoodsArrive()
    {
        StartGame();
        OpenManor();
        Host.Click(FisherAdd);
        Assert.Equal("1/5", TextOf("ManorUi(Clone)/Left/CountText"));
        // Holding the button for a second and then clicking again must stop at 5/5, whatever count
        // the hold alone would reach.
        Host.PointerDown(FisherAdd);
        Host.Wait(1);
        Host.PointerUp(FisherAdd);
        Host.Click(FisherAdd);
        Assert.Equal("5/5", TextOf("ManorUi(Clone)/Left/CountText"));
        Assert.Equal(5, User.workerData["1"]);
        Assert.Equal("5", TextOf("GetContent/ManorItem(Clone)/ItemCount"));

        // Five fishers working one 18 s cycle must add exactly 5 of item 3.
        int fish = Count("3");
        Host.Wait(18);
        Assert.Equal(fish + 5, Count("3"));
        Host.Click("WorkerContent/SelectCountItem(Clone)[0]/Select/SubBtn");
        Assert.Equal(4, User.workerData["1"]);
        // Leaving and reopening rebuilds the count text from the saved worker data, so it shows
        // 4/5 after one removal.
        Host.Click("ManorUi(Clone)/Top/GotoLeft");
        Host.Wait(1);
        OpenManor();
        Assert.Equal("4/5", TextOf("ManorUi(Clone)/Left/CountText"));
    }

    [Fact]
    public void ManualHarvestWaitsForCooldown()
    {
        StartGame();
        OpenManor();
        // A click right after the start yields nothing. After 4 s the three items together rise by
        // 3 to 9. A third, immediate click adds nothing, because the cooldown has started again.
        Host.Click("ManorUi(Clone)/Left/CollectBtn");
        Assert.Equal(0, Count("3") + Count("6") + Count("7"));
        Host.Wait(4);
        Host.Click("ManorUi(Clone)/Left/CollectBtn");
        int got = Count("3") + Count("6") + Count("7");
        Assert.InRange(got, 3, 9);
        Host.Click("ManorUi(Clone)/Left/CollectBtn");
        Assert.Equal(got, Count("3") + Count("6") + Count("7"));
    }

    [Fact]
    public void WorkerSpendsInputsOnlyWhenAllAreThere()
    {
        StartWith(d => { d.buildData.Add("103"); d.packeageData["3"] = 1; });
        OpenManor();
        // With one of item 3 in stock, the worker of row 3 takes nothing. With five in stock it
        // spends two to make one item 4, which leaves 3.
        Host.Click("WorkerContent/SelectCountItem(Clone)[3]/Select/AddBtn");
        Host.Wait(18);
        Assert.Equal(1, Count("3"));
        Assert.Equal(0, Count("4"));
        User.packeageData["3"] = 5;
        Host.Wait(18);
        Assert.Equal(3, Count("3"));
        Assert.Equal(1, Count("4"));
    }

    [Fact]
    public void OfflineEarningsAreGrantedAndReportedOnRestart()
    {
        StartGame();
        OpenManor();
        Host.Click(FisherAdd);
        Host.Quit();

        Host.Reset(DataPath);
        int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Host.Reset and the back-dated OffLineTime give 1800 s away. At 18 s a cycle the one
        // fisher makes 100 fish, and the range allows for one cycle at the boundary.
        PlayerPrefs.SetInt("OffLineTime", now - 1800);
        StartGame();
        Assert.InRange(Count("3"), 100, 101);
        Assert.Contains("你的工人生产了:鱼x", TextOf("RecordUi(Clone)/RecordText"));
    }

    [Fact]
    public void RecruitAndLevelUpAdventurer()
    {
        StartWith(d => { d.buildData.Add("115"); d.packeageData["1"] = 1000; });
        Host.Click("Left/TrainBtn");
        Host.Wait(1);
        // Enlisting costs 20 gold: 1000 becomes 980.
        Host.Click("TrainUi(Clone)/EnlistBtn");
        Host.Click("EnlistPanel/EnterBtn");
        Assert.Equal(1, User.armyData["1"]);
        Assert.Equal(980, Count("1"));

        Host.Click("TrainContent/TrainEneity(Clone)");
        Assert.Equal("游侠", TextOf("LevelUpChoose/LevelUpView/Viewport/Content/LevelUpItem(Clone)[2]/NameTxt"));
        // The third level-up choice turns adventurer 1 into adventurer 4 and costs 150 gold: 980
        // becomes 830.
        Host.Click("LevelUpView/Viewport/Content/LevelUpItem(Clone)[2]/Eneity");
        Host.Click("EnlistPanel/EnterBtn");
        Assert.Equal(0, User.armyData["1"]);
        Assert.Equal(1, User.armyData["4"]);
        Assert.Equal(830, Count("1"));
        Assert.Equal("游侠 x1", TextOf("TrainContent/TrainEneity(Clone)/NameTxt"));
    }

    [Fact]
    public void OwnedTalentsListedWithTheirTextAndBackSlidesOnce()
    {
        StartWith(d => { d.buildData.Add("114"); d.talentList.Add("1"); d.talentList.Add("3"); });
        OpenExpedition();
        Host.Click("Left/talentBtn");
        Host.Wait(1);
        Assert.Equal("灵巧", TextOf("TalentContent/TalentEneity(Clone)[0]/Text"));
        // Two talents fill part of one row of three.
        Assert.Equal(150, Host.Find("TalentContent").GetComponent<RectTransform>().sizeDelta.y);
        Host.Click("TalentContent/TalentEneity(Clone)[1]");
        Assert.Equal("索敌+1", TextOf("InfoUi(Clone)/Bg/InfoText"));

        // A second press while the slide runs starts no second slide: the page is in place 0.4 s
        // after the first.
        Host.Click("TalentUi(Clone)/Top/GotoLeft");
        Host.Click("TalentUi(Clone)/Top/GotoLeft");
        Host.Wait(0.38f);
        Assert.Equal(0, Host.Find("ExpeditionUi(Clone)").transform.localPosition.x);
    }

    private static void EventDue(int seed)
    {
        // Seeding Unity's generator fixes which event is drawn. A zero EventTime makes an event
        // due, and the two steps let it fire and its panel appear.
        UnityEngine.Random.InitState(seed);
        RandomEventManager.Instance.EventTime = 0;
        Host.Step(2);
    }

    [Fact]
    public void TalentOfferAcceptedThenTradeDeclined()
    {
        StartWith(d => { d.level = 3; d.packeageData["1"] = 1000; });
        EventDue(1);
        Assert.Contains("[灵巧]", TextOf("RandomEventUi(Clone)/InfoText"));
        Assert.Equal("金币x100", TextOf("RandomEventUi(Clone)/PriceText"));
        Host.Click("RandomEventUi(Clone)/EnterBtn");
        // Accepting closes the panel, takes the 100 gold and adds talent "1".
        Assert.Null(Host.Find("RandomEventUi(Clone)"));
        Assert.Equal(900, Count("1"));
        Assert.Contains("1", User.talentList);

        EventDue(2);
        Assert.Contains("神秘商人", TextOf("RandomEventUi(Clone)/InfoText"));
        // Declining the trade closes the panel and leaves the gold at 900.
        Host.Click("RandomEventUi(Clone)/CancelBtn");
        Assert.Null(Host.Find("RandomEventUi(Clone)"));
        Assert.Equal(900, Count("1"));
    }

    [Fact]
    public void NoEventBelowLevelThreeWhileOneIsOpenOrOnTheManorPage()
    {
        StartGame();
        EventDue(1);
        // The fresh save is below level 3, so a due event shows no panel.
        Assert.Null(Host.Find("RandomEventUi(Clone)"));

        User.level = 3;
        User.packeageData["1"] = 1000;
        EventDue(1);
        string offer = TextOf("RandomEventUi(Clone)/InfoText");
        // A second due event while a panel is open leaves the first offer unchanged.
        EventDue(2);
        Assert.Equal(offer, TextOf("RandomEventUi(Clone)/InfoText"));

        // Events come on the main screen only, not on the manor page.
        Host.Click("RandomEventUi(Clone)/CancelBtn");
        OpenManor();
        EventDue(1);
        Assert.Null(Host.Find("RandomEventUi(Clone)"));
    }
}
