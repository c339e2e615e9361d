/*
 * Builds the map scene from a grid config. Start picks the territory map or the current expedition
 * map, and GetMapJson_2 walks each comma-separated row and cell. GetPointName turns each cell id
 * into a fog, teleport, island or room object through InsGame, and the last cell also triggers
 * InsBG_obj, which places the background, the player and its return point. MapSize and the cached
 * filedUI are shared with SetFiledName, which shows the field name and explore size. After an
 * expedition map loads, Start also picks map music and, for certain Close values, raises the
 * player level once and queues an unlock tip.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MapIns_script : MonoBehaviour
{
    /// <summary>
    /// Parent for every spawned map object; InsGame attaches cells, the player and the return point
    /// to it.
    /// </summary>
    public Transform Map_objs;
    /// <summary>
    /// Cell count of the loaded grid, set by GetMapJson_2 as the first row's column count times the
    /// row count, and passed to the field UI.
    /// </summary>
    float MapSize;
    /// <summary>
    /// Prefabs loaded from Resources in Awake; Resources.Load yields null for a missing path, and
    /// instantiating that would throw.
    /// </summary>
    GameObject Debris_obj, Player_obj, RePoint_obj, Room_obj, Field_obj, BG_obj, Island_obj;

    /// <summary>
    /// Found once in GetMapJson_2 under NormalUIRoot; it stays null in the territory scene, so
    /// SetFiledName then skips the UI update.
    /// </summary>
    FiledUI_obj_script filedUI;
    private void Awake()
    {
        // Loading must finish in Awake because Start immediately builds the map with these
        // prefabs.
        Debris_obj = Resources.Load<GameObject>("MapPrefabs/Debris_obj");
        Player_obj = Resources.Load<GameObject>("MapPrefabs/Player_obj");
        RePoint_obj = Resources.Load<GameObject>("MapPrefabs/RePoint_obj");
        Room_obj = Resources.Load<GameObject>("MapPrefabs/Room_1_obj");
        Field_obj = Resources.Load<GameObject>("MapPrefabs/Field_obj");
        BG_obj = Resources.Load<GameObject>("MapPrefabs/BG_obj");
        Island_obj = Resources.Load<GameObject>("MapPrefabs/Islands/Island_obj");

        UnitySingleton<Switch_script>.Instance.SetTalent();
        UnitySingleton<Switch_script>.Instance.SetEatReHP("");

    }

    private void Start()
    {
        // Territory scene: uses the territory team and territory map "1", shows the territory UI
        // and returns before the expedition-only field UI, music and unlock handling.
        if (UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            UnitySingleton<Switch_script>.Instance.SetRisker(UnitySingleton<DataManager>.Instance.userData.territoryTeam);
            GetMapJson_2(Singleton<CfgController>.Instance.ReadTerrMap("1"));
            UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.TerrUI_obj, true);
            return;
        }

        UnitySingleton<Switch_script>.Instance.SetRisker(UnitySingleton<DataManager>.Instance.userData.expeditionTeam);

        UnitySingleton<Switch_script>.Instance.FilBeyondval = 0;//新地块加载不检测此值
        UnitySingleton<GameCore.UiManager>.Instance.HideSingleUI(E_UIID.FiledUI_obj);
        // The expedition map is looked up with the current Close value as a string key.
        GetMapJson_2(Singleton<CfgController>.Instance.ReadFiledMap_2(UnitySingleton<DataManager>.Instance.userData.Close.ToString()));
        SetAutoSource();

        // Each case raises level only while it is below that case's target, so revisiting a map
        // changes nothing; for example, Close 3 with level already 4 or more does nothing. Close
        // values without a case leave level and the tips untouched.
        switch (UnitySingleton<DataManager>.Instance.userData.Close)//根据地图解锁物品并提示
        {
            default: break;
            case 1:
                if (UnitySingleton<DataManager>.Instance.userData.level < 3)
                {
                    // Only the Close 1 unlock also starts story script (1, 1) and sets the
                    // NewBuildItem flag besides NewShopItem.
                    UnitySingleton<Switch_script>.Instance.ShowStory().SetScript(1, 1);
                    UnitySingleton<DataManager>.Instance.userData.level = 3;
                    UnitySingleton<TipsTextManager>.Instance.RecordText =
                    "<color=lime>你解锁了新物品！请建造铁匠铺后查看制作列表!</color>";
                    PlayerPrefs.SetInt("NewShopItem", 1);
                    PlayerPrefs.SetInt("NewBuildItem", 1);
                }
                break;
            case 3:
                if (UnitySingleton<DataManager>.Instance.userData.level < 4)
                {
                    UnitySingleton<DataManager>.Instance.userData.level = 4;
                    UnitySingleton<TipsTextManager>.Instance.RecordText =
                    "<color=lime>你解锁了新物品！</color>";
                    PlayerPrefs.SetInt("NewShopItem", 1);
                }
                break;
            case 5:
                if (UnitySingleton<DataManager>.Instance.userData.level < 5)
                {
                    UnitySingleton<DataManager>.Instance.userData.level = 5;
                    UnitySingleton<TipsTextManager>.Instance.RecordText =
                    "<color=lime>你解锁了新物品！</color>";
                    PlayerPrefs.SetInt("NewShopItem", 1);
                }
                break;
            case 7:
                if (UnitySingleton<DataManager>.Instance.userData.level < 6)
                {
                    UnitySingleton<DataManager>.Instance.userData.level = 6;
                    UnitySingleton<TipsTextManager>.Instance.RecordText =
                    "<color=lime>你解锁了新物品！</color>";
                    PlayerPrefs.SetInt("NewShopItem", 1);
                }
                break;
            case 8:
                if (UnitySingleton<DataManager>.Instance.userData.level < 7)
                {
                    UnitySingleton<DataManager>.Instance.userData.level = 7;
                    UnitySingleton<TipsTextManager>.Instance.RecordText =
                    "<color=lime>你解锁了新物品！</color>";
                    PlayerPrefs.SetInt("NewShopItem", 1);
                }
                break;

        }
    }

    /// <summary>
    /// Fills FiledName once, only while it is empty, by reading dicFiledMap_2 keys "1" through
    /// Count, so those keys must be contiguous. It then shows the current field's name and MapSize
    /// when the field UI was found.
    /// </summary>
    public void SetFiledName()
    {
        if (UnitySingleton<Switch_script>.Instance.FiledName.Count == 0)
        {
            for (int index = 1; index <= Singleton<CfgController>.Instance.dicFiledMap_2.Count; index++)
            {
                UnitySingleton<Switch_script>.Instance.FiledName.Add(
                    Singleton<CfgController>.Instance.dicFiledMap_2[index.ToString()].Close,
                    Singleton<CfgController>.Instance.dicFiledMap_2[index.ToString()].Name);
            }
        }

        if (filedUI != null)
        {
            filedUI.ShowFiledUI(Singleton<CfgController>.Instance.dicFiledMap_2[UnitySingleton<DataManager>.Instance.userData.Close.ToString()].Name);
            filedUI.SetExplore(MapSize);
        }

    }

    /// <summary>
    /// 上级实例化背景脚本
    /// </summary>
    /// <param name="parent"></param>
    void InsBG_obj(GameObject game, Transform parent, Vector2 size)
    {
        // The background is scaled to the grid's cell count on each axis.
        float X = size.x, Y = size.y;
        GameObject bg = Instantiate(game);
        bg.transform.parent = parent;
        bg.transform.localScale = new Vector2(X, Y);
        bg.transform.position = new Vector2(-0.5f, 0.5f);

        //中点减半
        X /= 2; Y /= 2;
        //设置边界
        X = X == (int)X ? -1 : -0.5f;
        // Start point: after halving, X becomes -1 for an even column count and -0.5 for an odd
        // one, and Y becomes 0 for an even row count and 0.5 for an odd one. For example, size 5×4
        // halves to 2.5×2, giving a start of (-0.5, 0).
        Y = Y == (int)Y ? 0 : 0.5f;

        // The player and the return point spawn on the same spot, which is why RePoint_script
        // ignores triggers during the first half second.
        GameObject player = InsGame(this.Player_obj, new Vector2(X, Y), Map_objs);

        //设置角色边界
        player.GetComponent<MapMove_script>().MaxX = Mathf.Abs(size.x / 2);
        // Bounds are half the grid size, and MapMove_script.Astrict compares positions against
        // them; for example, 4 columns give MaxX 2, allowing x from -2 up to 1.
        player.GetComponent<MapMove_script>().MaxY = Mathf.Abs(size.y / 2);

        GameObject RePoint = InsGame(RePoint_obj, new Vector2(X, Y), Map_objs);
    }

    /// <summary>
    /// 读取地图获得数据
    /// </summary>
    void GetMapJson_2(FiledMap_2 map_2)
    {
        // 地图生成对象探测判断
        if (filedUI == null && !UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            // The field UI is shown first so that its clone exists under NormalUIRoot when it is
            // looked up by name.
            UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.FiledUI_obj, true);
            Transform uiRoot = GameObject.Find("NormalUIRoot").transform;
            filedUI = uiRoot.Find("FiledUI_obj(Clone)").GetComponent<FiledUI_obj_script>();
        }

        Vector2 insPoint = Vector2.zero;

        // Each Map entry is one row from top to bottom, holding comma-separated cell ids;
        // whitespace is trimmed from the row ends.
        for (int j = 0; j < map_2.Map.Length; j++)
        {
            string[] maps = map_2.Map[j].Trim().Split(',');
            for (int i = 0; i < maps.Length; i++)
            {
                if (i == 0 && j == 0)
                {
                    // The origin comes from the first row. With 4 columns and 3 rows, x starts at
                    // -2, y at 1.5 and MapSize is 12, so the rows sit at y 1.5, 0.5 and -0.5.
                    insPoint.x = -(float)maps.Length / 2f;
                    insPoint.y = map_2.Map.Length / 2f;
                    MapSize = maps.Length * map_2.Map.Length;
                }
                else if (i + 1 == maps.Length && j + 1 == map_2.Map.Length)
                {
                    // The background, player and return point are created when the last cell of
                    // the last row is reached, before that cell's own points.
                    InsBG_obj(BG_obj, Map_objs, new Vector2(maps.Length, map_2.Map.Length));
                }

                GetPointName(maps[i], insPoint);
                // After the cell's own id, the point with id "1" is also placed at the same
                // position, so each cell gets two objects.
                GetPointName("1", insPoint);
                ++insPoint.x;
            }

            insPoint.x = -(float)maps.Length / 2f; // 恢复设置X
            --insPoint.y;                 //退出那行

        }
    }

    /// <summary>
    /// 根据Json获得结果
    /// </summary>
    void GetPointName(string id, Vector2 insPoint)
    {
        // Asterisks are stripped from both ends of the id; an id that is then empty or whitespace
        // places nothing.
        id = id.Trim(new char[] { '*' });
        if (id.Trim() == "") return;
        // Chooses by the config point's trimmed, upper-cased PointName. 迷雾 gets a Debris_script
        // back-reference to this script, 传送点 copies Send into Field_script.close, 背景岛 places a
        // plain island, and any other name becomes a configured room.
        switch (Singleton<CfgController>.Instance.ReadEventPoint(id).PointName.Trim().ToUpper())
        {
            case "迷雾":
                InsGame(Debris_obj, insPoint, Map_objs).
                    GetComponent<Debris_script>().ParentScript = this;
                break;
            case "传送点":
                InsGame(Field_obj, insPoint, Map_objs).GetComponent<Field_script>().close =
                    Singleton<CfgController>.Instance.ReadEventPoint(id).Send;
                break;
            case "背景岛":
                InsGame(Island_obj, insPoint, Map_objs);
                break;
            default:
                SetRoomScript(
                    InsGame(Room_obj, insPoint, Map_objs).GetComponent<Room_script>(),
                    Singleton<CfgController>.Instance.ReadEventPoint(id));
                break;
        }
    }
    /// <summary>
    /// 上层实例Game模板
    /// </summary>
    /// <param name="game"></param>
    /// <param name="insPoint"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public GameObject InsGame(GameObject game, Vector2 insPoint, Transform parent)
    {
        // Instantiates at the world point first; assigning parent afterwards keeps that world
        // position, and localScale is then reset to one under the new parent.
        GameObject insgame = Instantiate(game, insPoint, Quaternion.identity);
        insgame.transform.parent = parent;
        insgame.transform.localScale = Vector3.one;
        return insgame;
    }
    /// <summary>
    /// 注入配置表
    /// </summary>
    /// <param name="eventPoint"></param>
    void SetRoomScript(Room_script room, EventPointCfg eventPoint)
    {

        room.eventPoint = eventPoint;
        room.MonIDs = eventPoint.MonIDs.Trim().Split(',');
        // MonsterID is the first entry of the comma-split MonIDs list.
        room.MonsterID = room.MonIDs[0];
        room.ParentScript = this;
        // The object name and the sprite both come from BuiType.
        room.name = eventPoint.BuiType + "_obj(Clone)";
        //根据信息加载不同图片
        room.SetSprite(eventPoint.BuiType);

    }

    void ShowTerrTips()
    {
        // Map data 3 is loaded before the IsSaveTerr check, so it loads even when the tip is
        // skipped.
        UnitySingleton<DataManager>.Instance.LoadMapData(3);
        if (UnitySingleton<Switch_script>.Instance.IsSaveTerr) return;
        Transform terrUi = GameObject.Find("NormalUIRoot/TerrUI_obj(Clone)").transform;
        // The window is parented under the territory UI and then moved to its local origin,
        // overriding InsGame's world placement.
        GameObject game = InsGame(UnitySingleton<Switch_script>.Instance.ResAccess_img, Vector2.zero, terrUi);
        game.GetComponent<Transform>().localPosition = Vector2.zero;
        // IsFrighting blocks player movement until either button closes the window and clears it.
        UnitySingleton<Switch_script>.Instance.IsFrighting = true;

        game.GetComponent<ResAccess_Script>().SetWindow("领地", "攻略事件点每小时收益固定数量的物品");
        // Existing listeners are removed first so that each button runs only the close action
        // added below; both buttons behave the same.
        game.GetComponent<ResAccess_Script>().Enter_btn.onClick.RemoveAllListeners();
        game.GetComponent<ResAccess_Script>().Exit_btn.onClick.RemoveAllListeners();
        game.GetComponent<ResAccess_Script>().Enter_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UnitySingleton<Switch_script>.Instance.IsFrighting = false;
            Destroy(game);
        });
        game.GetComponent<ResAccess_Script>().Exit_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UnitySingleton<Switch_script>.Instance.IsFrighting = false;
            Destroy(game);
        });

    }

    void SetAutoSource()
    {
        int close = UnitySingleton<DataManager>.Instance.userData.Close;
        // Close 7 plays the Rain track; every other map plays Village.
        if (close == 7)
        {
            UnitySingleton<AudioManager>.Instance.PlayMapMusic("Rain");
        }
        else
        {
            UnitySingleton<AudioManager>.Instance.PlayMapMusic("Village");
        }
    }
}
