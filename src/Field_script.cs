using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Portal. Close 0 opens the send list; any other value switches the area and reloads the current
/// scene.
/// </summary>
public class Field_script : MonoBehaviour
{
    /// <summary>
    /// 传送到的副本编号
    /// </summary>
    public int close;

    /// <summary>
    /// 实例化计时器
    /// </summary>
    private float insTimer;
    /// <summary>
    /// 传送门标题
    /// </summary>
    private Text ThisText;
    
    private void Awake()
    {
        ThisText = transform.GetComponentInChildren<Text>();
    }

    private void Start()
    {
        if(close != 0)
        {
            ThisText.text = Singleton<CfgController>.Instance.ReadFiledMap_2(close.ToString()).Name;
        }
        else
        {
            ThisText.text = "传送列表";
        }
    }

    private void FixedUpdate()
    {
        // Portals stay inactive for 1 s after spawning, so a player placed on one is not sent away
        // immediately.
        if(insTimer < 1)
        {
            insTimer += Time.deltaTime;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.ToUpper() == "PLAYER")
        {
            if(insTimer >= 1)
            {
                if (close == 0)
                {
                    //传送门节点显示
                    UnitySingleton<Switch_script>.Instance.IsFrighting = true;
                    UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.TataGaiView, true);
                    GameObject.Find("NormalUIRoot/TataGaiView(Clone)").transform.GetComponent<TataGai_script>().ShowSendList();
                }
                else
                {
                    Debug.Log("前往另一个副本");
                    // The area is saved before reload so the reloaded scene builds the new area.
                    UnitySingleton<DataManager>.Instance.userData.Close = close;
                    UnitySingleton<DataManager>.Instance.SaveUserData();
                    // sceneType is reset before the reload, as the send list does, so the new area
                    // starts at its start cell rather than at a position saved on a focus loss.
                    UnitySingleton<DataManager>.Instance.exitGameData.sceneType = SceneType.Null;
                    UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                    Singleton<SceneController>.Instance.LoadSceneAsync(scene.name);
                }
            }
        }
    }
}
