/*
 * Opens the bag window and fills its content with one BagItemBtn_script row per bag entry from
 * Switch_script. Its close button hides the info popup, clears IsFrighting, removes the rows and
 * hides the window.
 */
using GameCore;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 背包窗口
/// </summary>
public class BagWin_script : MonoBehaviour
{
    public Button ReFiled;
    public GameObject BagItem_obj;
    public Transform content;
 
    public void ShowThis()
    {
        gameObject.SetActive(true);
        // The window opens many times; only this opening's close handler is kept.
        ReFiled.onClick.RemoveAllListeners();
        ReFiled.onClick.AddListener(()=> {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UnitySingleton<Switch_script>.Instance.IsFrighting = false;
            UiManager.Instance.HideSingleUI(E_UIID.InfoUi);
            ClearAllItem(content);
            gameObject.SetActive(false);

        });
        for (int i = 0; i < UnitySingleton<Switch_script>.Instance.BagItemes.Count; i++)
        {
            // Null entries are skipped, but entries with a zero amount still get a row.
            if (UnitySingleton<Switch_script>.Instance.BagItemes[i] != null && UnitySingleton<Switch_script>.Instance.BagItemes[i].Amount >= 0)
            {
                GameObject obj = Instantiate(BagItem_obj);
                // Assigning parent keeps the world transform, so the local scale is reset to one
                // afterwards.
                obj.transform.parent = content;
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<BagItemBtn_script>().SetItem(UnitySingleton<Switch_script>.Instance.BagItemes[i]);
            }

        }

    }

    private void ClearAllItem(Transform tra)
    {
        for (int i = 0; i < tra.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed and every
            // index stays valid during the loop.
            Destroy(tra.GetChild(i).gameObject);
        }

    }

 }
