/*
 * Lists the player's owned talents in a grid and slides over to ExpeditionUi when the left button
 * is pressed or the toRight flag is set. OnEnable rebuilds the list each time the UI is shown. The
 * button and FixedUpdate share one transition coroutine, and onMove guards it so only one slide
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using UnityEngine.UI;

public class TalentUi : BaseUi
{
    private Button leftBtn;

    private Transform talentContent;
    private GameObject talentEneity;

    private ExpeditionUi expeditionUi;
    private RecordUI recordUI;

    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        leftBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();

        talentContent = GameTool.FindTheChild(gameObject, "TalentContent").transform;
        talentEneity = Resources.Load("UIPrefabs/TalentEneity") as GameObject;
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.TalentUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.ImmidiatelyDestroy;

        leftBtn.onClick.AddListener(()=>
        {
            StartCoroutine("ToExpeditionUi");
        });
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        InitTalentItems();
    }

    void Update()
    {
        UiPage();
    }

    void FixedUpdate()
    {
        //页面向右滑
        if (toRight)
        {
            // Clearing the flag at once means one setting of toRight starts at most one
            // transition.
            toRight = false;
            if (!onMove)
                StartCoroutine("ToExpeditionUi");
        }
    }

    /// <summary>
    /// 初始化所有拥有的天赋
    /// </summary>
    void InitTalentItems()
    {
        // Old entries are cleared first so that repeated enables do not duplicate the grid.
        GameTool.RemoveAllChild(talentContent);
        string afterId = "0";
        for (int i = 0; i < UnitySingleton<DataManager>.Instance.userData.talentList.Count; i++)
        {
            // A talent whose AfterId is also owned is skipped, so only the last owned step of a
            // chain appears. Owning "a" with AfterId "b" and also owning "b" yields a single entry
            // for "b".
            if(Singleton<CfgController>.Instance.ReadTalentCfg(UnitySingleton<DataManager>.Instance.userData.talentList[i]).AfterId != "")
            {
                afterId = Singleton<CfgController>.Instance.ReadTalentCfg(UnitySingleton<DataManager>.Instance.userData.talentList[i]).AfterId;
                if(UnitySingleton<DataManager>.Instance.userData.talentList.Contains(afterId))
                    continue;
            }
            GameObject go = Instantiate(talentEneity);
            go.transform.SetParent(talentContent);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.GetComponent<TalentUiEneityScript>().Init(UnitySingleton<DataManager>.Instance.userData.talentList[i]);
        }

        StartCoroutine("SetContentHeight");
    }

    IEnumerator SetContentHeight()
    {
        yield return new WaitForSeconds(0.1f);
        // Rows of three at 150 units each, rounded up: 7 entries give (7+2)/3 = 3 rows and a
        // height of 450, while the width is kept.
        talentContent.GetComponent<RectTransform>().sizeDelta = new Vector2(
            talentContent.GetComponent<RectTransform>().sizeDelta.x,
            ((talentContent.childCount + 2) / 3) * 150);
    }

    /// <summary>
    /// 派遣界面的出入栈
    /// </summary>
    IEnumerator ToExpeditionUi()
    {
        // A slide already running keeps this call from starting another.
        if (onMove)
            yield break;
        onMove = true;
        UnitySingleton<UiManager>.Instance.ShowUI(E_UIID.ExpeditionUi,false);
        // GameObject.Find only sees active objects, so both clones must be shown under exactly
        // these names before this runs.
        expeditionUi = GameObject.Find("ExpeditionUi(Clone)").GetComponent<ExpeditionUi>();
        recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
        expeditionUi.RightIn();
        recordUI.RightIn();
        LeftOut();
        // The 0.5 s wait lets the slide animations play before this UI is hidden.
        yield return new WaitForSeconds(0.5f);
        UnitySingleton<UiManager>.Instance.HideSingleUI(uiid);
    }
}
