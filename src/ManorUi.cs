/*
 * Shows the manor screen: a list of unlocked workers, a worker count against a capacity, a timed
 * collect button with a fill bar, and a summary of what the workers have gathered. On each enable
 * it works out the worker cap from owned buildings, rebuilds the worker list, subscribes to worker
 * and auto-collect messages, and picks the highest manor item held to choose which collect config
 * to use. Update keeps the fill bar and countdown in step with CollectManager's timers every
 * frame. A manual collect rolls random amounts from the config string and restarts the timer.
 * Leaving slides the main and record screens in and this one out, then hides it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManorUi : BaseUi {
    private Button backBtn;            //退出庄园按钮
    private Text workerCountText;      //工人个数文本
    private Button collectBtn;         //收集按钮
    private Image collectImg;          //收集进度条
    private Transform worker;          //工人节点
    private GameObject workerItem;     //工人预制
    private Text timeText;             //收获剩余时间
    private int[] showCollect;         //展示用数组
    private GameObject collectItem;    //收获预制
    private Transform getContent;      //收获content
    private MainUi mainUi; //主界面脚本
    private RecordUI recordUI;         //收集记录脚本
    public GameObject firstTips;

    /// <summary>
    /// Caches the child widgets by path, plus objects found by scene-wide name and two prefabs
    /// loaded from Resources; everything below uses these references.
    /// </summary>
    protected override void InitUiOnAwake() {
        base.InitUiOnAwake();
        backBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();
        workerCountText = transform.Find("Left/CountText").GetComponent<Text>();
        collectBtn = transform.Find("Left/CollectBtn").GetComponent<Button>();
        collectImg = collectBtn.transform.Find("CollectImg").GetComponent<Image>();
        worker = GameObject.Find("WorkerContent").transform;
        workerItem = Resources.Load("UIPrefabs/SelectCountItem") as GameObject;
        timeText = GameObject.Find("TimeText").GetComponent<Text>();
        collectItem = Resources.Load("UIPrefabs/ManorItem") as GameObject;
        getContent = GameObject.Find("GetContent").transform;
    }

    /// <summary>
    /// Registers this screen as a normal-root ManorUi that is never destroyed, then wires the
    /// buttons. The back button starts the same ToMainUi transition that a left swipe triggers from
    /// FixedUpdate.
    /// </summary>
    protected override void InitDataOnAwake() {
        base.InitDataOnAwake();

        uiid = E_UIID.ManorUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;

        backBtn.onClick.AddListener(() => { StartCoroutine("ToMainUi"); });
        collectBtn.onClick.AddListener(Collect);
    }

    protected override void OnEnable() {
        base.OnEnable();

        // The worker cap starts at 5 and gains 5 for each id from 1 to 100 found in buildData.
        // Example: with buildings "3" and "7" owned, MaxWorker becomes 15. It is recomputed on
        // every enable, so buildings gained while the screen was hidden count.
        UnitySingleton<CollectManager>.Instance.MaxWorker = 5;
        for (var i = 1; i <= 100; i++) {
            if (UnitySingleton<DataManager>.Instance.userData.buildData.Contains(i.ToString())) {
                UnitySingleton<CollectManager>.Instance.MaxWorker += 5;
            }
        }

        // The list is built before the count text, because InitWorkerView resets WorkerCount to 0
        // first.
        InitWorkerView();
        workerCountText.text = UnitySingleton<CollectManager>.Instance.WorkerCount + "/" + UnitySingleton<CollectManager>.Instance.MaxWorker;

        // The same method is removed in OnDisable, so opening the screen again adds no second one.
        SendMessageCenter.AddMessageListener(E_MessageType.WorkerMessage, ShowWorkerCount);

        // Each auto-collect rebuilds the gathered-items summary while the screen is open;
        // OnDisable removes this listener too.
        SendMessageCenter.AddMessageListener(E_MessageType.AutoCollectMessage, InitGetView);
        // The loop runs upward, so manorMaxId ends as the highest id from 75 to 83 held in
        // packeageData. If none is held, it keeps the value it already had, which is "1" at first.
        for (int i = 75; i <= 83; i++) {
            if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(i.ToString())) {
                manorMaxId = i.ToString();
            }
        }
        // manorValue is the config string that Collect parses into item ids and roll ranges.
        manorValue = Singleton<CfgController>.Instance.ReadManorCfg(manorMaxId).ManorCount;
    }

    protected override void OnDisable() {
        base.OnDisable();
        SendMessageCenter.RemoveMessageListener(E_MessageType.WorkerMessage, ShowWorkerCount);
        SendMessageCenter.RemoveMessageListener(E_MessageType.AutoCollectMessage, InitGetView);
    }

    /// <summary>
    /// Handler for WorkerMessage; it writes the same "count/max" text as OnEnable.
    /// </summary>
    private void ShowWorkerCount() {
        workerCountText.text = UnitySingleton<CollectManager>.Instance.WorkerCount + "/" + UnitySingleton<CollectManager>.Instance.MaxWorker;
    }

    protected override void Start() {
        base.Start();
        // The PlayerPrefs flag makes the first-visit tip appear only once per device.
        if (PlayerPrefs.GetInt("FirstManor") == 0) {
            firstTips.SetActive(true);
            PlayerPrefs.SetInt("FirstManor", 1);
        } else {
            firstTips.SetActive(false);
        }
        // Below tips level 4 the collect button's tip image is made visible, and the level is
        // raised to 4, so this happens at most once per save. Collect hides the image again.
        if (UnitySingleton<DataManager>.Instance.userData.TipsLevel < 4) {
            GameTool.GetTheChildComponent<Image>(collectBtn.gameObject, "TipsImg").color = new Color(1,1,1, 1);
            UnitySingleton<DataManager>.Instance.userData.TipsLevel = 4;
        }
        // Fills the summary once at start; after that, AutoCollectMessage refreshes it.
        InitGetView();
    }

    private void Update() {
        //进度条与剩余时间的匹配
        if (UnitySingleton<CollectManager>.Instance.CollectTime > 0||collectImg.fillAmount>0) {
            // The fill rises as the timer drains. Example: max 10 and 4 left gives 1 - 0.4 = 0.6,
            // and the bar is full when the timer reaches 0. Once the bar is above zero it keeps
            // being updated, even after the timer runs out.
            collectImg.fillAmount =1-UnitySingleton<CollectManager>.Instance.CollectTime / UnitySingleton<CollectManager>.Instance.CollectMaxTime;
        }
        // The auto-collect countdown is cut to whole seconds for display, so 4.9 shows as 4.
        timeText.text = "下次收获: "+ (int)UnitySingleton<CollectManager>.Instance.AutoCollect;

        UiPage();
    }

    /// <summary>
    /// toLeft acts as a one-shot request that is cleared on read. The onMove check stops a second
    /// transition from starting while one is already running.
    /// </summary>
    private void FixedUpdate() {
        if (toLeft) {
            toLeft = false;
            if (!onMove) {
                StartCoroutine("ToMainUi");
            }
        }
    }

    /// <summary>
    /// Only works when the timer is at or below 0; clicks during the countdown only play the sound
    /// and hide the tip.
    /// </summary>
    private void Collect() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        GameTool.GetTheChildComponent<Image>(collectBtn.gameObject, "TipsImg").color = new Color(1, 1, 1,0);
        //收集一次后计数是否为零，为零则加值
        if (UnitySingleton<CollectManager>.Instance.CollectTime <= 0) {
            // manorValue is read as entries split by ';', each in the form "itemId,min,max".
            // Example: "5,2,6" adds 2 to 5 of item 5, since Random.Range with int bounds excludes
            // the max.
            string[] value = manorValue.Split(new char[] { ';' });
            for (int i = 0; i < value.Length; i++) {
                string itemId = value[i].Split(new char[] { ',' })[0];
                int randomNum = UnityEngine.Random.Range(int.Parse(value[i].Split(new char[] { ',' })[1]), int.Parse(value[i].Split(new char[] { ',' })[2]));
                // Only items already held are credited, and a roll of 0 adds nothing and shows no
                // tip.
                if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemId)&&randomNum!=0) {
                    UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] += randomNum;
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(Singleton<CfgController>.Instance.ReadItemCfg(itemId).Name +"+"+randomNum);
                }
            }
            // Resetting the timer to its maximum empties the fill bar and blocks collecting until
            // it runs down.
            UnitySingleton<CollectManager>.Instance.CollectTime= UnitySingleton<CollectManager>.Instance.CollectMaxTime;
        }
    }

    /// <summary>
    /// 初始化工人
    /// </summary>
    private void InitWorkerView() {
        // Clears both the old entries and the count before rebuilding. The worker items set up
        // with InitWorker are expected to add to WorkerCount again.
        GameTool.RemoveAllChild(worker);
        UnitySingleton<CollectManager>.Instance.WorkerCount = 0;
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicWorker.Count; i++) {
            // A worker is listed when its required building is owned or it needs none, and its
            // level is at or below the player's level. Config ids are assumed to run from 1 to
            // dicWorker.Count without gaps.
            if (UnitySingleton<DataManager>.Instance.userData.buildData.Contains(Singleton<CfgController>.Instance.ReadWorkerCfg(i.ToString()).NeedBuildId) || Singleton<CfgController>.Instance.ReadWorkerCfg(i.ToString()).NeedBuildId == "") {
                if (Singleton<CfgController>.Instance.ReadWorkerCfg(i.ToString()).Level <= UnitySingleton<DataManager>.Instance.userData.level) {
                    // This local shadows the worker field, so the field is reached through
                    // this.worker inside the loop.
                    GameObject worker = Instantiate(workerItem);
                    worker.transform.SetParent(this.worker);
                    worker.transform.localScale = new Vector3(1, 1, 1);
                    worker.AddComponent<WorkerItemScript>().InitWorker(i.ToString());
                }
            }
        }
        // The local is out of scope here, so worker is the content field whose height gets set.
        StartCoroutine("SetContentHeight", worker);
    }

    /// <summary>
    /// 初始化工人收集内容
    /// </summary>
    private void InitGetView() {
        // ShowCollect is indexed by item id. Index 0 and zero amounts are skipped, so only real
        // gathered items get a row.
        showCollect = UnitySingleton<CollectManager>.Instance.ShowCollect;
        GameTool.RemoveAllChild(getContent);
        for (int i = 0; i < showCollect.Length; i++) {
            if (showCollect[i] != 0 && i != 0) {
                GameObject getItem = Instantiate(collectItem);
                getItem.transform.SetParent(getContent);
                getItem.transform.localScale = new Vector3(1, 1, 1);
                // The prefab is expected to carry ManorItemScript already, unlike the worker
                // items, which get their script added.
                getItem.GetComponent<ManorItemScript>().Init(Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).Name,showCollect[i]);
            }
        }
        StartCoroutine("SetGetContentHeight");
    }

    #region 协程
    /// <summary>
    /// 设置需要滑动内容的高度
    /// </summary>
    private IEnumerator SetContentHeight(Transform content) {
        // The height is set from the child count after a 0.2 s wait rather than in the same frame.
        // Each worker row takes 100 units, so 4 workers give 400.
        yield return new WaitForSeconds(0.2f);
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, content.childCount * 100);
    }

    /// <summary>
    /// 设置收集详情高度
    /// </summary>
    private IEnumerator SetGetContentHeight() {
        // Rows take 35 units in pairs, using integer math, plus a 35-unit margin. Example: 5 items
        // give 175 / 2 = 87, plus 35 = 122.
        yield return new WaitForSeconds(0.2f);
        getContent.GetComponent<RectTransform>().sizeDelta = new Vector2(getContent.GetComponent<RectTransform>().sizeDelta.x, getContent.childCount * 35 / 2 + 35);
    }
    /// <summary>
    /// Moves back to the main screen. It shows the record and main UIs, finds their instances by
    /// clone name, slides both in, slides this one out to the right, and hides it after the 0.5 s
    /// animation. onMove blocks the transition from running again.
    /// </summary>
    private IEnumerator ToMainUi() {
        if (onMove) yield break;
        onMove = true;
        UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.RecordUi, false);
        UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.MainUi, false);
        mainUi = GameObject.Find("MainUi(Clone)").GetComponent<MainUi>();
        recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
        mainUi.LeftIn();
        recordUI.LeftIn();

        RightOut();
        yield return new WaitForSeconds(0.5f);
        UnitySingleton<GameCore.UiManager>.Instance.HideSingleUI(uiid);
    }
    #endregion
    /// <summary>
    /// Filled in OnEnable from the manor config; Collect splits it on ';' and ','.
    /// </summary>
    string manorValue= "";    //采集的物资信息
    /// <summary>
    /// Id of the highest manor item held, from 75 to 83.
    /// </summary>
    string manorMaxId = "1";  //最高等级采集物
}
