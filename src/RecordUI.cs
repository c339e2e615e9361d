/*
 * A keep-above log panel. It subscribes to RecordMessage at start and puts each new
 * TipsTextManager.RecordText line at the top. On a save whose Section is 0 it first sets an
 * opening line and moves Section to 1, so that line is set only once per save.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordUI : BaseUi {
    private Text recordText;    //收集记录文本

    protected override void InitUiOnAwake() {
        base.InitUiOnAwake();
        // Found by scene-wide name, so only one RecordText object should exist.
        recordText = GameObject.Find("RecordText").GetComponent<Text>();
    }

    protected override void InitDataOnAwake() {
        base.InitDataOnAwake();
        uiid = E_UIID.RecordUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.KeepAbove;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;
    }

    protected override void Start() {
        base.Start();
        // Subscribed in Start and never removed, so the log keeps updating while the panel is
        // hidden.
        SendMessageCenter.AddMessageListener(E_MessageType.RecordMessage, AddMessage);
        if (UnitySingleton<DataManager>.Instance.userData.Section == 0) {
            UnitySingleton<TipsTextManager>.Instance.RecordText = "<color=cyan>首先要做的，是组织一支探险队...</color>";
            UnitySingleton<DataManager>.Instance.userData.Section = 1;
        }
    }
    /// <summary>
    /// 添加新信息方法
    /// </summary>
    private void AddMessage() {
        // The new line goes before the existing text, so the newest entry is always at the top.
        recordText.text = UnitySingleton<TipsTextManager>.Instance.RecordText + "\n"+ recordText.text;
    }
}
