using System.Collections;
using GameCore;
using UnityEngine;

/// <summary>
/// The start class on StartScene's "GameStart" object. The first time, it loads the save and all
/// config, builds the UI root, creates the singletons nothing else starts, and shows the intro
/// (StartUi) with the logo over it. Every later return to StartScene finds the kept UiManager and
/// only shows the main screens again.
/// </summary>
public class GameStart : MonoBehaviour
{
    /// <summary>
    /// Seconds the logo covers the intro.
    /// </summary>
    private const float logoTime = 1.5f;

    void Start()
    {
        if (FindObjectOfType<UiManager>() != null)
        {
            // Back from a run: the canvas, its screens and the singletons were kept.
            UiManager.Instance.ShowUI(E_UIID.MainUi);
            UiManager.Instance.ShowUI(E_UIID.TipsUi);
            UiManager.Instance.ShowUI(E_UIID.RecordUi);
            return;
        }
        // DataManager reads the save in its Awake; the config then reads PotionID from it.
        _ = UnitySingleton<DataManager>.Instance;
        Singleton<CfgController>.Instance.LoadAllCfg();
        // SlideQuests loads the saved tasks in its Start, before a resumed run first asks for them.
        _ = UnitySingleton<SlideQuests>.Instance;
        // Kept across scenes now, because its Start may leave this scene at once to resume a run.
        _ = UnitySingleton<Switch_script>.Instance;
        // Nothing references JPushManager; AdsController loads its ad in Start, before the diamond
        // shop asks for it; CollectManager pays offline earnings and runs the workers.
        _ = UnitySingleton<JPushManager>.Instance;
        _ = UnitySingleton<AdsController>.Instance;
        _ = UnitySingleton<CollectManager>.Instance;
        // StartUi must already show when Switch_script.Start runs, since a resume hides it. The
        // logo is hidden from the kept CoroutineController, so it also goes when a resume leaves
        // this scene first.
        UiManager.Instance.ShowUI(E_UIID.StartUi);
        UiManager.Instance.ShowUI(E_UIID.LogoUi);
        CoroutineController.Instance.StartCoroutine(Hide(E_UIID.LogoUi, logoTime));
        // A resume leaves this scene before StartUi shows the record log and the tips, so the log
        // starts now to hear the haul line of GoHome, and is hidden a frame later, as a set-out
        // hides it; the tips stay shown over the run, as in a fresh one.
        if (DataManager.Instance.exitGameData.sceneType != SceneType.Null)
        {
            UiManager.Instance.ShowUI(E_UIID.TipsUi);
            UiManager.Instance.ShowUI(E_UIID.RecordUi);
            CoroutineController.Instance.StartCoroutine(Hide(E_UIID.RecordUi, 0));
        }
    }

    private static IEnumerator Hide(E_UIID uiId, float time)
    {
        yield return new WaitForSeconds(time);
        UiManager.Instance.HideSingleUI(uiId);
    }
}
