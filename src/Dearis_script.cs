/*
 * A UI entry for a dead unit that offers two choices: revive it by paying items, or bury it for
 * items. SetData loads the unit's config and parses its cost and reward strings into two
 * dictionaries, and the button listeners added in Start read them only at click time, so SetData
 * must run before either button is pressed. Both handlers remove the unit's ID from the shared
 * death list in DataManager, change package counts, and destroy this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dearis_script : MonoBehaviour
{
    /// <summary>
    /// Item id to count needed for revival, filled by SetReItems.
    /// </summary>
    Dictionary<string, float> ReItems = new Dictionary<string, float>();
    /// <summary>
    /// Item id to count granted on burial, filled by SetBurialItems.
    /// </summary>
    Dictionary<string, float> BurialItems = new Dictionary<string, float>();
    public Button Redo_btn, Die_btn;
    public Text Name_txt;
    /// <summary>
    /// Set in SetData; both handlers use its ID as the key into armyData and DeathRis.
    /// </summary>
    RiskerCfg risker;
    // Start is called before the first frame update
    void Start()
    {
        // The check compares against the float count, but the deduction uses the truncated int.
        // Every item is checked before any is taken, and the unit is revived once.
        Redo_btn.onClick.AddListener(() => {
            // The loop keeps going after a shortfall, so one tip is queued for each missing item,
            // not just the first.
            bool isHave = true;
            //循环复活物品消耗表
            foreach (var key in ReItems.Keys)
            {
                //判断玩家拥有的数量是否足够
                if(UnitySingleton<DataManager>.Instance.userData.packeageData[key] < ReItems[key])
                {
                    isHave = false;
                    //提示材料不足
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(Singleton<CfgController>.Instance.ReadItemCfg(key).Name + "数量不足");
                }
            }
            if (!isHave)
                return;
            foreach (var key in ReItems.Keys)
            {
                //扣除玩家拥有的指定物品
                UnitySingleton<DataManager>.Instance.userData.packeageData[key] -= (int)ReItems[key];
                //提示消耗了什么
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(Singleton<CfgController>.Instance.ReadItemCfg(key).Name + "-" + (int)ReItems[key]);
            }
            //复活
            UnitySingleton<DataManager>.Instance.userData.armyData[risker.ID]++;
            //从死亡区删除
            UnitySingleton<DataManager>.Instance.userData.DeathRis.Remove(risker.ID);
            //销毁自己
            Destroy(gameObject);
        });

        // Burial needs no items and cannot fail; the unit leaves the death list while its army
        // count stays unchanged.
        Die_btn.onClick.AddListener(()=>
        {
            //音效
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            //从死亡区删除
            UnitySingleton<DataManager>.Instance.userData.DeathRis.Remove(risker.ID);

            //循环物品增添表
            foreach (var key in BurialItems.Keys)
            {
                //增加玩家物品数量
                UnitySingleton<DataManager>.Instance.userData.packeageData[key] += (int)BurialItems[key];
                //提示获得了什么
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("获得" + Singleton<CfgController>.Instance.ReadItemCfg(key).Name + "X" + (int)BurialItems[key]);
            }
            //销毁自己
            Destroy(gameObject);
        });
    }

    public void SetData(string id)
    {
        risker = Singleton<CfgController>.Instance.ReadRiskerCfg(id);

        //设置武将名
        Name_txt.text = risker.Name;
        //设置重生物品
        SetReItems(risker.ReItem);
        //设置埋葬物品
        SetBurialItems(risker.BurialItem);
        
    }

    //设置重生物品
    void SetReItems(string reItem)
    {
        //字符串遍历
        string[] strings = reItem.Trim().Split(';');
        string[] kv;
        foreach (var str in strings)
        {
            // Entries are "id,count" separated by ';', e.g. "a,2;b,5" gives {a:2, b:5}; each pass
            // overwrites the button label, so it ends up showing only the last pair, here b's name
            // plus "-5".
            kv = str.Trim().Split(',');
            // Add throws on a repeated id, so a config that repeats an item, or a second SetData
            // call on this object, fails here.
            ReItems.Add(kv[0], float.Parse(kv[1]));//物品字典里面添加元素
            //设置按钮文字
            Redo_btn.transform.GetChild(1).GetComponent<Text>().text = Singleton<CfgController>.Instance.ReadItemCfg(kv[0]).Name + "-" + kv[1];
        }
        
    }

    //设置埋葬物品
    void SetBurialItems(string burialItem)
    {
        //字符串遍历
        string[] strings = burialItem.Trim().Split(';');
        string[] kv;
        foreach (var str in strings)
        {
            // Same format as the revive string; the label uses '+' to show a gain.
            kv = str.Trim().Split(',');
            BurialItems.Add(kv[0], float.Parse(kv[1]));
            //设置按钮文字
            Die_btn.transform.GetChild(1).GetComponent<Text>().text = Singleton<CfgController>.Instance.ReadItemCfg(kv[0]).Name + "+" + kv[1];
        }
    }

}
