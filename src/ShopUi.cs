/*
 * Runs the shop screen. On enable it lists each configured item with a price above 0 that the
 * player's level allows, and closes the count-buy window. There are two ways to buy. The gold
 * window takes a typed count, keeps a running total through UpDateTotalPrice, and BuyOfCount
 * spends item "1". The diamond window, opened through InitDiamondBuy, turns an item's Exchange
 * string into up to three fixed deals paid with item "2". Both ways credit packeageData and write
 * a record line. Leaving slides the main and record screens in from the right.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopUi : BaseUi {
    private Transform content;
    private GameObject item;
    private Button backBtn;
    /// <summary>
    /// Item that the diamond window is currently selling.
    /// </summary>
    private string itemId = "0";       //钻石购买物品ID
    public GameObject DiamondWindow;
    private Button diamond1;           //兑换按钮1
    private Button diamond2;           //兑换按钮2
    private Button diamond3;           //兑换按钮3
    private Button cancelBtn;          //关闭按钮
    private Dictionary<string, BuildCfg> dicBuild = new Dictionary<string, BuildCfg>();
    private MainUi mainUi;
    private RecordUI recordUI;

    public GameObject goldBuyWindow;   //铜钱购买界面
    private InputField inputCount;     //输入框
    private Text inputPriceText;       //输入金额文本
    private Button inputBuyBtn;        //输入框购买按钮
    /// <summary>
    /// "0" means no gold window is open; UpDateTotalPrice and BuyOfCount both check for it.
    /// </summary>
    private string inputId = "0";      //输入购买物品ID 
    /// <summary>
    /// Recomputed on every input change; BuyOfCount buys only when it is above 0.
    /// </summary>
    private int totalPrice = 0;        //总金额
    //总数量
    private int totalCount = 0;
    public GameObject TipsObj;

    protected override void InitUiOnAwake() {
        base.InitUiOnAwake();
        // The two popup windows are public fields, so their buttons are looked up under them
        // rather than under this transform.
        content = GameTool.FindTheChild(gameObject, "Content");
        item = Resources.Load("UiPrefabs/ItemEneity") as GameObject;
        backBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();
        diamond1 = DiamondWindow.transform.Find("BtnView/Btn1").GetComponent<Button>();
        diamond2 = DiamondWindow.transform.Find("BtnView/Btn2").GetComponent<Button>();
        diamond3 = DiamondWindow.transform.Find("BtnView/Btn3").GetComponent<Button>();
        cancelBtn = DiamondWindow.transform.Find("BtnView/CancelBtn").GetComponent<Button>();

        inputCount=GameTool.GetTheChildComponent<InputField>(goldBuyWindow, "InputCount");
        inputPriceText= GameTool.GetTheChildComponent<Text>(goldBuyWindow, "InputPriceText");
        inputBuyBtn= GameTool.GetTheChildComponent<Button>(goldBuyWindow, "InputBuyBtn");

    }

    /// <summary>
    /// Registers a normal-root ShopUi that is never destroyed. It keeps a shared reference to the
    /// config's build table and wires the back, cancel, count-input and buy handlers.
    /// </summary>
    protected override void InitDataOnAwake() {

        base.InitDataOnAwake();
        uiid = E_UIID.ShopUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;
        dicBuild = Singleton<CfgController>.Instance.dicBuild;
        backBtn.onClick.AddListener(() => { StartCoroutine("ToMainUi"); });
        cancelBtn.onClick.AddListener(() => 
        {
            UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.RecordUi, true);
        });
        inputCount.onValueChanged.AddListener(UpDateTotalPrice);
        inputBuyBtn.onClick.AddListener(BuyOfCount);

    }
    /// <summary>
    /// 确定购买
    /// </summary>
    private void BuyOfCount() {
        //铜钱兑换
        //判断ID与价格是否为空
        if (inputId!="0"&&totalPrice>0) {
            if (UnitySingleton<DataManager>.Instance.userData.packeageData["1"] < totalPrice) {
                // The shortfall is shown. Example: 40 gold against a total of 60 shows "缺少20金币.".
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("缺少" + (totalPrice - UnitySingleton<DataManager>.Instance.userData.packeageData["1"]) + "金币.");
                return;
            }
            UnitySingleton<DataManager>.Instance.userData.packeageData["1"] -= totalPrice;
            // An item never held (ids above 53 are not in a new save) gets its key first, as a
            // single tap does in ShopGoodsScript.Buying.
            if (!UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(inputId)) UnitySingleton<DataManager>.Instance.userData.packeageData.Add(inputId, 0);
            UnitySingleton<DataManager>.Instance.userData.packeageData[inputId] += totalCount;
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("金币-" + totalPrice);
            //记录
            UnitySingleton<TipsTextManager>.Instance.RecordText = "成功购买"+ Singleton<CfgController>.Instance.ReadItemCfg(inputId).Name +"x"+ totalCount;
            // Closes the window and clears the total and id, so a second tap cannot buy again.
            ResetInputBuy();
        } else if (totalCount == 0) {
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("请输入数量!");
        }
    }
    /// <summary>
    /// 更新总价格
    /// </summary>
    /// <param name="countStr">Count string.</param>
    private void UpDateTotalPrice(string countStr) {
        // On a failed parse TryParse sets totalCount to 0, and the total goes back to 0 with it.
        if (inputId != "0"&&int.TryParse(countStr,out totalCount)) {
            // The unit price comes from the item config on each keystroke, so config changes take
            // effect immediately.
            int price = Singleton<CfgController>.Instance.ReadItemCfg(inputId).Price;
            // Example: price 12 × count 5 gives a total of 60. A total past int's range counts as 0,
            // so nothing is bought.
            totalPrice = (long)price * totalCount > int.MaxValue ? 0 : price * totalCount;
            inputPriceText.text = "总价:" + totalPrice;
        } else {
            totalPrice = 0;
            inputPriceText.text = "总价:0";
        }
        
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnEnable() {
        base.OnEnable();
        // The item list is rebuilt every time the shop opens, so level-ups unlock new goods.
        ShowItem();
        ResetInputBuy();
        // The first-visit tip shows once per device, controlled by a PlayerPrefs flag.
        if (PlayerPrefs.GetInt("FirstShop") == 0) {
            TipsObj.SetActive(true);
            PlayerPrefs.SetInt("FirstShop", 1);
        }
    }

    /// <summary>
    /// UiPage is run every frame; FixedUpdate then acts on the toRight flag.
    /// </summary>
    private void Update() {
        UiPage();
    }

    private void FixedUpdate() {
        // toRight is a one-shot request. onMove stops a transition from starting while one is
        // already under way.
        if (toRight) {
            toRight = false;
            if (!onMove) {
                StartCoroutine("ToMainUi");
            }
        }
    }

    /// <summary>
    /// 初始化物品
    /// </summary>
    private void ShowItem() {
        GameTool.RemoveAllChild(content);
        // Item ids are assumed to run from 1 to dicItem.Count. Items with no price or above the
        // player's level are left out.
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicItem.Count; i++) {
            if (Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).Price > 0 && Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).Level <= UnitySingleton<DataManager>.Instance.userData.level) {
                GameObject item = Instantiate(this.item);
                item.transform.SetParent(content);
                item.transform.localScale = new Vector3(1, 1, 1);
                // Each row gets a ShopGoodsScript, which calls back into ShowGoldBuyWindow or
                // InitDiamondBuy.
                item.AddComponent<ShopGoodsScript>().Init(i.ToString());
            }
        }
        StartCoroutine("SetContentHeight");
    }
    private IEnumerator SetContentHeight() {
        // Waits 0.2 s and then sets the height to 130 units per row; for example, 6 goods give
        // 780.
        yield return new WaitForSeconds(0.2f);
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, content.childCount * 130);
    }
    /// <summary>
    /// 初始化钻石购买
    /// </summary>
    public void InitDiamondBuy(string itemId) {
        DiamondWindow.SetActive(true);
        UnitySingleton<GameCore.UiManager>.Instance.HideSingleUI(E_UIID.RecordUi);
        string[] exchange = Singleton<CfgController>.Instance.ReadItemCfg(itemId).Exchange.Split(new char[] { ';' });
        // The parameter shadows the field, so the handlers below capture the parameter for this
        // opening.
        this.itemId = itemId;
        // The exchange buttons add to the item's count, so an item never held gets its key here.
        if (!UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemId)) UnitySingleton<DataManager>.Instance.userData.packeageData.Add(itemId, 0);
        for (int i = 0; i < exchange.Length; i++) {
            int diamond = int.Parse(exchange[i].Split(new char[] { ',' })[0]);
            int count = int.Parse(exchange[i].Split(new char[] { ',' })[1]);
            switch (i) {
                case 0:
                    // Clearing the listeners first stops earlier openings from piling up handlers
                    // on the same button.
                    diamond1.onClick.RemoveAllListeners();
                    diamond1.transform.Find("CountTxt").GetComponent<Text>().text = count.ToString(); ;
                    diamond1.transform.Find("PriceTxt").GetComponent<Text>().text = "钻石:" + diamond;
                    diamond1.onClick.AddListener(() => 
                    {
                        // The price is read again from the captured exchange array on each click.
                        // Success spends diamonds, credits the count, writes a record line, shows
                        // the record panel again and closes the window.
                        if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey("2")&& UnitySingleton<DataManager>.Instance.userData.packeageData["2"] >=int.Parse(exchange[0].Split(new char[] { ',' })[0])) {
                            UnitySingleton<DataManager>.Instance.userData.packeageData["2"] -= int.Parse(exchange[0].Split(new char[] { ',' })[0]);
                            UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] += int.Parse(exchange[0].Split(new char[] { ',' })[1]);
                            UnitySingleton<TipsTextManager>.Instance.RecordText = "获得" + Singleton<CfgController>.Instance.ReadItemCfg(itemId).Name + "x" + int.Parse(exchange[0].Split(new char[] { ',' })[1]);
                            UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.RecordUi, false);
                            DiamondWindow.SetActive(false);
                        } else {
                            // A missing key "2" counts as no diamonds.
                            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("缺少"+ (int.Parse(exchange[0].Split(new char[] { ',' })[0])- UnitySingleton<DataManager>.Instance.userData.packeageData.GetValueOrDefault("2")) +"钻石.");
                        }
                    });
                    break;
                case 1:
                    diamond2.onClick.RemoveAllListeners();
                    diamond2.transform.Find("CountTxt").GetComponent<Text>().text = count.ToString();
                    diamond2.transform.Find("PriceTxt").GetComponent<Text>().text = "钻石:" + diamond;
                    diamond2.onClick.AddListener(() => {
                        // Works the same way as the first deal, using entry 1.
                        if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey("2") && UnitySingleton<DataManager>.Instance.userData.packeageData["2"] >= int.Parse(exchange[1].Split(new char[] { ',' })[0])) {
                            UnitySingleton<DataManager>.Instance.userData.packeageData["2"] -= int.Parse(exchange[1].Split(new char[] { ',' })[0]);
                            UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] += int.Parse(exchange[1].Split(new char[] { ',' })[1]);
                            UnitySingleton<TipsTextManager>.Instance.RecordText = "获得" + Singleton<CfgController>.Instance.ReadItemCfg(itemId).Name + "x" + int.Parse(exchange[1].Split(new char[] { ',' })[1]);
                            UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.RecordUi, false);
                            DiamondWindow.SetActive(false);
                        } else {
                            // The shortfall uses 0 diamonds when key "2" is missing. Example:
                            // needing 50 while holding 30 shows "缺少20钻石.".
                            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("缺少" + (int.Parse(exchange[1].Split(new char[] { ',' })[0]) - UnitySingleton<DataManager>.Instance.userData.packeageData.GetValueOrDefault("2")) + "钻石.");
                        }
                    });
                    break;
                case 2:
                    diamond3.onClick.RemoveAllListeners();
                    diamond3.transform.Find("CountTxt").GetComponent<Text>().text = count.ToString(); ;
                    diamond3.transform.Find("PriceTxt").GetComponent<Text>().text = "钻石:" + diamond;
                    diamond3.onClick.AddListener(() => {
                        // Works the same way as the first deal, using entry 2.
                        if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey("2") && UnitySingleton<DataManager>.Instance.userData.packeageData["2"] >= int.Parse(exchange[2].Split(new char[] { ',' })[0])) {
                            UnitySingleton<DataManager>.Instance.userData.packeageData["2"] -= int.Parse(exchange[2].Split(new char[] { ',' })[0]);
                            UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] += int.Parse(exchange[2].Split(new char[] { ',' })[1]);
                            UnitySingleton<TipsTextManager>.Instance.RecordText = "获得" + Singleton<CfgController>.Instance.ReadItemCfg(itemId).Name + "x" + int.Parse(exchange[2].Split(new char[] { ',' })[1]);
                            UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.RecordUi, false);
                            DiamondWindow.SetActive(false);
                        } else {
                            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("缺少" + (int.Parse(exchange[2].Split(new char[] { ',' })[0]) - UnitySingleton<DataManager>.Instance.userData.packeageData.GetValueOrDefault("2")) + "钻石.");
                        }
                    });
                    break;
                default:
                    break;
            }
        }
    }
    #region 协程
    /// <summary>
    /// The mirror of the manor's transition: it shows the main UI, slides main and record in from
    /// the right and this screen out to the left, then hides it after 0.5 s. onMove keeps it from
    /// running twice.
    /// </summary>
    private IEnumerator ToMainUi() {
        if (onMove) yield break;
        onMove = true;
        UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.MainUi, false);
        mainUi = GameObject.Find("MainUi(Clone)").GetComponent<MainUi>();
        recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
        mainUi.RightIn();
        recordUI.RightIn();

        LeftOut();
        yield return new WaitForSeconds(0.5f);
        UnitySingleton<GameCore.UiManager>.Instance.HideSingleUI(uiid);
    }
    #endregion

    /// <summary>
    /// 铜钱购买界面触发
    /// </summary>
    /// <param name="goodsId">铜钱购买物品Id.</param>
    public void ShowGoldBuyWindow(string goodsId) {
        goldBuyWindow.SetActive(true);
        inputId = goodsId;
        inputCount.text = "";
    }

    /// <summary>
    /// 重置输入购买界面
    /// </summary>
    private void ResetInputBuy() {
        goldBuyWindow.SetActive(false);
        inputPriceText.text = "总价:0";
        totalPrice = 0;
        inputId = "0";
    }
}
