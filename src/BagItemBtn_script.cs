/*
 * Button row for one bag item: SetItem labels it, and either of its two buttons opens the info
 * popup with that item's configured name and description.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 背包物品按钮
/// </summary>
public class BagItemBtn_script : MonoBehaviour
{
    //背包物品
    public BagItem item;

    // 背包物品文本
    public Text Item_txt;

    //主菜单按钮
    public Button Get_btn;

    //战斗场景按钮
    public Button Get_1_btn;

    private void Start()
    {
        Get_btn.onClick.AddListener(() => {
            GetBtn();
        });

        Get_1_btn.onClick.AddListener(() => {
            GetBtn();
        });
    }


    public void SetItem(BagItem bag)
    {
        item = bag;

        // The amount is cast to int, which truncates, so an amount of 3.7 shows as NameX3.
        Item_txt.text = item.Name + "X" + (int)item.Amount;
    }


    //点击查看功能
    private void GetBtn()
    {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        string txt = "";
        txt = CfgController.Instance.ReadItemCfg(item.Id).Name;
        // A config Info of the literal text "null" means no description line is added.
        if (CfgController.Instance.ReadItemCfg(item.Id).Info!="null")
        {
            txt += "\n" +CfgController.Instance.ReadItemCfg(item.Id).Info;
        }

        UnitySingleton<TipsTextManager>.Instance.InfoText = txt; 

    }
}
