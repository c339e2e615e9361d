/*
 * Runs the territory screen: a team picker built from owned army units, items that accrue hourly
 * while away, and a button that loads the territory scene. Each OnEnable recomputes the team cap
 * and rebuilds the team list from userData.armyData and territoryTeam. It then adds accrued items
 * into dicGetItem using a time stored in PlayerPrefs and redraws them. Order matters because
 * InitKnapsackValue clamps against the maxTeamCount that InitMaxCount has just set. Collected
 * items go into packeageData with a line queued on the TipsText queue that TipsUi reads, and user
 * data is saved when the screen is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using UnityEngine.UI;
using System;

public class TerritoryUi : BaseUi
{
    private Button backBtn;

    /// <summary>
    /// 队伍
    /// </summary>
    private Text teamCountText;
    private Transform teamContent;
    private GameObject teamEneity;
    private int maxTeamCount;
    private int teamCount;
    /// <summary>
    /// Setting TeamCount also rewrites the label, so code that changes the count should go through
    /// the property rather than the field.
    /// </summary>
    public int TeamCount
    {
        get
        {
            return teamCount;
        }
        set
        {
            teamCount = value;
            teamCountText.text = "队伍人数 " + teamCount + "/" + maxTeamCount;
        }
    }

    /// <summary>
    /// True while the summed team size is below the cap; with a cap of 3 and a count of 3 it
    /// returns false.
    /// </summary>
    public bool CanAddTeamCount()
    {
        if (teamCount >= maxTeamCount)
            return false;
        return true;
    }

    /// <summary>
    /// 收集
    /// </summary>
    private Button getItemBtn;
    /// <summary>
    /// Pending amounts per item id keep growing across enables until GetItemValue clears them.
    /// </summary>
    private Dictionary<string, int> dicGetItem = new Dictionary<string, int>();//当前时间下累积可以领取的历练

    /// <summary>
    /// 出发
    /// </summary>
    private Button gotoBtn;

    /// <summary>
    /// 每个时间段获得的历练,时间*物品
    /// </summary>
    private int nowTime;
    Dictionary<string, int> dicGetItemInTimes = new Dictionary<string, int>();
    /// <summary>
    /// One payout per full interval elapsed, capped at 10 payouts per visit.
    /// </summary>
    private int getItemDis = 3600;//领取事件物品间隔的时间

    private Transform itemContent;
    private GameObject itemEneity;

    private Button patrolBtn;

    private ExpeditionUi expeditionUi;
    private RecordUI recordUI;

    private GameObject firstTips;

    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        backBtn = transform.Find("Top/GotoRight").GetComponent<Button>();

        teamContent = GameTool.FindTheChild(gameObject, "TeamContent").transform;
        teamCountText = GameTool.GetTheChildComponent<Text>(gameObject, "TeamCountText");
        teamEneity = Resources.Load("UIPrefabs/SelectCountItem") as GameObject;

        getItemBtn = GameTool.GetTheChildComponent<Button>(gameObject, "CollectBtn");
        gotoBtn = GameTool.GetTheChildComponent<Button>(gameObject, "PatrolBtn");

        itemContent = GameTool.GetTheChildComponent<Transform>(gameObject, "ItemContent");
        itemEneity = Resources.Load("UIPrefabs/ManorItem") as GameObject;

        patrolBtn = GameTool.GetTheChildComponent<Button>(gameObject, "PatrolBtn");

        firstTips = GameTool.FindTheChild(gameObject, "FirstTips").gameObject;
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.TerritoryUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;

        backBtn.onClick.AddListener(()=>
        {
            StartCoroutine("ToExpeditionUi");
        });
        getItemBtn.onClick.AddListener(GetItemValue);
        patrolBtn.onClick.AddListener(GoPatrol);
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        InitMaxCount();
        InitKnapsackValue();
        InitGetItem();
        ShowGetItem();
        // The hint shows only once: TipsLevel 5 becomes 6 here, and OnDisable saves it.
        if (UnitySingleton<DataManager>.Instance.userData.TipsLevel == 5)
        {
            GameTool.GetTheChildComponent<Image>(patrolBtn.gameObject,"TipsImg").color = new Color(1, 1, 1, 1);
            firstTips.SetActive(true);
            UnitySingleton<DataManager>.Instance.userData.TipsLevel = 6;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Saving on disable persists TipsLevel and any territoryTeam corrections made in
        // InitKnapsackValue.
        UnitySingleton<DataManager>.Instance.SaveUserData();
    }
    void Update()
    {
        UiPage();
    }

    void FixedUpdate()
    {
        //页面向右滑
        if (toRight)
        {
            toRight = false;
            if (!onMove)
                StartCoroutine("ToExpeditionUi");
        }
    }

    void InitMaxCount()
    {
        // The cap is 1 plus one for each of item ids 84 to 88 held in packeageData, so it ranges
        // from 1 to 6. For example, holding ids 84 and 86 gives 3.
        maxTeamCount = 1;
        for (int i = 84; i <= 88; i++)
        {
            if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(i.ToString()))
            {
                maxTeamCount++;
            }
        }
        teamCountText.text = "队伍人数 " + TeamCount + "/" + maxTeamCount;
    }

    IEnumerator SetContent()
    {
        yield return new WaitForSeconds(0.1f);
        // Sets one 100-unit row per child, counted 0.1 s after the call.
        teamContent.GetComponent<RectTransform>().sizeDelta = new Vector2(teamContent.GetComponent<RectTransform>().sizeDelta.x,teamContent.childCount * 100);
    }

    /// <summary>
    /// 初始化左侧背包数值
    /// </summary>
    void InitKnapsackValue()
    {
        // Resetting through the property makes the label restart at 0 before the per-unit totals
        // are added back.
        TeamCount = 0;
        GameTool.RemoveAllChild(teamContent);

        //遍历数据
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicRisker.Count; i++)
        {
            if(UnitySingleton<DataManager>.Instance.userData.armyData.ContainsKey(i.ToString()))
            {
                //队伍不存在或为0,规范队伍数据
                if(UnitySingleton<DataManager>.Instance.userData.armyData[i.ToString()] == 0)
                {
                    // A unit type with none owned has its team entry forced to 0 and gets no list
                    // row.
                    UnitySingleton<DataManager>.Instance.userData.territoryTeam[i.ToString()] = 0;
                }
                else
                {
                    GameObject go = Instantiate(teamEneity);
                    go.transform.SetParent(teamContent);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    //修改数值
                    int teamValue = 0;
                    if (UnitySingleton<DataManager>.Instance.userData.territoryTeam.ContainsKey(i.ToString()))
                    {
                        teamValue = UnitySingleton<DataManager>.Instance.userData.territoryTeam[i.ToString()];
                        //如果队伍大于我所拥有的
                        if (UnitySingleton<DataManager>.Instance.userData.armyData.ContainsKey(i.ToString()))
                        {
                            // A stored team size larger than the owned count is lowered to that
                            // count and written back to territoryTeam.
                            if (UnitySingleton<DataManager>.Instance.userData.armyData[i.ToString()] < teamValue)
                            {
                                teamValue = UnitySingleton<DataManager>.Instance.userData.armyData[i.ToString()];
                                UnitySingleton<DataManager>.Instance.userData.territoryTeam[i.ToString()] = UnitySingleton<DataManager>.Instance.userData.armyData[i.ToString()];
                            }
                        }

                        //修改队伍数
                        if (teamValue + TeamCount > maxTeamCount)
                        {
                            teamValue = maxTeamCount - TeamCount;
                        }
                        TeamCount += teamValue;
                    }
                    // A row is created even when teamValue is 0 or the id has no team entry, so
                    // every owned unit type appears.
                    go.AddComponent<TerritoryItemScript>().InitTrain(i.ToString(), teamValue);
                }
            }
        }
        //设置content的高度
        StartCoroutine("SetContent");
     }

    void InitGetItem()
    {
        //上次获得的时间
        int lastTime = PlayerPrefs.GetInt("TerritoryGetTime");
        // DateTime ticks are 100 ns each. Subtracting the tick count of the Unix epoch and
        // dividing by 10,000,000 gives whole seconds since that epoch.
        nowTime = (int)((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000);
        dicGetItemInTimes = UnitySingleton<DataManager>.Instance.userData.TerrItems;
        // This needs strictly more than one interval: exactly 3600 s elapsed pays nothing and
        // leaves the stored time unchanged.
        if (nowTime - lastTime> getItemDis)
        {
            //获取最多10小时
            int count = (nowTime - lastTime) / getItemDis;
            if (count > 10)
                count = 10;
            for (int i = 1; i <= Singleton<CfgController>.Instance.dicItem.Count; i++)
            {
                //如果有这个物品
                if (dicGetItemInTimes.ContainsKey(i.ToString()))
                {
                    //添加到可以领取的物品中
                    if (dicGetItemInTimes[i.ToString()] > 0)
                    {
                        if (!dicGetItem.ContainsKey(i.ToString()))
                        {
                            dicGetItem.Add(i.ToString(), dicGetItemInTimes[i.ToString()] * count);
                        }
                        else
                        {
                            dicGetItem[i.ToString()] += dicGetItemInTimes[i.ToString()] * count;
                        }
                    }
                }
            }
            // Stored collection time; e.g. 7,300 s elapsed leaves a remainder of 100, so lastTime
            // becomes nowTime - 100 and the partial hour keeps counting.
            lastTime = nowTime - (nowTime - lastTime)%getItemDis;
        }
        // This is written back on every enable; when no interval has passed, it stores the
        // unchanged lastTime.
        PlayerPrefs.SetInt("TerritoryGetTime", lastTime);
    }

    /// <summary>
    /// 初始化可领取的资源
    /// </summary>
    void ShowGetItem()
    {
        GameTool.RemoveAllChild(itemContent);
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicItem.Count; i++)
        {
            // Only ids 1 to dicItem.Count with a positive pending amount get a row.
            if(dicGetItem.ContainsKey(i.ToString()))
            {
                if (dicGetItem[i.ToString()] > 0)
                {
                    GameObject go = Instantiate(itemEneity);
                    go.transform.SetParent(itemContent);
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.GetComponent<ManorItemScript>().Init(Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).Name, dicGetItem[i.ToString()]);
                }
            }
        }
        StartCoroutine("SetItemContent");
    }

    IEnumerator SetItemContent()
    {
        yield return new WaitForSeconds(0.1f);
        itemContent.GetComponent<RectTransform>().sizeDelta = new Vector2(itemContent.GetComponent<RectTransform>().sizeDelta.x, itemContent.childCount * 100);
    }

    /// <summary>
    /// 向背包添加数值
    /// </summary>
    void GetItemValue()
    {
        // Adds each positive pending amount to packeageData, creating the entry if absent, and
        // queues a name+amount line on TipsText, which TipsUi dequeues.
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicItem.Count; i++)
        {
            if (dicGetItem.ContainsKey(i.ToString()))
            {
                if (dicGetItem[i.ToString()] > 0)
                {
                    if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(i.ToString()))
                    {
                        UnitySingleton<DataManager>.Instance.userData.packeageData[i.ToString()] += dicGetItem[i.ToString()];
                    }
                    else
                    {
                        UnitySingleton<DataManager>.Instance.userData.packeageData.Add(i.ToString(), dicGetItem[i.ToString()]);
                    }
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).Name + "+" + dicGetItem[i.ToString()]);
                }
            }
        }
        // Pending amounts and their rows are cleared together, so a second press adds nothing
        // until more time accrues.
        dicGetItem.Clear();
        GameTool.RemoveAllChild(itemContent);
    }

    /// <summary>
    /// 出征
    /// </summary>
    void GoPatrol()
    {
        // The hint image is hidden on any press, even when departure is refused.
        GameTool.GetTheChildComponent<Image>(patrolBtn.gameObject, "TipsImg").color = new Color(1, 1, 1, 0);
        if(teamIsNull())
        {
            UnitySingleton<TipsTextManager>.Instance.RecordText = "请携带队伍再出征!";
            return;
        }
        // IsTerrScene is set before the UIs are hidden and the scene load starts.
        UnitySingleton<Switch_script>.Instance.IsTerrScene = true;
        UnitySingleton<UiManager>.Instance.HideSingleUI(E_UIID.RecordUi);
        UnitySingleton<UiManager>.Instance.HideSingleUI(uiid);
        Singleton<SceneController>.Instance.LoadSceneAsync("TerritoryScene");
    }

    /// <summary>
    /// 派遣界面的出入栈
    /// </summary>
    IEnumerator ToExpeditionUi()
    {
        // A slide already in progress keeps a second trigger from starting another.
        if (onMove)
            yield break;
        onMove = true;
        UnitySingleton<UiManager>.Instance.ShowUI(E_UIID.ExpeditionUi);
        expeditionUi = GameObject.Find("ExpeditionUi(Clone)").GetComponent<ExpeditionUi>();
        recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
        expeditionUi.RightIn();
        recordUI.RightIn();
        LeftOut();
        yield return new WaitForSeconds(0.5f);
        UnitySingleton<UiManager>.Instance.HideSingleUI(uiid);
    }

    /// <summary>
    /// True when no risker id from 1 to dicRisker.Count has a positive territoryTeam entry, which
    /// includes an empty dictionary.
    /// </summary>
    bool teamIsNull()
    {
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicRisker.Count; i++)
        {
            if (UnitySingleton<DataManager>.Instance.userData.territoryTeam.ContainsKey(i.ToString()))
            {
                if (UnitySingleton<DataManager>.Instance.userData.territoryTeam[i.ToString()] > 0)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
