using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loot list on the win panel, beside the bag (BagsView_script). A click on an item, or a
/// hold through BtnData_script, moves one unit of it into the bag while the bag has room.
/// </summary>
public class FallingView_script : MonoBehaviour
{
    public GameObject FallingItem_btn;
    public BagsView_script bagsView_;

    /// <summary>
    /// 清空掉落列表
    /// </summary>
    public void ClearItem(bool isClear)
    {
        if (isClear)
        {
            GameTool.RemoveAllChild(transform);
        }
    }
    /// <summary>
    /// 显示掉落物
    /// </summary>
    public void FallingItem(BagItem[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            // Blank ids leave null entries (Room_script.Plunder2).
            if (items[i] != null)
            {
                InsItem(items[i]);
            }
        }
    }
    /// <summary>
    /// 把一个道具放回掉落列表
    /// </summary>
    public void AddItem(BagItem item)
    {
        BtnData_script foundBtn = IsHaveItem(item.Id);
        if (foundBtn != null)
        {
            foundBtn.item.Amount += 1;
            foundBtn.SetData(foundBtn.item);
        }
        else
        {
            InsItem(new BagItem(item.Id, item.Name, 1));
        }
    }
    /// <summary>
    /// 拾取物品
    /// </summary>
    public void ItemBtn(BtnData_script btnData)
    {
        // One unit leaves this list and goes into the bag while BagRAM is below BagROM; SetData
        // removes the button at 0.
        if (Switch_script.Instance.BagRAM < Switch_script.Instance.BagROM)
        {
            --btnData.item.Amount;
            bagsView_.AddItem(btnData.item);
            btnData.SetData(btnData.item);
        }
        else
        {
            TipsTextManager.Instance.TipsText.Enqueue("超出背包容量");
        }
    }
    private BtnData_script IsHaveItem(string id)
    {
        for (int j = 0; j < transform.childCount; j++)
        {
            if (transform.GetChild(j).GetComponent<BtnData_script>().item.Id == id)
            {
                return transform.GetChild(j).GetComponent<BtnData_script>();
            }
        }
        return null;
    }
    void InsItem(BagItem item)
    {
        GameObject Item_obj = Instantiate(FallingItem_btn);
        Item_obj.transform.parent = transform;
        Item_obj.transform.localScale = Vector3.one;
        Item_obj.GetComponent<BtnData_script>().SetData(item);
        Item_obj.GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectMusic("click");
            ItemBtn(Item_obj.GetComponent<BtnData_script>());
        });
    }
}
