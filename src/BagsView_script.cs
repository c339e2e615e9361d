/*
 * Builds and drives the expedition bag panel: one button per item id under this object, kept in
 * step with Switch_script's BagItemes list and its BagRAM (units carried) and BagROM (capacity)
 * counters. ShowBagItem only draws buttons for data that already exists, while AddItem without
 * IsShow and ItemBtn move one unit at a time in or out and update the shared list and counters. A
 * unit taken out is handed to fallingView_, and BtnData_script.SetData removes the button and list
 * entry once its amount reaches zero. ClearItem writes the defeat summary, and ReFiled resets the
 * parent view and decides which story or next level follows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BagsView_script : MonoBehaviour
{
    public TataGai_script ParentScript;
    public GameObject BagsItem_btn;
    public FallingView_script fallingView_;
    public Text Defeat_txt;
    public Button ReFiled_btn;

    private void Awake()
    {
        // The retry button runs the same ReFiled path as any other caller.
        ReFiled_btn.onClick.AddListener(() => { ReFiled(); });
    }
    public void ShowBagItem(List<BagItem> bagItems)
    {
        // Entries with Amount zero still pass the check, and nothing is added to BagRAM because
        // IsShow is true.
        for (int i = 0; i < bagItems.Count; i++)
        {
            if (bagItems[i] != null)
            {
                if (bagItems[i].Amount >= 0)
                {
                    AddItem(bagItems[i], true);
                }
            }
        }
    }
    /// <summary>
    /// 把一个道具加入道具背包
    /// </summary>
    /// <param name="item"></param>
    /// <param name="IsShow"></param>
    public void AddItem(BagItem item, bool IsShow = false)
    {
        // The item's own Amount is ignored below: every non-show call moves exactly one unit.
        BtnData_script foundBtn = IsHaveItem(item.Id);
        if (foundBtn != null)
        {
            int findNum = Switch_script.Instance.FindBagItemIndex(foundBtn.item.Id);
            // When IsShow is true and a button already exists, nothing happens, so redrawing the
            // same list never duplicates a button.
            if (!IsShow && findNum >= 0)
            {
                // Capacity check on units, not kinds: with BagROM 15 and BagRAM 14 one more unit
                // is accepted and BagRAM becomes 15, and the next call is refused.
                if (Switch_script.Instance.BagRAM < Switch_script.Instance.BagROM)
                {
                    // The pre-increment updates the button's copy and the shared list entry
                    // together, so both hold the same new amount.
                    Switch_script.Instance.BagItemes[findNum].Amount = ++(foundBtn.item.Amount);
                    Switch_script.Instance.BagRAM += 1;
                    foundBtn.SetData(foundBtn.item);
                }
                else
                {
                    TipsTextManager.Instance.TipsText.Enqueue("超出背包容量");
                }
            }
        }
        else
        {
            // A new button is created before the capacity check; if the bag is full it is
            // destroyed again at the end of the frame.
            GameObject BagItem_obj = Instantiate(BagsItem_btn);
            BagItem_obj.transform.parent = transform;
            BagItem_obj.transform.localScale = Vector3.one;
            if (!IsShow)
            {
                if (Switch_script.Instance.BagRAM < Switch_script.Instance.BagROM)
                {
                    // A new entry always starts at amount 1, and the button is bound to that list
                    // entry rather than to the item passed in.
                    Switch_script.Instance.BagItemes.Add(new BagItem(item.Id, item.Name, 1));
                    Switch_script.Instance.BagRAM += 1;
                    BagItem_obj.transform.GetComponentInChildren<BtnData_script>().SetData(
                        Switch_script.Instance.BagItemes[Switch_script.Instance.BagItemes.Count - 1]);
                }
                else
                {
                    TipsTextManager.Instance.TipsText.Enqueue("超出背包容量");
                    Destroy(BagItem_obj);
                }
            }
            else
            {
                BagItem_obj.transform.GetComponentInChildren<BtnData_script>().SetData(item);
            }
            //按钮事件的添加
            BagItem_obj.GetComponent<Button>().onClick.AddListener(
                () => 
                {
                    AudioManager.Instance.PlayEffectMusic("click");
                    ItemBtn(BagItem_obj.transform.GetComponent<BtnData_script>()); 
                });
        }

    }
    /// <summary>
    /// 查找背包内是否存在该物品
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private BtnData_script IsHaveItem(string id)
    {
        // Linear scan over every child; each child is read as a BtnData_script and the first one
        // with a matching id wins.
        for (int j = 0; j < transform.childCount; j++)
        {
            if (transform.GetChild(j).GetComponent<BtnData_script>().item.Id == id)
            {
                return transform.GetChild(j).GetComponent<BtnData_script>();
            }
        }
        return null;
    }
    /// <summary>
    /// 移除物品
    /// </summary>
    public void ItemBtn(BtnData_script btnData)
    {
        // Takes one unit out: the list entry and BagRAM drop only when the id is still in the
        // shared list, but the button refresh and hand-off below happen either way.
        int findNum = Switch_script.Instance.FindBagItemIndex(btnData.item.Id);
        if (findNum != -1)
        {
            Switch_script.Instance.BagItemes[findNum].Amount = --btnData.item.Amount;
            Switch_script.Instance.BagRAM -= 1;
        }
        // At amount zero SetData removes the list entry and destroys the button; item is still
        // reassigned as a new copy, and that copy is what reaches the falling view.
        btnData.SetData(btnData.item);
        //清除并添加到掉落列表
        fallingView_.AddItem(btnData.item);
    }
    public void ClearItem(string text,string deathname = "")
    {
        // In the territory scene only a short defeat line is shown and bag capacity is left as it
        // is.
        if (Switch_script.Instance.IsTerrScene)
        {
            Defeat_txt.text = "你败了。\n";
        }
        else
        {
            // Zero capacity makes every later AddItem without IsShow fail the BagRAM < BagROM
            // check; the list itself is not cleared here.
            Switch_script.Instance.BagROM = 0;
            if (text != "")
            {
                Defeat_txt.text = text + "\n";
            }
            else
            {
                Defeat_txt.text = "三十年河东三十年河西，莫欺少年穷。\n";
            }
            Defeat_txt.text += deathname;
            Defeat_txt.text += "在某片海域消失了。\n";
            for (int i = 0; i < Switch_script.Instance.BagItemes.Count; i++)
            {
                // Every entry with a non-negative amount is listed, its amount cut to an int.
                if (Switch_script.Instance.BagItemes[i].Amount >= 0)
                {
                    Defeat_txt.text += "你失去了："
                    + "<color=yellow>" + Switch_script.Instance.BagItemes[i].Name + " X "
                    + (int)(Switch_script.Instance.BagItemes[i].Amount) + "</color>\n";
                }
            }
            Defeat_txt.text += "\n\n\n"+"变强途径：\n寻找本关的<color=cyan>副本商店</color>，购买天赋\n战斗过程中点击<color=cyan>鱼干XX按钮</color>恢复血量\n制造更高级的容器提升远征的<color=cyan>背包容量</color>\n制造更高级船只提升<color=cyan>承载人数</color>\n收集材料<color=cyan>升级你的冒险者</color>";
        }
    }
    public void ClearItem()
    {
        // Forward index iteration works because Destroy only takes effect at the end of the frame,
        // so childCount and indices stay stable during the loop.
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 重新出发
    /// </summary>
    public void ReFiled()
    {
        AudioManager.Instance.PlayEffectMusic("click");
        // The parent view is closed and reset before any story or level change is chosen.
        ParentScript.CloseAnReset();
        
        if (ParentScript.FrightingScript.TriggerScript != null)
        {
            // If the trigger reports anything but 2 from IsLast, the next level is set and the
            // method returns early, skipping the story and the cleanup at the end.
            if (ParentScript.FrightingScript.TriggerScript.IsLast() != 2)
            {
                ParentScript.FrightingScript.TriggerScript.SetLevel(true);
                return;
            }
        }
        // Each fight type maps to a fixed pair of story arguments; types not listed show nothing.
        switch (ParentScript.BuiType)
        {
            case BuiType.BigPirates:
                Switch_script.Instance.ShowStory().SetScript(1, 2);
                break;
            case BuiType.ViceCaptain:
                Switch_script.Instance.ShowStory().SetScript(1, 3);
                break;
            case BuiType.CaptainPoint:
                Switch_script.Instance.ShowStory().SetScript(1, 4);
                break;
            case BuiType.ShirenPoint:
                Switch_script.Instance.ShowStory().SetScript(1, 5);
                break;
            case BuiType.Deserting:
                Switch_script.Instance.ShowStory().SetScript(2, 2);
                break;
            case BuiType.Grudge:
                Switch_script.Instance.ShowStory().SetScript(2, 3);
                break;
            case BuiType.SkullSummit:
                Switch_script.Instance.ShowStory().SetScript(2, 4);
                break;
            case BuiType.Ghost:
                // This type shows side quest "2" only outside the territory scene and only while
                // GetTasks("2") returns false.
                if (!Switch_script.Instance.IsTerrScene)
                {
                    if (!SlideQuests.Instance.GetTasks("2"))
                    {
                        Switch_script.Instance.ShowStory().SetSlideQuests("2");
                    }
                }
                break;
            case BuiType.ChungPoint:
                Switch_script.Instance.ShowStory().SetScript(3, 2);
                break;
            case BuiType.KingRuins:
                Switch_script.Instance.ShowStory().SetScript(4, 2);
                break;
            case BuiType.CorrForest:
                Switch_script.Instance.ShowStory().SetScript(5, 2);
                break;
            case BuiType.Core:
                Switch_script.Instance.ShowStory().SetScript(6, 2);
                break;
            case BuiType.CloundCool:
                Switch_script.Instance.ShowStory().SetScript(7, 2);
                break;
            case BuiType.SeeAlso:
                Switch_script.Instance.ShowStory().SetScript(8, 2);
                break;
            case BuiType.Springs:
                Switch_script.Instance.ShowStory().SetScript(9, 2);
                break;
            default:
                break;

        }
        // Cleanup order matters: IsClear is called on the trigger before the reference is dropped,
        // then the description text is emptied.
        ParentScript.BuiType = BuiType.Null;
        if (ParentScript.FrightingScript.TriggerScript != null)
        {
            ParentScript.FrightingScript.TriggerScript.IsClear();
        }
        ParentScript.FrightingScript.TriggerScript = null;
        ParentScript.FrightingScript.Describe_txt.text = "";

    }
}
