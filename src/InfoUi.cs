/*
 * Popup kept above other screens that shows the current information text from TipsTextManager and
 * closes through its close button.
 */
using GameCore;
using UnityEngine;
using UnityEngine.UI;

public class InfoUi : BaseUi
{
    Button closeBtn;
    Text InfoText;

    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        // The text is located with a scene-wide GameObject.Find path, not under this screen's own
        // transform.
        InfoText = GameObject.Find("Bg/InfoText").GetComponent<Text>();
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        this.uiid = E_UIID.InfoUi;
        this.uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        this.uiType.UiRootType = E_UiRootType.KeepAbove;
        this.uiType.audio = E_Audio.NotPlay;
        this.uiType.destroyType = E_DestroyType.Delay;
        closeBtn.onClick.AddListener(ToCloseClick);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The text is re-read on every enable, so each time it opens it shows the latest value.
        InfoText.text = TipsTextManager.Instance.InfoText;
    }
}
