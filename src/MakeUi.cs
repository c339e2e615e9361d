/*
 * Lists the items the player can make right now and goes back to the main screen on the back
 * button or a right swipe. The list is rebuilt on every enable and on each RefreshBuildingList
 * message while enabled. Each row gets a MakeItemScript initialised with the item id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameCore;

public class MakeUi : BaseUi
{
    Transform content;
    GameObject item;
    Button backBtn;
    MainUi mainUi;
    RecordUI recordUI;

    /// <summary>
    /// Set in InitDataOnAwake from the config controller's item table. ShowItem reads ids 1 to
    /// Count from it as strings.
    /// </summary>
    Dictionary<string, ItemCfg> dicItem = new Dictionary<string, ItemCfg>();
    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        content = GameTool.FindTheChild(gameObject, "Content");
        item = Resources.Load("UiPrefabs/ItemEneity") as GameObject;
        backBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.MakeUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;
        dicItem = Singleton<CfgController>.Instance.dicItem;
        backBtn.onClick.AddListener(() => { StartCoroutine(ToMainUi()); });
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDisable()
    {
        SendMessageCenter.RemoveMessageListener(E_MessageType.RefreshBuildingList, ShowItem);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        ShowItem();
        SendMessageCenter.AddMessageListener(E_MessageType.RefreshBuildingList, ShowItem);
    }

    private void Update()
    {
        UiPage();
    }
    private void FixedUpdate()
    {
        if (toRight)//左滑
        {
            toRight = false;
            if (!onMove)
                StartCoroutine(ToMainUi());
        }
    }

    public void ShowItem()
    {
        GameTool.RemoveAllChild(content);
        for (int i = 1; i <= dicItem.Count; i++)
        {
            // An item qualifies when it has no UpLevel. It also qualifies when the player doesn't
            // hold it yet and its UpLevel is its own id or an id the player holds. For example, id
            // 30 with UpLevel "29" is listed only while 29 is held and 30 is not.
            if (dicItem[i.ToString()].UpLevel == "" ||
                (!DataManager.Instance.userData.packeageData.ContainsKey(i.ToString()) &&
                (Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).UpLevel.Equals(i.ToString())||
                DataManager.Instance.userData.packeageData.ContainsKey(Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).UpLevel))))
            {
                // The item must also list MadeOf ingredients and have a Level no higher than the
                // player's. Ids above 22 additionally need building "108".
                if (dicItem[i.ToString()].MadeOf != "" && Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).Level <= DataManager.Instance.userData.level)
                {
                    if(i<=22||DataManager.Instance.userData.buildData.Contains("108"))
                    {

                        GameObject field = Instantiate(item);
                        field.transform.SetParent(content);
                        field.transform.localScale = new Vector3(1f, 1f, 1f);
                        field.transform.Find("DiamondBtn").gameObject.SetActive(false);
                        field.AddComponent<MakeItemScript>().Init(i.ToString());
                    }
                }
            }
        }
        StartCoroutine(SetContentHeight());
    }

    /// <summary>
    /// After 0.2 seconds, sizes the scroll content at 130 units per row; for example, 5 rows give
    /// 650.
    /// </summary>
    IEnumerator SetContentHeight()
    {
        yield return new WaitForSeconds(0.2f);
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetComponent<RectTransform>().sizeDelta.x, content.childCount * 130);
    }

    /// <summary>
    /// Shows MainUi, slides it and the record panel in from the right while this screen leaves to
    /// the left, then hides this screen after half a second. The onMove check stops a second press
    /// or swipe from starting another transition.
    /// </summary>
    IEnumerator ToMainUi()
    {
        if (!onMove)
        {
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.MainUi, false);
            mainUi = GameObject.Find("MainUi(Clone)").GetComponent<MainUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            mainUi.RightIn();
            recordUI.RightIn();
            LeftOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(E_UIID.MakeUi);
        }
    }
}
