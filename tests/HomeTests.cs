/*
 * Tests the main screen's pages: alchemy, build, craft, shop and diamond shop. Each test writes a
 * save through StartWith, clicks through with Host, then reads item counts from User and text from
 * the UI. Tips waits a fifth of a second so the tips popup exists before its text is read. Some
 * tests set User counts or CollectManager flags mid-test to reach a state without clicking through
 * to it.
 */
using UnityEngine;
using Xunit;

/// <summary>Alchemy, build, craft, shop and the diamond shop, from the main screen.</summary>
public class HomeTests : GameTest
{
    /// <summary>
    /// Returns Host.Show's text for the tips popup after the wait, so refusal and reward messages
    /// can be matched with Contains.
    /// </summary>
    private static string Tips()
    {
        Host.Wait(0.2f);
        return Host.Show("TipsUi(Clone)");
    }

    [Fact]
    public void AlchemyGivesGoldAfterCooldownAndFiveFoldWithBoost()
    {
        // A held gold pan (58 to 61), even at count 0, raises the alchemy level to 2.
        StartWith(u => u.packeageData["58"] = 0);
        // The build button stays hidden until the first alchemy raises TipsLevel to 1.
        Assert.Null(Host.Find("Left/BuildBtn"));
        Host.Click("Left/AlchemyBtn");
        Assert.Equal(2, Count("1"));
        Assert.Equal(1, User.TipsLevel);
        Assert.NotNull(Host.Find("Left/BuildBtn"));

        // A second click right away adds nothing, because the cooldown is still running.
        Host.Click("Left/AlchemyBtn");
        Assert.Equal(2, Count("1"));

        // After 0.6 s the cooldown has passed, and with Alchemy5x the click gives ten, five times
        // the two, taking gold from 2 to 12.
        Host.Wait(0.6f);
        CollectManager.Instance.Alchemy5x = true;
        Host.Click("Left/AlchemyBtn");
        Assert.Equal(12, Count("1"));
        Assert.Contains("获得 10 金币", Tips());
        Assert.Equal("12", TextOf("MainUi(Clone)/Content/GoodsItem(Clone)/GoodsCount"));

        // A restart keeps the boost's saved expiry, not a fresh hour.
        int expiry = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60;
        // The key is set after Quit, so nothing Quit saves can replace it before the new start
        // reads it.
        Host.Quit();
        PlayerPrefs.SetInt("Alchemy5xTime", expiry);
        Kill();
        StartGame();
        Assert.True(CollectManager.Instance.Alchemy5x);
        Host.Quit();
        // The second quit writes back the planted expiry, not a new one from the time of the
        // restart.
        Assert.Equal(expiry, PlayerPrefs.GetInt("Alchemy5xTime"));
    }

    [Fact]
    public void BuildSpendsMaterialsTipsShortfallAndUnlocksPages()
    {
        const string row = "BuildUi(Clone)/Content/ItemEneity(Clone)";
        // Alchemy without a gold pan adds one gold, making 11; the first house costs 10, which
        // leaves the 1 asserted below.
        StartWith(u => u.packeageData["1"] = 10);
        Host.Click("Left/AlchemyBtn");
        Host.Click("Left/BuildBtn");
        Host.Wait(1);
        // FirstTips shows on the first visit, and the first build swaps it for BackTips while
        // raising TipsLevel to 2.
        Assert.NotNull(Host.Find("BuildUi(Clone)/FirstTips"));
        Assert.Equal("民居1号", TextOf(row + "/LeftBtn/ItemNameTxt"));
        Assert.Equal("金币x10 ", TextOf(row + "/MaterialsTxt"));

        Host.Click(row + "/LeftBtn");
        Assert.Equal(1, Count("1"));
        Assert.Equal(new[] { "1" }, User.buildData);
        Assert.Equal(2, User.TipsLevel);
        Assert.NotNull(Host.Find("BuildUi(Clone)/BackTips"));
        // The next house takes the built one's row.
        Assert.Equal("民居2号", TextOf(row + "/LeftBtn/ItemNameTxt"));

        Host.Click(row + "/LeftBtn");
        // The tip names every missing material: gold short by 19 against the 1 held, and wood
        // short by 2. Nothing is built.
        Assert.Contains("缺少金币x19,木材x2", Tips());
        Assert.Single(User.buildData);

        // Counts are set straight on User. Row 4 is clicked twice because the next building takes
        // the built one's row, giving 114 and then 115.
        User.packeageData["1"] = 100;
        User.packeageData["6"] = 5;
        User.packeageData["7"] = 10;
        Host.Click(row + "[2]/LeftBtn");
        Host.Click(row + "[3]/LeftBtn");
        Host.Click(row + "[4]/LeftBtn");
        Host.Click(row + "[4]/LeftBtn");
        Assert.Equal(new[] { "1", "102", "105", "114", "115" }, User.buildData);
        // The four buildings leave 20 gold and use up all of items 6 and 7.
        Assert.Equal(new[] { 20, 0, 0 }, new[] { Count("1"), Count("6"), Count("7") });

        // Dragging left closes the build page, and each page the buildings unlock now has its
        // button on the main screen.
        Host.Drag(-400, 0);
        Host.Wait(1);
        Assert.Null(Host.Find("BuildUi(Clone)"));
        foreach (string page in new[] { "Left/ShopBtn", "Left/DiamondShopBtn", "Left/MakeBtn", "Left/TrainBtn", "Top/GotoLeft" })
        {
            Assert.NotNull(Host.Find("MainUi(Clone)/" + page));
        }
    }

