/*
 * One crafting row. Init shows the item's name and its MadeOf materials, and the info button shows
 * the item's description. The left button checks that the package holds every material; if not, it
 * queues a shortage tip, otherwise it deducts all materials and adds one crafted item. After a
 * craft, ids "90" and "101" pay a bonus into package key "1", and ids above 57 broadcast a
 * building list refresh. Every handler reads goodsId, so Init must run first.
 */
using JKFrame;
using UnityEngine;
using UnityEngine.UI;

public class MakeItemScript : MonoBehaviour {
    private string goodsId = "0";
    private Button goodsBtn;
    private Text goodsName;
    private Text materialsTxt;
    /// <summary>
    /// Cached MadeOf string of the current item, made of "itemId,count" entries joined by ';'.
    /// </summary>
    string input = "";
    private Button showItemBtn;
    private void Awake() {
        goodsBtn = transform.Find("LeftBtn").GetComponent<Button>();
        goodsName = goodsBtn.transform.Find("ItemNameTxt").GetComponent<Text>();
        materialsTxt = transform.Find("MaterialsTxt").GetComponent<Text>();
        showItemBtn = transform.Find("ItemBtn").GetComponent<Button>();
    }

    private void Start() {
        goodsBtn.onClick.AddListener(Making);
        showItemBtn.onClick.AddListener(ShowItem);
    }
    private void Update() {
    }

    private void ShowItem() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (goodsId.Equals("0")) {
            Debug.LogError("未进行初始化操作");
        }
        UnitySingleton<TipsTextManager>.Instance.InfoText = CfgController.Instance.ReadItemCfg(goodsId).Info;
    }
    private void Making() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (goodsId.Equals("0")) {
            Debug.LogError("未进行初始化操作");
        }
        input = CfgController.Instance.ReadItemCfg(goodsId).MadeOf;
        string[] inputs = input.Split(';');
        string itemid;
        int needCount;
        // This pass only checks: the first missing or short material ends the craft before
        // anything is deducted.
        for (int i = 0; i < inputs.Length; i++) {
            itemid = inputs[i].Split(',')[0];
            needCount = int.Parse(inputs[i].Split(',')[1]);
            if (!UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemid) || UnitySingleton<DataManager>.Instance.userData.packeageData[itemid] < needCount) {
                // A material that is held but short starts a tip that also lists every later
                // shortfall, counting an unowned later item as zero owned. For example, needing 4
                // with 1 owned shows x3. A material not owned at all gets a single tip naming only
                // that material.
                if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemid)) {
                    string temp = "缺少" + CfgController.Instance.ReadItemCfg(itemid).Name + "x" + (needCount - UnitySingleton<DataManager>.Instance.userData.packeageData[itemid]);
                    while (i < inputs.Length - 1) {
                        i++;
                        itemid = inputs[i].Split(',')[0];
                        needCount = int.Parse(inputs[i].Split(',')[1]);
                        int owned = UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemid) ? UnitySingleton<DataManager>.Instance.userData.packeageData[itemid] : 0;
                        if (needCount - owned > 0) {
                            temp = temp + "," + CfgController.Instance.ReadItemCfg(itemid).Name + "x" + (needCount - owned);
                        }
                    }
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(temp);
                } else {
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("未拥有" + CfgController.Instance.ReadItemCfg(itemid).Name + "材料");
                }
                return;
            }
        }
        // Every key exists and holds enough here, because the first pass returns otherwise.
        for (int i = 0; i < inputs.Length; i++) {
            itemid = inputs[i].Split(',')[0];
            needCount = int.Parse(inputs[i].Split(',')[1]);
            UnitySingleton<DataManager>.Instance.userData.packeageData[itemid] = UnitySingleton<DataManager>.Instance.userData.packeageData[itemid] - needCount;
        }
        // Adds the crafted item, creating its package entry the first time it is made.
        if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(goodsId)) {
            UnitySingleton<DataManager>.Instance.userData.packeageData[goodsId] += 1;
        } else {
            UnitySingleton<DataManager>.Instance.userData.packeageData.Add(goodsId, 1);
        }
        // The record line is set before CheckoutLevelGift, which may replace it with a bonus line.
        UnitySingleton<TipsTextManager>.Instance.RecordText = "<color=lime>获得了\"" + goodsName.text + "\"</color>";
        CheckoutLevelGift(goodsId);
        // goodsId must parse as an integer here; ids above 57 send a building list refresh.
        if (int.Parse(goodsId) > 57) {
            SendMessageCenter.SendMessage(E_MessageType.RefreshBuildingList);
        }
    }

    /// <summary>
    /// Crafting "90" adds 4000 and crafting "101" adds 8000 to package key "1", which must already
    /// exist because the indexer is used directly. Other ids change nothing.
    /// </summary>
    private void CheckoutLevelGift(string goodsId) {
        switch (goodsId) {
            case "90":
                UnitySingleton<DataManager>.Instance.userData.packeageData["1"] += 4000;
                UnitySingleton<TipsTextManager>.Instance.RecordText = "<color=lime>奖励4000金币!</color>";
                break;
            case "101":
                UnitySingleton<DataManager>.Instance.userData.packeageData["1"] += 8000;
                UnitySingleton<TipsTextManager>.Instance.RecordText = "<color=lime>奖励8000金币!</color>";
                break;
        }

    }

    /// <summary>
    /// Rebuilds the materials line from scratch. For example, "5,2;7,1" shows the two item names,
    /// each followed by "x" and its count.
    /// </summary>
    public void Init(string id) {
        goodsId = id;
        materialsTxt.text = "";
        goodsName.text = CfgController.Instance.ReadItemCfg(goodsId).Name;
        input = CfgController.Instance.ReadItemCfg(goodsId).MadeOf;
        string name;
        string[] inputs = input.Split(';');
        for (int i = 0; i < inputs.Length; i++) {
            name = CfgController.Instance.ReadItemCfg(inputs[i].Split(',')[0]).Name;
            materialsTxt.text = materialsTxt.text + name + "x";
            materialsTxt.text = materialsTxt.text + inputs[i].Split(',')[1] + " ";
        }
    }
}
