using DG.Tweening;
using GameCore;
using UnityEngine;

/// <summary>
/// Base of every UI screen shown by UiManager. Awake creates uiType, then runs InitUiOnAwake (find
/// children) and InitDataOnAwake (set uiid and uiType, bind buttons), in that order.
/// </summary>
public class BaseUi : MonoBehaviour
{
    public E_UIID uiid;
    public UiType uiType;
    /// <summary>
    /// The screen to go back to; set by UiManager.ShowUI when asked to save it, else Null.
    /// </summary>
    public E_UIID beforeUiId;
    protected bool toLeft;
    protected bool toRight;
    protected bool onMove;
    protected float width;
    private float downX;
    /// <summary>
    /// Slides end before the 0.5 s the callers wait before hiding a page.
    /// </summary>
    private const float moveTime = 0.4f;

    private void Awake()
    {
        uiType = new UiType();
        width = Screen.width;
        InitUiOnAwake();
        InitDataOnAwake();
    }

    protected virtual void InitUiOnAwake()
    {
    }

    protected virtual void InitDataOnAwake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public void ToCloseClick()
    {
        UiManager.Instance.HideSingleUI(uiid);
    }

    /// <summary>
    /// Shows the saved screen and hides this one; does nothing when no screen was saved.
    /// </summary>
    public void ToBackClick()
    {
        if (beforeUiId != E_UIID.Null)
        {
            UiManager.Instance.ShowUI(beforeUiId, false);
            UiManager.Instance.HideSingleUI(uiid);
        }
    }

    /// <summary>
    /// Swipe paging, polled from Update: a drag of more than a fifth of the screen from right to
    /// left sets toRight (go to the right-hand page), from left to right sets toLeft.
    /// </summary>
    protected void UiPage()
    {
        if (Input.GetMouseButtonDown(0))
        {
            downX = Input.mousePosition.x;
        }
        if (Input.GetMouseButtonUp(0))
        {
            float moveX = Input.mousePosition.x - downX;
            if (moveX < -width / 5)
            {
                toRight = true;
            }
            else if (moveX > width / 5)
            {
                toLeft = true;
            }
        }
    }

    public void LeftIn()
    {
        Slide(-width, 0);
    }

    public void LeftOut()
    {
        Slide(0, -width);
    }

    public void RightIn()
    {
        Slide(width, 0);
    }

    public void RightOut()
    {
        Slide(0, width);
    }

    private void Slide(float fromX, float toX)
    {
        onMove = true;
        transform.localPosition = new Vector3(fromX, transform.localPosition.y, transform.localPosition.z);
        transform.DOLocalMoveX(toX, moveTime).OnComplete(() => onMove = false);
    }
}
