/*
 * Registers the TerrUI_obj view, whose one button hides it, sends the party home through
 * GoHome(true) and loads StartScene. UiType holds each view's UI settings.
 */
using JKFrame;
using GameCore;
using UnityEngine;
using UnityEngine.UI;

public class TerrUI_obj_script : BaseUi
{
    public Button GoHome_btn;
    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
    }
    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        this.uiid = E_UIID.TerrUI_obj;
        this.uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        this.uiType.UiRootType = E_UiRootType.Normal;
        this.uiType.audio = E_Audio.NotPlay;
        this.uiType.destroyType = E_DestroyType.Delay;
        GoHome_btn.onClick.AddListener(() => {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UiManager.Instance.HideSingleUI(E_UIID.TerrUI_obj);
            UnitySingleton<Switch_script>.Instance.GoHome(true);
            Singleton<SceneController>.Instance.LoadSceneAsync("StartScene");
        });
    }
   
}

/// <summary>
/// Both views shown here overwrite all four fields in InitDataOnAwake, so these defaults apply only
/// where a view leaves a field unset.
/// </summary>
public class UiType
{
    public E_ShowUIMode ShowUiMode = E_ShowUIMode.HideOther;
    public E_UiRootType UiRootType = E_UiRootType.Normal;
    public E_Audio audio;
    public E_DestroyType destroyType;
}
