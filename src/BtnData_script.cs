/*
 * Backs one item button, shared by the bag and falling panels: Start records which panel is the
 * parent, SetData shows a private copy of the item and destroys the button at amount zero, and
 * holding the button down repeats that panel's ItemBtn at a rate that speeds up the longer it is
 * held.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnData_script : MonoBehaviour
{
    /// <summary>
    /// Set by Down and cleared by Up; while true, Update runs the repeat timer.
    /// </summary>
    private bool IsClick;
    private float clickTime;
    /// <summary>
    /// Repeat threshold in timer steps, starting at 3 and lowered by 0.2 after each repeat.
    /// </summary>
    private float TimeIntervals = 3;
    public BagItem item = new BagItem("4", "", 1);
    private BagsView_script bagsView_;
    private FallingView_script fallingView_;
    void Start()
    {
        // Only one of these is expected to be non-null; which one decides where ItemBtn goes.
        bagsView_ = transform.parent.GetComponent<BagsView_script>();
        fallingView_ = transform.parent.GetComponent<FallingView_script>();
    }
    public void SetData(BagItem bag)
    {
        // At zero, a bag button also drops the matching entry from the shared list; a falling
        // button is just destroyed.
        if (bag.Amount == 0)
        {
            if (bagsView_ != null)
            {
                int findNum = Switch_script.Instance.FindBagItemIndex(bag.Id);
                if (findNum != -1)
                {
                    Switch_script.Instance.BagItemes.RemoveAt(findNum);
                }
                Destroy(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }

        }
        string text = bag.Name + "X" + (int)(bag.Amount);
        // A new BagItem is stored, so later changes to item do not touch the object passed in.
        item = new BagItem(bag.Id, bag.Name,(float) bag.Amount);
        transform.GetComponentInChildren<Text>().text = text;
    }
    public void Update()
    {
        if (IsClick)
        {
            // The timer adds a fixed 0.2 per frame, not elapsed time: the first repeat comes after
            // roughly fifteen frames, the next after about fourteen, and once TimeIntervals
            // reaches zero or below every frame fires.
            if (clickTime >= TimeIntervals)
            {
                if (bagsView_ == null)
                {
                    fallingView_.ItemBtn(this);
                }
                else
                {
                    bagsView_.ItemBtn(this);
                }
                
                clickTime = 0;
                TimeIntervals -= 0.2f;
            }
            else
            {
                clickTime += 0.2f;
            }
        }
    }
    public void Down()
    {
        IsClick = true;
    }
    public void Up()
    {
        IsClick = false;
        // Releasing restores the starting delay, so the next hold begins slowly again.
        clickTime = 0;
        TimeIntervals = 3;
    }
}
