/*
 * Drives the main screen: it lists the items the player holds, grants a timed alchemy reward, and
 * routes button presses and swipes to the other screens. Each time it is enabled it recomputes the
 * alchemy level and rebuilds the item list. It also decides which buttons and hint markers show,
 * using the user data's TipsLevel, PlayerPrefs flags and built buildings. Each transition
 * coroutine checks and sets the shared onMove flag and drops the random-event listeners. It then
 * shows the target screen, slides the panels, and hides this screen after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using GameCore;


public class MainUi : BaseUi
{
    /// <summary>
    /// Filled by ShowItem from the user data's package map, keyed by item id as a string, with the
    /// held count as the value.
    /// </summary>
    private Dictionary<string, int> packeage = new Dictionary<string, int>();
    private Transform content;
    private GameObject item;
    private Button alchemyBtn;
    /// <summary>
    /// Cooldown length in seconds. Alchemy sets alchemyTime to it, and Update counts alchemyTime
    /// back down to drive filledImg.
    /// </summary>
    private const float alchemyMaxTime = 0.6f;
    private float alchemyTime = 0;
    private Image filledImg;
    private Button buildBtn;
    private Button shopBtn;
    private Button makeBtn;
    private Button rightBtn;
    private ManorUi manorUi;
    private Button leftBtn;
    private ExpeditionUi expeditionUi;
    private Button trainBtn;
    private Button diamondShopBtn;
    private BuildUi buildUi;
    private RecordUI recordUI;
    private ShopUi shopUi;
    private MakeUi makeUi;
    private DiamondUi diamondUi;
    private TrainUi trainUi;
    /// <summary>
    /// Swipe hint objects. InitRedPointTips and CheckoutBuild each play one of them for a single
    /// tutorial step.
    /// </summary>
    public GameObject moveToLeftObj;
    public GameObject moveToRigthObj;

    /// <summary>
    /// Looks up widgets by fixed hierarchy paths. If a child is renamed, Find returns null and the
    /// chained GetComponent call throws.
    /// </summary>
    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        content = GameTool.FindTheChild(gameObject, "Content");
        item = Resources.Load("UiPrefabs/GoodsItem") as GameObject;
        alchemyBtn = transform.Find("Left/AlchemyBtn").GetComponent<Button>();
        filledImg = alchemyBtn.transform.Find("FilledImg").GetComponent<Image>();
        buildBtn = transform.Find("Left/BuildBtn").GetComponent<Button>();
        shopBtn = transform.Find("Left/ShopBtn").GetComponent<Button>();
        makeBtn = transform.Find("Left/MakeBtn").GetComponent<Button>();
        rightBtn = transform.Find("Top/GotoRight").GetComponent<Button>();
        leftBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();
        trainBtn = transform.Find("Left/TrainBtn").GetComponent<Button>();
        diamondShopBtn = transform.Find("Left/DiamondShopBtn").GetComponent<Button>();
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.MainUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;
        // The alchemy button plays its own click sound inside Alchemy. Every other button plays
        // the sound here before starting its transition coroutine.
        alchemyBtn.onClick.AddListener(Alchemy);
        buildBtn.onClick.AddListener(() => {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine(ToBuildUi());
        });
        shopBtn.onClick.AddListener(() => {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine(ToShopUi());
        });
        makeBtn.onClick.AddListener(() => {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine(ToMakeUi());
        });
        rightBtn.onClick.AddListener(() => {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine(ToManorUi());
        });
        leftBtn.onClick.AddListener(() => {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine(ToExpeditionUi());
        });
        trainBtn.onClick.AddListener(() => {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine(ToTrainUi());
        });
        diamondShopBtn.onClick.AddListener(()=> {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine(ToDiamondUi());
        });
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Runs on every enable, so alchemyLevel always reflects the current package contents
        // before any alchemy click.
        CheckOutAlchemyCount();
        SendMessageCenter.AddMessageListener(E_MessageType.RefreshWarehouse, ShowItem);
        // Re-adds the random-event listener that each transition removes, so random events are
        // handled only while this screen is up.
        SendMessageCenter.AddMessageListener(E_MessageType.RandomEventMessage, RandomEventManager.Instance.TriggerEvent);
        ShowItem();
        InitRedPointTips();
        CheckoutBuild();
        // Re-centres the panel horizontally at width / 2 each time it is enabled.
        transform.position = new Vector3(width / 2, transform.position.y, transform.position.z);
    }

    protected override void OnDisable()
    {
        SendMessageCenter.RemoveMessageListener(E_MessageType.RefreshWarehouse, ShowItem);
        // Clearing the swipe flags keeps a swipe pending at the moment of hiding from being acted
        // on when the screen comes back.
        toLeft = false;
        toRight = false;
    }

    private void Update()
    {
        // Counts the cooldown down and fills the button image from 0 toward 1. With 0.3 s left,
        // the fill is 1 - 0.3 / 0.6 = 0.5.
        if (alchemyTime > 0)
        {
            alchemyTime -= Time.deltaTime;
            filledImg.fillAmount = 1 - alchemyTime / alchemyMaxTime;
        }
        UiPage();
    }

    private void FixedUpdate()
    {
        // Each swipe flag is cleared before it is acted on, so one swipe starts at most one
        // transition. toRight leads to the manor screen and toLeft to the expedition screen.
        if (toRight)//左滑
        {
            toRight = false;
            if (!onMove)
                StartCoroutine(ToManorUi());
        }
        else if (toLeft)//右滑
        {
            toLeft = false;
            if (!onMove)
                StartCoroutine(ToExpeditionUi());
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch. It walks ids 1 through the configured item count as strings,
    /// skipping 58–88, 90 and 101. It adds one row per id the player holds, labelled with the
    /// configured name and count. Runs on enable, after each alchemy reward, and on every
    /// RefreshWarehouse message while enabled.
    /// </summary>
    public void ShowItem()
    {
        GameTool.RemoveAllChild(content);
        packeage = DataManager.Instance.userData.packeageData;
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicItem.Count; i++)
        {
            if (i >= 58 && i <= 88)
                continue;
            if (i == 90)
                continue;
            if (i==101)
                continue;
            if (packeage.ContainsKey(i.ToString()))
            {
                // An id held with a zero or negative count gets no row.
                if (packeage[i.ToString()] <= 0)
                    continue;
                GameObject goodsItem = Instantiate(item);
                goodsItem.transform.SetParent(content);
                goodsItem.transform.localScale = new Vector3(1f, 1f, 1f);
                goodsItem.GetComponent<GoodsItemScript>().Init(Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).Name, packeage[i.ToString()]);
            }
        }
        StartCoroutine(SetContentHeight());
    }

    /// <summary>
    /// After 0.2 seconds, sets the scroll content height to 35 units per row; for example, 6 rows
    /// give 210.
    /// </summary>
    IEnumerator SetContentHeight()
    {
        yield return new WaitForSeconds(0.2f);
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, content.childCount * 35);
    }

    /// <summary>
    /// Always clears the alchemy hint. At TipsLevel 0 it advances the tutorial to 1 by revealing
    /// the build button with its hint. The reward itself is paid only once the cooldown has run
    /// out.
    /// </summary>
    private void Alchemy()
    {
        AudioManager.Instance.PlayEffectMusic("click");
        GameTool.GetTheChildComponent<Image>(alchemyBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 0f);
        if (DataManager.Instance.userData.TipsLevel == 0)
        {
            buildBtn.gameObject.SetActive(true);
            GameTool.GetTheChildComponent<Image>(buildBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
            DataManager.Instance.userData.TipsLevel = 1;
        }
        if (alchemyTime <= 0)
        {
            // The amount is alchemyLevel, or five times it while Alchemy5x is on; with
            // alchemyLevel 3 that gives 3 or 15. Package entry "1" must already exist, since += on
            // a missing key throws.
            if (CollectManager.Instance.Alchemy5x)
            {

                DataManager.Instance.userData.packeageData["1"] += DataManager.Instance.userData.alchemyLevel * 5;
                ShowItem();
                // Restarting the cooldown makes further clicks in the next 0.6 s only clear hints,
                // with no reward.
                alchemyTime = alchemyMaxTime;
                filledImg.fillAmount = 1;
                TipsTextManager.Instance.TipsText.Enqueue("获得 " + DataManager.Instance.userData.alchemyLevel * 5 + " 金币");
            }
            else
            {
                DataManager.Instance.userData.packeageData["1"] += DataManager.Instance.userData.alchemyLevel;
                ShowItem();
                alchemyTime = alchemyMaxTime;
                filledImg.fillAmount = 1;
                TipsTextManager.Instance.TipsText.Enqueue("获得 " + DataManager.Instance.userData.alchemyLevel + " 金币");
            }
        }
    }

    /// <summary>
    /// Recomputes alchemyLevel from scratch as 1 plus one for each of package ids 58 to 61 that is
    /// present, whatever its count. Holding 58 and 60 gives 3; holding all four gives 5.
    /// </summary>
    void CheckOutAlchemyCount()
    {
        DataManager.Instance.userData.alchemyLevel = 1;
        for (int i = 58; i <= 61; i++)
        {
            if (DataManager.Instance.userData.packeageData.ContainsKey(i.ToString()))
            {
                DataManager.Instance.userData.alchemyLevel++;
            }
        }
    }

    /// <summary>
    /// Sets tutorial visibility from TipsLevel: at 0 the build button is hidden and the alchemy
    /// hint is lit. Each PlayerPrefs flag equal to 1 lights its button's hint and is reset to 0, so
    /// the hint lights once per time the flag is set. A missing key reads as 0.
    /// </summary>
    void InitRedPointTips()
    {
        if (DataManager.Instance.userData.TipsLevel ==0)
        {
            buildBtn.gameObject.SetActive(false);
            GameTool.GetTheChildComponent<Image>(alchemyBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            buildBtn.gameObject.SetActive(true);
        }
        // At TipsLevel 2 the left-swipe hint plays, and TipsLevel moves to 3 so it does not play
        // again on later enables.
        if (DataManager.Instance.userData.TipsLevel == 2)
        {
            moveToLeftObj.SetActive(true);
            Transform tweenTrans = GameTool.GetTheChildComponent<Transform>(moveToLeftObj, "MoveToLeftImg");
            // Slides the hint image 400 units left over 2 seconds, ten times. The completion
            // callback then moves it 400 units right, back to its starting x.
            Tweener tweener = tweenTrans.DOLocalMoveX(tweenTrans.localPosition.x - 400f, 2).SetLoops(10);
            //添加回调事件OnComplete
            tweener.OnComplete(() => {
                tweenTrans.localPosition = new Vector3(tweenTrans.localPosition.x + 400f, tweenTrans.localPosition.y, tweenTrans.localPosition.z);
            });
            tweener.Play();
            DataManager.Instance.userData.TipsLevel = 3;
        }
        else
        {
            moveToLeftObj.SetActive(false);
        }
        if (PlayerPrefs.GetInt("NewShopItem") == 1)
        {
            GameTool.GetTheChildComponent<Image>(shopBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
            PlayerPrefs.SetInt("NewShopItem", 0);
        }
        if (PlayerPrefs.GetInt("NewMakeItem") == 1)
        {
            GameTool.GetTheChildComponent<Image>(makeBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
            PlayerPrefs.SetInt("NewMakeItem", 0);
        }
        if (PlayerPrefs.GetInt("NewBuildItem") == 1)
        {
            GameTool.GetTheChildComponent<Image>(buildBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
            PlayerPrefs.SetInt("NewBuildItem", 0);
        }
        if(PlayerPrefs.GetInt("NewTrainItem")==1)
        {
            GameTool.GetTheChildComponent<Image>(trainBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
            PlayerPrefs.SetInt("NewTrainItem", 0);
        }
    }

    /// <summary>
    /// Shows each building-gated button only when the user's built list contains its id. The ids
    /// are "102" for both shops, "105" for making, "114" for the left navigation button and "115"
    /// for training. While a button is hidden its hint image is made opaque, so the hint is already
    /// lit when the building appears.
    /// </summary>
    void CheckoutBuild()
    {
        if(DataManager.Instance.userData.buildData.Contains("102"))
        {
            shopBtn.gameObject.SetActive(true);
            diamondShopBtn.gameObject.SetActive(true);
        }
        else
        {
            shopBtn.gameObject.SetActive(false);
            diamondShopBtn.gameObject.SetActive(false);
            GameTool.GetTheChildComponent<Image>(shopBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
        }
        if (DataManager.Instance.userData.buildData.Contains("105"))
        {
            makeBtn.gameObject.SetActive(true);
        }
        else
        {
            makeBtn.gameObject.SetActive(false);
            GameTool.GetTheChildComponent<Image>(makeBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
        }
        if (DataManager.Instance.userData.buildData.Contains("114"))
        {
            leftBtn.gameObject.SetActive(true);
            // With "114" built and TipsLevel at 4, the right-swipe hint plays once and TipsLevel
            // advances to 5.
            if (DataManager.Instance.userData.TipsLevel == 4)
            {
                moveToRigthObj.SetActive(true);
                Transform tweenTrans = GameTool.GetTheChildComponent<Transform>(moveToRigthObj, "MoveToRightImg");
                Tweener tweener = tweenTrans.DOLocalMoveX(tweenTrans.localPosition.x + 400f, 2).SetLoops(10);
                tweener.Play();
                //添加回调事件OnComplete
                tweener.OnComplete(() => {
                    tweenTrans.localPosition = new Vector3(tweenTrans.localPosition.x - 400f, tweenTrans.localPosition.y, tweenTrans.localPosition.z);
                });
                DataManager.Instance.userData.TipsLevel = 5;
            }
            else
            {
               moveToRigthObj.SetActive(false);
            }
        }
        else
        {
            // Hiding leftBtn also blocks the left swipe, because ToExpeditionUi checks
            // leftBtn.activeSelf.
            leftBtn.gameObject.SetActive(false);
        }
        if (DataManager.Instance.userData.buildData.Contains("115"))
        {
            trainBtn.gameObject.SetActive(true);
        }
        else
        {
            trainBtn.gameObject.SetActive(false);
            GameTool.GetTheChildComponent<Image>(trainBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Here this screen leaves to the left while the manor screen enters from the right. Unlike the
    /// other transitions, the record panel also slides out and is hidden.
    /// </summary>
    IEnumerator ToManorUi()
    {
        if(!onMove)
        {
            onMove = true;
            SendMessageCenter.RemoveAllListenerByMessage(E_MessageType.RandomEventMessage);
            UiManager.Instance.ShowUI(E_UIID.ManorUi, false);
            // GameObject.Find returns only active objects. These lookups need ShowUI to have left
            // an active instance under the "(Clone)" name; otherwise GetComponent is called on
            // null and throws.
            manorUi = GameObject.Find("ManorUi(Clone)").GetComponent<ManorUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            manorUi.RightIn();
            recordUI.LeftOut();
            LeftOut();
            // The half-second wait lets the slides play out before the record panel and this
            // screen are hidden.
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(E_UIID.RecordUi);
            UiManager.Instance.HideSingleUI(E_UIID.MainUi);
        }
    }

    IEnumerator ToExpeditionUi()
    {
        // Requiring leftBtn to be active means neither the button nor a swipe reaches the
        // expedition screen before "114" is built.
        if (!onMove&& leftBtn.gameObject.activeSelf)
        {
            onMove = true;
            SendMessageCenter.RemoveAllListenerByMessage(E_MessageType.RandomEventMessage);
            UiManager.Instance.ShowUI(E_UIID.ExpeditionUi, false);
            expeditionUi = GameObject.Find("ExpeditionUi(Clone)").GetComponent<ExpeditionUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            expeditionUi.LeftIn();
            recordUI.LeftIn();
            RightOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(E_UIID.MainUi);
        }
    }

    IEnumerator ToBuildUi()
    {
        // Moves TipsLevel from 1 to 2 even when a transition is already running. This is what lets
        // InitRedPointTips show the left-swipe hint on the next enable.
        if(DataManager.Instance.userData.TipsLevel == 1)
        {
            DataManager.Instance.userData.TipsLevel = 2;
        }
        if (!onMove)
        {
            GameTool.GetTheChildComponent<Image>(buildBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 0f);
            SendMessageCenter.RemoveAllListenerByMessage(E_MessageType.RandomEventMessage);
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.BuildUi, false);
            buildUi = GameObject.Find("BuildUi(Clone)").GetComponent<BuildUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            buildUi.LeftIn();
            recordUI.LeftIn();
            RightOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(E_UIID.MainUi);
        }
    }

    IEnumerator ToShopUi()
    {
        if (!onMove)
        {
            // Entering the shop clears its hint; the rest follows the same steps as ToBuildUi.
            GameTool.GetTheChildComponent<Image>(shopBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 0f);
            SendMessageCenter.RemoveAllListenerByMessage(E_MessageType.RandomEventMessage);
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.ShopUi, false);
            shopUi = GameObject.Find("ShopUi(Clone)").GetComponent<ShopUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            shopUi.LeftIn();
            recordUI.LeftIn();
            RightOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(E_UIID.MainUi);
        }
    }

    IEnumerator ToTrainUi()
    {
        if (!onMove)
        {
            GameTool.GetTheChildComponent<Image>(trainBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 0f);
            SendMessageCenter.RemoveAllListenerByMessage(E_MessageType.RandomEventMessage);
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.TrainUi, false);
            trainUi = GameObject.Find("TrainUi(Clone)").GetComponent<TrainUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            trainUi.LeftIn();
            recordUI.LeftIn();
            RightOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(E_UIID.MainUi);
        }
    }

    IEnumerator ToMakeUi()
    {
        if (!onMove)
        {
            GameTool.GetTheChildComponent<Image>(makeBtn.gameObject, "TipsImg").color = new Color(1f, 1f, 1f, 0f);
            SendMessageCenter.RemoveAllListenerByMessage(E_MessageType.RandomEventMessage);
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.MakeUi, false);
            makeUi = GameObject.Find("MakeUi(Clone)").GetComponent<MakeUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            makeUi.LeftIn();
            recordUI.LeftIn();
            RightOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(E_UIID.MainUi);
        }
    }

    /// <summary>
    /// Unlike the other left-side screens, the record panel slides out to the right here rather
    /// than in, and no hint is cleared.
    /// </summary>
    IEnumerator ToDiamondUi()
    {
        if (!onMove)
        {
            onMove = true;
            SendMessageCenter.RemoveAllListenerByMessage(E_MessageType.RandomEventMessage);
            UiManager.Instance.ShowUI(E_UIID.DiamondUi, false);
            diamondUi = GameObject.Find("DiamondUi(Clone)").GetComponent<DiamondUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            diamondUi.LeftIn();
            recordUI.RightOut();
            RightOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(E_UIID.MainUi);
        }
    }
}
