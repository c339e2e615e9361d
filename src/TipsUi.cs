/*
 * Floats short messages up from a hidden template. While enabled, it listens for TipsMessage and,
 * for each one, dequeues a line from TipsTextManager.TipsText and shows it as a rising, fading
 * clone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class TipsUi : BaseUi
{
    private GameObject tips;

    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        tips = transform.Find("TipsText").gameObject;

    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.TipsUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.KeepAbove;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The listener is removed in OnDisable, so no messages are handled while this UI is
        // hidden.
        SendMessageCenter.AddMessageListener(E_MessageType.TipsMessage, ShowOnceTips);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SendMessageCenter.RemoveMessageListener(E_MessageType.TipsMessage, ShowOnceTips);
    }

    void ShowOnceTips()
    {
        // Queue.Dequeue throws when the queue is empty, so each TipsMessage needs a matching
        // queued line.
        string tipsText = UnitySingleton<TipsTextManager>.Instance.TipsText.Dequeue();
        GameObject go = Instantiate(tips,tips.transform.position, Quaternion.identity);
        go.transform.SetParent(transform);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.SetActive(true);
        go.GetComponent<Text>().text = tipsText;
        go.transform.DOMoveY(transform.position.y+200,2f);
        go.GetComponent<Text>().DOFade(0,3f);
        // The clone is destroyed after 2 s, when the 200-unit rise ends and before the 3 s fade
        // completes.
        Destroy(go,2f);
    }
}
