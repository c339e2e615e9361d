/*
 * Drives one party member's skill button in battle, using SkillName_slider as a cooldown that
 * Update drains by 1.3 per second while frighting_.onReading is set and the member is not frozen.
 * When the cooldown runs out, auto mode fires Reading by itself and manual mode waits for Click.
 * Reading rolls the monster's dodge, passes the skill's field list to the monster, then picks a
 * damage or heal branch from the first field of My.AddEffect_2. Each branch ends by refilling the
 * cooldown with My.CD. SetRisker must load My before any of this runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RisSkillName_script : MonoBehaviour
{
    public Frighting_script frighting_;
    public Slider SkillName_slider;
    public Text SkillName_txt;
    public Text RiskerHP_txt;
    public RiskerCfg My;
    public RiskerSkillImg_Script RiskerSkillImg_;
    public Slider TargetHP_slider;
    public Text TargetHP_txt;
    public MonsterCfg Target;
    public Transform Handle_img;
    public RisFrozen_Script RisFrozen_Script;
    public bool IsFrozen;
    /// <summary>
    /// When the Switch_script Defense value equals 1, auto mode schedules the first Reading 0.1 s
    /// later, while manual mode empties the cooldown so the button can be clicked at once.
    /// </summary>
    void OnEnable()
    {
        //自动战斗
        if(UnitySingleton<Switch_script>.Instance.Defense==1f)
        {
            if(frighting_.AutoMode_togg.isOn)
            {
                
                Invoke("Reading", 0.1f);
            }
            else
            {
                SkillName_slider.value = 0;
            }
        }
    }
    void Update()
    {
        if (frighting_.onReading)
        {
            if (!IsFrozen)
            {
                if (SkillName_slider.value > 0)
                {
                    // A CD of 5 drains in about 5 / 1.3, roughly 3.8 s of battle time.
                    SkillName_slider.value -= Time.deltaTime * 1.3f;
                }
                else
                {
                    if (frighting_.AutoMode_togg.isOn)
                    {
                        Reading();
                    }
                }
            }
        }
    }
    public void Click()
    {
        if (!frighting_.AutoMode_togg.isOn)
        {
            // A click only acts in manual mode, and only once the cooldown has run out and the
            // member is not frozen.
            if (SkillName_slider.value <= 0 && !IsFrozen)
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                Reading();
            }
        }
    }

    /// <summary>
    /// Leaves the button on full cooldown and unfrozen for the next time it is enabled.
    /// </summary>
    private void OnDisable()
    {
        SkillName_slider.value = SkillName_slider.maxValue;
        SetFrozen(false,0);
    }


    void Reading()
    {
        // Only the first comma-separated field of the monster's AglPre is used as its agility for
        // the dodge roll.
        float agility = float.Parse(frighting_.FrigMonster.AglPre.ToString().Trim().Split(',')[0]);
        string[] str = My.AddEffect_2.Trim().Split(',');
        // Effects routed to Healing are never dodged. A dodged skill logs a miss, deals nothing
        // and still goes on cooldown.
        if (frighting_.IsDodge(agility, UnitySingleton<Switch_script>.Instance.HitVal+1) &&str[0]!="回复"  )
        {
            UnitySingleton<Switch_script>.Instance.BttleRecords(Handle_img, "未命中", Color.white, TextAnchor.MiddleLeft);
            SkillName_slider.value = (float)My.CD;
            return;
        }

        // The monster's state handler gets the whole field list before the branch runs, so it sees
        // plain-damage skills too.
        frighting_.monsterReading_.ExceStates(str);
        // Animation Status is raised to 0.5 only from a lower value, and never for Healing.
        if (frighting_.MonAnima.GetFloat("Status") < 0.5f && str[0] != "回复")
        {
            frighting_.SetMonAnima(0.5f);
        }
        switch (str[0])
        {
            case "回复":
                Healing(str);
                break;
            case "吸血":
                Absorb(str);
                break;
            case "暴击":
                Blast(str);
                break;
            default:
                NullEffect();
                break;
        }
    }
    /// <summary>
    /// 装载
    /// </summary>
    /// <param name="risker"></param>
    public void SetRisker(RiskerCfg risker)
    {
        this.My = risker;
        SkillName_txt.text = My.SkillName;
        // Value and max both get CD plus 0.1 to 0.4, so the member starts on full cooldown and
        // members with equal CD are staggered. Later refills use My.CD without the offset.
        SkillName_slider.value = SkillName_slider.maxValue = (float)My.CD+Random.Range(0.1f,0.4f);
        RiskerSkillImg_.SetImg(My);
    }

    /// <summary>
    /// 没有额外效果
    /// </summary>
    void NullEffect()
    {
        // Damage is ATK plus the shared ATKUP minus DeaDEF. ATK 10, ATKUP 5 and DeaDEF 3 take 12
        // HP.
        TargetHP_slider.value -= (My.ATK + UnitySingleton<Switch_script>.Instance.ATKUP) - frighting_.DeaDEF;
        TargetHP_txt.text = TargetHP_slider.value + "/" + TargetHP_slider.maxValue;
        UnitySingleton<Switch_script>.Instance.BttleRecords(Handle_img, "-" + ((My.ATK + UnitySingleton<Switch_script>.Instance.ATKUP) - frighting_.DeaDEF), Color.red, TextAnchor.MiddleLeft);
        frighting_.Death(false, TargetHP_slider.value);
        SkillName_slider.value = (float)My.CD;
    }
    void Healing(string[] str2)
    {
        frighting_.RiskerHP_slid.value += float.Parse(str2[2]);
        frighting_.RiskerHP_txt.text = frighting_.RiskerHP_slid.value + "/" + frighting_.RiskerHP_slid.maxValue;
        UnitySingleton<Switch_script>.Instance.BttleRecords(frighting_.RiskerHP_slid.transform, "+" + str2[2], Color.green, TextAnchor.MiddleLeft);
        SkillName_slider.value = (float)My.CD;
    }
    void Absorb(string[] str2)
    {
        TargetHP_slider.value -= (My.ATK + UnitySingleton<Switch_script>.Instance.ATKUP) - frighting_.DeaDEF;
        // Absorb deals the same damage as NullEffect and also adds the third field to the party
        // HP.
        frighting_.RiskerHP_slid.value += float.Parse(str2[2]);
        TargetHP_txt.text = TargetHP_slider.value + "/" + TargetHP_slider.maxValue;
        frighting_.RiskerHP_txt.text = frighting_.RiskerHP_slid.value + "/" + frighting_.RiskerHP_slid.maxValue;
        UnitySingleton<Switch_script>.Instance.BttleRecords(Handle_img, "-" + ((My.ATK + UnitySingleton<Switch_script>.Instance.ATKUP) - frighting_.DeaDEF), Color.red, TextAnchor.MiddleLeft);
        UnitySingleton<Switch_script>.Instance.BttleRecords(frighting_.RiskerHP_slid.transform, "+" + str2[2], Color.green, TextAnchor.MiddleLeft);
        frighting_.Death(false, TargetHP_slider.value);
        SkillName_slider.value = (float)My.CD;
    }
    void Blast(string[] str2)
    {
        float multiplier = 1;
        // Random.Range(2, 102) gives an integer from 2 to 101, so a fourth field of 30 crits on 29
        // of 100 rolls, and a fourth field of 0 always crits. The multiplier applies before DEF:
        // ATK 10, ATKUP 5, multiplier 2 and DeaDEF 3 deal 27.
        if (Random.Range(2, 102) <= float.Parse(str2[3])||float.Parse(str2[3])==0)
        {
            multiplier = float.Parse(str2[2]);
        }
        TargetHP_slider.value -= ((My.ATK + UnitySingleton<Switch_script>.Instance.ATKUP) * multiplier) - frighting_.DeaDEF;
        TargetHP_txt.text = TargetHP_slider.value + "/" + TargetHP_slider.maxValue;
        UnitySingleton<Switch_script>.Instance.BttleRecords(Handle_img, "-" + (((My.ATK + UnitySingleton<Switch_script>.Instance.ATKUP) * multiplier) - frighting_.DeaDEF), Color.red, TextAnchor.MiddleLeft);
        frighting_.Death(false, TargetHP_slider.value);
        SkillName_slider.value = (float)My.CD;
    }

    public void SetFrozen(bool on,float timer)
    {
        IsFrozen = on;
        // The same timer becomes both the freeze slider's maximum and the freeze countdown. The
        // freeze display is shown only while on is true.
        RisFrozen_Script.Slider.maxValue = this.RisFrozen_Script.IceTimer = timer;
        this.RisFrozen_Script.gameObject.SetActive(on);
    }
}
