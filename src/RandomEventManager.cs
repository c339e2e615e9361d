/*
 * Runs a countdown that broadcasts RandomEventMessage every 240 to 300 seconds. TriggerEvent picks
 * one of three offers: learning a talent for coins, selling items for coins, or lending items for
 * a chance at double back. It fills the InfoText, PriceText and GetText shown by RandomEventUi and
 * records the offer in type, talId, talPrice, itemId and itemCount. ClickEnter reads that saved
 * state to settle the offer against the user's packeageData and talentList, then broadcasts
 * RefreshWarehouse.
 */
using System;
using GameCore;
using UnityEngine;

public class RandomEventManager : UnitySingleton<RandomEventManager>
{
    private float minTime = 240;
    private float maxTime = 300;
    private float eventTime;
    private string infoText = "";
    private string priceText = "";
    private string getText = "";
    /// <summary>
    /// Five opening lines for talent offers; one is chosen at random per offer.
    /// </summary>
    private string[] talInfo = new string[5];
    private string talId = "0";
    /// <summary>
    /// Item ids offered in exchange events, filled by InitInfo with "5" through "20".
    /// </summary>
    private string[] exchangeInfo = new string[16];
    /// <summary>
    /// Item ids for lending events: "1" plus "5" through "20", 17 in all, filled by InitInfo.
    /// </summary>
    private string[] probInfo = new string[17];
    private string itemId = "0";
    /// <summary>
    /// These offer fields keep the most recent offer's values until another offer replaces them;
    /// ClickEnter treats 0 or "0" as no offer.
    /// </summary>
    private int itemCount = 0;
    private int talPrice = 0;
    public E_RandomEventType type = E_RandomEventType.Talent;

    public string InfoText { get => infoText; set => infoText = value; }
    public string PriceText { get => priceText; set => priceText = value; }
    public string GetText { get => getText; set => getText = value; }
    public float EventTime { get => eventTime; set => eventTime = value; }
    public float MinTime { get => minTime; set => minTime = value; }
    public float MaxTime { get => maxTime; set => maxTime = value; }

    void Start()
    {
        // The first event comes after a random 240 to 300 seconds; Random.Range with floats can
        // return either bound.
        EventTime = UnityEngine.Random.Range(MinTime, MaxTime);
        InitInfo();
    }

    void OnEnable()
    {
    }

  

    void OnDisable()
    {
    }

