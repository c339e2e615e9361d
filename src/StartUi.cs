/*
 * Shows an intro caption, fades it in, and after a delay opens MainUi, TipsUi and RecordUi and
 * hides itself. InitDataOnAwake picks the path from userData.Section. At 0, the caption comes from
 * the first two '$'-separated parts of script "1" and both coroutines run. Otherwise a fixed line
 * is shown and the delay is shorter.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameCore;
using UnityEngine;
using UnityEngine.UI;

public class StartUi : BaseUi
{
    private Text bgText;
    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        bgText = transform.Find("BgText").GetComponent<Text>();
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.StartUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.Delay;

        // Alpha starts at 0 so that each DOFade to 1 visibly fades the caption in.
        bgText.color = new Color(1, 1, 1, 0);
        if(UnitySingleton<DataManager>.Instance.userData.Section == 0)
        {
            // Contents must split into at least two '$' parts, because FirstStartAnim later reads
            // index 1.
            bgText.text = Singleton<CfgController>.Instance.ReadScript("1").Contents.Split('$')[0];
            // With time 4, the first caption fades in over 3 s, starts fading out at 3 s and is
            // replaced at 4 s. StartAnim's 8 s delay then leaves the second caption on screen for
            // about 4 s before the switch.
            StartCoroutine("FirstStartAnim", 4f);
            StartCoroutine("StartAnim", 8f);
        }
        else
        {
            StartCoroutine("StartAnim", 3f);
            bgText.text = "大人,时代变了......";
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// time only sets the wait before the UI switch; the fade length is fixed at 4 s.
    /// </summary>
    IEnumerator StartAnim(float time)
    {
        bgText.DOFade(1, 4f);
        yield return new WaitForSeconds(time);
        UnitySingleton<UiManager>.Instance.ShowUI(E_UIID.MainUi);
        UnitySingleton<UiManager>.Instance.ShowUI(E_UIID.TipsUi);
        UnitySingleton<UiManager>.Instance.ShowUI(E_UIID.RecordUi);
        UnitySingleton<UiManager>.Instance.HideSingleUI(E_UIID.StartUi);
    }

    IEnumerator FirstStartAnim(float time)
    {
        bgText.DOFade(1, time - 1).OnComplete(delegate(){
            bgText.DOFade(0, 1.2f);
        });

        yield return new WaitForSeconds(time);

        bgText.text = Singleton<CfgController>.Instance.ReadScript("1").Contents.Split('$')[1];
        bgText.color = new Color(1, 1, 1, 0);
        bgText.DOFade(1, 4f);
    }
}
