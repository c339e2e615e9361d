/*
 * Lists the buildings the player can construct next, and slides back to the main screen. On every
 * enable, and on each RefreshBuildingList message while enabled, ShowItem clears the scroll
 * content and creates one row per qualifying building config. A coroutine then sizes the content
 * to the row count. The back button, or the inherited toRight flag seen in FixedUpdate, starts
 * ToMainUi: it shows MainUi, slides it and the record panel in, slides this page out and hides it
 * half a second later. A PlayerPrefs flag makes the first-visit tip appear only once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using GameCore;

public class BuildUi : BaseUi
{
    private Transform content;
    private GameObject item;
    private Button backBtn;
    private MainUi mainUi;
    private RecordUI recordUI;
    public GameObject firstTips;
    public GameObject backTips;

    /// <summary>
    /// InitDataOnAwake replaces this with the config controller's own dictionary, so Count is the
    /// live number of building configs.
    /// </summary>
    private Dictionary<string, BuildCfg> dicBuild = new Dictionary<string, BuildCfg>();

    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        content = GameTool.FindTheChild(this.gameObject, "Content");
        item = Resources.Load("UiPrefabs/ItemEneity") as GameObject;
        backBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();

    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();

        this.uiid = E_UIID.BuildUi;
        this.uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        this.uiType.UiRootType = E_UiRootType.Normal;
        this.uiType.audio = E_Audio.NotPlay;
        this.uiType.destroyType = E_DestroyType.NoDestroy;

        dicBuild = CfgController.Instance.dicBuild;

        backBtn.onClick.AddListener(() =>{
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine("ToMainUi");
        });

    }
    protected override void Start()
    {
        base.Start();
        // GetInt returns 0 for a missing key, so only the first start shows the tip; the flag is
        // then stored as 1.
        if (PlayerPrefs.GetInt("FirstBuild") == 0)
        {
            firstTips.SetActive(true);
            PlayerPrefs.SetInt("FirstBuild", 1);

        }
        else
        {
            firstTips.SetActive(false);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        ShowItem();
        // Paired with the removal in OnDisable so that repeated enables do not stack listeners.
        SendMessageCenter.AddMessageListener(E_MessageType.RefreshBuildingList, ShowItem);
        backTips.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        UiPage();
    }

    void FixedUpdate()
    {
        if (toRight)
        {
            // Cleared before the onMove check so one request starts the return at most once.
            toRight = false;
            if (!onMove)
            {
                StartCoroutine("ToMainUi");
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SendMessageCenter.RemoveMessageListener(E_MessageType.RefreshBuildingList, ShowItem);
    }

    public void ShowItem()
    {

        GameTool.RemoveAllChild(content);

        bool isOk = true;
        // Config ids are read as the strings "1" to Count. A building qualifies when the player
        // level reaches its Level, it is not yet in buildData, and every NeedBuild id is in
        // buildData.
        for (int i = 1; i <= dicBuild.Count; i++)
        {

            isOk = true;

            if (DataManager.Instance.userData.level >= CfgController.Instance.ReadBuildCfg("" + i).Level &&
                DataManager.Instance.userData.buildData.Contains("" + i) == false)
            {

                // An empty NeedBuild splits into one empty string. Testing needBuilds[0] for empty lets
                // such a building count as having no prerequisites.
                string[] needBuilds = CfgController.Instance.ReadBuildCfg("" + i).NeedBuild.Split(',');

                for (int j = 0; j < needBuilds.Length; j++)
                {
                    if (needBuilds[0] != "")
                    {
                        if (DataManager.Instance.userData.buildData.Contains(needBuilds[j]) == false)
                        {
                            isOk = false;
                        }
                    }
                }

                if (isOk)
                {
                    GameObject go = GameObject.Instantiate(item);
                    go.transform.SetParent(content);
                    // SetParent keeps world position and scale by default, so the row's scale is
                    // reset to 1 under the content.
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.transform.Find("DiamondBtn").gameObject.SetActive(false);
                    go.AddComponent<BuildItemScript>().Init(i.ToString());

                    // After the first qualifying id below 100, i jumps to 100 and the loop resumes
                    // at 101. So at most one building from 1–99 is listed, and ids from 101 up are
                    // checked only if Count reaches them.
                    if (i < 100)
                    {
                        i = 100;
                    }
                }

            }
        }

        StartCoroutine("SetContentHeight");
    }

    public void FirstBackTips()
    {
        backTips.SetActive(true);
        Transform tm = GameTool.GetTheChildComponent<Transform>(backTips, "BackTipsImg");

        Sequence tipsSequence = DOTween.Sequence();
        // Both target Y values come from the start position, so each loop rises 20 units in 0.6 s
        // and comes back in 0.6 s; ten loops take about 12 s.
        tipsSequence.Append(tm.DOLocalMoveY(tm.transform.localPosition.y + 20f, 0.6f)).
            Append(tm.DOLocalMoveY(tm.transform.localPosition.y, 0.6f));
        tipsSequence.SetLoops(10);
        tipsSequence.Play();

    }

    IEnumerator SetContentHeight()
    {
        yield return new WaitForSeconds(0.2f);
        // Runs 0.2 s after ShowItem and gives each row 130 units of height; for example, 3 rows
        // give 390.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, content.childCount * 130);
    }

    IEnumerator ToMainUi()
    {
        if (!onMove)
        {
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.MainUi, false);
            // GameObject.Find returns null when no active object has that name, so both clones
            // must exist and be active once MainUi is shown.
            mainUi = GameObject.Find("MainUi(Clone)").GetComponent<MainUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            mainUi.RightIn();
            recordUI.RightIn();
            LeftOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(this.uiid);
        }
    }
}
