using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle panel. It holds the state shared by the monster (MonsterReading_script), the party's
/// HP and status (Risker_obj_script) and the six skill bars (RisSkillName_script), which run the
/// fight themselves while onReading is true, and it ends the fight when either side's HP is gone.
/// </summary>
public class Frighting_script : MonoBehaviour
{
    public TataGai_script ParentScript;
    public MonsterReading_script monsterReading_;
    public Risker_obj_script RiskerObjScript;
    public RisSkillName_script[] risSkillName_s;
    public Animator MonAnima;
    public Slider RiskerHP_slid;
    public Text RiskerHP_txt;
    public Text Describe_txt;
    public Toggle AutoMode_togg;

    /// <summary>
    /// Battle timers run only while this is true.
    /// </summary>
    public bool onReading = true;
    /// <summary>
    /// The party's summed HP, the HP bar's maximum before HPUP.
    /// </summary>
    public float AllHP;
    /// <summary>
    /// Taken off the monster's damage to the party.
    /// </summary>
    public float DeaATK;
    /// <summary>
    /// Taken off the party's damage to the monster (the monster's shield).
    /// </summary>
    public float DeaDEF;
    /// <summary>
    /// Position of the room being fought, the key of its save.
    /// </summary>
    public Vector2 TriggerV2;
    public Room_script TriggerScript;
    public MonsterCfg FrigMonster;
    /// <summary>
    /// Loot shown on the win panel.
    /// </summary>
    public BagItem[] MFDItem = new BagItem[0];

    private void OnEnable()
    {
        // The fight covers the prepare menu; CloseAnReset shows it again.
        ParentScript.FrigorLeave.SetActive(false);
    }
    /// <summary>
    /// 设置怪物
    /// </summary>
    public void SetMonster(MonsterCfg monster)
    {
        // A random encounter (Debris_script) opens this panel before setting its monster and is
        // fought for no room; a room sets TriggerScript and its monster behind the prepare menu.
        if (gameObject.activeSelf)
        {
            TriggerScript = null;
            ParentScript.BuiType = BuiType.Null;
        }
        FrigMonster = monster;
        monsterReading_.SetMonster(monster);
    }
    /// <summary>
    /// 设置冒险者
    /// </summary>
    public void SetPlayer(RiskerCfg risker, int index)
    {
        risSkillName_s[index].SetRisker(risker);
        risSkillName_s[index].gameObject.SetActive(true);
        // The party shares one HP bar; CloseAnReset zeroes AllHP for the next fight.
        AllHP += risker.HP;
        RiskerHP_slid.maxValue = AllHP;
    }
    /// <summary>
    /// True when the attack misses: the defender's agility against the attacker's hit, so 5
    /// against 6 misses 5 times in 11.
    /// </summary>
    public bool IsDodge(float agility, float hit)
    {
        return Random.Range(0f, agility + hit) < agility;
    }
    /// <summary>
    /// 怪物动画
    /// </summary>
    public void SetMonAnima(float status)
    {
        MonAnima.SetFloat("Status", status);
    }
    /// <summary>
    /// Called after each HP change: isRisker for the party's HP, else the monster's, which may use
    /// a skill (revive, shield, freeze) first. HP 0 or below ends the fight.
    /// </summary>
    public void Death(bool isRisker, float hp)
    {
        if (isRisker)
        {
            if (hp <= 0)
            {
                onReading = false;
                ParentScript.FrightDefeat();
            }
        }
        else
        {
            if (!monsterReading_.MonsterSkill(FrigMonster.SkillName, hp) && hp <= 0)
            {
                onReading = false;
                SetMonAnima(1);
                Win();
            }
        }
    }
    /// <summary>
    /// 吃鱼干: one dried fish (item "4") from the bag heals the party by EatReHP.
    /// </summary>
    public void EatFish()
    {
        int index = Switch_script.Instance.FindBagItemIndex("4");
        if (index != -1 && Switch_script.Instance.BagItemes[index].Amount >= 1)
        {
            AudioManager.Instance.PlayEffectMusic("click");
            Switch_script.Instance.BagItemes[index].Amount -= 1;
            Switch_script.Instance.BagRAM -= 1;
            RiskerHP_slid.value += Switch_script.Instance.EatReHP;
            RiskerHP_txt.text = RiskerHP_slid.value + "/" + RiskerHP_slid.maxValue;
            Switch_script.Instance.BttleRecords(RiskerHP_slid.transform, "+" + Switch_script.Instance.EatReHP, Color.green, TextAnchor.MiddleLeft);
        }
    }
    void Win()
    {
        MFDItem = Falling(FrigMonster.Falling);
        // A room fight moves the room on to its next monster; after the last one the room is
        // saved as cleared (MapData 1, or 2 with its hourly goods on the territory).
        if (TriggerScript != null)
        {
            TriggerScript.MonIDindex++;
            if (TriggerScript.IsLast() == 2)
            {
                int close = DataManager.Instance.userData.Close;
                if (Switch_script.Instance.IsTerrScene)
                {
                    DataManager.Instance.SaveMapData(close, TriggerV2.x, TriggerV2.y, 2);
                    string id = TriggerScript.ReitemID(TriggerScript.ThisType);
                    int amount = TriggerScript.ReitemAmount(Singleton<CfgController>.Instance.ReadItemCfg(id).Level);
                    if (DataManager.Instance.userData.TerrItems.ContainsKey(id))
                    {
                        DataManager.Instance.userData.TerrItems[id] += amount;
                    }
                    else
                    {
                        DataManager.Instance.userData.TerrItems.Add(id, amount);
                    }
                }
                else
                {
                    DataManager.Instance.SaveMapData(close, TriggerV2.x, TriggerV2.y, 1);
                }
            }
        }
        ParentScript.FrightWin();
    }
    /// <summary>
    /// The monster's drops, an item id list "id,id", one of each; blank ids stay null, as in
    /// Room_script.Plunder2.
    /// </summary>
    BagItem[] Falling(string falling)
    {
        string[] items = falling.Trim().Split(',');
        BagItem[] bagItems = new BagItem[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != "")
            {
                bagItems[i] = new BagItem(items[i], Singleton<CfgController>.Instance.ReadItemCfg(items[i]).Name, 1);
            }
        }
        return bagItems;
    }
}
