/*
 * Logo screen that only registers its identity and display settings, and is destroyed as soon as
 * it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoUi : BaseUi
{
    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
    }
    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        this.uiid = E_UIID.LogoUi;
        this.uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        this.uiType.UiRootType = E_UiRootType.Normal;
        this.uiType.audio = E_Audio.NotPlay;
        this.uiType.destroyType = E_DestroyType.ImmidiatelyDestroy;
    }
}
