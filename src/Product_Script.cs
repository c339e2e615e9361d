/*
 * Sets up one shop entry for an item, a risker or a talent. Setup fills the name and price labels,
 * removes the entry if it was already bought, and wires the name button to show info and the buy
 * button to the matching purchase method. Each purchase pays from the balance under packeageData
 * key "1", records the purchase in userData and destroys the entry.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
/// <summary>
/// 商店物品脚本
/// </summary>
public class Product_Script : MonoBehaviour
{
    public Button text_btn;
    public Button Buy_btn;
    string ItemID;
    float Price;
    string RisID;
    string TalenID;
    public void Setitem(string itemid)
    {
        ItemID = itemid;
        text_btn.transform.GetComponentInChildren<Text>().text = Singleton<CfgController>.Instance.ReadItemCfg(ItemID).Name;
        Price = Singleton<CfgController>.Instance.ReadItemCfg(ItemID).Price;
        Buy_btn.transform.GetComponentInChildren<Text>().text = Price + "金币";
        // Prices of 10000 or more are shown in units of 万. Example: 25000 becomes 2.5万金币.
        if (Price >= 10000)
        {
            Buy_btn.transform.GetComponentInChildren<Text>().text = Price / 10000 + "万金币";
        }
        // A sold item is marked by a key built from userData.Close, the ID and "Item"; GetItem
        // adds the same key.
        if (DataManager.Instance.userData.SoldItem.Contains((DataManager.Instance.userData.Close + ItemID + "Item").ToString()))
            Destroy(this.gameObject);
        // Old listeners are removed first, so setting up a reused entry doesn't leave earlier
        // handlers in place.
        text_btn.onClick.RemoveAllListeners();
        text_btn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectMusic("click");
            TipsTextManager.Instance.InfoText = Singleton<CfgController>.Instance.ReadItemCfg(ItemID).Info;
        });
        Buy_btn.onClick.RemoveAllListeners();
        Buy_btn.onClick.AddListener(() =>
        {
            GetItem();
        });
    }
    void GetItem()
    {
        AudioManager.Instance.PlayEffectMusic("click");
        // The check compares against the price as a float, but the payment takes the price cut to
        // a whole number.
        if (DataManager.Instance.userData.packeageData["1"] >= Price)
        {
            // A new ID starts at a count of 1; an ID already held goes up by one.
            if (DataManager.Instance.userData.packeageData.ContainsKey(ItemID))
            {
                DataManager.Instance.userData.packeageData["1"] -= (int)Price;
                DataManager.Instance.userData.packeageData[ItemID] += 1;
            }
            else
            {
                DataManager.Instance.userData.packeageData["1"] -= (int)Price;
                DataManager.Instance.userData.packeageData.Add(ItemID, 1);
            }
            TipsTextManager.Instance.TipsText.Enqueue("购买成功");
            DataManager.Instance.userData.SoldItem.Add((DataManager.Instance.userData.Close + ItemID + "Item").ToString());
            if (ItemID == "96" || ItemID == "97")
            {
                Switch_script.Instance.SetEatReHP(ItemID);
            }
            Destroy(this.gameObject);
        }
        else
        {
            TipsTextManager.Instance.TipsText.Enqueue("金币不足无法购买");
        }
    }
    public void SetRisker(string risID)
    {
        RisID = risID;
        text_btn.transform.GetComponentInChildren<Text>().text = Singleton<CfgController>.Instance.ReadRiskerCfg(RisID).Name;
        // Cost is read as "currency,amount" with the trailing ';' removed. For any currency other
        // than "1" no price is set and the buttons are left as they were.
        string[] cost = Singleton<CfgController>.Instance.ReadRiskerCfg(risID).Cost.Trim(';').Split(',');
        if (cost[0] == "1")
        {
            Price = float.Parse(cost[1]);
            Buy_btn.transform.GetComponentInChildren<Text>().text = Price + "金币";
            if (Price >= 10000)
            {
                Buy_btn.transform.GetComponentInChildren<Text>().text = Price / 10000 + "万金币";
            }
            // The "Ris" suffix keeps risker purchase keys apart from item keys with the same ID.
            if (DataManager.Instance.userData.SoldItem.Contains((DataManager.Instance.userData.Close + RisID + "Ris").ToString()))
            {
                Destroy(this.gameObject);
                return;
            }
            text_btn.onClick.RemoveAllListeners();
            text_btn.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayEffectMusic("click");
                TipsTextManager.Instance.InfoText = Singleton<CfgController>.Instance.ReadRiskerCfg(RisID).Item + "\n" + "血量:" + Singleton<CfgController>.Instance.ReadRiskerCfg(RisID).HP + "\n" + "攻击力:" + Singleton<CfgController>.Instance.ReadRiskerCfg(RisID).ATK + "\n" + "冷却时间:" + Singleton<CfgController>.Instance.ReadRiskerCfg(RisID).CD;
            });
            Buy_btn.onClick.RemoveAllListeners();
            Buy_btn.onClick.AddListener(() =>
            {
                GetRisker();
            });
        }
    }
    void GetRisker()
    {
        AudioManager.Instance.PlayEffectMusic("click");
        if (DataManager.Instance.userData.packeageData["1"] >= Price)
        {
            // armyData counts owned riskers by ID.
            if (DataManager.Instance.userData.armyData.ContainsKey(RisID))
            {
                DataManager.Instance.userData.packeageData["1"] -= (int)Price;
                DataManager.Instance.userData.armyData[RisID] += 1;
            }
            else
            {
                DataManager.Instance.userData.packeageData["1"] -= (int)Price;
                DataManager.Instance.userData.armyData.Add(RisID, 1);
            }
            DataManager.Instance.userData.SoldItem.Add((DataManager.Instance.userData.Close + RisID + "Ris").ToString());
            Destroy(this.gameObject);
        }
        else
        {
            TipsTextManager.Instance.TipsText.Enqueue("金币不足无法购买");
        }
    }
    public void SetTalen(string talID)
    {
        TalenID = talID;
        TalentCfg talcfg = Singleton<CfgController>.Instance.ReadTalentCfg(TalenID);
        // A talent costs twice its configured price.
        Price = talcfg.Price * 2;
        text_btn.transform.GetComponentInChildren<Text>().text = talcfg.Name;
        Buy_btn.transform.GetComponentInChildren<Text>().text = Price + "金币";
        if (Price >= 10000)
        {
            Buy_btn.transform.GetComponentInChildren<Text>().text = Price / 10000 + "万金币";
        }
        // Ownership here is checked in talentList, not SoldItem.
        if (DataManager.Instance.userData.talentList.Contains(TalenID) == true)
        {
            Destroy(this.gameObject);
            return;
        }
        text_btn.onClick.RemoveAllListeners();
        text_btn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectMusic("click");
            TipsTextManager.Instance.InfoText = Singleton<CfgController>.Instance.ReadTalentCfg(TalenID).Item;
        });
        Buy_btn.onClick.RemoveAllListeners();
        Buy_btn.onClick.AddListener(() =>
        {
            GetTalen();
        });
    }
    void GetTalen()
    {
        AudioManager.Instance.PlayEffectMusic("click");
        // Here the balance check goes through Switch_script.PlayerHaveItem.
        if (Switch_script.Instance.PlayerHaveItem("1", (int)Price) == true)
        {
            DataManager.Instance.userData.packeageData["1"] -= (int)Price;
            DataManager.Instance.userData.talentList.Add(TalenID);
            TipsTextManager.Instance.TipsText.Enqueue(Singleton<CfgController>.Instance.ReadTalentCfg(TalenID).Item);
            // SetTalent runs after the new talent has been added to talentList.
            Switch_script.Instance.SetTalent();
            Destroy(this.gameObject);
        }
        else
        {
            TipsTextManager.Instance.TipsText.Enqueue("金币不足无法购买");
        }
    }
}
