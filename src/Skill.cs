/*
 * Tracks the cooldown of one skill icon, the active or combined (fit) skill of the hero in a given
 * camp slot, and reads that hero's live BattleData from BattleGlobe on every access. Two timers
 * are kept as start times on the battle clock: a fixed 7 s public cooldown and the skill's own
 * cooldown from the Skill table, with -1 meaning stopped. The methods that start one timer stop
 * the other. isCDComplete, skillfillAmount and LastCDTime derive the icon state from whichever
 * timer runs, and a limited skill starts neither.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill
{
    /// <summary>
    /// 公共CD 7秒
    /// </summary>
    public const float PUBLIC_CD_ALL_TIME = 7f;
    /// <summary>
    /// 所属阵营
    /// </summary>
    public int camp;
    /// <summary>
    /// 阵营中角色Id
    /// </summary>
    public int id;
    /// <summary>
    /// 技能类型
    /// 主动/合击
    /// </summary>
    public SkillIconType type;

    /// <summary>
    /// 开始公共CD时间
    /// </summary>
    private float startPublicCDTime = -1f;
    /// <summary>
    /// 开始技能CD时间
    /// </summary>
    private float startSkillCDTime = -1f;
    /// <summary>
    /// TaskManager id that CleanSkill removes.
    /// </summary>
    public int skillTaskId;

    public Skill()
    {
    }

    private BattleGlobe globe
    {
        get
        {
            return BattleGlobe.GetInstance();
        }
    }

    /// <summary>
    /// 当前技能的战场数据
    /// </summary>
    private BattleData battleData
    {
        get
        {
            return globe.GetRealityCampHeroBattleData(camp, id);
        }
    }

    /// <summary>
    /// 当前战斗效果对应的技能ID
    /// 合击/主动
    /// </summary>
    public int skillid
    {
        get
        {
            // The enum is compared as ints; SKILL selects the active id, every other type the fit
            // id.
            if((int)type == (int)SkillIconType.SKILL)
            {
                return battleData.skillid;
            }
            else
            {
                return battleData.fitSkillid;
            }
        }
    }

    /// <summary>
    /// 技能CD是否被禁止使用
    /// </summary>
    public bool isLimit
    {
        get
        {
            // A fit skill is also limited while AttackActionQueue reports that its id cannot be
            // cast for this camp.
            if((int)type == (int)SkillIconType.SKILL)
            {
                //主动技能，禁止和当前合击CD set的合击技能
                return !battleData.IsCanCastSkill;
            }
            else
            {
                //合击技能，阵营中被禁止使用的Fit_Skill有当前合击CD set的合击技能
                return !battleData.IsCanCastSkill || !AttackActionQueue.GetInstance().FitSkillCanCase(camp, skillid);
            }
        }
    }

    private bool isPlayPublicCD
    {
        get { return startPublicCDTime != -1; }
    }

    private bool isPlaySkillCD
    {
        get { return startSkillCDTime != -1; }
    }

    /// <summary>
    /// 技能的CD时间2
    /// </summary>
    public int skillCdAllTime
    {
        get
        {
            // Parsed from the Skill table on every read; a non-numeric entry throws.
            return int.Parse(DataBase.SelectWhere("Skill", DB.SKILL_STILLCD, skillid));
        }
    }

    public bool isCDComplete
    {
        get
        {
            // True once the running timer has lasted its full time; the skill timer also needs the
            // skill to be unlimited. With neither timer running it is false.
            return (isPlayPublicCD && (BattleGlobe.GetInstance().BattleDurationTime - startPublicCDTime) >= PUBLIC_CD_ALL_TIME) ||
                (isPlaySkillCD && (BattleGlobe.GetInstance().BattleDurationTime - startSkillCDTime) >= skillCdAllTime && !isLimit);
        }
    }

    public float LastCDTime
    {
        get
        {
            // Battle time at which the running timer ends; e.g. a 10 s skill cooldown started at
            // 20 ends at 30. It is 0 when neither runs.
            if(isPlayPublicCD)
            {
                return PUBLIC_CD_ALL_TIME + startPublicCDTime;
            }
            else if(isPlaySkillCD)
            {
                return skillCdAllTime + startSkillCDTime;
            }
            return 0;
        }
    }

    /// <summary>
    /// 技能图标的fillamount值
    /// </summary>
    public float skillfillAmount
    {
        get
        {
            // Full while limited, empty when done, otherwise the remaining fraction; e.g. skill
            // cooldown 10 started at 20, at time 24, gives 1 - 4/10 = 0.6. With no timer running
            // it is 0.
            if (isLimit)
            {
                return 1.0f;
            }
            if (isCDComplete)
            {
                return 0f;
            }
            if (isPlayPublicCD)
            {
                return 1.0f - (BattleGlobe.GetInstance().BattleDurationTime - startPublicCDTime) / PUBLIC_CD_ALL_TIME;
            }
            else if (isPlaySkillCD)
            {
                return 1.0f - (BattleGlobe.GetInstance().BattleDurationTime - startSkillCDTime) / skillCdAllTime;
            }
            return 0;
        }
    }

    /// <summary>
    /// 技能的当前技能ICON名称
    /// </summary>
    public string iconName
    {
        get
        {
            return DataBase.SelectWhere("Skill", DB.SKILL_STILLIMAGE, skillid);
        }
    }

    /// <summary>
    /// 技能的ICON文字
    /// </summary>
    public string textName
    {
        get
        {
            return DataBase.SelectWhere("Skill", DB.SKILL_STILLNAMEID, skillid);
        }
    }

    /// <summary>
    /// 技能的ICON说明
    /// </summary>
    public string explainName
    {
        get
        {
            return DataBase.SelectWhere("Skill", DB.SKILL_STILLEXPLAIN, skillid);
        }
    }


    /// <summary>
    /// 判断是空的技能ICON
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            if (battleData.IsEmpty)
            {
                return true;
            }
            if ((int)type == (int)SkillIconType.SKILL && battleData.skillid == 0)
            {
                return true;
            }
            if (type == SkillIconType.FIT_SKILL && battleData.fitSkillid == 0)
            {
                return true;
            }
            return false;
        }
    }

    public void LoadSkill(int actorCamp, int actorIndex, SkillIconType skillType)
    {
        camp = actorCamp;
        id = actorIndex;
        type = skillType;
    }

    /// <summary>
    /// 清除技能使用状态
    /// </summary>
    public void CleanSkill()
    {
        // Stops both timers and removes the pending skill task.
        startPublicCDTime = -1;
        startSkillCDTime = -1;
        TaskManager.Remove(ref skillTaskId);
    }


    /// <summary>
    /// 判断技能是否可更新
    /// 主要用于播放CD特效
    /// 假如CD是10秒，CD暂停4秒，最后CD在6秒的时候就不应该更新技能
    /// </summary>
    /// <returns></returns>
    public bool isCanUpdateReadyIcon()
    {
        // False within the last tenth of a cooldown, e.g. the final second of 10 s; a limited icon
        // fills fully, so it returns true.
        if (skillfillAmount <= 0.1f)
        {
            return false;
        }
        return true;
    }

    public void ResetIcon()
    {
        // A limited skill keeps its timers; the camp's ready icon refreshes either way.
        if (!isLimit)
        {
            startSkillCDTime = -1;
            // The public start time is set to now, so the icon waits the 7 s public cooldown.
            startPublicCDTime = BattleGlobe.GetInstance().BattleDurationTime;
        }
        UISkillReady skillReady = UIManager.Get<UIBattle>().GetUIReadySkillIcon(camp);
        skillReady.UpdateReady();
    }

    public void RuningSkillCD()
    {
        if (isLimit)
        {
            return;
        }

        // Starts the skill's own cooldown now and cancels the public one; in skip mode BattleSkip
        // gets the full cooldown length.
        startSkillCDTime = BattleGlobe.GetInstance().BattleDurationTime;
        startPublicCDTime = -1;

        if (BattleGlobe.BattleSkipType == EnumBattleSkipType.SKIP)
        {
            BattleSkip.GetInstance().SkillCD(skillCdAllTime, camp);
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="time"></param>
    public void RunningPublicCD(float time)
    {
        if (isLimit)
        {
            return;
        }

        //还有公共CD，优先启用技能CD
        if (isPlaySkillCD)
        {
            // Remaining skill cooldown; e.g. 12 s with 3 s elapsed leaves 9, above 7, so the skill
            // cooldown is kept; with 5 left, the public cooldown replaces it.
            float t = skillCdAllTime - (BattleGlobe.GetInstance().BattleDurationTime - startSkillCDTime);
            if (t > PUBLIC_CD_ALL_TIME)
            {
                //有剩余技能CD，并且技能CD大于公共CD，优先使用技能自身的CD
                return;
            }
        }

        startSkillCDTime = -1;
        // The public cooldown starts at the given time, not necessarily now.
        startPublicCDTime = time;

        if (BattleGlobe.BattleSkipType == EnumBattleSkipType.SKIP)
        {
            BattleSkip.GetInstance().SkillCD(PUBLIC_CD_ALL_TIME, camp);
        }
    }
}
