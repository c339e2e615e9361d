/*
 * Labels itself as the start point. When the player enters its trigger after the first half
 * second, it sends the player home, leaves territory mode and loads StartScene.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 记录起始点，探索起点后返还场景
/// </summary>
public class RePoint_script : MonoBehaviour
{
    Text ThisText;
    private void Awake()
    {
        ThisText = transform.GetComponentInChildren<Text>();
        ThisText.text = "起点";
    }

    //碰撞触发
    private void OnTriggerEnter2D(Collider2D collision)//碰撞的名称
    {
        // The tag check ignores case; the delay matters because InsBG_obj spawns the player on
        // this point.
        if (collision.tag.ToUpper() == "PLAYER" && Time.timeSinceLevelLoad > 0.5f)//防止刚进游戏就探索
        {
            UnitySingleton<Switch_script>.Instance.GoHome(false);

            if (UnitySingleton<Switch_script>.Instance.IsTerrScene)
            {
                UnitySingleton<GameCore.UiManager>.Instance.HideSingleUI(E_UIID.TerrUI_obj);
                // Territory mode is cleared here so that the next map load takes the expedition
                // path in MapIns_script.Start.
                UnitySingleton<Switch_script>.Instance.IsTerrScene = false;
            }

            Singleton<SceneController>.Instance.LoadSceneAsync("StartScene", null);
        }
    }
}
