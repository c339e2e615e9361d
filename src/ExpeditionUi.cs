/*
 * Shows the expedition preparation screen, where the player sets how many of item "4" and which
 * troops to take. It rebuilds its rows from saved data each time it is enabled. Capacities are
 * derived from owned package entries, and saved choices are clamped to what is owned and to
 * capacity. The go button checks the selection, deducts the carried items and loads the field
 * scene. The side buttons, and flags read in FixedUpdate, slide to the neighbouring screens via
 * coroutines guarded by onMove.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using GameCore;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionUi : BaseUi
{
    private Button rightBtn, leftBtn, goBtn, talentBtn;
    Transform teamContent;
    GameObject teamEneity;

    Text teamCountText, CountText;

    int maxTeamCount, maxKnapsackCount;

    int teamCount;
    int knapsackCount;

    /// <summary>
    /// Setting this also rewrites the team-size label, so the text always matches the stored value.
    /// </summary>
    public int TeamCount
    {
        get => teamCount;
        set
        {
            teamCount = value;
            teamCountText.text = "队伍人数 " + teamCount + "/" + maxTeamCount;
        }
    }

    /// <summary>
    /// Returns true only while teamCount is strictly below maxTeamCount, so a full team returns
    /// false.
    /// </summary>
    public bool CanAddTeamCount()
    {
        if(teamCount < maxTeamCount)
            return true;
        return false;
    }

    /// <summary>
    /// Setting this also rewrites the "count/max" label for the knapsack.
    /// </summary>
    public int KnapsackCount
    {
        get => knapsackCount;
        set
        {
            knapsackCount = value;
            CountText.text = knapsackCount + "/" + maxKnapsackCount;
        }
    }

    public bool CanAddKnapsackCount()
    {
        if(knapsackCount < maxKnapsackCount)
            return true;
        return false;
    }

    MainUi mainUi;

    TalentUi talentUi;

    RecordUI recordUI;

    TerritoryUi territoryUi;

    Image leftTipsImg;

    /// <summary>
    /// Looks up the buttons, texts and row prefab by hierarchy path; InitDataOnAwake relies on
    /// these buttons when it attaches listeners.
    /// </summary>
    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
        rightBtn = transform.Find("Top/GotoRight").GetComponent<Button>();
        leftBtn = transform.Find("Top/GotoLeft").GetComponent<Button>();
        goBtn = transform.Find("Left/expeditionBtn").GetComponent<Button>();
        talentBtn = transform.Find("Left/talentBtn").GetComponent<Button>();
        teamContent = GameTool.FindTheChild(gameObject, "TeamContent").transform;
        teamCountText = GameTool.GetTheChildComponent<Text>(gameObject, "TeamCountText");
        CountText = GameTool.GetTheChildComponent<Text>(gameObject, "CountText");
        teamEneity = Resources.Load("UIPrefabs/SelectCountItem") as GameObject;
        leftTipsImg = leftBtn.transform.Find("TipsImg").GetComponent<Image>();
    }

    /// <summary>
    /// Registers the UI identity and display settings, then wires the buttons; each navigation
    /// button plays the click sound and starts its transition coroutine by name.
    /// </summary>
    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        this.uiid = E_UIID.ExpeditionUi;
        this.uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        this.uiType.UiRootType = E_UiRootType.Normal;
        this.uiType.audio = E_Audio.NotPlay;
        this.uiType.destroyType = E_DestroyType.NoDestroy;
        rightBtn.onClick.AddListener(() => {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine("ToMainUi");
        });

        leftBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine("ToTerritoryUi");
        });

        goBtn.onClick.AddListener(GoToExpedition);

        talentBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectMusic("click");
            StartCoroutine("ToTalentUi");
        });
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Maximums are computed before the rows are rebuilt, because InitKnapsackValue clamps
        // counts against them.
        InitMaxCount();
        InitKnapsackValue();
        if (DataManager.Instance.userData.level >= 4)
        {
            leftBtn.gameObject.SetActive(true);
            // PlayerPrefs.GetInt returns 0 for a missing key, so the hint runs once per install:
            // the tip image turns opaque and the button pulses to 1.5x and back over 1.2 s, three
            // times.
            if (PlayerPrefs.GetInt("FirstTerritory") == 0)
            {
                PlayerPrefs.SetInt("FirstTerritory", 1);
                leftTipsImg.color = new Color(1, 1, 1, 1);
                var tips = leftBtn.transform;
                var sequence = DOTween.Sequence();
                sequence.Append(tips.DOScale(new Vector3(1.5f, 1.5f, 1), 0.6f)).Append(tips.DOScale(new Vector3(1, 1, 1), 0.6f));
                sequence.SetLoops(3);
                sequence.Play();
            }
        }
        else
            leftBtn.gameObject.SetActive(false);
    }
    void Update()
    {
        UiPage();
    }

    /// <summary>
    /// Consumes one pending direction flag per physics step and clears it even while a transition
    /// is running, so a request made mid-move is dropped rather than queued.
    /// </summary>
    void FixedUpdate()
    {
        if(toRight)
        {
            toRight = false;
            if (onMove == false)
            {
                StartCoroutine("ToMainUi");
                return;
            }
        }
        else if(toLeft)
        {
            toLeft = false;
            if(onMove == false)
            {
                StartCoroutine("ToTerritoryUi");
                return;
            }
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Persists any changes made to expeditionKnapsack and expeditionTeam while this screen was
        // open.
        DataManager.Instance.SaveUserData();
        Switch_script.Instance.SetExped();
    }

    #region 从存档初始化数据
    void CheckoutTalent()
    {
        if (DataManager.Instance.userData.talentList.Count == 0)
            talentBtn.gameObject.SetActive(false);
        else
            talentBtn.gameObject.SetActive(true);
    }
    /// <summary>
    /// Capacity starts at 15 items and 1 team member; each owned key from 62 to 74 adds 10 items,
    /// and owning 74 sets 200 outright. Owning 62 and 63 gives 35. Each owned key from 84 to 88
    /// adds one member, up to 6.
    /// </summary>
    void InitMaxCount()
    {
        maxKnapsackCount = 15;
        maxTeamCount = 1;

        for (int i = 62; i <= 74; i++)
        {
            if (DataManager.Instance.userData.packeageData.ContainsKey(i.ToString()))
            {
                maxKnapsackCount += 10;
                if (i == 74)
                    maxKnapsackCount = 200;
            }
        }

        for (int i = 84; i <= 88; i++)
        {
            if (DataManager.Instance.userData.packeageData.ContainsKey(i.ToString()))
                maxTeamCount += 1;
        }

        teamCountText.text = "队伍人数 " + teamCount + "/" + maxTeamCount;
        CountText.text = knapsackCount + "/" + maxKnapsackCount;
    }
    /// <summary>
    /// Clears and recreates the rows: one for item "4" if it is owned, then one per owned troop
    /// type from 1 to dicRisker.Count.
    /// </summary>
    void InitKnapsackValue()
    {
        KnapsackCount = 0;
        TeamCount = 0;
        GameTool.RemoveAllChild(teamContent);

        if (DataManager.Instance.userData.packeageData.ContainsKey("4"))
        {
            GameObject temp = GameObject.Instantiate(teamEneity);
            temp.transform.SetParent(teamContent);
            temp.transform.localScale = new Vector3(1, 1, 1);
            int tempCount = 0;
            if(DataManager.Instance.userData.expeditionKnapsack.ContainsKey("4"))
            {
                tempCount = DataManager.Instance.userData.expeditionKnapsack["4"];
                // A saved carry count above the owned amount is lowered, and the lowered value is
                // written back to the save.
                if (DataManager.Instance.userData.packeageData.ContainsKey("4") && DataManager.Instance.userData.packeageData["4"] < tempCount)
                {
                    tempCount = DataManager.Instance.userData.packeageData["4"];
                    DataManager.Instance.userData.expeditionKnapsack["4"] = tempCount;
                }
                // The capacity clamp changes only the displayed and counted value; the saved entry
                // keeps its value.
                if (tempCount + KnapsackCount > maxKnapsackCount)
                    tempCount = maxKnapsackCount - KnapsackCount;
                KnapsackCount += tempCount;
            }
            temp.AddComponent<ExpenditionItemScript>().InitItem("4", tempCount);
        }

        for (int i = 1; i <= CfgController.Instance.dicRisker.Count; i++)
        {
            if (DataManager.Instance.userData.armyData.ContainsKey(i.ToString()))
            {
                // Troop types with zero soldiers get no row, and their saved selection is reset to
                // 0.
                if(DataManager.Instance.userData.armyData[i.ToString()] == 0)
                {
                    DataManager.Instance.userData.expeditionTeam[i.ToString()] = 0;
                    continue;
                }
                GameObject temp = GameObject.Instantiate(teamEneity);
                temp.transform.SetParent(teamContent);
                temp.transform.localScale = new Vector3(1, 1, 1);
                int tempCount = 0;
                if (DataManager.Instance.userData.expeditionTeam.ContainsKey(i.ToString()))
                {
                    tempCount = DataManager.Instance.userData.expeditionTeam[i.ToString()];

                    if(DataManager.Instance.userData.armyData.ContainsKey(i.ToString()) && DataManager.Instance.userData.armyData[i.ToString()] < tempCount)
                    {
                        tempCount = DataManager.Instance.userData.armyData[i.ToString()];
                        DataManager.Instance.userData.expeditionTeam[i.ToString()] = tempCount;
                    }

                    // With a maximum of 3, 2 already counted and 4 saved, tempCount becomes 1 and
                    // TeamCount reaches 3.
                    if (tempCount + TeamCount > maxTeamCount)
                        tempCount = maxTeamCount - teamCount;
                    TeamCount += tempCount;
                }
                temp.AddComponent<ExpenditionItemScript>().InitTrain(i.ToString(), tempCount);
            }
        }
        StartCoroutine("SetContent");
    }

    /// <summary>
    /// Waits 0.1 s for the new rows to be parented, then sets the content height to 100 per row;
    /// for example, 4 rows give 400.
    /// </summary>
    IEnumerator SetContent()
    {
        yield return new WaitForSeconds(0.1f);
        teamContent.GetComponent<RectTransform>().sizeDelta = new Vector2(teamContent.GetComponent<RectTransform>().sizeDelta.x, teamContent.childCount * 100);
    }
    #endregion

    #region 功能按钮
    /// <summary>
    /// For item ids 1 to dicItem.Count, removes the carried amount from the package whenever both
    /// dictionaries hold the id.
    /// </summary>
    void TakeItem()
    {
        for (int i = 1; i <= CfgController.Instance.dicItem.Count; i++)
        {
            if (DataManager.Instance.userData.expeditionKnapsack.ContainsKey(i.ToString())&& DataManager.Instance.userData.packeageData.ContainsKey(i.ToString()))
                DataManager.Instance.userData.packeageData[i.ToString()] -= DataManager.Instance.userData.expeditionKnapsack[i.ToString()];
        }
    }

    /// <summary>
    /// Departure needs at least one item "4" carried and at least one troop type with a positive
    /// selection. Either failure shows a tip and returns before any data changes.
    /// </summary>
    void GoToExpedition()
    {
        AudioManager.Instance.PlayEffectMusic("click");
        bool noTroopPicked = true;

        if(!DataManager.Instance.userData.expeditionKnapsack.ContainsKey("4") || DataManager.Instance.userData.expeditionKnapsack["4"] <= 0)
        {
            TipsTextManager.Instance.RecordText = "出发需携带鱼干!";
            return;
        }
        for (int i = 1; i <= CfgController.Instance.dicRisker.Count; i++)
        {
            if (DataManager.Instance.userData.expeditionTeam.ContainsKey(i.ToString()) && DataManager.Instance.userData.expeditionTeam[i.ToString()] > 0)
                noTroopPicked = false;
        }
        
        if (noTroopPicked)
        {
            TipsTextManager.Instance.RecordText = "请先训练军队!";
            return;
        }
        UiManager.Instance.HideSingleUI(E_UIID.RecordUi);
        UiManager.Instance.HideSingleUI(uiid);
        // Items are deducted only after both checks pass, just before the field scene starts
        // loading.
        TakeItem();
        Switch_script.Instance.IsTerrScene = false;
        SceneController.Instance.LoadSceneAsync("FieldScene");

    }
    #endregion

    #region 页面跳转
    /// <summary>
    /// Shows the main screen and slides it and the record panel in from the right while this screen
    /// leaves left, then hides this screen after 0.5 s. onMove blocks overlapping transitions.
    /// </summary>
    IEnumerator ToMainUi()
    {
        if (onMove == false)
        {
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.MainUi);
            // The target screens are found by their instantiated object names, so they must
            // already exist once ShowUI returns.
            mainUi = GameObject.Find("MainUi(Clone)").GetComponent<MainUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            mainUi.RightIn();
            recordUI.RightIn();
            LeftOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(uiid);
        }
    }

    /// <summary>
    /// Also requires level 4 or higher, matching the visibility rule in OnEnable. The first-visit
    /// hint is hidden by making its image fully transparent.
    /// </summary>
    IEnumerator ToTerritoryUi()
    {
        if (onMove == false && DataManager.Instance.userData.level >= 4)
        {
            leftTipsImg.color = new Color(1, 1, 1, 0);
            onMove = true;
            UiManager.Instance.ShowUI(E_UIID.TerritoryUi);
            territoryUi = GameObject.Find("TerritoryUi(Clone)").GetComponent<TerritoryUi>();
            recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
            territoryUi.LeftIn();
            recordUI.LeftIn();
            RightOut();
            yield return new WaitForSeconds(0.5f);
            UiManager.Instance.HideSingleUI(uiid);
        }
    }

    /// <summary>
    /// With no unlocked talents, this queues a tip and ends without moving; otherwise it slides the
    /// talent screen in the same way as the other transitions.
    /// </summary>
    IEnumerator ToTalentUi()
    {
        if(DataManager.Instance.userData.talentList.Count == 0)
        {
            TipsTextManager.Instance.TipsText.Enqueue("你还没解锁任何天赋!");
            yield return 0;
        }
        else
        {
            if (onMove == false)
            {
                onMove = true;
                UiManager.Instance.ShowUI(E_UIID.TalentUi);
                talentUi = GameObject.Find("TalentUi(Clone)").GetComponent<TalentUi>();
                recordUI = GameObject.Find("RecordUi(Clone)").GetComponent<RecordUI>();
                talentUi.LeftIn();
                recordUI.LeftIn();
                RightOut();
                yield return new WaitForSeconds(0.5f);
                UiManager.Instance.HideSingleUI(uiid);
            }
        }
    }
    #endregion
}
