/*
 * Sets the background sprite and tint once at start from the saved area number userData.Close.
 * Close indexes BGspritess directly, so the array needs an entry for every value Close can take.
 */
using UnityEngine;

public class BGobj_Script : MonoBehaviour
{
    /// <summary>
    /// 背景图片
    /// </summary>
    public Sprite[] BGspritess;

    private void Start()
    {
        // Close must be a valid index into BGspritess; for example, Close 3 shows BGspritess[3].
        gameObject.GetComponent<SpriteRenderer>().sprite = BGspritess[UnitySingleton<DataManager>.Instance.userData.Close];
        switch (UnitySingleton<DataManager>.Instance.userData.Close)
        {
            // Case 0 and any value above 8 keep the renderer's existing colour. The other cases
            // multiply the sprite by an RGB tint, and case 7 also lowers alpha to 0.6.
            case 0:
                break;
            case 1:
                gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
                break;
            case 2:
                gameObject.GetComponent<SpriteRenderer>().color = new Color(0.7f, 1f, 0.7f);
                break;
            case 3:
                gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 0.8f, 0.7f);
                break;
            case 4:
                gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 0.5f, 0.5f);
                break;
            case 5:
                gameObject.GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.4f);
                break;
            case 6:
                gameObject.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.4f, 0.3f);
                break;
            case 7:
                gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.6f);
                break;
            case 8:
                gameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 0.9f, 0.7f);
                break;
        }
    }
}
