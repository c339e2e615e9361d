/*
 * Acts as one fog-of-war map tile. A tile shows a random hidden sprite unless its position is in
 * the saved explored list, and a PLAYERVIEW trigger reveals and saves it. Revealed tiles raise the
 * shared counter FilBeyondval and call ParentScript.SetFiledName, while an EVENTPOINT overlap
 * keeps a tile out of that count. Walking over a tile in the field scene can start a random
 * encounter, which later leads to TataGai.
 */
using UnityEngine;

public class Debris_script : MonoBehaviour
{
    /// <summary>
    /// 默认杂草图
    /// </summary>
    public Sprite[] Hide;
    /// <summary>
    /// 地图图层
    /// </summary>
    public Sprite Mapbg;
    /// <summary>
    /// 杂草遇敌动画
    /// </summary>
    public Animator RanMonsterAnim;
    /// <summary>
    /// 地图生成脚本
    /// </summary>
    public MapIns_script ParentScript;
    /// <summary>
    /// 地图杂草精灵
    /// </summary>
    private SpriteRenderer ThisSpriteRen;
    /// <summary>
    /// 是否已经覆盖过过杂草
    /// </summary>
    private bool IsOverPoint;
    /// <summary>
    /// 是否初始化完毕
    /// </summary>
    private bool IsStart;
    
    private void Awake()
    {
        ThisSpriteRen = gameObject.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// 判断副本图是否启动
    /// </summary>
    void Start()
    {
        // A tile already in the saved list shows Mapbg at sortingOrder 0. OnTriggerEnter2D checks
        // for order 0 to tell that a tile is revealed.
        if (IsSee())
        {
            ThisSpriteRen.sprite = Mapbg;
            ThisSpriteRen.sortingOrder = 0;

            if (!IsOverPoint)
            {
                UnitySingleton<Switch_script>.Instance.FilBeyondval += 1;
                ParentScript.SetFiledName();
                // IsStart records that this tile was counted here, so a later EVENTPOINT overlap
                // knows to take the count back.
                IsStart = true;
            }            
        }
        else
        {
            ThisSpriteRen.sprite = Hide[Random.Range(0, Hide.Length)];
        }
    }

    /// <summary>
    /// 触发器触发
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.ToUpper() == "EVENTPOINT")
        {
            if (!IsOverPoint)
            {
                IsOverPoint = true;
                if (IsStart)
                {
                    // Undoes only the increment made in Start; IsOverPoint makes this run at most
                    // once per tile.
                    UnitySingleton<Switch_script>.Instance.FilBeyondval -= 1;
                    ParentScript.SetFiledName();
                }
                Destroy(gameObject.GetComponent<Rigidbody2D>());
            }
        }

        if (collision.tag.ToUpper() == "PLAYERVIEW")
        {
            if (ThisSpriteRen.sortingOrder != 0)
            {
                // IsSee is checked again so a tile already saved is neither saved nor counted
                // twice. The last SaveMapData argument is 0 in the field scene and 3 in the Terr
                // scene, matching LoadMapData in IsSee.
                if (!IsSee())
                {
                    if(!UnitySingleton<Switch_script>.Instance.IsTerrScene)
                    {
                        UnitySingleton<DataManager>.Instance.SaveMapData(UnitySingleton<DataManager>.Instance.userData.Close, transform.position.x, transform.position.y, 0);
                    }
                    else
                    {
                        UnitySingleton<DataManager>.Instance.SaveMapData(UnitySingleton<DataManager>.Instance.userData.Close, transform.position.x, transform.position.y, 3);
                    }
                    if (!IsOverPoint)
                    {
                        UnitySingleton<Switch_script>.Instance.FilBeyondval += 1;
                        ParentScript.SetFiledName();
                    }
                }

                ThisSpriteRen.sprite = Mapbg;
                ThisSpriteRen.sortingOrder = 0;
                Destroy(gameObject.GetComponent<Rigidbody2D>());
            }
        }