    void FixedUpdate()
    {
        if (EventTime > 0)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so this counts down
            // in game seconds.
            EventTime -= UnityEngine.Time.deltaTime;
        }
        else
        {
            // The countdown is re-rolled before the message goes out, so each interval is drawn
            // fresh in the 240 to 300 second range.
            EventTime = UnityEngine.Random.Range(MinTime, MaxTime);
             SendMessageCenter.SendMessage(E_MessageType.RandomEventMessage);
        }
    }

    public void TriggerEvent()
    {

        // No offer is made while a RandomEventUi clone is already in the scene or the user level
        // is below 3.
        if (GameObject.Find("RandomEventUi(Clone)")!=null || DataManager.Instance.userData.level < 3)
        {
            return;
        }

        // The integer overload excludes the upper bound, so val is 1, 2 or 3 with equal chance.
        int val = UnityEngine.Random.Range(1, 4);
        switch (val)
        {
            case 1:
                TalentEvent();
                break;
            case 2:
                ExchangeEvent();
                break;
            case 3:
                ProbabilityEvent();
                break;
        }
    }

 
    //交易天赋
    void TalentEvent()
    {
        type = E_RandomEventType.Talent;
        // Talent ids "1" through dicTalent.Count are scanned in order; the first one at or below
        // the user level and not yet learned is offered, so lower ids always come first.
        for (int i = 1; i <= CfgController.Instance.dicTalent.Count; i++)
        {
            if (CfgController.Instance.ReadTalentCfg(i.ToString()).Level <= DataManager.Instance.userData.level 
                && !DataManager.Instance.userData.talentList.Contains(i.ToString()))
            {
                int index = UnityEngine.Random.Range(0, talInfo.Length);
               
                InfoText = talInfo[index] + "[" + CfgController.Instance.ReadTalentCfg(i.ToString()).Name + "]";
                GetText = "(" + CfgController.Instance.ReadTalentCfg(i.ToString()).Item + ")";
                talId = i.ToString();
                // The price rises with the talent's level: level 1 costs 100 coins, level 4 costs
                // 2000, and any level past 6 costs 1000000.
                switch (CfgController.Instance.ReadTalentCfg(i.ToString()).Level)
                {
                    case 1:
                        talPrice = 100;
                        PriceText = "金币x" + talPrice;
                        break;
                    case 2:
                        talPrice = 300;
                        PriceText = "金币x" + talPrice;
                        break;
                    case 3:
                        talPrice = 800;
                        PriceText = "金币x" + talPrice;
                        break;
                    case 4:
                        talPrice = 2000;
                        PriceText = "金币x" + talPrice;
                        break;
                    case 5:
                        talPrice = 50000;
                        PriceText = "金币x" + talPrice;
                        break;
                    case 6:
                        talPrice = 200000;
                        PriceText = "金币x" + talPrice;
                        break;
                    default:
                        talPrice = 1000000;
                        PriceText = "金币x" + talPrice;
                        break;
                }
                UiManager.Instance.ShowUI(E_UIID.RandomEventUi);
                return;
            }
        }
        // When no talent is both within the user level and unlearned, a lending event is offered
        // instead.
        ProbabilityEvent();
    }

    //交易道具
    void ExchangeEvent()
    {
        type = E_RandomEventType.Exchange;
        int index = UnityEngine.Random.Range(0, exchangeInfo.Length);
        // An item above the user level is rejected, and a new one is drawn through a recursive
        // call.
        if (DataManager.Instance.userData.level < CfgController.Instance.ReadItemCfg(exchangeInfo[index]).Level)
        {
            ExchangeEvent();
            return;
        }
        InfoText = "神秘商人向你收购" + CfgController.Instance.ReadItemCfg(exchangeInfo[index]).Name;
        itemId = exchangeInfo[index];
        // The amount asked drops as item level rises: 200 for levels 1 and 2, 100 for level 3,
        // down to 5 for levels past 6.
        switch (CfgController.Instance.ReadItemCfg(itemId).Level)
        {
            case 1:
                itemCount = 200;
                PriceText = CfgController.Instance.ReadItemCfg(itemId).Name + "x" + itemCount;
                break;
            case 2:
                itemCount = 200;
                PriceText = CfgController.Instance.ReadItemCfg(itemId).Name + "x" + itemCount;
                break;
            case 3:
                itemCount = 100;
                PriceText = CfgController.Instance.ReadItemCfg(itemId).Name + "x" + itemCount;
                break;
            case 4:
                itemCount = 50;
                PriceText = CfgController.Instance.ReadItemCfg(itemId).Name + "x" + itemCount;
                break;
            case 5:
                itemCount = 20;
                PriceText = CfgController.Instance.ReadItemCfg(itemId).Name + "x" + itemCount;
                break;
            case 6:
                itemCount = 10;
                PriceText = CfgController.Instance.ReadItemCfg(itemId).Name + "x" + itemCount;
                break;
            default:
                itemCount = 5;
                PriceText = CfgController.Instance.ReadItemCfg(itemId).Name + "x" + itemCount;
                break;
        }
        // GetText is cleared so text from an earlier talent offer is not shown.
        GetText = "";
        UiManager.Instance.ShowUI(E_UIID.RandomEventUi);
    }

    //概率事件
    void ProbabilityEvent()
    {
        type = E_RandomEventType.Probability;
        int index = UnityEngine.Random.Range(0, probInfo.Length);
        if (DataManager.Instance.userData.level < CfgController.Instance.ReadItemCfg(probInfo[index]).Level)
        {
            ProbabilityEvent();
            return;
        }
        // Lending needs at least 10 of the drawn item in packeageData; otherwise an exchange offer
        // is made instead.
        if (!DataManager.Instance.userData.packeageData.ContainsKey(probInfo[index]) || DataManager.Instance.userData.packeageData[probInfo[index]] < 10)
        {
            ExchangeEvent();
            return;
        }
        InfoText = "一群难民向你借取" + CfgController.Instance.ReadItemCfg(probInfo[index]).Name + ",他们承诺会归还你";
        itemId = probInfo[index];
        // The loan is a tenth of the held amount, rounded down by integer division and capped at
        // 100000, so holding 257 gives 25.
        itemCount = DataManager.Instance.userData.packeageData[probInfo[index]] / 10;
        if (itemCount>100000)
        {
            itemCount = 100000;
        }
        PriceText = CfgController.Instance.ReadItemCfg(itemId).Name + "x" + itemCount;
        GetText = "";
        UiManager.Instance.ShowUI(E_UIID.RandomEventUi);
    }

    //初始化
    void InitInfo()
    {
        talInfo[0] = "一位魔法师愿意把毕生所学传授于你";
        talInfo[1] = "一位69岁老同志愿意把他的防身术传授给你";
        talInfo[2] = "一名懂王愿意把他懂的都教导于你";
        talInfo[3] = "一名战士愿意把他的成名技传授给你";
        talInfo[4] = "一位元素师愿意把毕生所学传授于你";
        // Index i maps to id i+5, so the 16 slots hold "5" to "20".
        for (int i = 0; i < exchangeInfo.Length; i++)
        {
            exchangeInfo[i] = (i + 5).ToString();
        }
        for (int i = 0; i < probInfo.Length; i++)
        {
            // Slot 0 is "1", and slots 1 to 16 map to i+4, which also gives "5" to "20".
            if (i == 0)
            {
                probInfo[i] = "1";
            }
            else
            {
                probInfo[i] = (i + 4).ToString();
            }
            
        }
    }

    public void ClickEnter()
    {
        // Each case runs only when its offer state is set, and then it closes RandomEventUi
        // whether or not the player could pay.
        switch (type)
        {
            case E_RandomEventType.Talent:
                if (talPrice!=0 && talId!="0")
                {
                    // Coins are read from packeageData key "1"; the talent is bought only when
                    // that balance covers talPrice.
                    if (DataManager.Instance.userData.packeageData["1"] < talPrice)
                    {
                        TipsTextManager.Instance.TipsText.Enqueue("金币不足");
                    }
                    else
                    {
                        DataManager.Instance.userData.packeageData["1"] -= talPrice;
                        if (!DataManager.Instance.userData.talentList.Contains(talId))
                        {
                            DataManager.Instance.userData.talentList.Add(talId);
                        }
                       
                        TipsTextManager.Instance.TipsText.Enqueue("金币-"+talPrice);
                        TipsTextManager.Instance.RecordText = "获得 [" + CfgController.Instance.ReadTalentCfg(talId).Name + "] 天赋技能";
                    }
                    UiManager.Instance.HideSingleUI(E_UIID.RandomEventUi);
                }
                break;
            case E_RandomEventType.Exchange:
                if (itemCount != 0 && itemId != "0")
                {
                    if (!DataManager.Instance.userData.packeageData.ContainsKey(itemId) || DataManager.Instance.userData.packeageData[itemId] < itemCount)
                    {
                        TipsTextManager.Instance.TipsText.Enqueue("物品数量不足");
                    }
                    else
                    {
                        DataManager.Instance.userData.packeageData[itemId] -= itemCount;
                        // Every exchange pays a flat 1000 coins into key "1", whatever the item or
                        // amount.
                        DataManager.Instance.userData.packeageData["1"] +=1000;
                        TipsTextManager.Instance.TipsText.Enqueue("金币+1000");
                        TipsTextManager.Instance.RecordText = CfgController.Instance.ReadItemCfg(itemId).Name + "-" + itemCount;
                    }
                    UiManager.Instance.HideSingleUI(E_UIID.RandomEventUi);
                }
                break;
            case E_RandomEventType.Probability:
                if (itemCount != 0 && itemId != "0")
                {
                    if (!DataManager.Instance.userData.packeageData.ContainsKey(itemId) || DataManager.Instance.userData.packeageData[itemId] < itemCount)
                    {
                        TipsTextManager.Instance.TipsText.Enqueue("物品数量不足");
                    }
                    else
                    {
                        // Random.Range(1, 11) gives 1 to 10: 7 to 10 (four in ten) loses the loan,
                        // and 1 to 6 (six in ten) returns double.
                        int value = UnityEngine.Random.Range(1, 11);
                        DataManager.Instance.userData.packeageData[itemId] -= itemCount;
                        if (value > 6)
                        {
                            TipsTextManager.Instance.RecordText = "他们一去不回，你血本无归。" + CfgController.Instance.ReadItemCfg(itemId).Name + "-" + itemCount;
                        }
                        else
                        {
                            // The loan was already subtracted, so adding twice back nets a gain of
                            // itemCount: lending 25 ends 25 up, while losing ends 25 down.
                            DataManager.Instance.userData.packeageData[itemId] += itemCount*2;
                            TipsTextManager.Instance.RecordText = "他们带回来了更多" + CfgController.Instance.ReadItemCfg(itemId).Name + "。" + CfgController.Instance.ReadItemCfg(itemId).Name+"+"+ itemCount * 2;
                        }

                    }
                    UiManager.Instance.HideSingleUI(E_UIID.RandomEventUi);
                }
                break;
        }

         // RefreshWarehouse is sent on every call, even when no offer state was set or payment
         // failed.
         SendMessageCenter.SendMessage(E_MessageType.RefreshWarehouse);
    }
}
