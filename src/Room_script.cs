/*
 * Runs one node on a map: it labels itself from eventPoint, shows a normal or cleared sprite
 * picked by Sindex, and reacts when a collider tagged player enters it. SetSprite picks ThisType
 * and Sindex, and eventPoint, MonIDs and ParentScript must be assigned before Start, since Start
 * reads the point name and may hand the node to ParentScript. On entry the node type decides the
 * path: pickup nodes go through Plunder and Plunder2, quest nodes open a story and check collect
 * quests, and other nodes open the TataGaiView fight view, either directly or after the ResAccess
 * restriction check. SetLevel and IsLast step through MonIDs one monster at a time using
 * MonIDindex.
 */
using UnityEngine;
using UnityEngine.UI;
using GameCore;
using System;
public class Room_script : MonoBehaviour
{
    /// <summary>
    /// Set from outside before Start, or by IsClear when the saved point keys hold this node; a
    /// passed node of a default type offers its pickup instead of a fight.
    /// </summary>
    public bool IsPass = false; //是否击杀
    #region 节点信息
    /// <summary>
    /// Position in MonIDs of the current monster; Awake resets it to 0, SetLevel reads it and
    /// IsLast compares it with the end of the array.
    /// </summary>
    public int MonIDindex { get; set; }
    /// <summary>
    /// Filled by SetLevel from MonIDs[MonIDindex] with whitespace trimmed, then handed to the fight
    /// view in TataGai.
    /// </summary>
    public string MonsterID;
    /// <summary>
    /// ClearBoss spawns the replacement Field node through this script.
    /// </summary>
    public MapIns_script ParentScript;  //父类脚本
    /// <summary>
    /// Config for this node; it supplies PointName, PointText, ClearItem, ClearText,
    /// RestrictionItem and Send, and Start reads it, so it must be set first.
    /// </summary>
    public EventPointCfg eventPoint { get; set; }  //节点总配置
    public string[] MonIDs { get; set; }
    /// <summary>
    /// Normal sprites indexed by Sindex; Clearsorites is indexed the same way for the cleared look,
    /// so both arrays need an entry at every index SetSprite can choose, up to 116.
    /// </summary>
    public Sprite[] sprites;
    public Sprite[] Clearsorites;
    public BuiType ThisType;
    /// <summary>
    /// Guard for Plunder: while true, a further Plunder call only tints the sprite gray. It lives
    /// only on this instance and is not saved.
    /// </summary>
    private bool IsPlunder;
    #endregion
    #region 加载UI
    private GameObject Field_obj;
    private Text ThisText_txt;
    #endregion
    /// <summary>
    /// Sprite index chosen by SetSprite; it stays 0 if SetSprite never runs.
    /// </summary>
    private int Sindex;
    void Awake()
    {
        MonIDindex = 0;
        // Template for the Field node that ClearBoss spawns in place of a defeated boss node.
        Field_obj = Resources.Load<GameObject>("MapPrefabs/Field_obj");
        // The first Text found in the children serves as the node label.
        ThisText_txt = transform.GetComponentInChildren<Text>();
    }
    void Start()
    {
        ThisText_txt.text = eventPoint.PointName;
        // Each channel is drawn from 0 to 0.8, so the label never becomes the full white that
        // IsClear gives a cleared node.
        float randomR = UnityEngine.Random.Range(0f, 0.8f);
        float randomG = UnityEngine.Random.Range(0f, 0.8f);
        float randomB = UnityEngine.Random.Range(0f, 0.8f);
        ThisText_txt.color = new Color(randomR, randomG, randomB);
        // A node already passed before Start shows its cleared sprite and, for boss types, is
        // swapped for a Field node; otherwise IsClear checks the save. A node that IsClear marks
        // passed here is never sent to ClearBoss.
        if (IsPass)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = Clearsorites[Sindex];
            ClearBoss();  //BOSS是下一章的切换点
        }
        else
        {
            IsClear();
        }
    }
    private void OnTriggerEnter2D(Collider2D collision) //触发界面
    {
        // The tag is compared in upper case, so Player and player both match.
        if (collision.tag.ToUpper() == "PLAYER")
        {
            switch (ThisType)
            {
                // These three pickup types go to Plunder whether or not the node is passed.
                case BuiType.Cemetery:
                case BuiType.Shops:
                case BuiType.DiffusePoint:
                    Plunder(ThisType);
                    break;
                // Quest nodes open the story slide with a fixed quest id, then ClearCollect
                // completes any collect quest whose items the player now holds.
                case BuiType.Scientists:
                    Switch_script.Instance.ShowStory().SetSlideQuests("3");
                    SlideQuests.Instance.ClearCollect();
                    break;
                case BuiType.Model:
                    Switch_script.Instance.ShowStory().SetSlideQuests("4");
                    SlideQuests.Instance.ClearCollect();
                    break;
                case BuiType.Treasure:
                    Switch_script.Instance.ShowStory().SetSlideQuests("5");
                    SlideQuests.Instance.ClearCollect();
                    break;
                case BuiType.Musical:
                    Switch_script.Instance.ShowStory().SetSlideQuests("6");
                    SlideQuests.Instance.ClearCollect();
                    break;
                case BuiType.Interference:
                    Switch_script.Instance.ShowStory().SetSlideQuests("7");
                    SlideQuests.Instance.ClearCollect();
                    break;
                default:
                    // For every other type, a passed node gives its pickup. An unpassed node opens
                    // the fight at once in the terr scene, and elsewhere goes through the
                    // restriction check in ResAccess first.
                    if (IsPass)
                    {
                        Plunder(ThisType);
                    }
                    else
                    {
                        if (Switch_script.Instance.IsTerrScene)
                        {
                            TataGai();
                        }
                        else
                        {
                            ResAccess();
                        }
                    }
                    break;
            }

        }
    }
    /// <summary>
    /// Opens the fight view for the current monster and marks a fight in progress on Switch_script.
    /// </summary>
    public void TataGai() //推演界面
    {
        UiManager.Instance.ShowUI(E_UIID.TataGaiView, true);
        // Relies on ShowUI having created the view under NormalUIRoot with the name
        // TataGaiView(Clone) before this lookup runs; otherwise Find gives null and GetComponent
        // throws.
        TataGai_script tataGai = GameObject.Find("NormalUIRoot").transform.Find("TataGaiView(Clone)").GetComponent<TataGai_script>();
        tataGai.BuiType = ThisType;
        // The current MonIDindex reaches the view as text, e.g. index 2 is passed as "2".
        tataGai.SetClimate(eventPoint.PointText, eventPoint.PointName, MonIDindex.ToString());
        // The view receives this node along with the monster id.
        tataGai.SetFrighting(MonsterID, this);
        Switch_script.Instance.IsFrighting = true;
    }
    /// <summary>
    /// Marks the node passed if its key is in the saved point list. The terr scene loads map data 2
    /// and checks TerrPointData, while the normal scene loads map data 1 and checks PointData.
    /// </summary>
    public void IsClear()   //判断节点是否通过
    {
       
        if (Switch_script.Instance.IsTerrScene)
        {
            DataManager.Instance.LoadMapData(2);
            // Nothing is checked unless point saving is switched on for this scene, and a node
            // that is already passed is left alone.
            if (Switch_script.Instance.IsSaveTerrPoint)
            {
                if (!IsPass)
                {
                    // The key is a plain join of the map number Close and the x and y position,
                    // e.g. Close 3 at (1.5, -2) gives "31.5-2".
                    string pointKey = DataManager.Instance.userData.Close.ToString() + this.transform.position.x.ToString() + this.transform.position.y.ToString();
                    if (DataManager.Instance.TerrPointData.pointDatas.Contains(pointKey))
                    {
                        IsPass = true;
                        // The cleared look is the Clearsorites entry at Sindex together with a
                        // white label.
                        gameObject.GetComponent<SpriteRenderer>().sprite = Clearsorites[Sindex];
                        ThisText_txt.color = Color.white;
                    }
                }
            }
        }
        else
        {
            DataManager.Instance.LoadMapData(1);
            if (Switch_script.Instance.IsSavePoint)
            {
                if (!IsPass)
                {
                    string pointKey = DataManager.Instance.userData.Close.ToString() + this.transform.position.x.ToString() + this.transform.position.y.ToString();
                    if (DataManager.Instance.PointData.pointDatas.Contains(pointKey))
                    {

                        IsPass = true;
                        gameObject.GetComponent<SpriteRenderer>().sprite = Clearsorites[Sindex];
                        ThisText_txt.color = Color.white;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Opens the pickup view for a node; the IsPlunder flag decides whether a call only grays the
    /// sprite or runs the whole pickup.
    /// </summary>
    private void Plunder(BuiType type)    //拾取
    {
        if (IsPlunder)
        {
            // A repeat call only tints the sprite to 70% gray and opens nothing.
            gameObject.GetComponent<SpriteRenderer>().color = new Color(0.7f, 0.7f, 0.7f);
        }
        else
        {
            Switch_script.Instance.IsFrighting = true;
            UiManager.Instance.ShowUI(E_UIID.TataGaiView, true);
            TataGai_script tataGai = GameObject.Find("NormalUIRoot").transform.Find("TataGaiView(Clone)").GetComponent<TataGai_script>();
            // Outside the terr scene the node flags itself and calls Plunder again, which takes
            // the gray branch above and returns; the switch below then runs.
            if (!Switch_script.Instance.IsTerrScene)
            {
                IsPlunder = true;
                Plunder(ThisType);
            }
            switch (type)
            {
                // For these three types the gray tint and the flag set above are undone at once,
                // so the node can be entered again. For example, a Shops node outside the terr
                // scene turns gray, then back to white with IsPlunder false. Plunder2 gets an
                // empty item id, and the view's TriggerScript points to this node with its
                // description cleared.
                case BuiType.Cemetery:
                    Plunder2(tataGai, "", eventPoint.ClearText);
                    IsPlunder = false;
                    gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                    tataGai.FrightingScript.TriggerScript = this;
                    tataGai.FrightingScript.Describe_txt.text = "";
                    break;
                case BuiType.Shops:
                    Plunder2(tataGai, "", eventPoint.ClearText);
                    IsPlunder = false;
                    gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                    tataGai.FrightingScript.TriggerScript = this;
                    tataGai.FrightingScript.Describe_txt.text = "";
                    break;
                case BuiType.DiffusePoint:
                    Plunder2(tataGai, "", eventPoint.ClearText);
                    IsPlunder = false;
                    gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                    tataGai.FrightingScript.TriggerScript = this;
                    tataGai.FrightingScript.Describe_txt.text = "";
                    break;
                // Only the view is shown; outside the terr scene the node stays gray and flagged.
                case BuiType.ShirenPoint:
                    break;
                // LeatherPoint and every unlisted type hand over the node's ClearItem. Outside the
                // terr scene IsPlunder stays true, so later entries on this instance only gray the
                // sprite.
                case BuiType.LeatherPoint:
                default:
                    Plunder2(tataGai, eventPoint.ClearItem, eventPoint.ClearText);
                    break;
            }
        }
    }
    #region 一些判断
    /// <summary>
    /// Reports where MonIDindex stands in MonIDs: 1 on the last id, 0 while more remain, and 2 past
    /// the end. With 3 ids, index 0 or 1 gives 0, 2 gives 1 and 3 gives 2; an empty array gives 2
    /// for index 0.
    /// </summary>
    public int IsLast()
    {
        if (MonIDindex == MonIDs.Length - 1)
        {
            return 1;
        }
        if (MonIDindex < MonIDs.Length - 1)
        {
            return 0;
        }
        else
        {
            return 2;
        }
    }
    /// <summary>
    /// Loads MonIDs[MonIDindex] into MonsterID and, unless openView is false, opens the fight view;
    /// it does not change MonIDindex.
    /// </summary>
    public void SetLevel(bool openView=true)    //换一个怪
    {
        // An index outside MonIDs is swallowed and leaves MonsterID as it was; any error thrown
        // from TataGai is swallowed as well.
        try 
        {
            MonsterID = MonIDs[MonIDindex].Trim();
            if(openView)
            TataGai();
        }
        catch (Exception)
        {
        }
    }
    #endregion
    /// <summary>
    /// Fills the pickup view. Itemid is a comma list, e.g. "12,15" gives two ids.
    /// </summary>
    private void Plunder2(TataGai_script tataGai, string Itemid, string EnvDescri)  //拾取事件
    {
        string[] items = Itemid.Trim().Split(',');
        if (Switch_script.Instance.IsTerrScene)
        {
            // In the terr scene only the first id is shown, as an hourly yield: its name plus
            // ReitemAmount of its level. For example, level 4 gives the name followed by 6/小时. The
            // fight button is hidden.
            tataGai.FrigorLeaveScript.MonNumber_txt.text = eventPoint.PointName;
            tataGai.FrigorLeaveScript.Envi_txt.text = EnvDescri;
            string name = CfgController.Instance.ReadItemCfg(items[0]).Name;
            int DropNumber = ReitemAmount(CfgController.Instance.ReadItemCfg(items[0]).Level);
            tataGai.FrigorLeaveScript.Describe_txt.text = name + DropNumber + "/小时";
            tataGai.FrigorLeaveScript.Fright_btn.gameObject.SetActive(false);
        }
        else
        {
            tataGai.BuiType = ThisType;
            // Gives one slot per listed id, and empty ids leave null slots. For example, "12,,15"
            // gives three slots with the middle one null, and the empty string that pickup types
            // pass gives a single null slot.
            tataGai.FrightingScript.MFDItem = new BagItem[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] != "")
                {
                    // Each item is given with a count of 1.
                    tataGai.FrightingScript.MFDItem[i] = new BagItem(items[i], CfgController.Instance.ReadItemCfg(items[i]).Name, 1);
                }
            }
            // The third argument is empty here, where TataGai passes the monster index.
            tataGai.SetClimate(EnvDescri, eventPoint.PointName, "");
        }
    }
    /// <summary>
    /// Runs before a fight outside the terr scene. If eventPoint names a restriction item, the
    /// FiledUI restriction script takes over with this node; if the field is blank, the fight view
    /// opens straight away.
    /// </summary>
    private void ResAccess()    //设置拦截
    {
        Switch_script.Instance.IsFrighting = true;
        // Needs FiledUI_obj(Clone) to exist under NormalUIRoot.
        FiledUI_obj_script filedUI_Obj = GameObject.Find("NormalUIRoot").transform.Find("FiledUI_obj(Clone)").GetComponent<FiledUI_obj_script>();
        if (eventPoint.RestrictionItem.Trim() != "")
        {
            filedUI_Obj.ResAccess_Script.ResAccesItem(eventPoint.RestrictionItem, this);
        }
        else
        {
            TataGai();
        }

    }
    /// <summary>
    /// Gives the hourly drop amount for an item level, which Plunder2 shows. Level 3 gives 10, and
    /// any level outside 0 to 6 gives 1.
    /// </summary>
    public int ReitemAmount(int level)
    {
        switch (level)
        {
            case 0:
                return 100;
            case 1:
                return 0;
            case 2:
                return 100;
            case 3:
                return 10;
            case 4:
                return 6;
            case 5:
                return 4;
            case 6:
                return 1;
            default:
                return 1;
        }
    }
    /// <summary>
    /// Maps a node type to an item id string; types not listed get "1", as do ShipWreck, BigPirates
    /// and ViceCaptain.
    /// </summary>
    public string ReitemID(BuiType buiType)
    {
        switch (buiType)
        {
            case BuiType.Room:
                return "4";
            case BuiType.Forests:
            case BuiType.MouseNest:
            case BuiType.DenseForest:
            case BuiType.SwampForest:
                return "7";
            case BuiType.Villages:
            case BuiType.Quarry:
                return "6";
            case BuiType.ShipWreck:
                return "1";
            case BuiType.Iron:
            case BuiType.Basement:
            case BuiType.GuardsSquad:
                return "8";
            case BuiType.Goid:
            case BuiType.Alpha:
            case BuiType.DeepForest:
            case BuiType.Shallow:
                return "9";
            case BuiType.BigPirates:
            case BuiType.ViceCaptain:
                return "1";
            case BuiType.Cemetery:
            case BuiType.SkullRider:
            case BuiType.Ghost:
                return "11";
            case BuiType.LeatherPoint:
            case BuiType.SBirdArea:
            case BuiType.SeaMonNest:
            case BuiType.SandCave:
                return "5";
            case BuiType.Grudge:
            case BuiType.Caves2:
                return "12";
            case BuiType.Corner:
                return "13";
            default:
                return "1";
        }
    }
    /// <summary>
    /// Acts only for the listed boss types: it spawns a Field node from Field_obj at this position
    /// under ParentScript.Map_objs, sets its close to eventPoint.Send, and destroys this node.
    /// Other types are left untouched.
    /// </summary>
    private void ClearBoss()    //击败首领
    {
        switch (ThisType)
        {
            case BuiType.ShirenPoint:
            case BuiType.SkullSummit:
            case BuiType.ChungPoint:
            case BuiType.KingRuins:
            case BuiType.CorrForest:
            case BuiType.Core:
            case BuiType.CloundCool:
            case BuiType.SeeAlso:
                ParentScript.InsGame(Field_obj, this.transform.position, ParentScript.Map_objs).GetComponent<Field_script>().close = eventPoint.Send;
                // Unity removes the object at the end of the frame, so the rest of this call still
                // runs.
                Destroy(gameObject);
                break;
            
        }
    }
    /// <summary>
    /// typeName must match a BuiType name exactly, or Enum.Parse throws before any state changes.
    /// </summary>
    public void SetSprite(string typeName)
    {
        // Each type maps to an index in sprites and Clearsorites, and some types share one, e.g.
        // Caves and DogPack both use 25.
        BuiType type = (BuiType)Enum.Parse(typeof(BuiType), typeName);
        switch (type)
        {
            case BuiType.Room:
                Sindex=17;
                break;
            case BuiType.Forests:
                Sindex = 107;
                break;
            case BuiType.Villages:
                Sindex = 0;
                break;
            case BuiType.Quarry:
                Sindex = 82;
                break;
            case BuiType.ShipWreck:
                Sindex = 110;
                break;
            case BuiType.Iron:
                Sindex = 96;
                break;
            case BuiType.Goid:
                Sindex = 100;
                break;
            case BuiType.BigPirates:
                Sindex = 104;
                break;
            case BuiType.ViceCaptain:
                Sindex = 30;
                break;
            case BuiType.CaptainPoint:
                Sindex = 20;
                break;
            case BuiType.ShirenPoint:
                Sindex = 99;
                break;
            case BuiType.Cemetery:
                Sindex = 84;
                break;
            case BuiType.LeatherPoint:
                Sindex = 112;
                break;
            case BuiType.Shops:
                Sindex = 67;
                break;
            case BuiType.Bird:
                Sindex = 93;
                break;
            case BuiType.SBirdArea:
                Sindex = 97;
                break;
            case BuiType.BBirdArda:
                Sindex = 94;
                break;
            case BuiType.SkullRider:
                Sindex = 45;
                break;
            case BuiType.SeaMonNest:
                Sindex = 90;
                break;
            case BuiType.Barracks:
                Sindex = 35;
                break;
            case BuiType.Rider:
                Sindex = 116;
                break;
            case BuiType.MouseNest:
                Sindex = 78;
                break;
            case BuiType.Corps:
                Sindex = 26;
                break;
            case BuiType.Caves:
                Sindex = 25;
                break;
            case BuiType.Ghost:
                Sindex = 73;
                break;
            case BuiType.Deserting:
                Sindex = 68;
                break;
            case BuiType.Grudge:
                Sindex = 79;
                break;
            case BuiType.SkullSummit:
                Sindex = 76;
                break;
            case BuiType.Piranhas:
                Sindex = 98;
                break;
            case BuiType.BPiranhas:
                Sindex = 91;
                break;
            case BuiType.Corner:
                Sindex = 32;
                break;
            case BuiType.DogPack:
                Sindex = 25;
                break;
            case BuiType.DenseForest:
                Sindex = 83;
                break;
            case BuiType.Basement:
                Sindex = 70;
                break;
            case BuiType.ChungPoint:
                Sindex = 13;
                break;
            case BuiType.DiffusePoint:
                Sindex = 72;
                break;
            case BuiType.GuardsSquad:
                Sindex = 92;
                break;
            case BuiType.Alpha:
                Sindex = 55;
                break;
            case BuiType.Puppet:
                Sindex = 7;
                break;
            case BuiType.SpiderWeb:
                Sindex = 97;
                break;
            case BuiType.SandCave:
                Sindex = 60;
                break;
            case BuiType.Bushes:
                Sindex = 29;
                break;
            case BuiType.KingRuins:
                Sindex = 40;
                break;
            case BuiType.OnKingRuins:
                Sindex = 14;
                break;
            case BuiType.WoodLand:
                Sindex = 22;
                break;
            case BuiType.SwampForest:
                Sindex = 31;
                break;
            case BuiType.DeepForest:
                Sindex = 27;
                break;
            case BuiType.Caves2:
                Sindex = 62;
                break;
            case BuiType.Shallow:
                Sindex = 89;
                break;
            case BuiType.FloBus:
                Sindex = 49;
                break;
            case BuiType.Lair:
                Sindex = 79;
                break;
            case BuiType.DarkCaves:
                Sindex = 78;
                break;
            case BuiType.CorrForest:
                Sindex = 74;
                break;
            case BuiType.Wolves:
                Sindex = 33;
                break;
            case BuiType.Scientists:
                Sindex =3;
                break;
            case BuiType.SentryPosts:
                Sindex = 6;
                break;
            case BuiType.Patrols:
                Sindex = 28;
                break;
            case BuiType.AirForce:
                Sindex = 21;
                break;
            case BuiType.GroundTroops:
                Sindex = 15;
                break;
            case BuiType.Special:
                Sindex = 95;
                break;
            case BuiType.Vanguard:
                Sindex = 115;
                break;
            case BuiType.LanT:
                Sindex = 43;
                break;
            case BuiType.Birth:
                Sindex = 96;
                break;
            case BuiType.Ruins:
                Sindex = 103;
                break;
            case BuiType.InterE:
                Sindex = 3;
                break;
            case BuiType.Core:
                Sindex = 72;
                break;
            case BuiType.YoungDragon:
                Sindex = 93;
                break;
            case BuiType.EscortSquad:
                Sindex = 32;
                break;
            case BuiType.DragonGuards:
                Sindex = 38;
                break;
            case BuiType.DragonNest:
                Sindex = 80;
                break;
            case BuiType.DragonTower:
                Sindex = 46;
                break;
            case BuiType.DragonSword:
                Sindex = 35;
                break;
            case BuiType.Elite:
                Sindex = 36;
                break;
            case BuiType.ForbiddenLand:
                Sindex = 59;
                break;
            case BuiType.BlackAndWhite:
                Sindex = 62;
                break;
            case BuiType.CloundCool:
                Sindex = 106;
                break;
            case BuiType.Fine:
                Sindex = 52;
                break;
            case BuiType.AlloyBox:
                Sindex = 55;
                break;
            case BuiType.FlyPoint:
                Sindex = 42;
                break;
            case BuiType.FireStore:
                Sindex = 20;
                break;
            case BuiType.Lords:
                Sindex = 65;
                break;
            case BuiType.LeftClick:
                Sindex = 89;
                break;
            case BuiType.SeeAlso:
                Sindex = 76;
                break;
            case BuiType.Mirage:
                Sindex = 19;
                break;
            case BuiType.Lost:
                Sindex = 81;
                break;
            case BuiType.Start:
                Sindex = 0;
                break;
            case BuiType.Humanoid:
                Sindex = 77;
                break;
            case BuiType.Springs:
                Sindex = 70;
                break;
            case BuiType.Model:
                Sindex = 109;
                break;
            case BuiType.Treasure:
                Sindex = 100;
                break;
            case BuiType.Musical:
                Sindex = 28;
                break;
            case BuiType.Interference:
                Sindex = 85;
                break;
            // An unlisted value is logged and keeps the previous Sindex, which is 0 on a fresh
            // node.
            default:
                Debug.Log("没有的类型" + type);
                break;
        }
        // ThisType is set here whatever the branch, so the trigger and pickup logic follow the
        // parsed type.
        ThisType = type;
        // Only the normal sprite is set now; Start or IsClear later swaps in Clearsorites[Sindex]
        // for a passed node, so this must run before Start for that lookup to use the right index.
        gameObject.GetComponent<SpriteRenderer>().sprite = sprites[Sindex];

    }


}
