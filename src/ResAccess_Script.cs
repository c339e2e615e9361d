/*
 * Runs a two-button window reused for two flows. ResAccesItem asks about entering a room that
 * requires an item, and BackSpace pauses a fight and offers FrightDefeat. Each call replaces the
 * listeners on both buttons, so only the latest flow's handlers stay attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResAccess_Script : MonoBehaviour
{
    /// <summary>
    /// 标题
    /// </summary>
    public Text Title_txt;
    /// <summary>
    /// 文本
    /// </summary>
    public Text Contents_txt;
    /// <summary>
    /// 进入按钮
    /// </summary>
    public Button Enter_btn;
    /// <summary>
    /// 退出按钮
    /// </summary>
    public Button Exit_btn;

    public void ResAccesItem(string id, Room_script roomScript)
    {
        // The window is shown before its text is set. IsFrighting is cleared on every path that
        // closes the window without entering.
        gameObject.SetActive(true);
        SetWindow("提示", "进入需要" + Singleton<CfgController>.Instance.ReadItemCfg(id).Name + "!");
        Exit_btn.onClick.RemoveAllListeners();
        Exit_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            // Clears IsFrighting so field input, such as camera drag and clicks, works again after
            // cancelling.
            UnitySingleton<Switch_script>.Instance.IsFrighting = false;
            gameObject.SetActive(false);
        });
        Enter_btn.onClick.RemoveAllListeners();
        Enter_btn.onClick.AddListener(() => 
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(id))
            {
                // Only a count above zero enters, by calling roomScript.TataGai; no count is
                // changed here. A missing key is added with 0 and gives the same refusal as an
                // empty count.
                if (UnitySingleton<DataManager>.Instance.userData.packeageData[id] > 0)
                {
                    roomScript.TataGai();
                    gameObject.SetActive(false);
                }
                else
                {
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("没有" + Singleton<CfgController>.Instance.ReadItemCfg(id).Name + "无法进入");
                    UnitySingleton<Switch_script>.Instance.IsFrighting = false;
                    gameObject.SetActive(false);
                }
            }
            else
            {
                UnitySingleton<DataManager>.Instance.userData.packeageData.Add(id, 0);
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("没有" + Singleton<CfgController>.Instance.ReadItemCfg(id).Name + "无法进入");
                UnitySingleton<Switch_script>.Instance.IsFrighting = false;
                gameObject.SetActive(false);
            }
        });
    }

    public void BackSpace(Frighting_script frighting)
    {
        // onReading is set false while the window is open and back to true on Exit; Enter calls
        // FrightDefeat on the fight's ParentScript instead.
        frighting.onReading = false;
        gameObject.SetActive(true);
        // Title and text are not reset here, so the window shows whatever SetWindow last set.
        Enter_btn.onClick.RemoveAllListeners();
        Enter_btn.onClick.AddListener(() => 
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            frighting.ParentScript.FrightDefeat();
            gameObject.SetActive(false);
        });
        Exit_btn.onClick.RemoveAllListeners();
        Exit_btn.onClick.AddListener(() => 
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            frighting.onReading = true;
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 设置窗口文本
    /// </summary>
    /// <param name="title">标题</param>
    /// <param name="text">内容</param>
    public void SetWindow(string title,string text)
    {
        // Only sets the two texts; the callers handle visibility.
        Title_txt.text = title;
        Contents_txt.text = text;
    }
}
