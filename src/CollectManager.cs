/*
 * Runs the timed resource economy: a manual collect countdown, plus an automatic worker cycle in
 * which every hired worker turns configured input items into output items in the saved warehouse.
 * GetAutoCollect does each cycle. It zeroes two per-item tallies, one for the net-yield preview
 * and one for the gains shown as tips, and changes the warehouse only when it is not a preview
 * call. Pausing or destroying the object stores a whole-second UTC stamp in PlayerPrefs.
 * OffLineCollect later caps the time away, divides it by the auto-collect period and replays that
 * many cycles. The Alchemy5x flag keeps its own expiry stamp, which is saved the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CollectManager : UnitySingleton<CollectManager>
{
    /// <summary>
    /// Length of the manual countdown in seconds. ResetSpeed lowers it to 7 when halfCollectTime is
    /// owned.
    /// </summary>
    private float collectMaxTime = 14;
    private int maxWorker = 5;
    private float time;
    public float GameTime
    {
        get { return time; }
        set { time = value; }
    }

    /// <summary>
    /// Seconds left on the manual countdown. Start sets it to collectMaxTime, and FixedUpdate
    /// counts it down but never refills it, so a refill has to come through CollectTime.
    /// </summary>
    private float collect;
    public float CollectTime
    {
        get { return collect; }
        set { collect = value; }
    }
    public float CollectMaxTime
    {
        get { return collectMaxTime; }
        set { collectMaxTime = value; }
    }

    public int MaxWorker
    {
        get { return maxWorker; }
        set { maxWorker = value; }
    }

    private int workerCount;
    public int WorkerCount
    {
        get { return workerCount; }
        set
        {
            workerCount = value;
            // This is a preview call (justShow true), so no stock changes. It rebuilds ShowCollect
            // before the message is sent, so listeners read figures that match the new worker
            // setup.
            GetAutoCollect(true);
            SendMessageCenter.SendMessage(E_MessageType.AutoCollectMessage);
        }
    }

    /// <summary>
    /// Seconds until the next automatic cycle. It starts at 0, so the very first FixedUpdate runs a
    /// real cycle at once.
    /// </summary>
    private float autoCollect;
    public float AutoCollect
    {
        get { return autoCollect; }
        set { autoCollect = value; }
    }

    /// <summary>
    /// Period of the automatic cycle in seconds: 18 by default, 9 with workerSpeed_x2. It is also
    /// the divisor OffLineCollect uses to count offline cycles.
    /// </summary>
    private float autoCollectMaxTime = 18;
    public float AutoCollectMaxTime
    {
        get { return autoCollectMaxTime; }
        set { autoCollectMaxTime = value; }
    }

    //获取的物品编号 数量
    private int[] showCollect;
    /// <summary>
    /// Indexed by item id, so Start sizes it to the item config count. Any id at or above that
    /// count in a worker's Output or Input would index past the end.
    /// </summary>
    public int[] ShowCollect
    {
        get { return showCollect; }
        set { showCollect = value; }
    }

    /// <summary>
    /// 读取一级工人批量数量
    /// </summary>
    public Dictionary<string, int> dicAutoCollect = new Dictionary<string, int>();

    #region 房间增益效果
    private int alchemy5xMaxTime = 3600;//五倍淘金倍数持续时间(秒)
    private int offLineTime;//程序退出后台时间
    private int nowTime;//离线收益计算时间
    private int defauleOffLineCollectTime = 7200;//离线收益最大计算时间(2小时)
    private int offLineCollectTime = 21600;//离线收益最大计算时间(6小时)

    private bool alchemy5x;//五倍淘金能力
    public bool Alchemy5x
    {
        get { return alchemy5x; }
        set
        {
            alchemy5x = value;
            if (value)//alchemy5xTime判定时间为现在起alchemy5xMaxTime秒
            {
                // Expiry is the current whole UTC second plus alchemy5xMaxTime. Ticks are 100 ns,
                // so subtracting the fixed offset and dividing by 10,000,000 gives seconds. For
                // example, a stamp of 1,000,000 gives an expiry of 1,003,600.
                alchemy5xTime = (int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000) + alchemy5xMaxTime;
            }
        }
    }

    private int alchemy5xTime;

    #endregion

    #region 判断程序退出后台时间

    /// <summary>
    /// True from the moment the app is paused until it resumes. TimeOutQuit reads it so that it
    /// quits only if the app never came back.
    /// </summary>
    private bool appPause;
    private int pauseTime;
    #endregion

    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
        //加载初始计时器
        collect = collectMaxTime;

        //获取当前工人数量/读取玩家保存工人数量
        dicAutoCollect = UnitySingleton<DataManager>.Instance.userData.workerData;
        // Both tallies must exist before GetAutoCollect first runs, from FixedUpdate or the
        // offline replay. Start runs before the first FixedUpdate.
        ShowCollect = new int[Singleton<CfgController>.Instance.dicItem.Count];
        tipsCollect = new int[Singleton<CfgController>.Instance.dicItem.Count];

        // Applies purchased speed-ups before the offline replay starts, so the replay divides by
        // the shortened period.
        ResetSpeed();

        //离线挂机计算
        StartCoroutine("OffLineCollect");

        //五倍淘金时间判定
        int time = UnityEngine.PlayerPrefs.GetInt("Alchemy5xTime");
        // Assigning true sets a fresh expiry one hour from now, so the saved one is put back after
        // it and only the time left counts.
        if(time> (int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000))
        {
            Alchemy5x = true;//激活五倍淘金
            alchemy5xTime = time;
        }
    }

    void FixedUpdate()
    {
        // Stops at the first value at or below zero and stays there until something sets
        // CollectTime again.
        if (collect > 0) collect -= Time.deltaTime;

        //自动收集时间检测
        if (autoCollect > 0)
        {
            autoCollect -= Time.deltaTime;
        }
        else
        {
            // The period is refilled before the cycle runs, and the cycle is a real one that
            // writes to the warehouse and shows tips.
            AutoCollect = AutoCollectMaxTime;
            GetAutoCollect(false);
        }

        //判断五倍淘金时长
        if (Alchemy5x && alchemy5xTime < (int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000))
        {
            // Clearing the flag leaves alchemy5xTime untouched; only assigning true rewrites it.
            Alchemy5x = false;//关闭五倍淘金
            UnitySingleton<TipsTextManager>.Instance.RecordText = "五倍淘金能力已失效!";
        }
    }

    #region 判断退出后台时间
    /// <summary>
    /// Unity passes true when the app goes into the background and false when it returns, whatever
    /// the parameter is called.
    /// </summary>
    void OnApplicationPause(bool focus)
    {
        if (focus == true)//退出后台
        {
            appPause = true;
            // Kept in memory for TimeOutQuit. The same moment is also saved to PlayerPrefs just
            // below, for the offline replay on resume or on the next launch.
            pauseTime = (int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000);//记录退出后台时间
            StartCoroutine("TimeOutQuit");

            //记录退出后台时长
            PlayerPrefs.SetInt("OffLineTime", (int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000));
            //记录五倍淘金剩余时间
            if (Alchemy5x)
                PlayerPrefs.SetInt("Alchemy5xTime", alchemy5xTime);
        }
        else//返回游戏计算
        {
            appPause = false;
            // Reads the stamp saved at pause, so the time spent in the background is replayed as
            // worker cycles.
            StartCoroutine("OffLineCollect");
        }
    }

    IEnumerator TimeOutQuit()
    {
        yield return new WaitForSeconds(180);

        // Quits only if at least 170 wall-clock seconds have passed since the pause and the app is
        // still flagged as paused. If the player resumed after 60 s, appPause is false and nothing
        // happens.
        if ((int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000) - pauseTime > 170)
        {
            if (appPause) Application.Quit();
        }
    }


    #endregion

    //统一获取工人收集物品数量
    private void GetAutoCollect(bool justShow = false, bool showTips = true)
    {
        // Loops over worker ids 1 to dicWorker.Count and runs each hired copy once: its Output
        // pair "id,count" is added and each ';'-separated Input pair is subtracted. Stock moves
        // only when the warehouse holds all the inputs. For example, Output "5,2", Input
        // "3,1;4,2", three copies and enough stock: item 3 drops by 3, item 4 drops by 6, and item
        // 5 rises by 6.
        string itemIdAndCountStr = "";
        string itemId = "";
        int itemCount = 0;
        bool isHave=true;
        // Both tallies are cleared so that each call reports only its own cycle.
        for (int j = 0; j < showCollect.Length; j++)
        {
            showCollect[j] = 0;
            tipsCollect[j] = 0;
        }
        for (int i = 1; i <= Singleton<CfgController>.Instance.dicWorker.Count; i++)
        {
            isHave = true;//重置材料不足判定
            //判断自动收集物品
            if (dicAutoCollect.ContainsKey(i.ToString()) && dicAutoCollect[i.ToString()] > 0)
            {
                for (int j = 0; j < dicAutoCollect[i.ToString()]; j++)
                {
                        // A malformed Output with no comma or a non-numeric count makes Split or
                        // int.Parse throw and ends the whole cycle.
                        itemIdAndCountStr = Singleton<CfgController>.Instance.ReadWorkerCfg(i.ToString()).Output;
                        itemId = itemIdAndCountStr.Split(',')[0];
                        itemCount = int.Parse(itemIdAndCountStr.Split(',')[1]);
                        showCollect[int.Parse(itemId)] += itemCount;

                        #region 减去工人输入数量
                        string[] needStr = Singleton<CfgController>.Instance.ReadWorkerCfg(i.ToString()).Input.Split(';');
                        for (int k = 0; k < needStr.Length; k++)
                        {
                            // A worker with no cost has Input "". Splitting "" still yields one
                            // empty entry, so the check has to sit inside the loop before parsing.
                            if (Singleton<CfgController>.Instance.ReadWorkerCfg(i.ToString()).Input == "")
                                break;
                            itemId = needStr[k].Split(',')[0];
                            itemCount = int.Parse(needStr[k].Split(',')[1]);

                        //减少可获取的物品数量
                        if (!UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemId) || UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] < itemCount)
                        {
                            //除工人输入数量
                            isHave = false;
                        }
                        // The preview subtracts inputs even when stock is short, so ShowCollect
                        // shows the net yield per copy whatever the warehouse holds.
                        showCollect[int.Parse(itemId)] -= itemCount;
                        }
                    //如果仓库中材料足够则减去旧材料增加新材料
                    if(isHave)
                    {
                        #region 减去旧材料增加新材料
                        // This second pass runs only after the first pass confirmed that every
                        // input is held, so a copy never consumes part of its inputs and then
                        // stops.
                        for (int k = 0; k < needStr.Length; k++)
                        {
                            if (Singleton<CfgController>.Instance.ReadWorkerCfg(i.ToString()).Input == "")
                                break;
                            itemId = needStr[k].Split(',')[0];
                            itemCount = int.Parse(needStr[k].Split(',')[1]);
                            
                            //仓库减去离线材料
                            if (!justShow)
                            {
                                // The key is known to exist here, because isHave stays true only
                                // when ContainsKey passed for every input.
                                UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] -= itemCount;
                                if (dicOffLineCollect.ContainsKey(itemId))
                                    dicOffLineCollect[itemId] -= itemCount;
                                else
                                    dicOffLineCollect.Add(itemId, -itemCount);
                            }
                            // Consumption is counted in the tips tally even on preview calls.
                            tipsCollect[int.Parse(itemId)] -= itemCount;
                        }

                        //减少可获取的物品数量
                        itemIdAndCountStr = Singleton<CfgController>.Instance.ReadWorkerCfg(i.ToString()).Output;
                        itemId = itemIdAndCountStr.Split(',')[0];
                        itemCount = int.Parse(itemIdAndCountStr.Split(',')[1]);

                        //仓库增加离线产物
                        if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(itemId))
                        {
                            if (!justShow)
                                UnitySingleton<DataManager>.Instance.userData.packeageData[itemId] += itemCount;
                        }
                        else
                        {
                            if (!justShow)
                                UnitySingleton<DataManager>.Instance.userData.packeageData.Add(itemId, itemCount);
                        }
                        // Like the warehouse, this offline tally is left alone on preview calls.
                        if (!justShow)
                        {
                            if (dicOffLineCollect.ContainsKey(itemId))
                                dicOffLineCollect[itemId] += itemCount;
                            else
                                dicOffLineCollect.Add(itemId, itemCount);
                        }
                        tipsCollect[int.Parse(itemId)] += itemCount;
                        #endregion
                    }
                }


            }
            #endregion

        }
        // Preview calls stop here. Real calls always refresh the warehouse, and tips appear only
        // when showTips is true.
        if (!justShow)
        {
            //随时更新仓库
            SendMessageCenter.SendMessage(E_MessageType.RefreshWarehouse);
            //显示已获得信息
            ShowAllCollect(showTips);
        }
    }

    /// <summary>
    /// 加源词显示
    /// </summary>
    private int[] tipsCollect;
    /// <summary>
    /// Shows nothing outside StartScene or when tips are off. It skips index 0 and queues only
    /// items with a positive net change, so an item consumed 3 and gained 0 is left out.
    /// </summary>
    private void ShowAllCollect(bool showTips = true)
    {
        if (SceneManager.GetActiveScene().name != "StartScene"||!showTips) return;
        for (int i = 0; i < tipsCollect.Length; i++)
        {
            if (tipsCollect[i] > 0 && i != 0)//不显示冶金术
            {
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue
                    (Singleton<CfgController>.Instance.ReadItemCfg(i.ToString()).Name
                    + "+" + tipsCollect[i]);
            }
        }       
    }

    /// <summary>
    /// Only shortens the periods; with both flags false the current values stay as they are and no
    /// defaults are restored.
    /// </summary>
    public void ResetSpeed()
    {
        //checkMaxSpeed   
        if (UnitySingleton<DataManager>.Instance.userData.workerSpeed_x2)
        {
            AutoCollectMaxTime = 18f / 2f;
        }
        if (UnitySingleton<DataManager>.Instance.userData.halfCollectTime)
        {
            CollectMaxTime = 14f / 2f;
        }

    }
    //离线统计计算
    private Dictionary<string, int> dicOffLineCollect = new Dictionary<string, int>();
    IEnumerator OffLineCollect()
    {
        // GetInt returns 0 when no stamp has been saved, which skips the replay altogether.
        if (PlayerPrefs.GetInt("OffLineTime") != 0)
        {
            dicOffLineCollect.Clear();
            offLineTime = PlayerPrefs.GetInt("OffLineTime");
            nowTime = (int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000);
            int ti = nowTime - offLineTime;
            //离线时长大于2小时则最大计算时间变为6小时(如果开通尊贵VIP)
            if (UnitySingleton<DataManager>.Instance.userData.offLineCollect_6h)
            {
                // With offLineCollect_6h the cap is 21600 s. Without it the cap is 7200 s, and a
                // notice is shown. For example, 10,000 s away without the flag counts as 7200.
                if (ti > offLineCollectTime)
                {
                    ti = offLineCollectTime;
                }
            }
            else if (offLineTime != 0 && ti > defauleOffLineCollectTime)
            {
                ti = defauleOffLineCollectTime;
                UnitySingleton<TipsTextManager>.Instance.RecordText = "离线收益已达到上限!(2小时)";
            }

            if (ti > offLineCollectTime)
            {
                ti = offLineCollectTime;
            }


            int count = 0;
            //计算离线时长除以自动采集时间为添加采集此数
            if (ti > autoCollectMaxTime)
            {
                // Whole cycles only; any remainder is dropped. For example, 7200 s with an 18 s
                // period gives 400 cycles, and with a 9 s period gives 800. Because the test is
                // strict, exactly 18 s gives 0.
                count = (int)(ti / autoCollectMaxTime);
            }
            //根据采集次数增加收获量
            for (int i = 0; i < count; i++)
            {
                // Tips are suppressed so hundreds of cycles don't each queue messages; the summary
                // comes from dicOffLineCollect instead.
                GetAutoCollect(false, false);
            }

            //返回游戏3秒后显示
            yield return new WaitForSeconds(3.2f);

            // A summary appears only when at least one cycle ran, even if no item ended up with a
            // positive total.
            if (count > 0)//并且采集次数大于0则显示提示信息
                UnitySingleton<TipsTextManager>.Instance.RecordText = ShowOffLineCollect();
        }
        else
            yield return 0;
    }

    //显示信息
    private string ShowOffLineCollect()
    {
        // Lists item ids 1 to dicItem.Count with a positive net total, so id 0 never appears. The
        // text is wrapped in a rich-text color tag.
        string message = "<color=lime>在你离开的这段时间,你的工人生产了:";
        for (int l = 1; l <= Singleton<CfgController>.Instance.dicItem.Count; l++)
        {
            if (dicOffLineCollect.ContainsKey(l.ToString()) && dicOffLineCollect[l.ToString()] > 0)
            {
                message += Singleton<CfgController>.Instance.ReadItemCfg(l.ToString()).Name + "x" + dicOffLineCollect[l.ToString()] + ",";
            }
        }
        message += "物品已存放到仓库中. </color>";
        return message;
    }

    private void OnDestroy()
    {
        // Saving the stamp on destroy lets the next launch's Start replay the time since then.
        PlayerPrefs.SetInt("OffLineTime", (int)((System.DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000));//记录退出后台时间
        //记录五倍淘金剩余时间
        if (Alchemy5x)
            PlayerPrefs.SetInt("Alchemy5xTime", alchemy5xTime);
    }


}