    [Fact]
    public void CraftChecksThenSpendsMaterialsAndPaysGoldItem()
    {
        const string row = "MakeUi(Clone)/Content/ItemEneity(Clone)";
        StartWith(u =>
        {
            u.level = 4;
            u.buildData.AddRange(new[] { "1", "105", "108" });
            u.packeageData["7"] = 2;
            u.packeageData["38"] = 10;
        });
        Host.Click("Left/MakeBtn");
        Host.Wait(1);
        Assert.Equal("铁锭", TextOf(row + "[0]/LeftBtn/ItemNameTxt"));
        Host.Click(row + "[0]/LeftBtn");
        // Without ore and coal, the first recipe is refused with its shortfall, and item 21 is not
        // made.
        Assert.Contains("缺少铁矿x2,煤炭x1", Tips());
        Assert.Equal(0, Count("21"));

        Assert.Equal("木板", TextOf(row + "[1]/LeftBtn/ItemNameTxt"));
        Host.Click(row + "[1]/LeftBtn");
        // The plank uses both of item 7 and gives one item 22.
        Assert.Equal(new[] { 0, 1 }, new[] { Count("7"), Count("22") });

        Assert.Equal("金砖", TextOf(row + "[18]/LeftBtn/ItemNameTxt"));
        Host.Click(row + "[18]/LeftBtn");
        // The row-18 recipe spends all ten of item 38, gives one item 90 and pays 4000 gold, and
        // its row then leaves the list.
        Assert.Equal(new[] { 0, 1, 4000 }, new[] { Count("38"), Count("90"), Count("1") });
        Assert.Contains("奖励4000金币!", TextOf("RecordUi(Clone)/RecordText"));
        Assert.DoesNotContain("金砖", Host.Show("MakeUi(Clone)/Content"));

        Host.Click("MakeUi(Clone)/Top/GotoLeft");
        Host.Wait(1);
        Assert.Null(Host.Find("MakeUi(Clone)"));
        // Going back shows the new gold count on the main screen.
        Assert.Equal("4000", TextOf("MainUi(Clone)/Content/GoodsItem(Clone)/GoodsCount"));
    }

