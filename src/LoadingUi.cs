/*
 * Finds its TipText child in Awake and sets the screen's id and settings: KeepAbove root,
 * DoNothing show mode, no sound, NoDestroy. On each enable it fills the text with a tip read from
 * the config.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Covers a scene load started by SceneController and shows a random loading tip each time.
/// </summary>
public class LoadingUi : BaseUi
{
    private Text tipsText;

    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        tipsText = transform.Find("TipText").GetComponent<Text>();
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.LoadingUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.KeepAbove;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The int overload of Random.Range excludes its upper bound, so the id runs from 1 to the
        // tip count; with 3 tips it is 1, 2 or 3.
        int id = Random.Range(1, Singleton<CfgController>.Instance.dicLoadingTips.Count + 1);
        tipsText.text = Singleton<CfgController>.Instance.ReadLoadingTips(id.ToString()).Value;
    }
}
