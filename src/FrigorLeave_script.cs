using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prepare menu of the battle view: the place, its environment and description, and the button
/// that starts the fight, or opens the cemetery, the shop, the potion dialog or a cleared point's
/// loot.
/// </summary>
public class FrigorLeave_script : MonoBehaviour
{
    public TataGai_script ParentScript;
    public Text MonNumber_txt;
    public Text Envi_txt;
    public Text Describe_txt;
    public Button Fright_btn;
    void Start()
    {
        Fright_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            Fright();
        });
    }
    private void OnEnable()
    {
        // Plunder2 and PotionDescription hide the button after the view is shown, so every show
        // starts with it visible.
        Fright_btn.gameObject.SetActive(true);
    }
    /// <summary>
    /// 设置环境
    /// </summary>
    public void SetEnvi(string envi)
    {
        Envi_txt.text = envi;
    }
    void Fright()
    {
        switch (ParentScript.BuiType)
        {
            case BuiType.Cemetery:
                ParentScript.cemetery_Script.Show();
                break;
            case BuiType.Shops:
                ParentScript.Shops_Script.Show();
                break;
            case BuiType.DiffusePoint:
                ParentScript.DiffusePoint();
                break;
            default:
                // A cleared point comes with its loot in MFDItem (Room_script.Plunder2); a fight
                // comes with MFDItem empty.
                if (ParentScript.FrightingScript.MFDItem.Length > 0)
                {
                    ParentScript.FrightWin();
                }
                else
                {
                    ParentScript.FrightingScript.gameObject.SetActive(true);
                }
                break;
        }
    }
}
