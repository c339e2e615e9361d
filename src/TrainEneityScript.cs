using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One owned adventurer row: shows its name and count, and on click opens the list of what it can
/// be trained into, marking it as the unit an upgrade will use up.
/// </summary>
public class TrainEneityScript : MonoBehaviour {
    private string id = "0";

    private TrainUi trainUi;
    private void Awake() {
        // Found by its runtime clone name, so the train panel must be open when this row wakes.
        trainUi = GameObject.Find("TrainUi(Clone)").GetComponent<TrainUi>();
    }

    public void InitTrain(string riskerId, int count) {
        id = riskerId;
        GameTool.GetTheChildComponent<Text>(gameObject, "NameTxt").text = CfgController.Instance.ReadRiskerCfg(id).Name + " x" + count;
        GetComponent<Button>().onClick.AddListener(() => {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            trainUi.levelupId = id;
            trainUi.ShowLevelUpPanel(id);
        });
    }
}
