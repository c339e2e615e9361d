/*
 * Runs one monster in a timed fight. On each frame that frighting_.onReading is set, Update counts
 * down the bleed, attack-reduction and stun timers and drains the skill bar, all at 1.3 times game
 * time. When the bar empties, Reading attacks the target: on a miss it only resets the bar,
 * otherwise it hands the monster's AddEffect fields to risker_Obj and deals damage through
 * NullEffect. ExceStates applies status effects to the monster, each shown by an icon in a fixed
 * slot. MonsterSkill can pause onReading, and a revive turns it back on when the HP refill in
 * Update finishes.
 */
using UnityEngine;
using UnityEngine.UI;
public class MonsterReading_script : MonoBehaviour
{
    public Frighting_script frighting_;
    public Risker_obj_script risker_Obj;
    public Slider MonsterSkill_slider;
    public Text MonsterName_txt;
    public Slider MonsterHP_slider;
    public Text MonsterHP_txt;
    public Text MonDescribe_txt;
    public Transform content;
    public GameObject Excep_txt;
    public Sprite[] ExcepSpries;
    /// <summary>
    /// Icon text slots by status: 0 bleeding, 1 stun, 2 attack reduction. InsExcep_txt fills them
    /// and Update writes the countdown into them.
    /// </summary>
    private Text[] Exceptxts = new Text[3];
    public Slider TargetHP_slider;
    public Text TargetHP_txt;
    public Transform Handle_img;
    float StunTime;
    /// <summary>
    /// Bleeding is the bleed time left, BleLoss the HP lost per tick and BleSpa the time since the
    /// last tick.
    /// </summary>
    float Bleeding;
    float BleLoss;
    float BleSpa;
    /// <summary>
    /// OATK is the base attack saved in SetMonster, so SetMonster has to run before the first
    /// reading frame.
    /// </summary>
    float OATK;
    float RedATKtime;
    public bool Revived;
    bool Frozen; //是否冻结了英雄
    public MonsterCfg My { get; set; }

