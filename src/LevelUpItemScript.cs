/*
 * One risker row on the training UI. Init shows the risker's name, lists its cost from the config,
 * and wires the Eneity button to open TrainUi's enlist panel for that id. Awake finds TrainUi by
 * its clone name.
 */
using JKFrame;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpItemScript : MonoBehaviour {
    private string id = "0";

    private TrainUi trainUi;
    private void Awake() {
        trainUi = GameObject.Find("TrainUi(Clone)").GetComponent<TrainUi>();
    }

    public void Init(string riskerId) {
        id = riskerId;
        GameTool.GetTheChildComponent<Text>(gameObject, "NameTxt").text = CfgController.Instance.ReadRiskerCfg(id).Name;
        gameObject.transform.Find("Eneity").GetComponent<Button>().onClick.AddListener(() => {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            trainUi.ShowEnlistPanel(id);
        });
        // Cost entries have the form "itemId,count" joined by ';'. ExpendTxt is cleared first,
        // then each entry adds the item name, "x", the count and a full-width space.
        string[] temp = CfgController.Instance.ReadRiskerCfg(id).Cost.Split(';');
        GameTool.GetTheChildComponent<Text>(gameObject, "ExpendTxt").text = "";
        for (int j = 0; j < temp.Length; j++) {
            GameTool.GetTheChildComponent<Text>(gameObject, "ExpendTxt").text = GameTool.GetTheChildComponent<Text>(gameObject, "ExpendTxt").text + CfgController.Instance.ReadItemCfg(temp[j].Split(',')[0]).Name;
            GameTool.GetTheChildComponent<Text>(gameObject, "ExpendTxt").text = GameTool.GetTheChildComponent<Text>(gameObject, "ExpendTxt").text + "x" + temp[j].Split(',')[1] + "　";
        }
    }
}
