using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 用户数据
/// </summary>
public class UserData
{
    //开局值(当前用户默认数据作为开局数据)
    //开局等级
    public int level;

    /// <summary>
    /// 当前主线关卡
    /// </summary>
    public int Section;
    /// <summary>
    /// 当前主线剧情
    /// </summary>
    public int Close = 1;
    /// <summary>
    /// 当前主线章节
    /// </summary>
    public int Chapter = 1;
    /// <summary>
    /// 支线任务完成情况（领取/采集）
    /// </summary>
    public TasksType TasksType = new TasksType();

    /// <summary>
    /// Like the other collections here, this starts empty on a new save, so readers can use Count
    /// without a null check.
    /// </summary>
    public List<string> DeathRis = new List<string>();

    //背包兑换道具数量
    public Dictionary<string,int> TerrItems = new Dictionary<string, int>();

    //祖传炼药师等级
    public int alchemyLevel = 1;

    //黑市购买记录
    public List<string> SoldItem = new List<string>();

    //当前合成的魔药ID
    public string PotionID = "";
    #region 仓库

    /// <summary>
    /// 储藏物品 【编号，数量】
    /// </summary>
    public Dictionary<string, int> packeageData = new Dictionary<string, int>();

    #endregion

    #region 建筑
    //有的建筑
    public List<string> buildData = new List<string>();
    #endregion

    #region 召唤人偶
    //人数不是0 为工作状态
    //分配工人
    public Dictionary<string, int> workerData = new Dictionary<string, int>();
    #endregion

    #region 军队
    /// <summary>
    /// 军队
    /// </summary>
    public Dictionary<string, int> armyData = new Dictionary<string, int>();
    #endregion

    #region 天赋
    /// 已获得天赋
    public List<string> talentList = new List<string>();
    #endregion

    #region 探险
    /// <summary>
    /// 编成队伍
    /// </summary>
    public Dictionary<string, int> expeditionTeam = new Dictionary<string, int>();

    /// <summary>
    /// 储备物品
    /// </summary>
    public Dictionary<string, int> expeditionKnapsack = new Dictionary<string, int>();

    /// <summary>
    /// 领地探索队
    /// </summary>
    public Dictionary<string, int> territoryTeam = new Dictionary<string, int>();
    #endregion

    #region 设置

    // 显示飘窗记录:0关，1用时显示，2无上级，1级开启,2级开启可屏蔽
    public int TipsLevel;

    /// <summary>
    /// These three flags all start false on a new save.
    /// </summary>
    public bool offLineCollect_6h=false;

    /// <summary>
    /// 人偶工作效率提高至2倍
    /// </summary>
    public bool workerSpeed_x2=false;

    /// <summary>
    /// 采集农场时间减少1/3
    /// </summary>
    public bool halfCollectTime=false;

    #endregion


}
