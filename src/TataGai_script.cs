/*
 * Root view of the encounter screen, registered with UiManager as TataGaiView, holding the
 * preparation, battle, result, bag, teleport, cemetery, shop and resource-dialog panels.
 * SetClimate and SetFrighting load the place description, monster and party into the battle panel.
 * FrightWin and FrightDefeat swap it for the win or defeat panel, and the defeat path takes party
 * members out of the saved army through DeleteRis. CloseAnReset returns the panels and battle
 * fields to the preparation state and hides the view, and most exits end there. Shared state lives
 * in the Switch_script and DataManager singletons.
 */
using JKFrame;
using GameCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TataGai_script : BaseUi {
    public BuiType BuiType { get; set; }
    
    /// <summary>
    /// 准备菜单
    /// </summary>
    public GameObject FrigorLeave;
    /// <summary>
    /// 准备菜单脚本
    /// </summary>
    public FrigorLeave_script FrigorLeaveScript;
    /// <summary>
    /// 战斗菜单
    /// </summary>
    public Frighting_script FrightingScript;
    /// <summary>
    /// 胜利面板
    /// </summary>
    public GameObject WinResult;
    /// <summary>
    /// 掉落物脚本
    /// </summary>
    public FallingView_script FallingViewScript;
    /// <summary>
    /// 战败面板
    /// </summary>
    public GameObject DefeatResult;
    /// <summary>
    /// 背包界面
    /// </summary>
    public BagsView_script BagsViewScript;
    /// <summary>
    /// 传送列表
    /// </summary>
    public SendList_script SendList;
    /// <summary>
    /// 墓地
    /// </summary>
    public Cemetery_script cemetery_Script;
    /// <summary>
    /// 商店
    /// </summary>
    public Shops_Script Shops_Script;
    /// <summary>
    /// 资源访问
    /// </summary>
    public ResAccess_Script ResAccess_Script;
    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        this.uiid = E_UIID.TataGaiView;
        this.uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        this.uiType.UiRootType = E_UiRootType.Normal;
        this.uiType.audio = E_Audio.NotPlay;
        this.uiType.destroyType = E_DestroyType.Delay;
    }

    /// <summary>
    /// Moving to the last sibling draws this view above the others under the same parent. A view
    /// without a parent is left where it is.
    /// </summary>
    private void OnEnable()
    {
        
        if(transform.parent!=null)
        transform.SetSiblingIndex(transform.parent.childCount - 1);
    }
    /// <summary>
    /// 关闭与重置
    /// </summary>
    public void CloseAnReset()
    {
        FrightingScript.gameObject.SetActive(false);
        WinResult.SetActive(false);
        DefeatResult.SetActive(false);
        FrigorLeave.SetActive(true);
        SendList.gameObject.SetActive(false);
        // onReading is left true so the skill cooldowns in RisSkillName_script run as soon as the
        // next battle panel is enabled.
        FrightingScript.onReading = true;
        UnitySingleton<Switch_script>.Instance.IsFrighting = false;
        FrightingScript.AllHP = 0;
        FallingViewScript.ClearItem(true);
        BagsViewScript.ClearItem();
        FrightingScript.MFDItem = new BagItem[0];
        FrightingScript.monsterReading_.ClearExceStates();
        FrightingScript.monsterReading_.Revived = false;
        FrightingScript.DeaATK = FrightingScript.DeaDEF = 0;
        FrightingScript.RiskerObjScript.ClearExceStates();
        // Returning Status to 0 lets the first hit of the next battle raise it to 0.5 again.
        FrightingScript.MonAnima.SetFloat("Status", 0);
        cemetery_Script.gameObject.SetActive(false);
        ResAccess_Script.gameObject.SetActive(false);
        Shops_Script.gameObject.SetActive(false);
        // The view hides itself last, after every sub-panel has been reset.
        UiManager.Instance.HideSingleUI(E_UIID.StoryLine_obj);
        UiManager.Instance.HideSingleUI(E_UIID.TataGaiView);
    }

    /// <summary>
    /// 赢了
    /// </summary>
    public void FrightWin()
    {
        FrightingScript.gameObject.SetActive(false);//关闭战斗界面
        // When IsTerrScene is false, a win shows the result panel with the bag and the monster's
        // drops. Otherwise only the bag is refreshed and no result panel appears.
        if(!UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {

        WinResult.SetActive(true);//开启胜利界面
        BagsViewScript.ShowBagItem(UnitySingleton<Switch_script>.Instance.BagItemes);
        FallingViewScript.FallingItem( FrightingScript.MFDItem);
        }
        else
        {
            BagsViewScript.ReFiled();
        }
    }
    /// <summary>
    /// 战败
    /// </summary>
    public void FrightDefeat(string text="")
    {       
        FrightingScript.gameObject.SetActive(false);
        DefeatResult.SetActive(true);
        // A non-empty text marks a total loss, so every party member dies; an empty text loses
        // only some. DeleteRis runs before ClearItem receives its names.
        if(text!="")
        {
            BagsViewScript.ClearItem(text, DeleteRis(true));
        }   
        else
        {
            BagsViewScript.ClearItem(text, DeleteRis(false));
        }   
    }
    /// <summary>
    /// 重新开始
    /// </summary>
    public void ReScenes()
    {
        // With IsTerrScene set, the defeat only closes the view; otherwise the party goes home and
        // StartScene loads.
        if (UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            CloseAnReset();
            Debug.Log("关闭失败窗口");
        }
        else
        {
            // IsFrighting is set after CloseAnReset, which clears it, so it stays true into the
            // StartScene load.
            UnitySingleton<Switch_script>.Instance.GoHome(true);
            CloseAnReset();
            UnitySingleton<Switch_script>.Instance.IsFrighting = true;
            Singleton<SceneController>.Instance.LoadSceneAsync("StartScene");
        }
    }
    /// <summary>
    /// 打开传送列表
    /// </summary>
    public void ShowSendList()
    {
        SendList.gameObject.SetActive(true);
        // The list is rebuilt on each opening; CloseItem on exit or on selection removes the old
        // buttons.
        SendList.InsSendPoint();
    }
    /// <summary>
    /// 设置气候
    /// </summary>
    /// <param name="envi">状况</param>
    /// <param name="mapName">地图名</param>
    /// <param name="floor">层数</param>
    public void SetClimate(string envi,string mapName,string floor="")
    {
        
        FrigorLeaveScript.SetEnvi(envi);
        if (floor!="")
        {
            FrigorLeaveScript.MonNumber_txt.text = mapName + "第(" + floor + ")层";
            // Floor "0" shows only the map name. Floor "2" shows mapName + "第(2)层".
            if(floor=="0")
            {
                FrigorLeaveScript.MonNumber_txt.text = mapName;
            }
        }
        else
        {
            
            FrigorLeaveScript.MonNumber_txt.text = mapName;
        }
        // PotionDescription may then replace the environment text just set, depending on the
        // stored potion and BuiType.
        PotionDescription();
    }
    /// <summary>
    /// 设置战斗
    /// </summary>
    /// <param name="monID"></param>
    /// <param name="tri"></param>
    public void SetFrighting(string monID,Room_script tri)
    {
        // The trigger is kept on the battle panel, and the shop later reads its event point's
        // ClearItem for rewards.
        FrightingScript.TriggerScript = tri;
        // Only this overload sets BuiType, which PotionDescription reads.
        BuiType = tri.ThisType;
        FrightingScript.TriggerV2 = tri.transform.position;
        FrightingScript.SetMonster(Singleton<CfgController>.Instance.ReadMonster(monID));
        // Each filled party slot sets up the skill button of the same index; an empty slot hides
        // that button.
        for (int i = 0; i < UnitySingleton<Switch_script>.Instance.Riskers.Length; i++)
        {
            if(UnitySingleton<Switch_script>.Instance.Riskers[i]!=null)
            {
                FrightingScript.SetPlayer(UnitySingleton<Switch_script>.Instance.Riskers[i], i);
            }
            else
            {
                FrightingScript.risSkillName_s[i].gameObject.SetActive(false);
            }
            
        }
        // HPUP is added to the maximum and the current HP is set to the new maximum, so max 100
        // with HPUP 20 starts at 120/120.
        FrightingScript.RiskerHP_slid.value= FrightingScript.RiskerHP_slid.maxValue += UnitySingleton<Switch_script>.Instance.HPUP;
        FrightingScript.RiskerHP_txt.text = FrightingScript.RiskerHP_slid.value + "/" + FrightingScript.RiskerHP_slid.maxValue;
    }

    public void SetFrighting(string monID, Debris_script deb)
    {
        // This overload opens the battle panel itself but stores no trigger, position or BuiType.
        FrightingScript.gameObject.SetActive(true);
        FrightingScript.SetMonster(Singleton<CfgController>.Instance.ReadMonster(monID));
        for (int i = 0; i < UnitySingleton<Switch_script>.Instance.Riskers.Length; i++)
        {
            if (UnitySingleton<Switch_script>.Instance.Riskers[i] != null)
            {
                FrightingScript.SetPlayer(UnitySingleton<Switch_script>.Instance.Riskers[i], i);
            }
            else
            {
                FrightingScript.risSkillName_s[i].gameObject.SetActive(false);
            }
        }
        FrightingScript.RiskerHP_slid.value = FrightingScript.RiskerHP_slid.maxValue += UnitySingleton<Switch_script>.Instance.HPUP;
        FrightingScript.RiskerHP_txt.text = FrightingScript.RiskerHP_slid.value + "/" + FrightingScript.RiskerHP_slid.maxValue;
    }
    
    /// <summary>
    /// 对风险人进行惩罚
    /// </summary>
    /// <param name="isAll">是否全死</param>
    string DeleteRis(  bool isAll=false)
    {
        // When IsTerrScene is set, nothing is lost and an empty string comes back.
        if (!UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            string deadNames = "<color=red>";
            List<string> DeleteRisker = new List<string>();
            for (int i = 0; i < UnitySingleton<Switch_script>.Instance.Riskers.Length; i++)
            {
                if (UnitySingleton<Switch_script>.Instance.Riskers[i] != null)
                {
                    DeleteRisker.Add(UnitySingleton<Switch_script>.Instance.Riskers[i].ID);
                }
            }
            if (!isAll)
            {
                // The int overload of Random.Range excludes the maximum, so 4 or 5 members lose 1
                // or 2; with 1 member the range collapses and that member dies.
                int numberRandDead = Random.Range(1, DeleteRisker.Count / 2 + 1);
                for (int i = 0; i < numberRandDead; i++)
                {
                    // Each chosen ID is removed from the list, so no member is picked twice in one
                    // defeat.
                    int rand = Random.Range(0, DeleteRisker.Count);
                    UnitySingleton<DataManager>.Instance.userData.DeathRis.Add(DeleteRisker[rand]);
                    // Each death appends the ID to DeathRis and lowers that ID's count in armyData
                    // and expeditionTeam by one.
                    UnitySingleton<DataManager>.Instance.userData.armyData[DeleteRisker[rand]]--;//直接从军队里删除
                    UnitySingleton<DataManager>.Instance.userData.expeditionTeam[DeleteRisker[rand]]--;//从远征队删除
                    deadNames += Singleton<CfgController>.Instance.ReadRiskerCfg(DeleteRisker[rand]).Name + ",";
                    DeleteRisker.RemoveAt(rand);//移除死亡
                }
            }
            else
            {
                for (int i = 0; i < DeleteRisker.Count; i++)
                {
                    
                    UnitySingleton<DataManager>.Instance.userData.DeathRis.Add(DeleteRisker[i]);
                    UnitySingleton<DataManager>.Instance.userData.armyData[DeleteRisker[i]]--;//直接从军队里删除
                    UnitySingleton<DataManager>.Instance.userData.expeditionTeam[DeleteRisker[i]]--;
                    deadNames += Singleton<CfgController>.Instance.ReadRiskerCfg(DeleteRisker[i]).Name + ",";
                }
            }
            // The result looks like <color=red>A,B,</color>, with a comma after each name.
            return deadNames += "</color>";
        }
        return "";
    }

    /// <summary>
    /// Turns the resource dialog into a two-way potion choice: the enter button stands for item 103
    /// and the exit button for item 102.
    /// </summary>
    public void DiffusePoint()
    {
        ResAccess_Script.gameObject.SetActive(true);
        ResAccess_Script.SetWindow("扩散", "选择放入的药剂扩散效果\n注意：放入一瓶扩散后另一瓶会消失");
        ResAccess_Script.Enter_btn.GetComponentInChildren<Text>().text = Singleton<CfgController>.Instance.ReadItemCfg("103").Name;
        ResAccess_Script.Exit_btn.GetComponentInChildren<Text>().text = Singleton<CfgController>.Instance.ReadItemCfg("102").Name;
        // Old listeners are dropped first, so reopening the dialog does not stack handlers from
        // earlier openings.
        ResAccess_Script.Enter_btn.onClick.RemoveAllListeners();
        ResAccess_Script.Exit_btn.onClick.RemoveAllListeners();
        ResAccess_Script.Enter_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            if (UnitySingleton<Switch_script>.Instance.PlayerHaveItem("103", 1))
            {
                UnitySingleton<Switch_script>.Instance.WhitePotion();
                UnitySingleton<DataManager>.Instance.userData.PotionID = "103";
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("<color=red>狂暴疾病恶化，\n村民变得更加疯狂(攻击力+10)，\n最终走向毁灭。boss血量增加10%。</color>");
                // Setting both counts to 0 spends the chosen potion and removes the other one, as
                // the window text warns.
                UnitySingleton<DataManager>.Instance.userData.packeageData["103"] = 0;
                UnitySingleton<DataManager>.Instance.userData.packeageData["102"] = 0;
            }
            else
            {
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("没有" + Singleton<CfgController>.Instance.ReadItemCfg("103").Name + "或数量不足");
            }
            // Either outcome closes the view and puts back the dialog's default button labels.
            CloseAnReset();
            ResAccess_Script.Enter_btn.GetComponentInChildren<Text>().text = "确定";
            ResAccess_Script.Exit_btn.GetComponentInChildren<Text>().text = "取消";
        });
        ResAccess_Script.Exit_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            if (UnitySingleton<Switch_script>.Instance.PlayerHaveItem("102", 1))
            {
                // Choosing 102 adds 1640 to package entry "1", the amount the tip text reports.
                UnitySingleton<DataManager>.Instance.userData.packeageData["1"] += 1640;
                UnitySingleton<DataManager>.Instance.userData.PotionID = "102";
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("村里的狂暴疾病开始得到治愈，\n村民会逐渐恢复正常。奖励金币1640");
                UnitySingleton<DataManager>.Instance.userData.packeageData["103"] = 0;
                UnitySingleton<DataManager>.Instance.userData.packeageData["102"] = 0;

            }
            else
            {
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("没有" + Singleton<CfgController>.Instance.ReadItemCfg("102").Name + "或数量不足");
            }
            CloseAnReset();
            ResAccess_Script.Enter_btn.GetComponentInChildren<Text>().text = "确定";
            ResAccess_Script.Exit_btn.GetComponentInChildren<Text>().text = "取消";
        });
    }
    void PotionDescription()
    {
        // Only at a DiffusePoint with a potion already chosen is the fight button hidden and the
        // environment text replaced by that potion's outcome.
        if (UnitySingleton<DataManager>.Instance.userData.PotionID != "" && BuiType == BuiType.DiffusePoint)
        {
            FrigorLeaveScript.Fright_btn.gameObject.SetActive(false);
            if (UnitySingleton<DataManager>.Instance.userData.PotionID == "103")
            {
                FrigorLeaveScript.SetEnvi("<color=red>放入的" + Singleton<CfgController>.Instance.ReadItemCfg("103").Name + "使狂暴疾病恶化，村民变得更加疯狂(攻击力+10)，\n最终走向毁灭。boss血量增加10%。</color>");
            }
            else if (UnitySingleton<DataManager>.Instance.userData.PotionID == "102")
            {
                FrigorLeaveScript.SetEnvi("放入的" + Singleton<CfgController>.Instance.ReadItemCfg("102").Name + "使村里的狂暴疾病开始得到治愈，村民会逐渐恢复正常。");
            }
            else
            {
                Debug.Log("不太可能会执行这个");
            }
        }
    }

}
