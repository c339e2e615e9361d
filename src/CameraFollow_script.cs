/*
 * Moves the field camera: each LateUpdate it either eases toward the player object or, while a
 * drag is active, pans by the mouse delta within the player's map bounds. OnGUI turns mouse, wheel
 * and two-finger input into the flags IsDrag, IsFollow and IsMapScale that LateUpdate reads. A tap
 * without a pan either resumes following or becomes a one-step move request to the player's
 * MapMove_script. FixedUpdate spawns rain or clouds at random points in the same bounds, and all
 * input is ignored while Switch_script reports IsFrighting.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFollow_script : MonoBehaviour
{

    public GameObject Rain_obj;
    public GameObject Clound_obj;
    /// <summary>
    /// 主角坐标
    /// </summary>
    private Transform PlayerPoint;

    private bool IsDrag;
    private bool IsFollow = true;
    private Vector2 MouseEnd;
    private Vector2 MouseStart;
    /// <summary>
    /// 鼠标抬起时的坐标
    /// </summary>
    private Vector2 MouseUp;
    /// <summary>
    /// 相机的X阈值
    /// </summary>
    private float MaxX;
    /// <summary>
    /// 相机Y阈值
    /// </summary>
    private float MaxY;

    private Touch Touch_1;
    private Touch Touch_2;
    private float LastGaps;
    /// <summary>
    /// 是否在放大缩小阶段
    /// </summary>
    private int IsMapScale;

    private void FixedUpdate()
    {
        Weather();
    }

    private void LateUpdate()
    {      
        if (!IsDrag)
        {
            if (IsFollow)
            {
                if (PlayerPoint != null)
                {
                    transform.DOMoveX(PlayerPoint.position.x, 0.1f);
                    transform.DOMoveY(PlayerPoint.position.y, 0.1f);
                }
                else
                {
                    // The player is looked up by its clone name when missing. MaxX and MaxY are
                    // copied only here, so drag bounds and weather spawn area stay zero until this
                    // runs.
                    PlayerPoint = GameObject.Find("Player_obj(Clone)").transform;
                    MaxX = PlayerPoint.GetComponent<MapMove_script>().MaxX;
                    MaxY = PlayerPoint.GetComponent<MapMove_script>().MaxY;
                }                
            }
        }
        else
        {
            DragCamera();
        }
    }

    private void OnGUI()
    {
        // While IsFrighting is set, for example in a fight or a dialog, input is ignored.
        if (!UnitySingleton<Switch_script>.Instance.IsFrighting)
        {
            if (Event.current.type == EventType.MouseDown)
            {
                // Both points start equal. DragCamera overwrites MouseEnd during a pan, so
                // MouseEnd == MouseUp at release means no pan happened.
                MouseEnd = Input.mousePosition;
                MouseUp = Input.mousePosition;
            }

            if (Event.current.type == EventType.MouseDrag)
            {
                if (MapScale())
                {
                    return;
                }
                // Pixel movement since MouseEnd. Both axes must reach 4 pixels, so a purely
                // horizontal or vertical drag never starts panning.
                float distX = Mathf.Abs(Input.mousePosition.x) - Mathf.Abs(MouseEnd.x);
                float distY = Mathf.Abs(Input.mousePosition.y) - Mathf.Abs(MouseEnd.y);
                if (Mathf.Abs(distX) >= 4 && Mathf.Abs(distY) >= 4)
                {
                    IsDrag = true;
                    IsFollow = false;
                }
            }

            if (Event.current.type == EventType.MouseUp)
            {
                IsDrag = false;
                // Only a release without a pan counts as a tap. The first tap after a drag resumes
                // following, and later taps move the player unless IsMapScale is above zero.
                if (MouseEnd == MouseUp)
                {
                    if (!IsFollow)
                    {
                        IsFollow = true;
                    }
                    else
                    {
                        if (IsMapScale <= 0)
                        {
                            ClickMove();
                        }
                        else
                        {
                            IsMapScale -= 1;
                        }
                    }
                }
            }

            if (Event.current.type == EventType.ScrollWheel)
            {
                if (Input.mouseScrollDelta.y > 0)
                {
                    // Scrolling up narrows fieldOfView by 0.2 and scrolling down widens it, within
                    // 24 to 40 inclusive. A step that would cross a limit is skipped.
                    if (gameObject.GetComponent<Camera>().fieldOfView - 0.2f >= 24)
                    {
                        gameObject.GetComponent<Camera>().fieldOfView -= 0.2f;
                    }
                }
                else if (Input.mouseScrollDelta.y < 0)
                {
                    if (gameObject.GetComponent<Camera>().fieldOfView + 0.2f <=40)
                    {
                        gameObject.GetComponent<Camera>().fieldOfView += 0.2f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 拖动视角
    /// </summary>
    private void DragCamera()
    {
        if (!UnitySingleton<Switch_script>.Instance.IsFrighting)
        {
            // MouseEnd advances each frame, so the pan uses only this frame's mouse delta. 86
            // pixels map to one world unit: a 172-pixel drag right moves the camera 2 units left.
            MouseStart = MouseEnd;
            MouseEnd = Input.mousePosition;
            Vector2 moveDir = transform.position;
            moveDir.x -= (MouseEnd.x - MouseStart.x) / 86;
            moveDir.y -= (MouseEnd.y - MouseStart.y) / 86;
            if (IsInDragBounds(moveDir.x, moveDir.y))
            {
                transform.DOMove(new Vector3(moveDir.x, moveDir.y, -30f), 0.07f);
            }
            else
            {
                // A rejected step rewinds MouseEnd, so the next frame measures from the last
                // accepted position and the movement is not lost.
                MouseEnd = MouseStart;
            }
        }
    }

    private bool IsInDragBounds(float x, float y)
    {
        // An open interval that is 1 unit shorter on the positive side: with MaxX 10, x must lie
        // strictly between -10 and 9.
        if (x < MaxX - 1f && x > -MaxX && y < MaxY - 1f && y > -MaxY)
        {
            return true;
        }
        return false;
    }

    private void ClickMove()
    {
        // The direction comes from the larger axis of the tap's offset from screen centre. On a
        // 1600x900 screen, a tap at (900, 500) gives xval 100 and yval 50, so Right; equal offsets
        // send no move.
        Vector2 middle = new Vector2(Screen.width / 2, Screen.height / 2);
        float xval = MouseUp.x - middle.x;
        float yval = MouseUp.y - middle.y;
        if (Mathf.Abs(xval) > Mathf.Abs(yval))
        {
            if (xval > 0)
            {
                PlayerPoint.GetComponent<MapMove_script>().ClickMove(Direction.Right);
            }
            else if (xval < 0)
            {
                PlayerPoint.GetComponent<MapMove_script>().ClickMove(Direction.Left);
            }
        }
        else if (Mathf.Abs(xval) < Mathf.Abs(yval))
        {
            if (yval > 0)
            {
                if (!IsBeYondUI())
                {
                    PlayerPoint.GetComponent<MapMove_script>().ClickMove(Direction.Up);
                }
            }
            else if (yval < 0)
            {
                PlayerPoint.GetComponent<MapMove_script>().ClickMove(Direction.Down);
            }
        }
        else
        {
            Debug.Log("XY相等");
        }
    }

    private bool IsBeYondUI()
    {
        if (UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            // True when the tap's y is at least the button's y minus 64. The UI object is found by
            // path on every call, so that UI must be open.
            if (GameObject.Find("NormalUIRoot").transform.Find("TerrUI_obj(Clone)").GetComponent<TerrUI_obj_script>().GoHome_btn.transform.position.y - 64 > MouseUp.y)
            {
                return false;
            }
            return true;
        }
        else
        {
            if (GameObject.Find("NormalUIRoot").transform.Find("FiledUI_obj(Clone)").GetComponent<FiledUI_obj_script>().Bag_btn.transform.position.y - 64 > MouseUp.y)
            {
                return false;
            }
            return true;
        }        
    }

    /// <summary>
    /// 天气随机
    /// </summary>
    private void Weather()
    {
        if (!UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            switch (UnitySingleton<DataManager>.Instance.userData.Close)
            {
                case 7://下雨
                    // Integer Random.Range excludes the upper bound, giving 1..9. A result of 5 or
                    // more gives a 5 in 9 chance of one rain drop per physics tick.
                    if (UnityEngine.Random.Range(1, 10) >= 5)
                    {
                        float randX = Random.Range(-Mathf.Abs(MaxX), Mathf.Abs(MaxX));
                        float randY = Random.Range(-Mathf.Abs(MaxY), Mathf.Abs(MaxY));
                        Instantiate(Rain_obj, new Vector3(randX, randY, transform.position.z), Quaternion.Euler(90, 0, 0));
                    }
                    break;
                default:
                    // Draws 1..99, so only 99 passes: about one cloud per 99 ticks. While MaxX and
                    // MaxY are still zero, the cloud appears at the origin.
                    if (UnityEngine.Random.Range(1, 100) >= 99)
                    {
                        float cloudX = Random.Range(-Mathf.Abs(MaxX), Mathf.Abs(MaxX));
                        float cloudY = Random.Range(-Mathf.Abs(MaxY), Mathf.Abs(MaxY));
                        Instantiate(Clound_obj, new Vector2(cloudX, cloudY), Quaternion.identity);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 地图缩放〉2：正常｜1：第二根手指离开的阶段｜0，地图没有缩放
    /// </summary>
    private bool MapScale()
    {
        if (Input.touchCount == 2)
        {
            IsMapScale = 2;
            Touch_1 = Input.GetTouch(0);
            Touch_2 = Input.GetTouch(1);
            // The squared distance is only compared with the previous event's value. Spreading the
            // fingers lowers fieldOfView and pinching raises it, within 24 to 40.
            float nowGaps = (Touch_2.position - Touch_1.position).sqrMagnitude;
            if (nowGaps > LastGaps)
            {
                if (gameObject.GetComponent<Camera>().fieldOfView - 0.2f >= 24)
                {
                    gameObject.GetComponent<Camera>().fieldOfView -= 0.2f;
                }
            }
            else if (nowGaps < LastGaps)
            {
                if (gameObject.GetComponent<Camera>().fieldOfView + 0.2f <= 40)
                {
                    gameObject.GetComponent<Camera>().fieldOfView += 0.2f;
                }
            }
            LastGaps = nowGaps;

            return true;
        }
        return false;
    }
}