    [Fact]
    public void ShopBuysByTapByCountAndForDiamonds()
    {
        const string row = "ShopUi(Clone)/Content/ItemEneity(Clone)";
        const string window = "ShopUi(Clone)/GoldBuyWindow/";
        StartWith(u =>
        {
            u.level = 4;
            u.buildData.AddRange(new[] { "1", "102" });
            u.packeageData["1"] = 100;
            u.packeageData["2"] = 5;
        });
        Host.Click("Left/ShopBtn");
        Host.Wait(1);
        Assert.NotNull(Host.Find("ShopUi(Clone)/TipsObj"));
        Host.Click(row + "/LeftBtn");
        // A tap on the first row buys one item 3 for one gold, taking gold from 100 to 99.
        Assert.Equal(new[] { 99, 1 }, new[] { Count("1"), Count("3") });

        // Salt (96) is an item a new save has never held.
        Assert.Equal("食盐", TextOf(row + "[13]/LeftBtn/ItemNameTxt"));
        // Holding the pointer down past a second opens the count window instead of buying.
        Host.PointerDown(row + "[13]/LeftBtn");
        Host.Wait(1.2f);
        Host.PointerUp(row + "[13]/LeftBtn");
        Host.Click(window + "InputBuyBtn");
        Assert.Contains("请输入数量!", Tips());
        Host.Type(window + "InputCount", "5");
        // Five salt at 30 each totals 150, which is 51 more than the 99 gold held.
        Assert.Equal("总价:150", TextOf(window + "InputPriceText"));
        Host.Click(window + "InputBuyBtn");
        Assert.Contains("缺少51金币.", Tips());
        // A count that no longer parses clears the total: nothing is charged for it.
        Host.Type(window + "InputCount", "3");
        // Typing 3 and then 3x shows that the total drops to 0 on a failed parse rather than
        // keeping the last good total.
        Host.Type(window + "InputCount", "3x");
        Assert.Equal("总价:0", TextOf(window + "InputPriceText"));
        Host.Click(window + "InputBuyBtn");
        Assert.Equal(99, Count("1"));
        Host.Type(window + "InputCount", "3");
        Host.Click(window + "InputBuyBtn");
        // Three salt cost 90, leaving 9 gold, and the window closes after the buy.
        Assert.Equal(new[] { 9, 3 }, new[] { Count("1"), Count("96") });
        Assert.Null(Host.Find("ShopUi(Clone)/GoldBuyWindow"));

        Host.Click(row + "[14]/DiamondBtn");
        Assert.Equal("钻石:10", TextOf("DiamondWindow/BtnView/Btn3/PriceTxt"));
        Host.Click("DiamondWindow/BtnView/Btn3");
        // Option 3 costs 10 diamonds against the 5 held, so the tip reports a shortfall of 5.
        Assert.Contains("缺少5钻石.", Tips());
        Host.Click("DiamondWindow/BtnView/Btn1");
        // Option 1 takes one diamond and gives one spice (item 97), which the record reports.
        Assert.Equal(new[] { 4, 1 }, new[] { Count("2"), Count("97") });
        Assert.Null(Host.Find("ShopUi(Clone)/DiamondWindow"));
        Assert.Contains("获得香料x1", TextOf("RecordUi(Clone)/RecordText"));
    }

    [Fact]
    public void DiamondShopPaysVideoAndSellsBoostsShownOwnedOnReturn()
    {
        const string view = "DiamondUi(Clone)/ItemView/";
        // The save holds the 20 diamonds StartWith seeds.
        StartWith(u => u.buildData.AddRange(new[] { "1", "102" }));
        Host.Click("Left/DiamondShopBtn");
        Host.Wait(1);
        // Btn7 is refused with the watch-video tip, and no talent is added.
        Host.Click(view + "Btn7");
        Assert.Contains("钻石不足,请观看视频!", Tips());
        Assert.Empty(User.talentList);

        // The video button adds 20 diamonds at once, making 40, and its tip appears after half a
        // second.
        Host.Click("DiamondUi(Clone)/Main/GetDiamondBtn");
        Assert.Equal(40, Count("2"));
        Host.Wait(0.5f);
        Assert.Contains("获得钻石x20", Tips());

        Host.Click(view + "Btn3");
        Host.Click(view + "Btn9");
        // Btn3 and Btn9 together take 30 of the 40 diamonds, turn on Alchemy5x and add one item
        // 95.
        Assert.Equal(new[] { 10, 1 }, new[] { Count("2"), Count("95") });
        Assert.True(CollectManager.Instance.Alchemy5x);
        Host.Click(view + "Btn4");
        // With 10 diamonds left, Btn4 does not set offLineCollect_6h.
        Assert.False(User.offLineCollect_6h);

        Host.Click("DiamondUi(Clone)/Top/GotoLeft");
        Host.Wait(1);
        Host.Click("Left/DiamondShopBtn");
        Host.Wait(1);
        // After the page is reopened, HasItem marks Btn3 as owned and leaves Btn4 unmarked.
        Assert.NotNull(Host.Find(view + "Btn3/HasItem"));
        Assert.Null(Host.Find(view + "Btn4/HasItem"));
    }
}
