/*
 * One shop row. A tap on the left button buys one unit at the config price, paid from package key
 * "1". Holding that button for about a second opens ShopUi's gold buy window instead. The info
 * button shows the item's description, and the diamond button, when present, asks ShopUi to set up
 * a diamond purchase. Init sets goodsId and the price text and must run before any click.
 */
using JKFrame;
using UnityEngine;
using UnityEngine.UI;

public class ShopGoodsScript : MonoBehaviour {
    private string goodsId = "0";
    private Button buyBtn;
    private Text goodsName;
    private Button showItemBtn;
    private Button showDiamonBtn;
    private bool isBuy = false;
    private float clickTime = 0;
    private float maxClicktime = 0.1f;
    /// <summary>
    /// Delay in seconds before a held buy button opens the buy window.
    /// </summary>
    private float waitTime = 1f;
    private ShopUi shop;

    private void Awake() {
        buyBtn = transform.Find("LeftBtn").GetComponent<Button>();
        goodsName = buyBtn.transform.Find("ItemNameTxt").GetComponent<Text>();
        showItemBtn = transform.Find("ItemBtn").GetComponent<Button>();
        shop = GameObject.Find("ShopUi(Clone)").GetComponent<ShopUi>();
        showDiamonBtn = transform.Find("DiamondBtn").GetComponent<Button>();
    }

    private void Start() {
        buyBtn.onClick.AddListener(Buying);
        showItemBtn.onClick.AddListener(ShowItem);
        UguiEventListener.Get(buyBtn.gameObject).onDown += BuyDown;
        UguiEventListener.Get(buyBtn.gameObject).onUp += BuyUp;
        if (showDiamonBtn != null) {
            showDiamonBtn.onClick.AddListener(() => {
                UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                shop.InitDiamondBuy(goodsId);
            });
        }
    }

    private void ShowItem() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (goodsId.Equals("0")) {
            Debug.LogError("未进行初始化操作");
        }
        UnitySingleton<TipsTextManager>.Instance.InfoText = CfgController.Instance.ReadItemCfg(goodsId).Info;
    }

    private void Buying() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        int needCount = CfgController.Instance.ReadItemCfg(goodsId).Price;
        // Package key "1" must exist. If enough is held, the price is deducted and one unit added;
        // otherwise the tip gives the missing amount. For example, a price of 500 with 320 held
        // reports 180.
        if (UnitySingleton<DataManager>.Instance.userData.packeageData["1"] >= needCount) {
            UnitySingleton<DataManager>.Instance.userData.packeageData["1"] = UnitySingleton<DataManager>.Instance.userData.packeageData["1"] - needCount;
            if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(goodsId)) {
                UnitySingleton<DataManager>.Instance.userData.packeageData[goodsId] += 1;
            } else {
                UnitySingleton<DataManager>.Instance.userData.packeageData.Add(goodsId, 1);
            }
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("购买成功" + goodsName.text);
        } else {
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("缺少" + (needCount - UnitySingleton<DataManager>.Instance.userData.packeageData["1"]) + "金币.");
        }
    }

    /// <summary>
    /// BuyDown starts the 1 s countdown and an earlier BuyUp cancels it. Otherwise the window opens
    /// once and isBuy is cleared, so it does not reopen while the button stays held. Inside
    /// FixedUpdate, Time.deltaTime gives the fixed step.
    /// </summary>
    private void FixedUpdate() {
        if (isBuy) {
            if (clickTime > 0) {
                clickTime -= Time.deltaTime;
            } else {
                clickTime = maxClicktime;
                shop.ShowGoldBuyWindow(goodsId);
                isBuy = false;
            }
        }
    }

    public void Init(string id) {
        goodsId = id;
        goodsName.text = CfgController.Instance.ReadItemCfg(goodsId).Name;
        // The price is read from the item config on each Init rather than cached.
        transform.Find("MaterialsTxt").GetComponent<Text>().text = "金币:" + CfgController.Instance.ReadItemCfg(goodsId).Price.ToString();
    }

    private void BuyDown(GameObject obj) {
        isBuy = true;
        clickTime = waitTime;
    }
    private void BuyUp(GameObject obj) {
        isBuy = false;
        clickTime = 0;
    }
}