        if (collision.tag.ToUpper() == "PLAYER")
        {
            // Overlaps within the first half second after the scene loads, such as the player
            // spawning on a tile, cannot start an encounter.
            if(Time.timeSinceLevelLoad > 0.5f)
            {
                if (!IsOverPoint)
                {
                    if (!UnitySingleton<Switch_script>.Instance.IsTerrScene)
                    {
                        RanMonster();
                    }
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag.ToUpper() == "PLAYER")
        {
            // Needs at least two children. Child 1 is activated when the player leaves and also
            // when a rain object leaves; the rain object is then destroyed.
            transform.GetChild(1).gameObject.SetActive(true);
        }

        if (collision.tag.ToUpper() == "RAIN")
        {
            Destroy(collision.gameObject);
            transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 随机遇敌
    /// </summary>
    private void RanMonster()
    {
        // Integer range 0..31, so each qualifying step has a 1 in 32 chance. IsFrighting then
        // blocks camera input until the encounter is handled.
        if (UnityEngine.Random.Range(0, 32) == 0)
        {
            RanMonsterAnim.gameObject.SetActive(true);
            UnitySingleton<Switch_script>.Instance.IsFrighting = true;
        }
    }
    /// <summary>
    /// 打塔盖
    /// </summary>
    public void TataGai()
    {
        // Range(1, 11) gives 1..10, so while quest "1" is not taken there is a 2 in 10 chance of
        // the story instead of a fight.
        if (UnityEngine.Random.Range(1, 11) > 8 && !UnitySingleton<SlideQuests>.Instance.GetTasks("1"))
        {
            UnitySingleton<Switch_script>.Instance.ShowStory().SetSlideQuests("1");
        }
        else
        {
            UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.TataGaiView, true);
            // The view is found by its clone path right after ShowUI and receives a difficulty
            // string and this tile.
            GameObject.Find("NormalUIRoot").transform.Find("TataGaiView(Clone)").GetComponent<TataGai_script>().SetFrighting(RanDiff(), this);
        }

        RanMonsterAnim.gameObject.SetActive(false);
    }

    /// <summary>
    /// 判断地图块是否能看见
    /// </summary>
    /// <returns></returns>
    private bool IsSee()
    {
        if (!UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            // The save is loaded again on every call. Without IsSaveMap set, the tile counts as
            // unseen.
            UnitySingleton<DataManager>.Instance.LoadMapData(0);
            if (UnitySingleton<Switch_script>.Instance.IsSaveMap)
            {
                // The key is the area number followed by the raw x and y strings; for example,
                // area 2 at (3, -1) gives "23-1".
                string point = UnitySingleton<DataManager>.Instance.userData.Close.ToString() + transform.position.x.ToString() + transform.position.y.ToString();
                if (UnitySingleton<DataManager>.Instance.MapData.pointDatas.Contains(point))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        else
        {
            UnitySingleton<DataManager>.Instance.LoadMapData(3);
            if (UnitySingleton<Switch_script>.Instance.IsSaveTerr)
            {
                string point = UnitySingleton<DataManager>.Instance.userData.Close.ToString() + transform.position.x.ToString() + transform.position.y.ToString();
                if (UnitySingleton<DataManager>.Instance.TerrData.pointDatas.Contains(point))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }

    private string RanDiff()
    {
        // Integer Range excludes its upper bound, so area 1 gives 1..11 and area 8 gives 121..128.
        // Areas outside 1..9 get "1".
        int ranDiff = UnitySingleton<DataManager>.Instance.userData.Close;
        switch (ranDiff)
        {
            case 1:
                ranDiff = UnityEngine.Random.Range(1, 12);
                return ranDiff.ToString();
            case 2:
                ranDiff = UnityEngine.Random.Range(18, 28);
                return ranDiff.ToString();
            case 3:
                ranDiff = UnityEngine.Random.Range(33, 45);
                return ranDiff.ToString();
            case 4:
                ranDiff = UnityEngine.Random.Range(47, 60);
                return ranDiff.ToString();
            case 5:
                ranDiff = UnityEngine.Random.Range(61, 78);
                return ranDiff.ToString();
            case 6:
                ranDiff = UnityEngine.Random.Range(81, 97);
                return ranDiff.ToString();
            case 7:
                ranDiff = UnityEngine.Random.Range(101, 112);
                return ranDiff.ToString();
            case 8:
                ranDiff = UnityEngine.Random.Range(121, 129);
                return ranDiff.ToString();
            case 9:
                ranDiff = UnityEngine.Random.Range(132, 139);
                return ranDiff.ToString();
            default:
                Debug.Log("请更新关卡野怪难度。");
                return "1";
        }
    }
}
