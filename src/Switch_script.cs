/*
 * Holds the run's shared state as a singleton: the expedition bag list with its BagRAM unit count
 * and BagROM capacity, a team of up to six RiskerCfg, and talent and eating bonuses that fight
 * code reads. SetExped loads the bag from the saved knapsack and sets capacity, the bag views then
 * add and remove units through FindBagItemIndex and the counters, and GoHome merges what survives
 * into the main package before ClearData resets everything. When the app loses focus or quits, the
 * active scene, the bag list and the player position are written into ExitGameData. On the next
 * Start, GetExitGD reads that data back and reloads the field or territory scene directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Events;
using GameCore;
public class Switch_script : UnitySingleton<Switch_script>
{
    /// <summary>
    /// Six slots, filled in order by SetRiskers; a null slot is empty.
    /// </summary>
    public RiskerCfg[] Riskers = new RiskerCfg[6];
    public Dictionary<int, string> FiledName = new Dictionary<int, string>();
    public List<BagItem> BagItemes = new List<BagItem>();

    public GameObject Bttle_obj;
    public bool IsSaveMap{get;set;}
    public bool IsSavePoint{get;set;}
    public bool IsFrighting { get; set; }
    public int  FilBeyondval{get;set;}
    /// <summary>
    /// Sum of Amount across BagItemes, compared against BagROM before a unit is added.
    /// </summary>
    public float  BagRAM { get; set; }
    public int BagROM { get; set; }
    public bool IsTerrScene { get; set; }
    public bool IsSaveTerr { get; set; }
    public bool IsSaveTerrPoint { get; set; }
    public GameObject ResAccess_img { get; set; }
    public float DodgeVal { get; set; }
    public float HitVal { get; set; }
    public float Explore { get; set; }
    public float FoodConVal { get; set; }
    public float Preced { get; set; }
    public float Defense { get; set; }
    public float ATKUP { get; set; }
    public float HPUP { get; set; }
    public int EatReHP { get; set; }
    void Awake()
    {
        ResAccess_img = Resources.Load<GameObject>("MapPrefabs/ResAccess_img");
        // Talent stats start at zero until SetTalent applies the base values and owned talents.
        HPUP = ATKUP = HitVal = DodgeVal = Explore = Defense = Preced = FoodConVal = 0;
        Application.runInBackground = true;
    }
    void Start()
    {
        GetExitGD(DataManager.Instance.exitGameData);
    }

    void FixedUpdate()
    {
        if (SceneManager.GetActiveScene().name == "StartScene")
        {
            // Entering the start scene clears the fighting flag left from a run.
            if (IsFrighting)
            {
                IsFrighting = false;
                return;
            }
        }
    }
    /// <summary>
    /// 创建道具数据并入背包
    /// </summary>
    /// <param name="id"></param>
    /// <param name="amount"></param>
    public void SetBagItem(string id, int amount)
    {
        // The name comes from the item config; neither capacity nor duplicate ids are checked
        // here, and the whole amount is added to BagRAM.
        var bag = new BagItem(id,
            Singleton<CfgController>.Instance.ReadItemCfg(id).Name, amount);
        BagItemes.Add(bag);
        BagRAM += amount;
    }

    /// <summary>
    /// 读取配置文件并写入队伍数据
    /// </summary>
    /// <param name="keyValues"></param>
    public void SetRisker(Dictionary<string, int> keyValues)
    {
        Riskers = new RiskerCfg[6];
        // Ids are tried as "1" up to the config count, so the team is ordered by risker id, and
        // keys outside that range are ignored.
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicRisker.Count; i++)
        {
            string riskerId = (i).ToString();
            if (keyValues.ContainsKey(riskerId))
            {
                if (keyValues[riskerId] == 0)
                {
                    continue;
                }
                // Each count adds that many copies: {"1":2,"3":1} fills slot 0 and 1 with risker 1
                // and slot 2 with risker 3.
                for (int k = 0; k < keyValues[riskerId]; k++)
                {
                    SetRiskers(riskerId);
                }
            }
        }
    }

    private void SetRiskers(string id)
    {
        // Takes the first empty slot; once all six are filled, further copies are silently
        // dropped.
        for (int i = 0; i < Riskers.Length; i++)
        {
            if (Riskers[i] == null)
            {
                Riskers[i] = Singleton<CfgController>.Instance.ReadRiskerCfg(id);

                return;
            }
        }
    }
    /// <summary>
    /// 清除远征数据
    /// </summary>
    public void ClearData()
    {
        // Empties the bag, the team and both counters, stops map music and hides the field UI.
        BagItemes.Clear();
        Riskers = new RiskerCfg[6];
        BagRAM = 0;
        BagROM = 0;
        AudioManager.Instance.PlayMapMusic("");
        UiManager.Instance.HideSingleUI(E_UIID.FiledUI_obj);
    }
    /// <summary>
    /// 查找背包内数据id，-1表示没有。
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int FindBagItemIndex(string id)
    {
        // Returns the first matching index, or -1 when the id is absent.
        for (int i = 0; i < BagItemes.Count; i++)
        {
            if (BagItemes[i].Id == id)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// 读取探险背包
    /// </summary>
    public void SetExped()
    {
        BagItemes.Clear();
        BagRAM = 0;
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicItem.Count; i++)
        {
            // Only ids with a non-zero saved count that are not already in the list are loaded, in
            // ascending id order.
            if (DataManager.Instance.userData.expeditionKnapsack.ContainsKey(i.ToString()) && DataManager.Instance.userData.expeditionKnapsack[i.ToString()] != 0 && FindBagItemIndex( i.ToString()) == -1)
            {
                this.SetBagItem(i.ToString(), DataManager.Instance.userData.expeditionKnapsack[i.ToString()]);
            }
        }
        // Capacity is set after loading and is not compared with what was loaded.
        BagROM = MaxBagROM();
    }
    /// <summary>
    /// 探险背包物品写入主背包
    /// </summary>
    public void GoHome(bool isDeath = false)
    {
        if (!isDeath)
        {
            string text = "你的探险队带回了";
            // Only the first dicItem.Count list entries are read, and only those with a positive
            // amount are added to packeageData, each cut to an int.
            for (int i = 0; i < Singleton<CfgController>.Instance.dicItem.Count; i++)
            {
                if (BagItemes.Count > i && BagItemes[i].Amount > 0)
                {
                    if (DataManager.Instance.userData.packeageData.ContainsKey(BagItemes[i].Id))
                    {
                        DataManager.Instance.userData.packeageData[BagItemes[i].Id] += (int)BagItemes[i].Amount;
                    }
                    else
                    {
                        DataManager.Instance.userData.packeageData.Add(BagItemes[i].Id, (int)BagItemes[i].Amount);
                    }
                    text += "," + BagItemes[i].Name + "X" + BagItemes[i].Amount;
                }
            }
            // The summary is recorded only outside the territory scene.
            if (!IsTerrScene)
            {
                TipsTextManager.Instance.RecordText = "<color=orange>"+text + "</color>";
            }
        }
        else
        {
            if (!IsTerrScene)
            {
                TipsTextManager.Instance.RecordText = "<color=orange>你失去了副本背包里的所有物品</color>";
            }
        }
        
        // Clearing and marking the exit scene as Null stops a later restart from resuming this
        // run.
        ClearData();
        DataManager.Instance.exitGameData.sceneType = SceneType.Null;
    }

    /// <summary>
    /// 克隆战斗预制体战斗记录并设置数据
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="text">记录文本</param>
    /// <param name="textcolor">文本颜色</param>
    /// <param name="textAnchor">文本方向</param>
    public void BttleRecords(Transform parent, string text, Color textcolor,TextAnchor textAnchor = TextAnchor.MiddleLeft)
    {
        // The record is spawned at the parent's position, parented to it and given unit scale
        // before text, colour and alignment are set.
        Vector2 pos = parent.position;
        GameObject record_obj = Instantiate(Bttle_obj, pos, Quaternion.identity);
        record_obj.transform.parent = parent;
        record_obj.transform.localScale = Vector3.one;
        record_obj.GetComponent<Text>().text = text;
        record_obj.GetComponent<Text>().color = textcolor;
        record_obj.GetComponent<Text>().alignment = textAnchor;

    }
    public void SetTalent()
    {
        HPUP = 0;
        // Dodge and hit start at 5 and food cost at 1 before talents are added.
        ATKUP = DodgeVal = HitVal = Explore = Defense = Preced = 0;
        DodgeVal = HitVal = 5;
        FoodConVal = 1;
        // Talent ids are applied in list order; ids not listed in the switch change nothing.
        for (int i = 0; i < DataManager.Instance.userData.talentList.Count; i++)
        {
            switch (DataManager.Instance.userData.talentList[i])
            {
                case "1":
                    DodgeVal += 5;
                    break;
                //+5命中
                case "2":
                    HitVal += 5;
                    break;
                //+1索敌
                case "3":
                    Explore += 1;
                    break;
                //鱼干价格折半
                case "4":
                    // Halving rather than assigning, so each occurrence of "4" halves the value
                    // again.
                    FoodConVal /= 2;
                    break;
                case "5":
                    // This talent sets Defense to 1 instead of adding to it.
                    Defense = 1f;
                    break;
                case "6":
                    DodgeVal += 1;
                    Preced += 5;
                    break;
                case "7":
                    ATKUP += 40;
                    HPUP += 200;
                    break;
                case "8":
                    HitVal += 1;
                    ATKUP += 50;
                    break;
                case "9":
                    HPUP += 2000;
                    break;
                case "10":
                    Preced += 50;
                    break;
                case "11":
                    Preced += 1;
                    break;
                case "12":
                    // Tiered talents first remove the previous tier's bonus: owning "11" to "15"
                    // leaves Preced at 400, since 1, then -1+5, -5+10, -10+50, -50+400.
                    Preced -= 1;
                    Preced += 5;
                    break;
                case "13":
                    Preced -= 5;
                    Preced += 10;
                    break;
                //+50攻速
                case "14":
                    Preced -= 10;
                    Preced += 50;
                    break;
                case "15":
                    Preced -= 50;
                    Preced += 400;
                    break;
                //+1攻击
                case "16":
                    ATKUP += 1;
                    break;
                case "17":
                    // Same tier scheme for attack: "16", "17", "18" give 1, then -1+2 = 2, then
                    // -2+10 = 10.
                    ATKUP -= 1;
                    ATKUP += 2;
                    break;
                case "18":
                    ATKUP -= 2;
                    ATKUP += 10;
                    break;
                case "19":
                    ATKUP -= 10;
                    ATKUP += 45;
                    break;
                case "20":
                    ATKUP -= 45;
                    ATKUP += 400;
                    break;
                case "21":
                    HPUP += 2;
                    break;
                case "22":
                    // Same tier scheme for HP: owning "21" to "25" leaves only the 4000 of the top
                    // tier.
                    HPUP -= 2;
                    HPUP += 30;
                    break;
                case "23":
                    HPUP -= 30;
                    HPUP += 200;
                    break;
                case "24":
                    HPUP -= 200;
                    HPUP += 800;
                    break;
                case "25":
                    HPUP -= 800;
                    HPUP += 4000;
                    break;
                case "26":
                    HitVal += 2;
                    ATKUP += 50;
                    break;
                case "27":
                    HPUP += 1000;
                    break;
                case "28":
                    DodgeVal += 2;
                    ATKUP += 50;
                    break;
                case "29":
                    HitVal += 3;
                    DodgeVal += 3;
                    HPUP += 5000;
                    ATKUP += 300;
                    Preced += 1000;
                    break;
                case "30":
                    DodgeVal += 3;
                    HitVal += 3;
                    break;
            }
        }
    }

    private int MaxBagROM()
    {
        // Base capacity 15, plus 10 for each id 62 to 74 present in the main package: owning 62
        // and 63 gives 35, and owning 74 sets 200 outright since it is the last id checked.
        int rom = 15;
        for (int i = 62; i <= 74; i++)
        {
            if (DataManager.Instance.userData.packeageData.ContainsKey(i.ToString()))
            {
                rom += 10;
                if (i == 74)
                {
                    rom = 200;
                }
            }

        }
        return rom;
    }

    public StoryLine_obj_script ShowStory()
    {
        try
        {
            // If showing the UI throws, the catch still looks the panel up by the same path.
            UiManager.Instance.ShowUI(E_UIID.StoryLine_obj, true);
            return GameObject.Find("NormalUIRoot/StoryLine_obj(Clone)").GetComponent<StoryLine_obj_script>();
        }
        catch(System.Exception)
        {
            return GameObject.Find("NormalUIRoot/StoryLine_obj(Clone)").GetComponent<StoryLine_obj_script>();
        }
    }
    /// <summary>
    /// 进食恢复血量
    /// </summary>
    public void SetEatReHP(string id= "")
    {
        if (id!="")
        {
            EatReHP = ReEatVal(id);
            return;
        }
        // With no id, the best of four fixed values wins: owning 97 and 113 gives max(10, 100) =
        // 100.
        EatReHP = ReEatVal("96");
        EatReHP = ReEatVal("97") > EatReHP ? ReEatVal("97") : EatReHP;
        EatReHP = ReEatVal("113") > EatReHP ? ReEatVal("113") : EatReHP;
        EatReHP = ReEatVal("114") > EatReHP ? ReEatVal("114") : EatReHP;
    }

    private int ReEatVal(string id)
    {
        // Any id not owned, or owned with a count below 1, gives the base value 2; an owned id
        // outside the four listed also gives 2 and logs.
        if (DataManager.Instance.userData.packeageData.ContainsKey(id))
        {
            if (DataManager.Instance.userData.packeageData[id] >= 1)
            {
                switch (id)
                {
                    case "96":
                        return 5;
                    case "97":
                        return 10;
                    case "113":
                        return 100;
                    case "114":
                        return 200;
                    default:
                        Debug.Log("当前没有提升鱼干食用性的道具");
                        return 2;
                }
            }
            else
            {
                return 2;
            }
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// 根据对象名查找坐标
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public string FindPointXY(string name)
    {
        // Looks for the named child under Map_objs and formats its world x and y; returns an empty
        // string if it is absent.
        Transform point = GameObject.Find("Map_objs").transform.Find(name);
        if (point != null)
        {
            return "( " + point.position.x + " , " + point.position.y + " )";
        }
        return "";
    }
    /// <summary>
    /// 根据对象名查找图片
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Sprite FindPointSprite(string name)
    {
        // Returns null when no child of Map_objs has that name.
        Transform point = GameObject.Find("Map_objs").transform.Find(name);
        if (point != null)
        {
            return point.GetComponent<SpriteRenderer>().sprite;
        }
        return null;
    }

    public bool PlayerHaveItem(string id, int amount)
    {
        if (DataManager.Instance.userData.packeageData.ContainsKey(id))
        {
            // True only when the id exists and its count is at least the amount asked for.
            if (DataManager.Instance.userData.packeageData[id]>=amount)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 狂暴药水
    /// </summary>
    public void WhitePotion()
    {
        int hp = Singleton<CfgController>.Instance.ReadMonster("46").HP;
        // Integer arithmetic: an HP of 255 gains 255*10/100 = 25.
        Singleton<CfgController>.Instance.ReadMonster("46").HP += hp*10/100;
        // Monsters 33 to 45 get a name prefix and +10 attack; the upper bound 46 is excluded here.
        for (int i = 33; i < 46; i++)
        {
            Singleton<CfgController>.Instance.ReadMonster((i).ToString()).Name = "狂暴的" + Singleton<CfgController>.Instance.ReadMonster(i.ToString()).Name;
            Singleton<CfgController>.Instance.ReadMonster(i.ToString()).ATK += 10;
        }

    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus == false)
        {
            // Losing focus saves exactly as a quit does, the player's data included, since mobile
            // platforms may kill the app without ever calling OnApplicationQuit.
            DataManager.Instance.SaveUserData();
            OnApplicationQuit();
        }
    }
    private void OnApplicationQuit()
    {
        ExitGameData exitgamedata = new ExitGameData();
        // The snapshot holds a reference to the live bag list.
        exitgamedata.Bagitemes = BagItemes;
        #region MyRegion
        switch (SceneManager.GetActiveScene().name)
        {
            case "FieldScene":
                // A visible defeat result or loading screen saves scene type Null, so the next
                // start does not try to resume a finished or half-loaded run.
                if (FindObj("NormalUIRoot/TataGaiView(Clone)/DefeatResult") || FindObj("KeepAboveUIRoot/LoadingUi(Clone)"))
                {
                    exitgamedata.sceneType = SceneType.Null;
                }
                else
                {
                    exitgamedata.sceneType = SceneType.Field;
                    // The fighting flag is whether the Frighting panel is active, and the player
                    // position is saved so GetExitGD can resume there.
                    exitgamedata.IsFrighting = FindObj("NormalUIRoot/TataGaiView(Clone)/Frighting");
                    exitgamedata.PX = GameObject.Find("Map_objs/Player_obj(Clone)").transform.position.x;
                    exitgamedata.PY = GameObject.Find("Map_objs/Player_obj(Clone)").transform.position.y;
                }
                break;
            case "TerritoryScene":
                // The territory scene only checks for the loading screen before saving.
                if (FindObj("KeepAboveUIRoot/LoadingUi(Clone)"))
                {
                    exitgamedata.sceneType = SceneType.Null;
                }
                else
                {
                    exitgamedata.sceneType = SceneType.Terr;
                    exitgamedata.IsFrighting = FindObj("NormalUIRoot/TataGaiView(Clone)/Frighting");
                    exitgamedata.PX = GameObject.Find("Map_objs/Player_obj(Clone)").transform.position.x;
                    exitgamedata.PY = GameObject.Find("Map_objs/Player_obj(Clone)").transform.position.y;
                }
                break;
            case "LoadingScene":
                exitgamedata.sceneType = SceneType.Null;
                break;
            case "StartScene":
                exitgamedata.sceneType = SceneType.Null;
                break;
            default:
                Debug.Log("另一个场景" + SceneManager.GetActiveScene().name);
                exitgamedata.sceneType = SceneType.Null;
                break;
        }
        #endregion
        // The new snapshot replaces the one held in DataManager and is saved before memory is
        // cleared.
        DataManager.Instance.exitGameData = exitgamedata;
        DataManager.Instance.SaveExitGD();
        GameTool.ClearMemory();
    }

    public bool FindObj(string path)
    {
        // True only when the object is found by path and is active itself.
        GameObject found = GameObject.Find(path);
        if (found != null)
        {
            if (found.activeSelf)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    private void GetExitGD(ExitGameData exitGameData)
    {
        switch (exitGameData.sceneType)
        {
            case SceneType.Field:
                // Restoring sums the saved amounts onto BagRAM and recomputes capacity from the
                // current package, then rebuilds the team from the expedition team data.
                BagItemes = exitGameData.Bagitemes;
                BagROM = MaxBagROM();
                foreach (var item in BagItemes)
                {
                    BagRAM += (float)item.Amount;
                }
                SetRisker(DataManager.Instance.userData.expeditionTeam);
                UiManager.Instance.HideSingleUI(E_UIID.StartUi);
                SceneManager.LoadScene("FieldScene");
                break;
            case SceneType.Terr:
                BagItemes = exitGameData.Bagitemes;
                BagROM = MaxBagROM();
                foreach (var item in BagItemes)
                {
                    BagRAM += (float)item.Amount;
                }
                SetRisker(DataManager.Instance.userData.territoryTeam);
                UiManager.Instance.HideSingleUI(E_UIID.StartUi);
                // The territory path restores from the territory team and sets IsTerrScene before
                // loading, so scene code sees the flag.
                IsTerrScene = true;
                SceneManager.LoadScene("TerritoryScene");
                break;
            default:
                break;
        }
    }

}