    /// <summary>
    /// While ReHPtimer is above zero a revive refill is running; ReHPval is the heal for the
    /// current frame and grows each frame.
    /// </summary>
    float ReHPtimer;
    float ReHPval = 1;
    void Update()
    {
        if (frighting_.onReading == true)
        {
            //值等于0时销毁文本
            if (Bleeding > 0)
            {
                // The bleed timer runs at 1.3 times game time, but BleSpa adds plain deltaTime, so
                // a tick comes every 0.8 s of game time. Example: Bleeding 5 lasts about 3.85 s
                // and deals about four ticks.
                Bleeding -= Time.deltaTime * 1.3f;
                Exceptxts[0].text = "流血:" + Bleeding.ToString("0.0");
                if (BleSpa >= 0.8f)
                {
                    MonsterHP_slider.value -= BleLoss;
                    MonsterHP_txt.text = MonsterHP_slider.value + "/" +
                        MonsterHP_slider.maxValue;
                    Switch_script.Instance.BttleRecords(MonsterHP_slider.transform.GetChild(2), "流血-" + BleLoss, Color.red, TextAnchor.MiddleLeft);
                    frighting_.Death(false, MonsterHP_slider.value);
                    BleSpa = 0;
                }
                else
                {
                    BleSpa += Time.deltaTime;
                }
            }
            else
            {
                BleLoss = 0;
                BleSpa = 0;
                Bleeding = 0;
                // After Destroy, Unity's null check on the stale Text reference becomes true, so
                // this stops once the icon is gone.
                if (Exceptxts[0] != null)
                    Destroy(Exceptxts[0].transform.parent.gameObject);
            }
            if (RedATKtime > 0)
            {
                RedATKtime -= Time.deltaTime * 1.3f;
                Exceptxts[2].text = "减攻:" + RedATKtime.ToString("0.0");
                if (RedATKtime <= 0)
                {
                    My.ATK = OATK;
                }
            }
            else
            {
                RedATKtime = 0;
                // Outside a reduction, My.ATK is set back to OATK on every reading frame.
                My.ATK = OATK;
                if (Exceptxts[2] != null)
                    Destroy(Exceptxts[2].transform.parent.gameObject);
            }
            // A stunned monster returns before the skill bar step, so the bar is frozen while
            // StunTime is above zero.
            if (StunTime > 0)
            {
                StunTime -= Time.deltaTime * 1.3f;
                Exceptxts[1].text = "眩晕:" + StunTime.ToString("0.0");
                return;
            }
            else
            {
                StunTime = 0;
                if (Exceptxts[1] != null)
                    Destroy(Exceptxts[1].transform.parent.gameObject);
            }
            // The bar counts down from My.CD, and Reading sets it back to My.CD. Example: CD 4
            // means an attack about every 3.08 s when the monster isn't stunned.
            if (MonsterSkill_slider.value > 0)
            {
                MonsterSkill_slider.value -= Time.deltaTime * 1.3f;
            }
            else
            {
                Reading();
            }
        }
        // This runs even while onReading is false, which lets a revive paused by MonsterSkill
        // refill HP and then restart the fight.
        if (ReHPtimer > 0)
        {
            // ReHPval rises by 0.5 before each use, and the timer drops by the same amount the HP
            // gains. Example: with max HP 10 the heals are 1.5, 2, 2.5, 3 and then 3.5, which the
            // slider clamps at 10.
            ReHPtimer -= ReHPval += 0.5f;
            MonsterHP_slider.value += ReHPval;
            MonsterHP_txt.text = (int)MonsterHP_slider.value + "/" + MonsterHP_slider.maxValue;
            if (ReHPtimer <= 0)
            {
                ReHPtimer = 0;
                ReHPval = 1;
                frighting_.onReading = true;
            }
        }
    }
    /// <summary>
    /// Both bars are refilled so a reused object starts full; the status timers are left as they
    /// are.
    /// </summary>
    private void OnDisable()
    {
        MonsterSkill_slider.value = MonsterSkill_slider.maxValue;
        MonsterHP_slider.value = MonsterHP_slider.maxValue;
    }
    // 怪物技能条为零时读
    void Reading()
    {
        // AglPre needs at least two comma fields; the second is the hit value checked against the
        // player's dodge value.
        float HitVal = float.Parse(My.AglPre.Trim().Split(',')[1]);
        string[] EffectVal = My.AddEffect.Trim().Split(',');
        frighting_.SetMonAnima(0.25f);
        // 判断是否没有闪避
        if (frighting_.IsDodge(Switch_script.Instance.DodgeVal, HitVal))
        {
            Switch_script.Instance.BttleRecords(Handle_img, "未命中",
                Color.white, TextAnchor.MiddleLeft);
            // A miss still restarts the skill bar, and returning here skips both the status effect
            // and the damage.
            MonsterSkill_slider.value = My.CD;
            return;
        }
        risker_Obj.ExceStates(EffectVal);
        NullEffect();
    }
    /// <summary>
    /// 设置怪物信息
    /// </summary>
    /// <param name="monster"></param>
    public void SetMonster(MonsterCfg monster)
    {
        My = monster;
        MonsterName_txt.text = My.Name;
        // The chained assignment sets maxValue first, so the new HP isn't clamped by the old
        // maximum.
        MonsterHP_slider.value = MonsterHP_slider.maxValue = My.HP;
        MonsterHP_txt.text = MonsterHP_slider.value + "/" + MonsterHP_slider.maxValue;
        MonsterSkill_slider.value = MonsterSkill_slider.maxValue = My.CD;
        OATK = (float)My.ATK;
        MonDescribe_txt.text = My.Description;
    }
    /// <summary>
    /// 怪物附带的技能
    /// </summary>
    /// <param name="effect"></param>
    public void ExceStates(string[] effect)
    {
        // The guard checks only for two entries, but every case reads effect[3]. Chance 0 means the
        // effect always applies; otherwise it applies when a roll of 1 to 100 is at or below the
        // chance.
        if (effect.Length >= 2)
        {
            switch (effect[0])
            {
                case "流血":
                    if (Random.Range(1, 101) <= int.Parse(effect[3])
                        || int.Parse(effect[3]) == 0)
                    {
                        // Only a new bleed adds an icon. Applying it again while bleeding replaces
                        // the time and the loss, so bleeds don't stack.
                        if (Bleeding == 0 && BleLoss == 0)
                            InsExcep_txt(Excep_txt, content, 0);
                        // The loss per tick is rounded, so 2.6 becomes 3.
                        BleLoss = Mathf.Round(float.Parse(effect[2]));
                        Bleeding = float.Parse(effect[1]);
                    }
                    break;
                case "眩晕":
                    if (Random.Range(1, 101) <= int.Parse(effect[3])
                        || int.Parse(effect[3]) == 0)
                    {
                        // A new stun replaces the time left instead of adding to it.
                        if (StunTime == 0)
                            InsExcep_txt(Excep_txt, content, 1);
                        StunTime = float.Parse(effect[1]);
                    }
                    break;
                case "减攻":
                    if (Random.Range(1, 101) <= int.Parse(effect[3])
                        || int.Parse(effect[3]) == 0)
                    {
                        if (RedATKtime == 0)
                            InsExcep_txt(Excep_txt, content, 2);
                        // effect[2] is a percent of the base attack, and the result is cut to a
                        // whole number. Example: OATK 25 with 30 gives 17.5, then 17. Starting
                        // from OATK keeps repeated reductions from compounding.
                        My.ATK = OATK - (OATK * float.Parse(effect[2]) / 100);
                        My.ATK = (int)My.ATK;
                        RedATKtime = float.Parse(effect[1]);
                    }
                    break;
                default:
                    break;
            }
        }
    }
    public void ClearExceStates()
    {
        StunTime = 0;
        Bleeding = 0;
        BleLoss = 0;
        BleSpa = 0;
        RedATKtime = 0;
        // Destroy waits until the end of the frame, so childCount doesn't shrink during this loop.
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        Frozen = false;
    }
    /// <summary>
    /// 怪物异常状态图标
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="parent"></param>
    void InsExcep_txt(GameObject prefab, Transform parent, int index)
    {
        // No icon is made for a monster at zero HP.
        if (MonsterHP_slider.value > 0)
        {
            GameObject Excep = Instantiate(prefab);
            Excep.transform.parent = parent;
            Excep.transform.localScale = Vector3.one;
            Exceptxts[index] = Excep.GetComponentInChildren<Text>();
            Excep.GetComponentInChildren<Image>().sprite = ExcepSpries[index];
        }
    }
    /// <summary>
    /// 保证伤害至少为1
    /// </summary>
    /// <param name="damage"></param>
    float OnlyOne(float damage)
    {
        return damage <= 0 ? 1 : damage;
    }
    void NullEffect()
    {
        // Damage is attack minus Preced and DeaATK, and at least 1. Example: 20 - 8 - 5 gives 7,
        // while 10 - 12 - 0 gives 1.
        TargetHP_slider.value -= OnlyOne((float)My.ATK - Switch_script.Instance.Preced - frighting_.DeaATK);

        TargetHP_txt.text = TargetHP_slider.value + "/" + TargetHP_slider.maxValue;

        // The same formula runs again for the battle record; nothing changes in between, so the
        // record shows the damage just dealt.
        Switch_script.Instance.BttleRecords(Handle_img, "-" + OnlyOne((float)My.ATK -
            Switch_script.Instance.Preced - frighting_.DeaATK), Color.red, TextAnchor.MiddleLeft);
        frighting_.Death(true, TargetHP_slider.value);
        MonsterSkill_slider.value = My.CD;
    }
    /// <summary>
    /// Skills are separated by ';' and tried in order, and the first one that fires returns true.
    /// </summary>
    public bool MonsterSkill(string skillName, float HP)
    {
        string[] skills = skillName.Split(';');
        for (int i = 0; i < skills.Length; i++)
        {
            if (skills[i] == "")
                continue;
            switch (skills[i])
            {
                case "时光回溯":
                case "重生":
                    // Revived lets the revive happen only once, until something outside this class
                    // clears it.
                    if (HP <= 0 && Revived == false)
                    {
                        Revived = true;
                        frighting_.onReading = false;
                        Switch_script.Instance.BttleRecords(frighting_.ParentScript.transform, My.Name
                            + "使用了" + skills[i], new Color(0, 0.9f, 1f), TextAnchor.LowerCenter);
                        frighting_.MonAnima.SetFloat("Status", 0);
                        // Setting the refill timer to max HP starts the regeneration in Update,
                        // which turns onReading back on when it ends.
                        ReHPtimer = MonsterHP_slider.maxValue;
                        return true;
                    }
                    break;
                case "护盾":
                    // Fires at 30% of max HP or less but not at zero, and only while DeaDEF is 0.
                    // Example: with max HP 100 it fires at HP 30 or below.
                    if (HP <= MonsterHP_slider.maxValue * 0.3f &&
                        frighting_.DeaDEF == 0 && HP != 0)
                    {
                        frighting_.onReading = false;
                        frighting_.DeaDEF = (float)My.ATK / 2;
                        Switch_script.Instance.BttleRecords(frighting_.ParentScript.transform, My.Name
                                + "使用了" + skills[i], new Color(0, 0.9f, 1f), TextAnchor.LowerCenter);
                        // onReading is set again in the same call, so it is true when the method
                        // returns.
                        frighting_.onReading = true;
                        return true;
                    }
                    break;
                case "冻结":
                    // Freeze uses the same HP window and can't fire again while Frozen is set;
                    // ClearExceStates clears it.
                    if (HP <= MonsterHP_slider.maxValue * 0.3f &&
                       HP != 0 && Frozen == false)
                    {
                        frighting_.onReading = false;
                        Frozen = true;
                        for (int j = 0; j < Switch_script.Instance.Riskers.Length; j++)
                        {
                            // At the first empty Riskers slot j, the target index is drawn from 0
                            // to j-1, since Random.Range leaves out its upper bound. Example:
                            // length 4 with slot 2 empty picks 0 or 1.
                            if (Switch_script.Instance.Riskers[j] == null)
                            {
                                frighting_.risSkillName_s[Random.Range(0, j)].SetFrozen(true, 32f);
                                break;
                            }
                            if (j + 1 == Switch_script.Instance.Riskers.Length)
                            {
                                frighting_.risSkillName_s[Random.Range(0, j + 1)].SetFrozen(true, 32f);
                                break;
                            }
                        }
                        Switch_script.Instance.BttleRecords(frighting_.ParentScript.transform, My.Name
                                + "使用了" + skills[i], new Color(0, 0.9f, 1f), TextAnchor.LowerCenter);
                        frighting_.onReading = true;
                        return true;
                    }
                    break;
                default:
                    break;
            }
        }
        return false;
    }
}
