/*
 * Shop page where the diamond balance, kept in packeageData under "2", is spent on coins, two
 * talents, permanent collection upgrades, an alchemy bonus and a stackable compass item.
 * InitUiOnAwake finds each button by path, and InitDataOnAwake wires each one to a handler. The
 * one-time purchases check ownership first, then the balance, and only then deduct diamonds, set
 * the flag, queue a tip and write a record line. Most handlers then redraw the HasItem markers
 * from current state, and OnEnable redraws them whenever the page is shown. Leaving works through
 * ToMainUi, as in BuildUi.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameCore;

public class DiamondUi : BaseUi
{
    private Button backBtn;
    private Button getDiamondBtn;

    private Button getCoin1;
    private Button getCoin2;

    private Button getTalent1;
    private Button getTalent2;

    //炼金5倍,6小时采集上限，工人双倍速度，半冷却
    private Button alchemy5xBtn;
    private Button offLineCollect_6hBtn;
    private Button workerSpeed_2xBtn;
    private Button halfCollectTimeBtn;

    private Button startCompass;

    private MainUi mainUi;
    private RecordUI recordUI;

    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        backBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();
        getDiamondBtn = transform.Find("Main/GetDiamondBtn").GetComponent<Button>();

        // Buttons are looked up by child path under ItemView; Btn1 to Btn9 map to the handlers
        // wired in InitDataOnAwake.
        getCoin1 = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn1");
        getCoin2 = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn2");

        getTalent1 = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn7");
        getTalent2 = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn8");

        alchemy5xBtn = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn3");
        offLineCollect_6hBtn = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn4");
        workerSpeed_2xBtn = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn5");
        halfCollectTimeBtn = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn6");

        startCompass = GameTool.GetTheChildComponent<Button>(this.gameObject,"ItemView/Btn9");
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();

        this.uiid = E_UIID.DiamondUi;
        this.uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        this.uiType.UiRootType = E_UiRootType.Normal;
        this.uiType.audio = E_Audio.NotPlay;
        this.uiType.destroyType = E_DestroyType.NoDestroy;

        // Every button must already be assigned by InitUiOnAwake, since listeners are added to
        // them here.
        backBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine("ToMainUi");
        });

        getDiamondBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectMusic("click");

            // With ads off, 20 diamonds are granted at once. With ads on, this method only queues
            // a tip and calls ShowAds, and credits nothing itself.
            if (!AdsController.Instance.AdsIsOn)
            {
                TipsTextManager.Instance.TipsText.Enqueue("获得钻石x20");
                // Requires key "2" to exist, because += on a Dictionary indexer reads the value
                // first and throws KeyNotFoundException for a missing key.
                DataManager.Instance.userData.packeageData["2"] += 20;
            }
            else
            {
                TipsTextManager.Instance.TipsText.Enqueue("如加载不到视频则检查网络状态并稍等片刻后点击!");
                AdsController.Instance.ShowAds();
            }
        });

        getCoin1.onClick.AddListener(getCoin1Func);
        getCoin2.onClick.AddListener(getCoin2Func);

        getTalent1.onClick.AddListener(getTalent1Func);
        getTalent2.onClick.AddListener(getTalent2Func);

        alchemy5xBtn.onClick.AddListener(Alchemy5x);
        offLineCollect_6hBtn.onClick.AddListener(OffLineCollect_6h);
        workerSpeed_2xBtn.onClick.AddListener(DoubleWorkerSpeed);
        halfCollectTimeBtn.onClick.AddListener(HalfCollectTime);

        startCompass.onClick.AddListener(BuyStartCompass);

    }
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Both marker sets are redrawn on each show, so they match state that changed while the
        // page was hidden.
        InitCollectItem();
        InitTalentItem();
    }

    // Update is called once per frame
    void Update()
    {
        UiPage();
    }

    void FixedUpdate()
    {
        // toRight is consumed once per physics step and cleared before the onMove check, as in
        // BuildUi.
        if (toRight)
        {
            toRight = false;
            if (!onMove)
            {
                StartCoroutine("ToMainUi");
            }
        }
    }

    //获得一点金币
    void getCoin1Func()
    {
        AudioManager.Instance.PlayEffectMusic("click");

        // ContainsKey guards the diamond read, and the balance check keeps it from going below
        // zero. 50 diamonds buy 8000 coins, 160 coins per diamond. Key "1" must already exist for
        // the += to work.
        if (DataManager.Instance.userData.packeageData.ContainsKey("2") && DataManager.Instance.userData.packeageData["2"] >= 50)
        {
            DataManager.Instance.userData.packeageData["2"] -= 50;
            DataManager.Instance.userData.packeageData["1"] += 8000;
            TipsTextManager.Instance.TipsText.Enqueue("获得8000金币");
        }
        else
        {
            TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频.");
        }
    }

    void getCoin2Func()
    {
        AudioManager.Instance.PlayEffectMusic("click");

        // Same rule as getCoin1Func at a better rate: 500 diamonds buy 100000 coins, 200 per
        // diamond.
        if (DataManager.Instance.userData.packeageData.ContainsKey("2") && DataManager.Instance.userData.packeageData["2"] >= 500)
        {
            DataManager.Instance.userData.packeageData["2"] -= 500;
            DataManager.Instance.userData.packeageData["1"] += 100000;
            TipsTextManager.Instance.TipsText.Enqueue("获得十万金币");
        }
        else
        {
            TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频.");
        }

    }


    //初始化技能
    void InitTalentItem()
    {
        // Talent ids "5" and "6" belong to getTalent1 and getTalent2; an active HasItem child
        // marks a talent as owned.
        if (DataManager.Instance.userData.talentList.Contains("5"))
        {
            getTalent1.transform.Find("HasItem").gameObject.SetActive(true);
        }
        else
        {
            getTalent1.transform.Find("HasItem").gameObject.SetActive(false);
        }

        if (DataManager.Instance.userData.talentList.Contains("6"))
        {
            getTalent2.transform.Find("HasItem").gameObject.SetActive(true);
        }
        else
        {
            getTalent2.transform.Find("HasItem").gameObject.SetActive(false);
        }
    }

    void getTalent1Func()
    {
        AudioManager.Instance.PlayEffectMusic("click");

        // Ownership is tested before the balance, so an owned talent never costs diamonds again.
        // With exactly 99 diamonds the purchase goes through and leaves 0.
        if (DataManager.Instance.userData.talentList.Contains("5"))
        {
            TipsTextManager.Instance.TipsText.Enqueue("已拥有此技能!");
        }
        else if (DataManager.Instance.userData.packeageData["2"] < 99)
        {
            TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频!");
        }
        else
        {
            DataManager.Instance.userData.talentList.Add("5");
            DataManager.Instance.userData.packeageData["2"] -= 99;
            TipsTextManager.Instance.TipsText.Enqueue("钻石-99");
            // TipsText is a queue that can hold several messages, while RecordText holds one value
            // that this assignment replaces.
            TipsTextManager.Instance.RecordText = "获得技能 [抢占先机]!";
        }
        // Runs on every outcome, so the marker is also resynced after a refused click.
        InitTalentItem();
    }

    void getTalent2Func()
    {
        AudioManager.Instance.PlayEffectMusic("click");

        if (DataManager.Instance.userData.talentList.Contains("6"))
        {
            TipsTextManager.Instance.TipsText.Enqueue("已拥有此技能!");
        }
        else if (DataManager.Instance.userData.packeageData["2"] < 99)
        {
            TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频!");
        }
        else
        {
            DataManager.Instance.userData.talentList.Add("6");
            DataManager.Instance.userData.packeageData["2"] -= 99;
            TipsTextManager.Instance.TipsText.Enqueue("钻石-99");
            TipsTextManager.Instance.RecordText = "获得技能 [敏捷身姿]!";
        }
        InitTalentItem();
    }

    //改变采集技能
    void InitCollectItem()
    {
        // Alchemy5x is read from CollectManager while the other three flags come from userData, so
        // the markers depend on both holding current values.
        if (CollectManager.Instance.Alchemy5x)
        {
            alchemy5xBtn.transform.Find("HasItem").gameObject.SetActive(true);
        }
        else
        {
            alchemy5xBtn.transform.Find("HasItem").gameObject.SetActive(false);
        }

        if (DataManager.Instance.userData.offLineCollect_6h)
        {
            offLineCollect_6hBtn.transform.Find("HasItem").gameObject.SetActive(true);
        }
        else
        {
            offLineCollect_6hBtn.transform.Find("HasItem").gameObject.SetActive(false);
        }

        if (DataManager.Instance.userData.workerSpeed_x2)
        {
            workerSpeed_2xBtn.transform.Find("HasItem").gameObject.SetActive(true);
        }
        else
        {
            workerSpeed_2xBtn.transform.Find("HasItem").gameObject.SetActive(false);
        }

        if (DataManager.Instance.userData.halfCollectTime)
        {
            halfCollectTimeBtn.transform.Find("HasItem").gameObject.SetActive(true);
        }
        else
        {
            halfCollectTimeBtn.transform.Find("HasItem").gameObject.SetActive(false);
        }
    }

    void HalfCollectTime()
    {
        AudioManager.Instance.PlayEffectMusic("click");

        // One-time permanent upgrade at 99 diamonds, stored as a flag in userData; the order is
        // owned, then too few diamonds, then buy.
        if (DataManager.Instance.userData.halfCollectTime)
        { TipsTextManager.Instance.TipsText.Enqueue("已拥有!"); }
        else if (DataManager.Instance.userData.packeageData["2"] < 99)
        { TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频!"); }
        else
        {
            DataManager.Instance.userData.packeageData["2"] -= 99;
            DataManager.Instance.userData.halfCollectTime = true;
            TipsTextManager.Instance.TipsText.Enqueue("钻石-99");
            TipsTextManager.Instance.RecordText = "<color=lime>花费99钻石,获得采集镐冷却x0.5倍(永久有效)</color>";
        }
        InitCollectItem();
        // ResetSpeed is called after the flag has been written, so it sees the new value. It is
        // also called after a refused click.
        CollectManager.Instance.ResetSpeed();
    }

    void DoubleWorkerSpeed()
    {
        AudioManager.Instance.PlayEffectMusic("click");

        if (DataManager.Instance.userData.workerSpeed_x2)
        { TipsTextManager.Instance.TipsText.Enqueue("已拥有!"); }
        else if (DataManager.Instance.userData.packeageData["2"] < 99)
        { TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频!"); }
        else
        {
            DataManager.Instance.userData.packeageData["2"] -= 99;
            DataManager.Instance.userData.workerSpeed_x2 = true;
            TipsTextManager.Instance.TipsText.Enqueue("钻石-99");
            TipsTextManager.Instance.RecordText = "<color=lime>花费99钻石,获得双倍的工人工作速度!(永久有效)</color>";
        }

        InitCollectItem();
        // Same ordering as in HalfCollectTime: the flag is written before ResetSpeed reads
        // collection state.
        CollectManager.Instance.ResetSpeed();

    }

    void OffLineCollect_6h()
    {
        // Same ownership-then-balance order as the other upgrades. No speed call follows, so only
        // the markers are refreshed.
        if (DataManager.Instance.userData.offLineCollect_6h)
        { TipsTextManager.Instance.TipsText.Enqueue("已拥有!"); }
        else if (DataManager.Instance.userData.packeageData["2"] < 99)
        { TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频!"); }
        else
        {
            DataManager.Instance.userData.packeageData["2"] -= 99;
            DataManager.Instance.userData.offLineCollect_6h = true;
            TipsTextManager.Instance.TipsText.Enqueue("钻石-99");
            TipsTextManager.Instance.RecordText = "<color=lime>花费99钻石，现在收益时间上限提升为6小时!</color>";
        }

        InitCollectItem();
    }

    void Alchemy5x()
    {
        AudioManager.Instance.PlayEffectMusic("click");

        // Unlike the permanent upgrades, this state lives on CollectManager rather than userData.
        // It costs 20 diamonds, and a balance of exactly 20 passes the check.
        if (CollectManager.Instance.Alchemy5x)
        { TipsTextManager.Instance.TipsText.Enqueue("已拥有!"); }
        else if (DataManager.Instance.userData.packeageData["2"] < 20)
        { TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频!"); }
        else
        {
            CollectManager.Instance.Alchemy5x = true;
            DataManager.Instance.userData.packeageData["2"] -= 20;
            TipsTextManager.Instance.TipsText.Enqueue("钻石-20");
            TipsTextManager.Instance.RecordText = "<color=lime>花费20钻石,获得五倍淘金数量,持续时间(1小时)!</color>";
        }

        InitCollectItem();
    }

    void BuyStartCompass()
    {
        AudioManager.Instance.PlayEffectMusic("click");

        // The compass is a consumable with no ownership check, so each click with at least 10
        // diamonds buys one more.
        if (DataManager.Instance.userData.packeageData["2"] < 10)
        {
            TipsTextManager.Instance.TipsText.Enqueue("钻石不足,请观看视频!");
        }
        else
        {
            DataManager.Instance.userData.packeageData["2"] -= 10;

            // The first purchase adds key "95" with a count of 1, so no missing key is read; later
            // purchases increment it, so 2 becomes 3.
            if (!DataManager.Instance.userData.packeageData.ContainsKey("95"))
            {
                DataManager.Instance.userData.packeageData.Add("95", 1);
            }
            else
            {
                DataManager.Instance.userData.packeageData["95"]++;
            }

            TipsTextManager.Instance.TipsText.Enqueue("钻石-10");
            TipsTextManager.Instance.RecordText = "<color=lime>获得:起点罗盘x1(可快速回城).</color>";
        }
    }

    IEnumerator ToMainUi()
    {
        // The onMove guard keeps a second back press or swipe from starting another transition
        // once one has begun.
        if (!onMove)
        {
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.MainUi, false);
            mainUi = GameObject.Find("MainUi(Clone)").GetComponent<MainUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            mainUi.RightIn();
            recordUI.RightIn();
            LeftOut();
            // The page is hidden only after 0.5 s, while the started slide transitions run.
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(this.uiid);
        }
    }
}
