/*
 * Drives one row of the build list. Init fills the name and the material cost from the build
 * config. The info button shows the config text. The left button checks the player's package for
 * every material: it either queues tips about shortfalls or deducts every material and records the
 * building in buildData. Both buttons read buildId, so Init must run first, and Awake finds the
 * scene's BuildUi clone so a failed or first build can trigger its guide tip.
 */
using JKFrame;
using UnityEngine;
using UnityEngine.UI;

public class BuildItemScript : MonoBehaviour {
    /// <summary>
    /// "0" marks a row that Init has not set yet; both click handlers test for it.
    /// </summary>
    private string buildId = "0";
    private Button buildBtn;
    private Text buildName;
    private Text materialsTxt;

    private Button showItemBtn;
    private BuildUi buildUi;
    /// <summary>
    /// Cached Input string of the current build, made of "itemId,count" entries joined by ';',
    /// which Init and Building both split.
    /// </summary>
    string input = "";

    private void Awake() {
        buildBtn = transform.Find("LeftBtn").GetComponent<Button>();
        buildName = buildBtn.transform.Find("ItemNameTxt").GetComponent<Text>();
        materialsTxt = transform.Find("MaterialsTxt").GetComponent<Text>();
        showItemBtn = transform.Find("ItemBtn").GetComponent<Button>();
        // The lookup uses the instantiated panel name, so the BuildUi clone must already exist
        // when this row wakes.
        buildUi = GameObject.Find("BuildUi(Clone)").GetComponent<BuildUi>();
    }

    private void Start() {
        buildBtn.onClick.AddListener(Building);
        showItemBtn.onClick.AddListener(ShowItem);
    }

    private void ShowItem() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (buildId.Equals("0")) {
            Debug.LogError("未进行初始化操作");
        }
        // Reads the build config twice to join its description and its building tips with a blank
        // line between them.
        UnitySingleton<TipsTextManager>.Instance.InfoText = CfgController.Instance.ReadBuildCfg(buildId).Info + "\n\n" + CfgController.Instance.ReadBuildCfg(buildId).BuildingTips;
    }

    private void Building() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (buildId.Equals("0")) {
            Debug.LogError("未进行初始化操作");
            return;
        }
        input = CfgController.Instance.ReadBuildCfg(buildId).Input;
        // For example, "3,2;5,1" asks for two of item 3 and one of item 5.
        string[] inputs = input.Split(';');
        string itemid;
        int needCount;
        // This pass only checks. Nothing is deducted until every entry has passed, so a failed
        // build leaves the package as it was.
        for (int i = 0; i < inputs.Length; i++) {
            itemid = inputs[i].Split(',')[0];
            needCount = int.Parse(inputs[i].Split(',')[1]);
            if (!UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemid) || UnitySingleton<DataManager>.Instance.userData.packeageData[itemid] < needCount) {
                // If the first short item is held but in too small a number, the rest of the list
                // is scanned so every later shortfall joins the same tip. For example, needing 2
                // of item 3 with 1 owned, and 1 of item 5 with none owned, lists both as x1. An
                // item not held at all gets a single tip naming only that item.
                if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemid)) {
                    string temp = "缺少" + CfgController.Instance.ReadItemCfg(itemid).Name + "x" + (needCount - UnitySingleton<DataManager>.Instance.userData.packeageData[itemid]);
                    // This advances the outer loop's i; the method returns right after, so the
                    // outer loop never resumes.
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
                // At tips level 2, every failed build reopens the guide tip on BuildUi.
                if (UnitySingleton<DataManager>.Instance.userData.TipsLevel == 2) {
                    buildUi.FirstBackTips();
                }
                return;
            }
        }
        // This pass subtracts each requirement; the first pass has already confirmed that every
        // key exists and holds enough.
        for (int i = 0; i < inputs.Length; i++) {
            itemid = inputs[i].Split(',')[0];
            needCount = int.Parse(inputs[i].Split(',')[1]);
            UnitySingleton<DataManager>.Instance.userData.packeageData[itemid] = UnitySingleton<DataManager>.Instance.userData.packeageData[itemid] - needCount;
        }
        UnitySingleton<DataManager>.Instance.userData.buildData.Add(buildId);
        // Listeners to this message rebuild the list so the new building shows up.
        SendMessageCenter.SendMessage(E_MessageType.RefreshBuildingList);
        UnitySingleton<TipsTextManager>.Instance.RecordText = "<color=lime>成功制作了" + buildName.text + "建筑</color>";
        // The first completed build of id "1" shows the guide tip once and raises the tips level
        // to 2. The PlayerPrefs flag keeps this from repeating in later sessions.
        if (buildId == "1") {
            if (PlayerPrefs.GetInt("FirstBuildId_1") == 0) {
                buildUi.FirstBackTips();
                UnitySingleton<DataManager>.Instance.userData.TipsLevel = 2;
                PlayerPrefs.SetInt("FirstBuildId_1", 1);
            }
        } else if (buildId == "108") {
            PlayerPrefs.SetInt("NewMakeItem", 1);
            PlayerPrefs.SetInt("NewTrainItem", 1);
        }
    }

    private void Update() {

    }

    /// <summary>
    /// Clears materialsTxt first so a repeated Init does not append to the old text, then adds
    /// "name x count " for each entry.
    /// </summary>
    public void Init(string id) {
        buildId = id;
        materialsTxt.text = "";
        buildName.text = CfgController.Instance.ReadBuildCfg(buildId).Name;
        input = CfgController.Instance.ReadBuildCfg(buildId).Input;
        string name;
        string[] inputs = input.Split(';');
        for (int i = 0; i < inputs.Length; i++) {
            name = CfgController.Instance.ReadItemCfg(inputs[i].Split(',')[0]).Name;
            materialsTxt.text = materialsTxt.text + name + "x";
            materialsTxt.text = materialsTxt.text + inputs[i].Split(',')[1] + " ";
        }
    }
}
