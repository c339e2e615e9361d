/*
 * Shows the player's trained units and lets the player recruit or upgrade one, paying item costs
 * read from the risker config. OnEnable and each successful enlist rebuild the unit list from
 * DataManager's armyData. ShowEnlistPanel fills the confirmation panel for one risker id, and
 * EnlistEnter checks and deducts the package items, then adds the unit. ShowLevelUpPanel lists
 * upgrade targets; when levelupId is not "0", it marks a unit that the next successful enlist
 * consumes. Leaving slides this UI out while MainUi and RecordUi slide in, triggered by the back
 * button or by the toRight flag checked in FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameCore;

public class TrainUi : BaseUi
{
    private Button gotoLeft;
    /// <summary>
    /// Risker id that the enlist panel is showing; "0" means none, and EnlistEnter then does
    /// nothing.
    /// </summary>
    private string enlistId = "0";
    /// <summary>
    /// Id of the unit consumed by an upgrade; "0" means a plain recruit. EnlistEnter decrements
    /// this unit's count once and then resets the id.
    /// </summary>
    public string levelupId = "0";
    public GameObject EnlistPanel;
    public GameObject LevelUpChoose;
    private Transform trainContent;
    private GameObject trainEneity;

    private Button enlistBtn;

    private Text enlistName;
    private Text enlistSkill;
    private Text enlistItem;
    private Text enlistExpend;
    private Button enlistEnter;
    private Button enlistCancel;

    private Transform levelupContent;
    private GameObject levelUpEneity;
    private Button levelupCancel;

    private Button backBtn;
    MainUi mainUi;
    RecordUI recordUI;



    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        gotoLeft = transform.Find("Top/GotoLeft").GetComponent<Button>();

        // Searched for by name across the whole scene, not under this UI's transform.
        trainContent = GameObject.Find("TrainContent").transform;
        trainEneity = Resources.Load("UIPrefabs/TrainEneity") as GameObject;

        enlistBtn = transform.Find("EnlistBtn").GetComponent<Button>();

        enlistName = EnlistPanel.transform.Find("Top/NameTxt").GetComponent<Text>();
        enlistSkill = EnlistPanel.transform.Find("Top/SkillTxt").GetComponent<Text>();
        enlistItem = EnlistPanel.transform.Find("Top/ItemTxt").GetComponent<Text>();
        enlistExpend = EnlistPanel.transform.Find("ExpendTxt").GetComponent<Text>();
        enlistEnter = EnlistPanel.transform.Find("EnterBtn").GetComponent<Button>();
        enlistCancel = EnlistPanel.transform.Find("CancelBtn").GetComponent<Button>();

        levelupContent = LevelUpChoose.transform.Find("LevelUpView/Viewport/Content").transform;
        levelUpEneity = Resources.Load("UIPrefabs/LevelUpItem") as GameObject;
            levelupCancel = LevelUpChoose.transform.Find("CancelBtn").GetComponent<Button>();

        // Same path as gotoLeft, so one click runs both ToBackClick and the ToMainUi coroutine
        // added in InitDataOnAwake.
        backBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.TrainUi;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.NoDestroy;


        gotoLeft.onClick.AddListener(ToBackClick);

        enlistBtn.onClick.AddListener(Enlist);

        enlistEnter.onClick.AddListener(EnlistEnter);
        // Both cancel buttons only bring back RecordUi, which the panels hide when they open.
        enlistCancel.onClick.AddListener(() => {
            UiManager.Instance.ShowUI(E_UIID.RecordUi);
        });
        levelupCancel.onClick.AddListener(() => {
            UiManager.Instance.ShowUI(E_UIID.RecordUi);
        });
        backBtn.onClick.AddListener(() =>
        {
            StartCoroutine("ToMainUi");
        });


    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Rebuilt on every enable so that counts changed elsewhere are shown.
        InitTrainView();
    }

    void Update()
    {
        UiPage();
    }

    private void FixedUpdate()
    {
        // The flag is cleared on every check, so a request made while moving or while either panel
        // is open is dropped, not deferred.
        if (toRight)
        {
            toRight = false;
            if (!onMove && !EnlistPanel.activeSelf && !LevelUpChoose.activeSelf)
            {
                StartCoroutine("ToMainUi");
            }
        }
    }

    /// <summary>
    /// Confirms the enlist shown in the panel. Cost is parsed as "itemId,count" pairs joined by
    /// ';', and nothing is deducted unless packeageData covers every pair.
    /// </summary>
    private void EnlistEnter()
    {
        if (enlistId == "0") return;

        string[] items = Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).Cost.Split(';');
        int count = 0;
        string id = "0";
        for (int i = 0; i < items.Length; i++)
        {
            count = int.Parse(items[i].Split(',')[1]);
            id = items[i].Split(',')[0];
            // The first shortfall ends the check. Example: cost "2,5;3,4" with 3 of item 2 and 1
            // of item 3 gives a tip listing item 2 x2 and item 3 x3. Items before the failing one
            // were already covered and are not listed.
            if (!DataManager.Instance.userData.packeageData.ContainsKey(items[i].Split(',')[0]) ||
                
                DataManager.Instance.userData.packeageData[items[i].Split(',')[0]] < int.Parse(items[i].Split(',')[1]))
            {
                if (DataManager.Instance.userData.packeageData.ContainsKey(id))
                {
                    string str = "缺少" + Singleton<CfgController>.Instance.ReadItemCfg(id).Name + "x" + (count - DataManager.Instance.userData.packeageData[id]);
                    while(i < items.Length - 1)
                    {
                        i++;
                        id = items[i].Split(',')[0];
                        count = int.Parse(items[i].Split(',')[1]);
                        int owned = DataManager.Instance.userData.packeageData.ContainsKey(id) ? DataManager.Instance.userData.packeageData[id] : 0;
                        if (count - owned > 0)
                        {
                            str += "," + Singleton<CfgController>.Instance.ReadItemCfg(id).Name + "x" + (count - owned);
                        }
                    }
                    TipsTextManager.Instance.TipsText.Enqueue(str);
                }
                else
                {
                    // When the failing item is absent entirely, only that item is named and later
                    // items are not examined.
                    TipsTextManager.Instance.TipsText.Enqueue("未拥有" + Singleton<CfgController>.Instance.ReadItemCfg(id).Name + "材料");
                }
                return;
            }
        }

        UiManager.Instance.ShowUI(E_UIID.RecordUi);
        EnlistPanel.SetActive(false);
        // Deducts each cost; entries that reach zero stay in the dictionary.
        for (int i = 0; i < items.Length; i++)
        {
           
            DataManager.Instance.userData.packeageData[items[i].Split(',')[0]] -= int.Parse(items[i].Split(',')[1]);
        }
        if (DataManager.Instance.userData.armyData.ContainsKey(enlistId))
        {
            DataManager.Instance.userData.armyData[enlistId]++;
            // Id "1" gets its own fixed message, while other ids use the risker name. Only this
            // existing-entry branch wraps the text in a lime color tag.
            if (enlistId == "1")
            {
                TipsTextManager.Instance.RecordText = "<color=lime>招募了一个冒险者</color>";
            }
            else
            {
                TipsTextManager.Instance.RecordText = "<color=lime>训练出一个" + Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).Name + "</color>";
            }

        }
        else
        {
            DataManager.Instance.userData.armyData.Add(enlistId, 1);
            if (enlistId == "1")
            {
                TipsTextManager.Instance.RecordText = "招募了一个冒险者";
            }
            else
            {
                TipsTextManager.Instance.RecordText = "训练出一个" + Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).Name;
            }
        }

        // An upgrade spends one unit of the source type after the new unit has been added.
        if (levelupId != "0")
        {
            DataManager.Instance.userData.armyData[levelupId]--;
            levelupId = "0";
        }
        
        // Rebuilds the list so the new counts, and any type now at zero, are reflected.
        InitTrainView();
    }

    private void Enlist()
    {
        // Cleared so a plain recruit never consumes a unit left selected by an earlier upgrade
        // choice.
        levelupId = "0";
        // Risker id "1" is the base recruit.
        ShowEnlistPanel("1");
    }

    /// <summary>
    /// Fills the panel from the risker config for id. It only stores enlistId; nothing is spent
    /// until EnlistEnter.
    /// </summary>
    public void ShowEnlistPanel(string id)
    {
        LevelUpChoose.SetActive(false);
        EnlistPanel.SetActive(true);
        UiManager.Instance.HideSingleUI(E_UIID.RecordUi);
        enlistId = id;
        enlistName.text =  "训练一位" + Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).Name;
        enlistSkill.text = "技能:" + Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).SkillName;
        enlistItem.text = "生命:" + Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).HP +
            " 攻击:" + Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).ATK +
            " 速度:" + Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).CD;
        // The config uses the literal string "null" to mean no extra effect.
        if (Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).AddEffect != "null")
        {
            enlistSkill.text += "\n附加效果:" + Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).AddEffect;
        }
        // Cleared first because the loop appends. For example, cost "2,5;3,4" shows both item
        // names with x5 and x4, each followed by a space.
        enlistExpend.text = "";
        string[] items = Singleton<CfgController>.Instance.ReadRiskerCfg(enlistId).Cost.Split(';');
        for (int i = 0; i < items.Length; i++)
        {
            
            enlistExpend.text += Singleton<CfgController>.Instance.ReadItemCfg(items[i].Split(',')[0]).Name;
            enlistExpend.text += "x" + items[i].Split(',')[1] + " ";
        }

    }

    public void ShowLevelUpPanel(string id)
    {
        LevelUpChoose.SetActive(true);
        UiManager.Instance.HideSingleUI(E_UIID.RecordUi);

        InitLevelUpView(id);
    }

    private void InitTrainView()
    {
        GameTool.RemoveAllChild(trainContent);
        // With no army the resize coroutine is not started, so the content keeps its previous
        // height.
        if (DataManager.Instance.userData.armyData.Count == 0)
        {
            return;
        }
        // Assumes risker ids are the consecutive integers 1 to dicRisker.Count. Only units with a
        // positive count get an entry.
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicRisker.Count; i++)
        {
            if (DataManager.Instance.userData.armyData.ContainsKey(i.ToString()) && DataManager.Instance.userData.armyData[i.ToString()] > 0)
            {
                GameObject go = Instantiate(trainEneity);
                go.transform.SetParent(trainContent);
                go.transform.localScale = new Vector3(1, 1, 1);
                go.GetComponent<TrainEneityScript>().InitTrain((i).ToString(), DataManager.Instance.userData.armyData[i.ToString()]);
            }
        }
        StartCoroutine("SetTrainContent");
    }

    private void InitLevelUpView(string id)
    {
        GameTool.RemoveAllChild(levelupContent);
        // An empty LevelUpId means the unit has no upgrades and leaves the list empty. Otherwise
        // it is a comma-separated list of target ids, and each gets one LevelUpItemScript entry.
        if (Singleton<CfgController>.Instance.ReadRiskerCfg(id).LevelUpId == "")
        {
            return;
        }
        string[] ids = Singleton<CfgController>.Instance.ReadRiskerCfg(id).LevelUpId.Split(',');
        for (int i = 0; i < ids.Length; i++)
        {
            GameObject go = Instantiate(levelUpEneity);
            go.transform.SetParent(levelupContent);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.AddComponent<LevelUpItemScript>().Init(ids[i]);
        }
        StartCoroutine("SetLevelUpContent");

    }

    /// <summary>
    /// After a 0.1 s delay, sizes the scroll content at 160 per entry from the child count at that
    /// moment, keeping the width. For example, three options give a height of 480.
    /// </summary>
    IEnumerator SetLevelUpContent()
    {
        yield return new WaitForSeconds(0.1f);
        levelupContent.GetComponent<RectTransform>().sizeDelta = new Vector2(levelupContent.GetComponent<RectTransform>().sizeDelta.x, (160 * levelupContent.childCount));
    }
    /// <summary>
    /// Same as the level-up sizing but at 130 per unit row; for example, four rows give 520.
    /// </summary>
    IEnumerator SetTrainContent()
    {
        yield return new WaitForSeconds(0.1f);
        trainContent.GetComponent<RectTransform>().sizeDelta = new Vector2(trainContent.GetComponent<RectTransform>().sizeDelta.x, (130 * trainContent.childCount));
    }

    /// <summary>
    /// Guarded by onMove so that repeated clicks or swipes start only one transition. It finds the
    /// other UIs by the instance names "MainUi(Clone)" and "RecordUi(Clone)", so both must exist
    /// after ShowUI. The RightIn and LeftOut calls get 0.5 s before this UI is hidden.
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
            UiManager.Instance.HideSingleUI(uiid);
        }

    }
}
