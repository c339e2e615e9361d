/*
 * One expedition row that sets either how many of a package item go into the expedition knapsack
 * (InitItem) or how many of a trained unit go into the team (InitTrain). countTxt holds the
 * working value. Each Add or Sub parses it, checks the owned amount and ExpeditionUi's capacity,
 * and adjusts ExpeditionUi's running KnapsackCount or TeamCount. It then writes the text back and
 * stores it in expeditionKnapsack or expeditionTeam before saving. A trainId left at "0" marks an
 * item row, and holding a button on an item row repeats the step from Update.
 */
using JKFrame;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ExpenditionItemScript : MonoBehaviour {
    /// <summary>
    /// Stays "0" until InitTrain runs; every branch uses it to choose between team handling and
    /// knapsack handling.
    /// </summary>
    private string trainId = "0";
    private string itemId = "0";
    private ExpeditionUi expedition;
    private Button leftBtn;
    private Text nameTxt;
    private Text countTxt;
    private Button addBtn;
    private Button subBtn;

    private bool isAdd = false;
    private bool isSub = false;
    private float clickTime = 0;
    /// <summary>
    /// Repeat interval in seconds while a button is held down.
    /// </summary>
    private float maxClicktime = 0.08f;


    private Transform starLevel;
    private Image[] star;
    private void Awake() {
        leftBtn = transform.Find("WorkerBtn").GetComponent<Button>();
        nameTxt = transform.Find("WorkerBtn/Text").GetComponent<Text>();
        countTxt = transform.Find("Select/CountText").GetComponent<Text>();
        addBtn = transform.Find("Select/AddBtn").GetComponent<Button>();
        subBtn = transform.Find("Select/SubBtn").GetComponent<Button>();
        // The lookup needs the ExpeditionUi clone to exist in the scene before this row wakes.
        expedition = GameObject.Find("ExpeditionUi(Clone)").GetComponent<ExpeditionUi>();
        starLevel = transform.Find("StarLevel");
        // One Image per child of StarLevel, in child order, for SetStarImg to work through.
        star = new Image[starLevel.childCount];
        for (int i = 0; i < starLevel.childCount; i++) {
            star[i] = starLevel.GetChild(i).GetComponent<Image>();
        }
    }

    private void Start() {
        addBtn.onClick.AddListener(Add);
        subBtn.onClick.AddListener(Sub);
        UguiEventListener.Get(addBtn.gameObject).onDown += AddDown;
        UguiEventListener.Get(addBtn.gameObject).onUp += AddUp;
        UguiEventListener.Get(subBtn.gameObject).onDown += SubDown;
        UguiEventListener.Get(subBtn.gameObject).onUp += SubUp;
    }

    private void Update() {
        // The press sets clickTime to the interval, so the first repeat fires 0.08 s after the
        // press and then again every 0.08 s until release. Team rows skip this because their
        // trainId is not "0".
        if (isAdd && trainId == "0") {
            if (clickTime > 0) {
                clickTime -= Time.deltaTime;
            } else {
                clickTime = maxClicktime;
                int temp = int.Parse(countTxt.text);
                // Uses the same limits as Add: the knapsack has room and the player owns more than
                // the number already chosen. At the limit, the count is written back unchanged and
                // no tip is shown.
                if (expedition.CanAddKnapsackCount() && UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] > temp) {
                    temp++;
                    expedition.KnapsackCount = expedition.KnapsackCount + 1;
                }
                countTxt.text = temp.ToString();
                SetKnapsackData();
            }
        } else if (isSub && trainId == "0") {
            if (clickTime > 0) {
                clickTime -= Time.deltaTime;
            } else {
                int temp = int.Parse(countTxt.text);
                if (temp > 0) {
                    temp--;
                    if (trainId == "0") {
                        expedition.KnapsackCount = expedition.KnapsackCount - 1;
                        countTxt.text = temp.ToString();
                        SetKnapsackData();
                    } else {
                        expedition.TeamCount = expedition.TeamCount - 1;
                        countTxt.text = temp.ToString();
                        SetTeamData();
                    }
                }
                clickTime = maxClicktime;
                // A held Sub sends WorkerMessage on every tick, including ticks where the count
                // was already zero.
                SendMessageCenter.SendMessage(E_MessageType.WorkerMessage);
            }
        }
    }

    public void InitTrain(string id, int count) {
        trainId = id;
        nameTxt.text = CfgController.Instance.ReadRiskerCfg(trainId).Name;
        // Each call adds one more listener, so a second InitTrain on the same row would show the
        // info twice per click.
        leftBtn.onClick.AddListener(() => {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            string temp = CfgController.Instance.ReadRiskerCfg(trainId).Item;
            // Builds the info text from the risker config: the item text, then skill name and
            // cooldown, then HP and attack, with blank lines and tabs between them.
            temp = temp + "\n\n技能:" + CfgController.Instance.ReadRiskerCfg(trainId).SkillName + "\t\t冷却:" + CfgController.Instance.ReadRiskerCfg(trainId).CD;
            temp = temp + "\n\n生命:" + CfgController.Instance.ReadRiskerCfg(trainId).HP + "\t\t攻击:" + CfgController.Instance.ReadRiskerCfg(trainId).ATK;
            UnitySingleton<TipsTextManager>.Instance.InfoText = temp;
        });
        countTxt.text = count.ToString();
        // Risker "1" gets no star setup, so its stars stay as the prefab left them.
        if (id != "1") {
            InitStarLevel(CfgController.Instance.ReadRiskerCfg(trainId).HP);
        }
    }

    public void InitItem(string id, int count) {
        itemId = id;
        nameTxt.text = CfgController.Instance.ReadItemCfg(itemId).Name;
        leftBtn.onClick.AddListener(() => {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UnitySingleton<TipsTextManager>.Instance.InfoText = CfgController.Instance.ReadItemCfg(itemId).Info;
        });
        countTxt.text = count.ToString();
    }

    private void Add() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        int temp = int.Parse(countTxt.text);
        if (trainId == "0") {
            // An item can be added only while the knapsack has room and the player owns more than
            // the number chosen. For example, owning 3 with 3 chosen blocks the step. The tip
            // checks the owned amount first, so a player short on both gets the quantity message.
            if (expedition.CanAddKnapsackCount() && UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] > temp) {
                temp++;
                expedition.KnapsackCount = expedition.KnapsackCount + 1;
            } else {
                if (UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] <= temp) {
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("鱼干数量不足!");
                } else {
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("背包容量不足,请制造更高级的储存袋.");
                }
            }
            countTxt.text = temp.ToString();
            SetKnapsackData();
        } else {
            // Mirrors the knapsack branch, using armyData for the units owned and the team
            // capacity from ExpeditionUi.
            if (expedition.CanAddTeamCount() && UnitySingleton<DataManager>.Instance.userData.armyData[trainId] > temp) {
                temp++;
                expedition.TeamCount = expedition.TeamCount + 1;
            } else {
                if (UnitySingleton<DataManager>.Instance.userData.armyData[trainId] <= temp) {
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("已携带所有此职业.");
                } else {
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("队伍容量不足,请制造更高级的船只.");
                }
            }
            countTxt.text = temp.ToString();
            SetTeamData();
        }
    }

    private void Sub() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        int temp = int.Parse(countTxt.text);
        // The count never drops below zero, and the shared total on ExpeditionUi falls by one only
        // when this row's count did.
        if (temp > 0) {
            temp--;
            if (trainId == "0") {
                expedition.KnapsackCount = expedition.KnapsackCount - 1;
                countTxt.text = temp.ToString();
                SetKnapsackData();
            } else {
                expedition.TeamCount = expedition.TeamCount - 1;
                countTxt.text = temp.ToString();
                SetTeamData();
            }
        }
    }

    /// <summary>
    /// Creates or overwrites this item's entry with the shown count, then saves all user data. This
    /// runs on every step, so a held button saves on each tick.
    /// </summary>
    private void SetKnapsackData() {
        if (UnitySingleton<DataManager>.Instance.userData.expeditionKnapsack.ContainsKey(itemId)) {
            UnitySingleton<DataManager>.Instance.userData.expeditionKnapsack[itemId] = int.Parse(countTxt.text);
        } else {
            UnitySingleton<DataManager>.Instance.userData.expeditionKnapsack.Add(itemId, int.Parse(countTxt.text));
        }
        UnitySingleton<DataManager>.Instance.SaveUserData();
    }

    private void SetTeamData() {
        if (UnitySingleton<DataManager>.Instance.userData.expeditionTeam.ContainsKey(trainId)) {
            UnitySingleton<DataManager>.Instance.userData.expeditionTeam[trainId] = int.Parse(countTxt.text);
        } else {
            UnitySingleton<DataManager>.Instance.userData.expeditionTeam.Add(trainId, int.Parse(countTxt.text));
        }
        UnitySingleton<DataManager>.Instance.SaveUserData();
    }

    private void AddDown(GameObject obj) {
        isAdd = true;
        clickTime = maxClicktime;
    }
    /// <summary>
    /// Release resets clickTime to zero so the next press starts a fresh wait.
    /// </summary>
    private void AddUp(GameObject obj) {
        isAdd = false;
        clickTime = 0;
    }

    private void SubDown(GameObject obj) {
        isSub = true;
        clickTime = maxClicktime;
    }
    private void SubUp(GameObject obj) {
        isSub = false;
        clickTime = 0;
    }

    /// <summary>
    /// Maps HP to a rating of 1 to 5 stars. For example, hp 45 is under 60, so two stars show; hp
    /// 1000 or more shows five.
    /// </summary>
    private void InitStarLevel(int hp) {
        if (hp < 10) {
            SetStarImg(1);
        } else if (hp < 60) {
            SetStarImg(2);
        } else if (hp < 300) {
            SetStarImg(3);
        } else if (hp < 1000) {
            SetStarImg(4);
        } else {
            SetStarImg(5);
        }
    }

    /// <summary>
    /// Sets every star to opaque white and hides those at index starCount and above. Stars below
    /// starCount keep whatever active state they already had.
    /// </summary>
    private void SetStarImg(int starCount) {
        for (int i = 0; i < star.Length; i++) {
            star[i].color = new Color(1, 1, 1, 1);
            if (i >= starCount) {
                star[i].gameObject.SetActive(false);
            }
        }
    }
}
