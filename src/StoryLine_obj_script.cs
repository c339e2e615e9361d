/*
 * Drives a popup panel with two pages: a story page that steps through chapters 1 to 9, and a
 * side-quest page for accepting a branch task. SetScript shows a story step only when its chapter
 * and section match the saved progress. Before returning, the step writes the following step into
 * the user data. Each chapter's last section rebinds the main button to call SetScript for the
 * next chapter, so the story can be clicked straight through. Chapters 2 to 9 start by setting the
 * save's Close value and reloading the active scene. SetSlideQuests fills the quest page from
 * config, and Get_btn or Exit_btn close it; both pages share the IsFrighting flag on
 * Switch_script.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class StoryLine_obj_script : BaseUi
{

    /// <summary>
    /// Main button of the story page. Chapter methods replace its listener, so a click either hides
    /// the panel or continues with SetScript, depending on the last section shown.
    /// </summary>
    public Button button;
    public Text Script_txt;
    public Text Title_txt;
    /// <summary>
    /// Story page container. SetScript activates it, and OnDisable deactivates it together with
    /// every other child.
    /// </summary>
    public GameObject Script_img;
    /// <summary>
    /// Quest page container. SetSlideQuests activates it only when GetTasks returns false for the
    /// task.
    /// </summary>
    public GameObject SlideQuests_img;
    public Text TaskName;
    public Text Contents_txt;

    public Button Get_btn;
    public Button Exit_btn;
    /// <summary>
    /// Branch task last loaded by SetSlideQuests. Get_btn's handler reads its ID and Name, so
    /// SetSlideQuests must have set it before Get is clicked.
    /// </summary>
    private BranchTasksCfg Task;
    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
    }

    /// <summary>
    /// Sets the panel's id and display settings, then attaches the three button handlers once at
    /// Awake.
    /// </summary>
    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();

        uiid = E_UIID.StoryLine_obj;
        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.Delay;

        // RemoveAllListeners drops script-added listeners before the default close handler is
        // added. Chapter methods later swap this handler in the same way.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");

            GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
        });

        // Accepting clears the flag, registers the task's ID with SlideQuests, queues a tip
        // containing the task name, then hides the panel.
        Get_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UnitySingleton<Switch_script>.Instance.IsFrighting = false;
            UnitySingleton<SlideQuests>.Instance.SetTasks(Task.ID);
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("已接受 " + Task.Name + " 任务");
            GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
        });

        // Exit leaves the task unaccepted but still clears the flag before hiding the panel.
        Exit_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UnitySingleton<Switch_script>.Instance.IsFrighting = false;
            GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
        });
    }
    /// <summary>
    /// Making the panel the last sibling draws it above the other UI under the same parent each
    /// time it is shown. A panel with no parent is left where it is.
    /// </summary>
    void OnEnable()
    {
        if (transform.parent != null)
        {
            transform.SetSiblingIndex(transform.parent.childCount - 1);
        }
    }

    /// <summary>
    /// Clearing the flag here also covers hides through the main button, whose handlers never reset
    /// IsFrighting themselves.
    /// </summary>
    void OnDisable()
    {
        UnitySingleton<Switch_script>.Instance.IsFrighting = false;
        // Deactivating every child resets both pages. The next SetScript or SetSlideQuests then
        // shows only the page it activates.
        for (int i = 0; i < transform.childCount; i++)
        {

            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows one story step when (chapter, section) equals the saved progress and IsTerrScene is
    /// false; otherwise it only hides the panel. Example: with the save at 1-3, SetScript(1, 3)
    /// shows script "4" and saves 1-4, while SetScript(1, 2) hides the panel.
    /// </summary>
    public void SetScript(int chapter, int section)
    {
        if (UnitySingleton<DataManager>.Instance.userData.Chapter == chapter && UnitySingleton<DataManager>.Instance.userData.Section == section && !UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            // IsFrighting stays true while a story or quest page is open; every close path (Get,
            // Exit, OnDisable) clears it again.
            UnitySingleton<Switch_script>.Instance.IsFrighting = true;
            Script_img.SetActive(true);
            // A chapter outside 1 to 9, or a section a chapter method has no case for, leaves the
            // story page active with whatever text it last held.
            switch (chapter)
            {
                case 1:
                    Chapter1(section);
                    break;
                case 2:
                    Chapter2(section);
                    break;
                case 3:
                    Chapter3(section);
                    break;
                case 4:
                    Chapter4(section);
                    break;
                case 5:
                    Chapter5(section);
                    break;
                case 6:
                    Chapter6(section);
                    break;
                case 7:
                    Chapter7(section);
                    break;
                case 8:
                    Chapter8(section);
                    break;
                case 9:
                    Chapter9(section);
                    break;
                default: break;
            }
        }
        else
        {
            GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
        }
    }





    /// <summary>
    /// If GetTasks returns true for the id, only a tip is queued and the panel hidden. Otherwise
    /// the quest page is built from the branch-task config.
    /// </summary>
    public void SetSlideQuests(string taskID)
    {
        if (UnitySingleton<SlideQuests>.Instance.GetTasks(taskID))
        {
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("已接受该任务");
            GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
        }
        else
        {
            UnitySingleton<Switch_script>.Instance.IsFrighting = true;
            SlideQuests_img.SetActive(true);
            // Kept in the field because Get_btn's handler needs it after this method returns.
            Task = Singleton<CfgController>.Instance.ReadBranchTask(taskID);

            Contents_txt.text = Task.Description;
            Contents_txt.text += "\n\n任务奖励\n";

            // Compensation is read as semicolon-separated entries, each an item id and a count
            // joined by a comma. Each entry adds one line of item name, "X" and the count as
            // written. Example: "A,2;B,5" adds the name of item A followed by X2, then the name of
            // item B followed by X5.
            string[] rewardArr = Task.Compensation.Trim().Split(';');
            foreach (string reward in rewardArr)
            {
                string[] valArr = reward.Split(',');
                Contents_txt.text += Singleton<CfgController>.Instance.ReadItemCfg(valArr[0]).Name + "X" + valArr[1] + "\n";
            }

            // The literal two-character "\n" sequences of the config text become line breaks.
            Contents_txt.text = Contents_txt.text.Replace("\\n", "\n");

            TaskName.text = Task.Name;
        }
    }

    /// <summary>
    /// In chapter 1, section n shows script n+1. Sections 1 to 4 append the map position of a
    /// spawned object and save section n+1. Section 5 saves 2-1 and turns the main button into a
    /// continue button for chapter 2.
    /// </summary>
    private void Chapter1(int section)
    {
        switch (section)
        {
            case 1:
                ScriptCfg scriptCfg = Singleton<CfgController>.Instance.ReadScript("2");
                Title_txt.text = scriptCfg.Title;
                // The target and the location from FindPointXY are wrapped in a rich-text orange
                // tag below the contents. The name passed is a clone object's name, as Unity names
                // instantiated copies.
                Script_txt.text = scriptCfg.Contents + "\n\n\n" + "<color=orange>" + scriptCfg.Target + "\n" + UnitySingleton<Switch_script>.Instance.FindPointXY("BigPirates_obj(Clone)") + "</color>";
                // Saving the next step at once means a repeat call with the same arguments fails
                // SetScript's progress check. The panel is then hidden instead of the script being
                // shown twice.
                UnitySingleton<DataManager>.Instance.userData.Chapter = 1;
                UnitySingleton<DataManager>.Instance.userData.Section = 2;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                break;
            case 2:
                ScriptCfg scriptCfg1 = Singleton<CfgController>.Instance.ReadScript("3");
                Title_txt.text = scriptCfg1.Title;
                Script_txt.text = scriptCfg1.Contents + "\n\n\n" + "<color=orange>" + scriptCfg1.Target + "\n" + UnitySingleton<Switch_script>.Instance.FindPointXY("ViceCaptain_obj(Clone)") + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 1;
                UnitySingleton<DataManager>.Instance.userData.Section = 3;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                break;
            case 3:
                ScriptCfg scriptCfg2 = Singleton<CfgController>.Instance.ReadScript("4");
                Title_txt.text = scriptCfg2.Title;
                Script_txt.text = scriptCfg2.Contents + "\n\n\n" + "<color=orange>" + scriptCfg2.Target + "\n" + UnitySingleton<Switch_script>.Instance.FindPointXY("CaptainPoint_obj(Clone)") + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 1;
                UnitySingleton<DataManager>.Instance.userData.Section = 4;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                break;
            case 4:
                ScriptCfg scriptCfg3 = Singleton<CfgController>.Instance.ReadScript("5");
                Title_txt.text = scriptCfg3.Title;
                Script_txt.text = scriptCfg3.Contents + "\n\n\n" + "<color=orange>" + scriptCfg3.Target + "\n" + UnitySingleton<Switch_script>.Instance.FindPointXY("ShirenPoint_obj(Clone)") + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 1;
                UnitySingleton<DataManager>.Instance.userData.Section = 5;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                break;
            case 5:
                ScriptCfg scriptCfg4 = Singleton<CfgController>.Instance.ReadScript("6");
                Title_txt.text = scriptCfg4.Title;
                Script_txt.text = scriptCfg4.Contents + "\n\n\n" + "<color=orange>" + scriptCfg4.Target + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 2;
                UnitySingleton<DataManager>.Instance.userData.Section = 1;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                // This handler continues into chapter 2. SetScript(2, 1) passes because 2-1 was
                // saved just above.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {

                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    SetScript(2, 1);


                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Section 1 opens chapter 2 with a scene reload. Sections 2 and 3 add map positions. Section 4
    /// saves 3-1 and chains into chapter 3.
    /// </summary>
    private void Chapter2(int section)
    {
        switch (section)
        {
            case 1:
                ScriptCfg scriptCfg = Singleton<CfgController>.Instance.ReadScript("7");
                Title_txt.text = scriptCfg.Title;
                Script_txt.text = scriptCfg.Contents + "\n\n\n" + "<color=orange>" + scriptCfg.Target + "\n" + UnitySingleton<Switch_script>.Instance.FindPointXY("Deserting_obj(Clone)") + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 2;
                UnitySingleton<DataManager>.Instance.userData.Section = 2;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                // Puts the main button back to plain closing, replacing the continue handler set
                // by Chapter1's last section.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {

                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);

                });
                // Close is set to the chapter number and saved, then the active scene is reloaded
                // by name through SceneController. Every chapter opening from 3 to 9 repeats this
                // pattern.
                UnitySingleton<DataManager>.Instance.userData.Close = 2;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                Scene currentScene = SceneManager.GetActiveScene();
                Singleton<SceneController>.Instance.LoadSceneAsync(currentScene.name, null);
                break;
            case 2:
                ScriptCfg scriptCfg1 = Singleton<CfgController>.Instance.ReadScript("8");
                Title_txt.text = scriptCfg1.Title;
                Script_txt.text = scriptCfg1.Contents + "\n\n\n" + "<color=orange>" + scriptCfg1.Target + "\n" + UnitySingleton<Switch_script>.Instance.FindPointXY("Grudge_obj(Clone)") + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 2;
                UnitySingleton<DataManager>.Instance.userData.Section = 3;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                break;
            case 3:
                ScriptCfg scriptCfg2 = Singleton<CfgController>.Instance.ReadScript("9");
                Title_txt.text = scriptCfg2.Title;
                Script_txt.text = scriptCfg2.Contents + "\n\n\n" + "<color=orange>" + scriptCfg2.Target + "\n" + UnitySingleton<Switch_script>.Instance.FindPointXY("SkullSummit_obj(Clone)") + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 2;
                UnitySingleton<DataManager>.Instance.userData.Section = 4;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                break;
            case 4:
                ScriptCfg scriptCfg3 = Singleton<CfgController>.Instance.ReadScript("10");
                Title_txt.text = scriptCfg3.Title;
                Script_txt.text = scriptCfg3.Contents + "\n\n\n" + "<color=orange>" + scriptCfg3.Target + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 3;
                UnitySingleton<DataManager>.Instance.userData.Section = 1;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                // After 3-1 is saved, a click runs SetScript(3, 1), which passes the progress
                // check and opens chapter 3.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    SetScript(3, 1);

                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Chapter 3 has two sections and shows no map positions. Section 1 saves 3-2, restores plain
    /// closing and reloads with Close = 3. Section 2 saves 4-1 and chains into chapter 4.
    /// </summary>
    private void Chapter3(int section)
    {
        switch (section)
        {
            case 1:
                ScriptCfg scriptCfg = Singleton<CfgController>.Instance.ReadScript("11");
                Title_txt.text = scriptCfg.Title;
                Script_txt.text = scriptCfg.Contents + "\n\n\n" + "<color=orange>" + scriptCfg.Target + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 3;
                UnitySingleton<DataManager>.Instance.userData.Section = 2;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {

                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
                });
                UnitySingleton<DataManager>.Instance.userData.Close = 3;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                Scene currentScene = SceneManager.GetActiveScene();
                Singleton<SceneController>.Instance.LoadSceneAsync(currentScene.name, null);
                break;
            case 2:
                ScriptCfg scriptCfg1 = Singleton<CfgController>.Instance.ReadScript("12");
                Title_txt.text = scriptCfg1.Title;
                Script_txt.text = scriptCfg1.Contents + "\n\n\n" + "<color=orange>" + scriptCfg1.Target + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 4;
                UnitySingleton<DataManager>.Instance.userData.Section = 1;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                // Continue handler for chapter 4. SetScript(4, 1) matches the 4-1 just saved.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    SetScript(4, 1);

                });
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Section 1 leaves the main button as Chapter3's last section set it. Once 4-2 is saved, that
    /// handler's SetScript(4, 1) fails the progress check, so a click only hides the panel.
    /// </summary>
    private void Chapter4(int section)
    {
        switch (section)
        {
            case 1:
                // Unlike the other openings, Close is saved and the reload started before the
                // script text and the 4-2 progress are written.
                UnitySingleton<DataManager>.Instance.userData.Close = 4;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                Scene currentScene = SceneManager.GetActiveScene();
                Singleton<SceneController>.Instance.LoadSceneAsync(currentScene.name, null);

                ScriptCfg scriptCfg = Singleton<CfgController>.Instance.ReadScript("13");
                Title_txt.text = scriptCfg.Title;
                Script_txt.text = scriptCfg.Contents + "\n\n\n" + "<color=orange>" + scriptCfg.Target + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 4;
                UnitySingleton<DataManager>.Instance.userData.Section = 2;
                UnitySingleton<DataManager>.Instance.SaveUserData();


                break;
            case 2:
                ScriptCfg scriptCfg1 = Singleton<CfgController>.Instance.ReadScript("14");
                Title_txt.text = scriptCfg1.Title;
                Script_txt.text = scriptCfg1.Contents + "\n\n\n" + "<color=orange>" + scriptCfg1.Target + "</color>";
                UnitySingleton<DataManager>.Instance.userData.Chapter = 5;
                UnitySingleton<DataManager>.Instance.userData.Section = 1;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                // Chains into chapter 5 once 5-1 is saved.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {

                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    SetScript(5, 1);

                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Chapters 5 to 9 share one shape built on SetChaSec. Section 1 opens the chapter, restores
    /// plain closing, sets Close and reloads the scene. Section 2 saves the next chapter's 1 and
    /// chains into it.
    /// </summary>
    private void Chapter5(int section)
    {
        switch (section)
        {
            case 1:
                // Shows script "15" and saves 5-2 in a single call.
                SetChaSec("15", 5, 2);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);


                });
                // Close = 5 is saved separately after SetChaSec has already saved the chapter and
                // section.
                UnitySingleton<DataManager>.Instance.userData.Close = 5;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                Scene currentScene = SceneManager.GetActiveScene();
                Singleton<SceneController>.Instance.LoadSceneAsync(currentScene.name, null);
                break;
            case 2:
                // Saves 6-1, so the handler below reaches chapter 6 through SetScript's check.
                SetChaSec("16", 6, 1);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");

                    SetScript(6, 1);

                });
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Same shape as Chapter5, using script ids "17" and "18", Close = 6, and a chain into 7-1.
    /// </summary>
    private void Chapter6(int section)
    {
        switch (section)
        {
            case 1:
                SetChaSec("17", 6, 2);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
                });
                UnitySingleton<DataManager>.Instance.userData.Close = 6;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                Scene currentScene = SceneManager.GetActiveScene();
                Singleton<SceneController>.Instance.LoadSceneAsync(currentScene.name, null);
                break;
            case 2:
                // Saves 7-1 before the button is rebound, matching SetScript(7, 1) in the handler.
                SetChaSec("18", 7, 1);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    SetScript(7, 1);

                });
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Same shape as Chapter5, using script ids "19" and "20", Close = 7, and a chain into 8-1.
    /// </summary>
    private void Chapter7(int section)
    {
        switch (section)
        {
            case 1:
                SetChaSec("19", 7, 2);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);

                });
                UnitySingleton<DataManager>.Instance.userData.Close = 7;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                Scene currentScene = SceneManager.GetActiveScene();
                Singleton<SceneController>.Instance.LoadSceneAsync(currentScene.name, null);
                break;
            case 2:
                // Saves 8-1 for the continue handler's SetScript(8, 1).
                SetChaSec("20", 8, 1);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    SetScript(8, 1);

                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same shape as Chapter5, using script ids "21" and "22", Close = 8, and a chain into 9-1.
    /// </summary>
    private void Chapter8(int section)
    {
        switch (section)
        {
            case 1:
                SetChaSec("21", 8, 2);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
                });
                UnitySingleton<DataManager>.Instance.userData.Close = 8;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                Scene currentScene = SceneManager.GetActiveScene();
                Singleton<SceneController>.Instance.LoadSceneAsync(currentScene.name, null);
                break;

            case 2:
                // Saves 9-1 for the continue handler's SetScript(9, 1).
                SetChaSec("22", 9, 1);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    SetScript(9, 1);

                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Last chapter. Section 1 opens it with Close = 9 and a reload. Section 2 shows the final
    /// script and only restores plain closing, with no further chain.
    /// </summary>
    private void Chapter9(int section)
    {
        switch (section)
        {
            case 1:
                SetChaSec("23", 9, 2);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
                });
                // Opens chapter 9 in the same way as the other chapters, with Close set to 9 and
                // the active scene reloaded.
                UnitySingleton<DataManager>.Instance.userData.Close = 9;
                UnitySingleton<DataManager>.Instance.SaveUserData();
                Scene currentScene = SceneManager.GetActiveScene();
                Singleton<SceneController>.Instance.LoadSceneAsync(currentScene.name, null);
                break;
            case 2:
                // This is the final section: progress stays at 9-2 instead of advancing, so
                // SetScript(9, 2) can pass again on later calls and re-show script "24".
                SetChaSec("24", 9, 2);
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(delegate
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    GameCore.UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);

                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Common body of one story step. It reads script id from config and fills the title. The body
    /// gets the target in orange, without any map position. The saved chapter and section are set
    /// to cha and sec, then saved. Example: SetChaSec("19", 7, 2) shows script 19 and leaves the
    /// save at 7-2.
    /// </summary>
    private void SetChaSec(string id, int cha, int sec)
    {
        ScriptCfg scriptCfg = Singleton<CfgController>.Instance.ReadScript(id);
        Title_txt.text = scriptCfg.Title;
        Script_txt.text = scriptCfg.Contents + "\n\n\n" + "<color=orange>" + scriptCfg.Target + "</color>";
        UnitySingleton<DataManager>.Instance.userData.Chapter = cha;
        UnitySingleton<DataManager>.Instance.userData.Section = sec;
        UnitySingleton<DataManager>.Instance.SaveUserData();
    }
}
