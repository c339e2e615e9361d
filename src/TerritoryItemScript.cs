/*
 * Shows one row per adventurer type. Awake finds the row's buttons and texts and the TerritoryUi
 * screen, and InitTrain sets the type id, name, shown count and an info button. The add and
 * subtract buttons change the shown count by one, adjust TerritoryUi.TeamCount to match, and write
 * the count into userData.territoryTeam, saving at once. The count text is parsed back on every
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One territory team row: how many of one adventurer type patrol, within the team size.
/// </summary>
public class TerritoryItemScript : MonoBehaviour {
    private string trainId = "0";
    private TerritoryUi territory;
    private Button leftBtn;
    private Text nameTxt;
    private Text countTxt;
    private Button addBtn;
    private Button subBtn;

    private void Awake() {
        leftBtn = transform.Find("WorkerBtn").GetComponent<Button>();
        nameTxt = transform.Find("WorkerBtn/Text").GetComponent<Text>();
        countTxt = transform.Find("Select/CountText").GetComponent<Text>();
        addBtn = transform.Find("Select/AddBtn").GetComponent<Button>();
        subBtn = transform.Find("Select/SubBtn").GetComponent<Button>();
        // Found by the instantiated screen's name, so that screen must already be active when a
        // row wakes.
        territory = GameObject.Find("TerritoryUi(Clone)").GetComponent<TerritoryUi>();
    }

    private void Start() {
        addBtn.onClick.AddListener(Add);
        subBtn.onClick.AddListener(Sub);
    }

    public void InitTrain(string id, int count) {
        trainId = id;
        nameTxt.text = CfgController.Instance.ReadRiskerCfg(trainId).Name;
        // The info text is built at click time from the current trainId: the description, then
        // skill and cooldown, then HP and attack.
        leftBtn.onClick.AddListener(() => {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            string temp = CfgController.Instance.ReadRiskerCfg(trainId).Item;
            temp = temp + "\n\n技能:" + CfgController.Instance.ReadRiskerCfg(trainId).SkillName + "\t\t冷却:" + CfgController.Instance.ReadRiskerCfg(trainId).CD;
            temp = temp + "\n\n生命:" + CfgController.Instance.ReadRiskerCfg(trainId).HP + "\t\t攻击:" + CfgController.Instance.ReadRiskerCfg(trainId).ATK;
            UnitySingleton<TipsTextManager>.Instance.InfoText = temp;
        });
        countTxt.text = count.ToString();
    }

    private void Add() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        int temp = int.Parse(countTxt.text);
        // A unit is added only when the team has room and armyData owns more of this type than are
        // shown. Owning 3 with 3 shown gives the all-carried tip; otherwise a full team gives the
        // capacity tip.
        if (territory.CanAddTeamCount() && UnitySingleton<DataManager>.Instance.userData.armyData[trainId] > temp) {
            temp++;
            territory.TeamCount = territory.TeamCount + 1;
        } else {
            if (UnitySingleton<DataManager>.Instance.userData.armyData[trainId] <= temp) {
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("已携带所有此职业.");
            } else {
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("队伍容量不足,请制造更高级的船只.");
            }
        }
        // The text is rewritten and the team saved even when the count did not change.
        countTxt.text = temp.ToString();
        SetTeamData();
    }

    private void Sub() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        int temp = int.Parse(countTxt.text);
        // Count never drops below zero, so the team total is only lowered when this row had
        // something to give back.
        if (temp > 0) {
            temp--;
            territory.TeamCount = territory.TeamCount - 1;
            countTxt.text = temp.ToString();
            SetTeamData();
        }
    }

    /// <summary>
    /// Writes the shown count into the saved territory team and saves at once.
    /// </summary>
    private void SetTeamData() {
        // One entry is kept per type id and overwritten on change; a count of 0 stays as an entry.
        if (UnitySingleton<DataManager>.Instance.userData.territoryTeam.ContainsKey(trainId)) {
            UnitySingleton<DataManager>.Instance.userData.territoryTeam[trainId] = int.Parse(countTxt.text);
        } else {
            UnitySingleton<DataManager>.Instance.userData.territoryTeam.Add(trainId, int.Parse(countTxt.text));
        }
        UnitySingleton<DataManager>.Instance.SaveUserData();
    }
}
