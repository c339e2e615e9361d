/*
 * Builds the field task list each time ShowTasks runs: one row for the current main quest, then
 * one row for each courier and each collect branch task id stored in user data. A row's click
 * writes a description into TipsTextManager.InfoText, which opens the info popup. While the list
 * is open, Switch_script.IsFrighting is true; the exit button clears it, destroys every row and
 * hides the panel. Start separately wires the music and effects toggles to AudioManager volume and
 * to their labels.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 野外任务列表
/// </summary>
public class FiledTask_Script : MonoBehaviour
{
    /// <summary>
    /// 标题
    /// </summary>
    public Text Title_txt;
    /// <summary>
    /// 退出按钮
    /// </summary>
    public Button Exit_btn;
    /// <summary>
    /// 内容父物体
    /// </summary>
    public Transform Content;
    /// <summary>
    /// 野外任务预制
    /// </summary>
    public GameObject Tasks_obj;

    public FiledUI_obj_script FiledUI;

    public Toggle Bgm_tog;

    public Toggle Effect_tog;

    /// <summary>
    /// When on, music is set to 0.3 and effects to 0.5. When off, both are set to 0. SetVolumeValue
    /// takes true for music and false for effects.
    /// </summary>
    void Start()
    {
        Bgm_tog.onValueChanged.AddListener(delegate (bool ison) {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            if (ison == true)
            {
                UnitySingleton<AudioManager>.Instance.SetVolumeValue(true, 0.3f);
                Bgm_tog.GetComponentInChildren<Text>().text = "音乐：开";
            }
            else
            {
                UnitySingleton<AudioManager>.Instance.SetVolumeValue(true, 0);
                Bgm_tog.GetComponentInChildren<Text>().text = "音乐：关";
            }
        });

        Effect_tog.onValueChanged.AddListener(delegate (bool ison) {
            // The click plays before the volume changes, so turning effects off still sounds the
            // click, and turning them on plays it at the old, possibly zero, volume.
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            if (ison == true)
            {
                UnitySingleton<AudioManager>.Instance.SetVolumeValue(false, 0.5f);
                Effect_tog.GetComponentInChildren<Text>().text = "音效：开";
            }
            else
            {
                UnitySingleton<AudioManager>.Instance.SetVolumeValue(false, 0);
                Effect_tog.GetComponentInChildren<Text>().text = "音效：关";
            }
        });
    }

    /// <summary>
    /// 实例化内容物体
    /// </summary>
    public void ShowTasks()
    {
        // This is set before any rows are built; only the exit handler below sets it back to
        // false.
        UnitySingleton<Switch_script>.Instance.IsFrighting = true;
        gameObject.SetActive(true);
        // The main quest row is created first so it sits at the top; it is destroyed below if no
        // matching quest or event point exists.
        GameObject obj = Instantiate(Tasks_obj);
        obj.transform.parent = Content;
        obj.transform.localScale = Vector3.one;

        // The main quest looked up is one section behind the user's, with a floor of 1: Section 3
        // gives 2, while Section 0, 1 or 2 all give 1.
        int section = UnitySingleton<DataManager>.Instance.userData.Section-1;
        if (UnitySingleton<DataManager>.Instance.userData.Section <= 1)
        {
            section = 1;
        }
        ScriptCfg script = MatchScript(UnitySingleton<DataManager>.Instance.userData.Chapter, section);

        //如果主线存在则实例化，并执行
        if (script!=null && CfgController.Instance.ReadEventPoint(script.TargetID)!=null)
        {
            //构建脚本名字
            string objName = CfgController.Instance.ReadEventPoint(script.TargetID).BuiType + "_obj(Clone)";

            // objName is BuiType plus the suffix Unity gives instantiated clones, and it is the
            // name handed to FindPointXY and FindPointSprite.
            obj.GetComponent<Button>().onClick.AddListener(() =>
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                // The text is the quest title, the event point's name, the quest target and
                // whatever FindPointXY returns for objName, one per line.
                UnitySingleton<TipsTextManager>.Instance.InfoText = script.Title + "\n前往：" + CfgController.Instance.ReadEventPoint(script.TargetID).PointName + "\n" +
                    script.Target + "\n" + UnitySingleton<Switch_script>.Instance.FindPointXY(objName);
            });

            obj.transform.GetComponentInChildren<Text>().text = "主线："+ script.Title;
            if (UnitySingleton<Switch_script>.Instance.FindPointSprite(objName) != null)
            {
                // Child index 1 of the row prefab holds the icon Image; it gets the point's
                // sprite, or it is destroyed when none is found.
                obj.transform.GetChild(1).GetComponent<Image>().sprite
                = UnitySingleton<Switch_script>.Instance.FindPointSprite(objName);
            }
            else
            {
                Destroy(obj.transform.GetChild(1).gameObject);
            }      
        }
        else
        {
            Destroy(obj);
        }

        //遍历支线任务
        for (int i = 0; i < UnitySingleton<DataManager>.Instance.userData.TasksType.Courier.Count; i++)
        {          
            GameObject obj2 = Instantiate(Tasks_obj);
            obj2.transform.parent = Content;
            obj2.transform.localScale = Vector3.one;

            BranchTasksCfg branchTasks = CfgController.Instance.ReadBranchTask(UnitySingleton<DataManager>.Instance.userData.TasksType.Courier[i]);
            //如果配置id存在显示
            if (branchTasks!=null)
            {
                obj2.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    // Condtitons is split only when the row is clicked and must hold at least
                    // three comma-separated parts: the first is a map id whose Name comes from
                    // ReadFiledMap_2, and the next two are shown as the coordinates, so "id,10,20"
                    // gives that map's name followed by 10 , 20.
                    string[] conditionParts= branchTasks.Condtitons.Split(',');
                    UnitySingleton<TipsTextManager>.Instance.InfoText =branchTasks.Name+"\n"
                        + branchTasks.Description + "\n前往："+ CfgController.Instance.ReadFiledMap_2(conditionParts[0]).Name+ conditionParts[1]+ " , "+conditionParts[2]+"坐标";
                });

                obj2.transform.GetComponentInChildren<Text>().text ="支线："+ CfgController.Instance.ReadBranchTask(UnitySingleton<DataManager>.Instance.userData.TasksType.Courier[i]).Name;
                // Branch task rows never show an icon, so child index 1 is always removed.
                Destroy(obj2.transform.GetChild(1).gameObject);
                                                              
            }
            else
            {
                Destroy(obj2);
            }

        }

        for (int i = 0; i < UnitySingleton<DataManager>.Instance.userData.TasksType.Collect.Count; i++)
        {
            GameObject obj2 = Instantiate(Tasks_obj);
            obj2.transform.parent = Content;
            obj2.transform.localScale = Vector3.one;

            BranchTasksCfg branchTasks = CfgController.Instance.ReadBranchTask(UnitySingleton<DataManager>.Instance.userData.TasksType.Collect[i]);
            
            // As with courier tasks, an id with no config produces no row.
            if (branchTasks == null)
            {
                Destroy(obj2);
                continue;
            }
            obj2.GetComponent<Button>().onClick.AddListener(() =>
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                // Collect task rows show only the description, with no name or location line.
                UnitySingleton<TipsTextManager>.Instance.InfoText = branchTasks.Description;
            });

            obj2.transform.GetComponentInChildren<Text>().text = "支线："+CfgController.Instance.ReadBranchTask(UnitySingleton<DataManager>.Instance.userData.TasksType.Collect[i]).Name;
            Destroy(obj2.transform.GetChild(1).gameObject);
        }

        // The list opens many times; only this opening's exit handler is kept.
        Exit_btn.onClick.RemoveAllListeners();
        Exit_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            // All rows, main and branch, are removed here; Destroy is deferred to the end of the
            // frame, so indices stay valid while looping.
            for (int i = 0; i < Content.childCount; i++)
            {
                Destroy(Content.GetChild(i).gameObject);
            }
            UnitySingleton<Switch_script>.Instance.IsFrighting = false;
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 匹配主线
    /// </summary>
    /// <param name="chapter">章节</param>
    /// <param name="section">关卡</param>
    /// <returns></returns>
    ScriptCfg MatchScript(int chapter,int section)
    {
        // Scans config keys "1" through dicScript.Count in order and returns the first script
        // whose Chapter and Section both match, or null when none does.
        for (int i = 1; i <= CfgController.Instance.dicScript.Count; i++)
        {
            if (CfgController.Instance.dicScript[i.ToString()].Chapter == chapter &&
                CfgController.Instance.dicScript[i.ToString()].Section == section)
            {
                return CfgController.Instance.dicScript[i.ToString()];
            }
        }
        return null;

    }
}
