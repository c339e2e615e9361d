/*
 * Holds three pieces of UI text state: setting RecordText broadcasts RecordMessage, setting
 * InfoText opens InfoUi, and a non-empty TipsText queue triggers TipsMessage at most once every
 * 0.1 seconds.
 */
using GameCore;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 右下角提示飘窗(带有记录)
/// </summary>
public class TipsTextManager : UnitySingleton<TipsTextManager>
{
    private string recordText = "";
    private string infoText = "";
    private Queue<string> tipsText = new Queue<string>();
    private float time = 0;
    const float disTime = 0.1f;
    void Update()
    {
       
        // Nothing here dequeues, so while the queue stays non-empty the message repeats every 0.1
        // seconds.
        if (tipsText.Count > 0 && time <= 0)
        {
            SendMessageCenter.SendMessage(E_MessageType.TipsMessage);
            time = disTime;
        }
        if (time > 0)
        {
            time -= Time.deltaTime;
        }
    }

    /// <summary>
    /// 提示飘窗记录
    /// </summary>
    public string RecordText { get => recordText; set
        {
            recordText = value;
            SendMessageCenter.SendMessage(E_MessageType.RecordMessage);
        }
    }

    /// <summary>
    /// InfoUi 显示提示
    /// </summary>
    public string InfoText { get => infoText; set
        {
            infoText = value;
            // Any assignment reopens InfoUi, even with the same text.
            UiManager.Instance.ShowUI(E_UIID.InfoUi);

        }
    }

    /// <summary>
    /// 右下角飘窗队列
    /// </summary>
    public Queue<string> TipsText { get => tipsText; set => tipsText = value; }
}
