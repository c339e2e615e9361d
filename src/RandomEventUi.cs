/*
 * A keep-above popup that shows the current random event's text, cost and reward from
 * RandomEventManager. While it is open it hides the record panel. When it closes it shows the
 * record panel again and rolls the time until the next event between the manager's MinTime and
 * MaxTime. Confirming hands off to the manager's ClickEnter.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomEventUi : BaseUi {
    private Button closeBtn;    //关闭按钮
    private Button enterBtn;    //确定按钮
    private Text infoText;      //文本说明
    private Text priceText;     //花费文本
    private Text getText;       //获取文本

    protected override void InitUiOnAwake() {
        base.InitUiOnAwake();
        closeBtn = transform.Find("CancelBtn").GetComponent<Button>();
        enterBtn= transform.Find("EnterBtn").GetComponent<Button>();
        infoText = transform.Find("InfoText").GetComponent<Text>();
        priceText = transform.Find("PriceText").GetComponent<Text>();
        getText = transform.Find("GetText").GetComponent<Text>();
    }

    /// <summary>
    /// Sets up a keep-above, never-destroyed popup. Cancel goes to ToCloseClick and confirm goes to
    /// ClickEnter.
    /// </summary>
    protected override void InitDataOnAwake() {
        base.InitDataOnAwake();
        uiid = E_UIID.RandomEventUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.KeepAbove;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;

        closeBtn.onClick.AddListener(ToCloseClick);
        enterBtn.onClick.AddListener(ClickEnter);

    }

    /// <summary>
    /// The texts are read fresh from the manager on every open, so one cached instance can show
    /// different events.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        ShowUiInfo();
        UnitySingleton<GameCore.UiManager>.Instance.HideSingleUI(E_UIID.RecordUi);
    }

    protected override void OnDisable() {
        base.OnDisable();
        UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.RecordUi, true);
        // Rolling on disable means each event, confirmed or cancelled, restarts the wait for the
        // next one.
        UnitySingleton<RandomEventManager>.Instance.EventTime = UnityEngine.Random.Range(UnitySingleton<RandomEventManager>.Instance.MinTime,UnitySingleton<RandomEventManager>.Instance.MaxTime);
    }

    /// <summary>
    /// 展示当前事件内容
    /// </summary>
    private void ShowUiInfo() {
        // These three strings are read as already formatted; no parsing happens here.
        infoText.text = UnitySingleton<RandomEventManager>.Instance.InfoText;
        priceText.text = UnitySingleton<RandomEventManager>.Instance.PriceText;
        getText.text = UnitySingleton<RandomEventManager>.Instance.GetText;
    }
    /// <summary>
    /// 按钮触发确定
    /// </summary>
    private void ClickEnter() {
        UnitySingleton<RandomEventManager>.Instance.ClickEnter();
    }
}
