/*
 * Shows one movement arrow; EndAnima hands movement back to the MapMove_script that last started
 * it, then hides the arrow.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 控制箭头显示
/// </summary>
public class MoveIcon_script : MonoBehaviour
{
    public Animator ThisAnim;
    MapMove_script move_Script;
    public void PlayAnima(MapMove_script mapMove)
    {
        move_Script = mapMove;
        gameObject.SetActive(true);
    }

    public void EndAnima()
    {
        if (move_Script != null)
        {
            move_Script.ReMoveCD();
        }

        gameObject.SetActive(false);
    }
}
