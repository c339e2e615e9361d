/*
 * Keeps the player's side quests in TasksType, which holds two lists of quest ids, Courier and
 * Collect. The lists are loaded from userData in Start and written back after SetTasks and on
 * disable or destroy. SetTasks files an accepted quest by its configured type, and GetTasks checks
 * whether a quest is held. ClearCourier and ClearCollect test the finish conditions, drop finished
 * quests, and pay them out through TaskComplete and GetItem, which add the Compensation items to
 * the package and show a record line.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlideQuests : UnitySingleton<SlideQuests>
{
    /// <summary>
    /// Holds an empty value until Start swaps in the saved one.
    /// </summary>
    public TasksType TasksType = new TasksType();
    private void Start()
    {
        TasksType = DataManager.Instance.userData.TasksType;
    }
    private void OnDisable()
    {
        // Writing back on both disable and destroy keeps userData current whichever event comes
        // first.
        DataManager.Instance.userData.TasksType = TasksType;
    }
    private void OnDestroy()
    {
        DataManager.Instance.userData.TasksType = TasksType;
    }
    /// <summary>
    /// Adds a quest according to the Type in its config. "快递" quests also put one unit of their
    /// mission item in the package, e.g. 0 held becomes 1 and 2 becomes 3. Quests of other types
    /// are not stored, but the write-back still happens.
    /// </summary>
    public void SetTasks(string id)
    {
        string Type = CfgController.Instance.ReadBranchTask(id).Type;
        switch (Type)//分类
        {
            case "快递":
                TasksType.Courier.Add(id);
                string missionItem = CfgController.Instance.ReadBranchTask(id).MissionProps;
                if (DataManager.Instance.userData.packeageData.ContainsKey(missionItem))
                    DataManager.Instance.userData.packeageData[missionItem]++;
                else
                    DataManager.Instance.userData.packeageData.Add(missionItem,1);
                break;
            case "收集":
                TasksType.Collect.Add(id);
                break;
            default:
                break;
        }
        DataManager.Instance.userData.TasksType = TasksType;
    }
    /// <summary>
    /// Looks only in the list that matches the quest's configured type; a type other than the two
    /// known ones always gives false.
    /// </summary>
    public bool GetTasks(string id)
    {
        string Type = CfgController.Instance.ReadBranchTask(id).Type;
        switch (Type)
        {
            case "快递":
                for (int i = 0; i < TasksType.Courier.Count; i++)
                {
                    if (TasksType.Courier[i] == id)
                    { return true; }
                }
                break;
            case "收集":
                for (int i = 0; i < TasksType.Collect.Count; i++)
                {
                    if (TasksType.Collect[i] == id)
                    { return true; }
                }
                break;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Called with a map position. Each courier quest's Condtitons read "map,x,y", e.g. "2,10,5"
    /// completes only when Close is 2 and the position is exactly (10,5).
    /// </summary>
    public void ClearCourier(Vector2 thisPoint) //快递任务
    {
        for (int i = 0; i < TasksType.Courier.Count; i++)
        {
            string[] cond = CfgController.Instance.ReadBranchTask(TasksType.Courier[i]).Condtitons.Trim().Split(',');
            if (int.Parse(cond[0]) == DataManager.Instance.userData.Close)//若是当前地图
            {
                Vector2 courierPoint = new Vector2(float.Parse(cond[1]), float.Parse(cond[2]));
                if (thisPoint == courierPoint)//若为快递地点
                {
                    string MissionProps = CfgController.Instance.ReadBranchTask(TasksType.Courier[i]).MissionProps;
                    // Holding at least one mission item consumes one and completes the quest;
                    // holding none shows a tip that names the item.
                    if (DataManager.Instance.userData.packeageData.ContainsKey(MissionProps))
                    {
                        if (DataManager.Instance.userData.packeageData[MissionProps] >= 1)
                        {
                            DataManager.Instance.userData.packeageData[MissionProps] -- ;
                            TaskComplete(CfgController.Instance.ReadBranchTask(TasksType.Courier[i]));
                            // The next quest moves into index i, so i is stepped back to check it.
                            TasksType.Courier.RemoveAt(i);
                            i--;
                        }
                        else
                        {
                            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("没有"+
                                CfgController.Instance.ReadItemCfg(MissionProps).Name);
                        }                  
                    }
                    else
                    {
                        // A missing key is added with 0, so the next visit here shows the tip
                        // instead.
                        Debug.Log("连道具的键都没有");
                        DataManager.Instance.userData.packeageData.Add(MissionProps, 0);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Condtitons are "id,count" pairs joined by ';', e.g. "3,2;5,1" needs 2 of item 3 and 1 of
    /// item 5. The first pair the player lacks stops the check; only when the last pair passes are
    /// all counts taken from the package and the quest completed.
    /// </summary>
    public void ClearCollect()  //收集任务
    {
        for (int k = 0; k < TasksType.Collect.Count; k++)
        {
            string CollectComp = CfgController.Instance.ReadBranchTask(TasksType.Collect[k]).Condtitons.Trim();
            string[] pairs = CollectComp.Split(';');
            List<string> items = new List<string>();
            List<int> counts = new List<int>();
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] item = pairs[i].Trim().Split(',');
                items.Add(item[0]);
                counts.Add(int.Parse(item[1]));
                if (!Switch_script.Instance.PlayerHaveItem(item[0], int.Parse(item[1])))
                {
                    break;
                }
                if (i + 1 == pairs.Length)
                {
                    for (int j = 0; j < items.Count; j++)
                    {
                        DataManager.Instance.userData.packeageData[items[j]] -= counts[j];
                    }
                    TaskComplete(CfgController.Instance.ReadBranchTask(TasksType.Collect[k]));
                    // The next quest moves into index k, so k is stepped back to check it.
                    TasksType.Collect.RemoveAt(k);
                    k--;
                }
            }
        }
    }
    /// <summary>
    /// Adds the Compensation items to the package and builds the reward text. With ';' each pair
    /// gets its own line, e.g. "4,10;7,2" gives both names with +10 and +2, each followed by a
    /// newline. A single pair gives one line with no newline.
    /// </summary>
    private string GetItem(string Comp)   //任务奖励
    {
        string str = "";
        if (Comp.IndexOf(';') != -1)
        {
            string[] pairs = Comp.Trim().Split(';');
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] item = pairs[i].Trim().Split(',');
                // A reward item never held gets its key first.
                if (!DataManager.Instance.userData.packeageData.ContainsKey(item[0])) DataManager.Instance.userData.packeageData.Add(item[0], 0);
                DataManager.Instance.userData.packeageData[item[0]] += int.Parse(item[1]);
                str += CfgController.Instance.ReadItemCfg(item[0]).Name + "+" + int.Parse(item[1]) + "\n";
            }
        }
        else
        {
            string[] item = Comp.Trim().Split(',');
            if (!DataManager.Instance.userData.packeageData.ContainsKey(item[0])) DataManager.Instance.userData.packeageData.Add(item[0], 0);
            DataManager.Instance.userData.packeageData[item[0]] += int.Parse(item[1]);
            str += CfgController.Instance.ReadItemCfg(item[0]).Name + "+" + int.Parse(item[1]);
        }
        return str;
    }
    /// <summary>
    /// 任务完成
    /// </summary>
    void TaskComplete(BranchTasksCfg tasksCfg)   //任务完成
    {
        // Finds KeepAboveUIRoot under MainCanvas(Clone) to host the message.
        Transform canvasParent = GameObject.Find("MainCanvas(Clone)/KeepAboveUIRoot").transform;
        // GetItem runs here, so the rewards are granted while the message is built.
        string sentence = tasksCfg.Name + "任务完成\n" +GetItem(tasksCfg.Compensation);
        Switch_script.Instance.BttleRecords(canvasParent, sentence, Color.white, TextAnchor.MiddleCenter);
    }
}
