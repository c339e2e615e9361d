/*
 * Makes a talent button show the talent's name and, after a click sound, put its config text into
 * the info panel.
 */
using JKFrame;
using UnityEngine;
using UnityEngine.UI;
public class TalentUiEneityScript : MonoBehaviour {
    private string talentId = "0";
    private Button showItemBtn;

    private void Awake() {
        showItemBtn = GetComponent<Button>();
    }

    private void Start() {

    }

    /// <summary>
    /// Each call adds another click listener, and every such listener reads the same talentId
    /// field.
    /// </summary>
    public void Init(string id) {
        talentId = id;
        showItemBtn.onClick.AddListener(() => {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UnitySingleton<TipsTextManager>.Instance.InfoText = CfgController.Instance.ReadTalentCfg(talentId).Item;
        });
        transform.Find("Text").GetComponent<Text>().text = CfgController.Instance.ReadTalentCfg(talentId).Name;
    }
}
