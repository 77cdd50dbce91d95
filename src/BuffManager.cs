/*
 * A battle-scoped singleton component that turns skill table data into buffs and applies them.
 * CreateBuffDatas rolls, for each target, whether a skill's buff lands. OnlyAddBuffTimePoint turns
 * the current record's BuffData into Buff objects through CreateBuff and attaches them to the
 * targets' reality battle data. While hits are calculated, CheckBuffSelf lets the attacker's buffs
 * adjust the skill, and CheckBuffShield lets the target's or an ally's protective buffs adjust
 * each hit; both read virtual battle data. Update advances the buff timers of five slots in each
 * of the two camps on every fifth frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Buff管理器
/// </summary>
public class BuffManager : MonoBehaviour, IBattleInstance
{
	/// <summary>
	/// Created lazily by GetInstance and cleared by Release, so at most one component is referenced
	/// at a time.
	/// </summary>
	private static BuffManager instance;

	private BattleGlobe globe;

	public BuffManager ()
	{
	}

	public static BuffManager GetInstance ()
	{
		// Adds the component to the scene object named "Battle" on first use; GameObject.Find
		// returns null if that object is absent, and the AddComponent call would then throw.
		if (instance == null) {
			instance = GameObject.Find ("Battle").AddComponent<BuffManager> ();
		}
		return instance;
	}
	
	private void Awake ()
	{
		// Cached once here; CheckBuffSelf and CheckBuffShield use this reference, while the other
		// methods fetch BattleGlobe afresh.
		globe = BattleGlobe.GetInstance ();
	}

	public void Release ()
	{
		// Clearing the static reference makes the next GetInstance create a new component instead
		// of returning the destroyed one.
		Destroy (instance);
		instance = null;
	}

    /// <summary>
    /// 创建BuffDatas数组
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="attackCamp"></param>
    /// <param name="attackIndex"></param>
    /// <param name="battleHurtType"></param>
    /// <param name="aimCamp"></param>
    /// <param name="aimIndexs"></param>
    /// <param name="buffTime"></param>
    /// <returns></returns>
    public BuffData[] CreateBuffDatas(int skillId, int attackCamp, int attackIndex, EnumBattleHurtType battleHurtType, int aimCamp, int[] aimIndexs, float buffTime)
    {
        // Column 29 of the skill row holds the buff id and column 28 the chance passed to
        // Function.IntRandom.
        string[] skillTable = DataBase.SelectWhere("Skill", skillId);
        int buffId = int.Parse(skillTable[29]);
        // A skill with no buff or a call with no targets gives an empty array, not null.
        if (buffId == 0 || aimIndexs.Length == 0)
        {
            return new BuffData[0];
        }
        List<BuffData> buffDataList = new List<BuffData>();
        float probability = int.Parse(skillTable[28]);
        // Each target is rolled independently. With three targets where only the first and third
        // pass, the result holds two entries in target order.
        for (int i = 0; i < aimIndexs.Length; i++)
        {
            if (Function.IntRandom(probability))
            {
                BuffData buffData = new BuffData();
                buffData.skillId = skillId;
                buffData.attackCamp = attackCamp;
                buffData.attackIndex = attackIndex;
                buffData.battleHurtType = battleHurtType;
                buffData.aimCamp = aimCamp;
                buffData.aimIndex = aimIndexs[i];
                buffData.BuffTime = buffTime;
                buffDataList.Add(buffData);
            }
        }
        return buffDataList.ToArray();
    }

    /// <summary>
    /// 根据条件回去Buff类
    /// </summary>
    /// <param name="buffData"></param>
    /// <returns></returns>
    public Buff CreateBuff(BuffData buffData)
    {
        // Returns null for any buff id not listed below. Several ids share one class, which then
        // branches on buffId itself, as BuffDot and BuffPropertyCorrect do.
        Buff buff = null;

        string[] skillTable = DataBase.SelectWhere("Skill", buffData.skillId);
        // The buff id is looked up again from the skill table and is not carried in BuffData.
        int buffId = int.Parse(skillTable[29]);
        switch (buffId)
        {
            case DB.SKILLBUFF_DANTIDU: buff = new BuffDot(buffData); break;
            case DB.SKILLBUFF_HUIFUDUN: buff = new BuffDot(buffData); break;
            case DB.SKILLBUFF_BINGDONG: buff = new BuffFreeze(buffData); break;
            case DB.SKILLBUFF_CHENMO: buff = new BuffSilence(buffData); break;
            case DB.SKILLBUFF_DANGSHANG: buff = new BuffTime(buffData); break;
            case DB.SKILLBUFF_WUDANFAN: buff = new BuffReturnDamage(buffData); break;
            case DB.SKILLBUFF_WUQUNFAN: buff = new BuffReturnDamage(buffData); break;
            case DB.SKILLBUFF_FADANFAN: buff = new BuffReturnDamage(buffData); break;
            case DB.SKILLBUFF_FAQUNFAN: buff = new BuffReturnDamage(buffData); break;
            case DB.SKILLBUFF_FEIXING: buff = new BuffFly(buffData); break;
            case DB.SKILLBUFF_HUWEI: buff = new BuffEscort(buffData); break;
            case DB.SKILLBUFF_HUNLUAN: buff = new BuffConfusion(buffData); break;
            case DB.SKILLBUFF_JIANGZHILIAO: buff = new BuffLowerHp(buffData); break;
            case DB.SKILLBUFF_SHUZHIDUN: buff = new BuffValueShield(buffData); break;
            case DB.SKILLBUFF_SHIJIANJIANGONG: buff = new BuffValueCorrect(buffData); break;
            case DB.SKILLBUFF_SHIJIANJIANSHANG: buff = new BuffValueCorrect(buffData); break;
            case DB.SKILLBUFF_WUSHANGZENGJIA: buff = new BuffValueCorrect(buffData); break;
            case DB.SKILLBUFF_FASHANGZENGJIA: buff = new BuffValueCorrect(buffData); break;
            case DB.SKILLBUFF_WUBIANSHEN: buff = new BuffAwake(buffData); break;
            case DB.SKILLBUFF_FABIANSHEN: buff = new BuffAwake(buffData); break;
            case DB.SKILLBUFF_WUKUANGBAO: buff = new BuffWild(buffData); break;
            case DB.SKILLBUFF_FAKUANGBAO: buff = new BuffWild(buffData); break;
            case DB.SKILLBUFF_GUJIAGONGJI: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_GUJIANGONGJI: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_GUZENGFANGYU: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_GUJIANFANGYU: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_GUJIAXUEXIAN: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_GUJIANXUEXIAN: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_GUJIAPOFANG: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_GUJIANPOFANG: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_BIJIAGONGJI: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_BIJIANGONGJI: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_BIZENGFANGYU: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_BIJIANFANGYU: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_BIJIAPOFANG: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_BIJIANPOFANG: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_BIJIAXUEXIAN: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_BIJIANXUEXIAN: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIABAOJI: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIANBAOJI: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIARENXING: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIANRENXING: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIAMINGZHONG: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIANMINGZHONG: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIASHANBI: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIANSHANBI: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIAZHAOJIA: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIANZHAOJIA: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIACHUANTOU: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_JIANCHUANTOU: buff = new BuffPropertyCorrect(buffData); break;
            case DB.SKILLBUFF_SHUIMIAN: buff = new BuffSleeping(buffData); break;
            case DB.SKILLBUFF_XUANYUN: buff = new BuffDizziness(buffData); break;
            case DB.SKILLBUFF_YINSHEN: buff = new BuffStealth(buffData); break;
            case DB.SKILLBUFF_XULISHANGHAI: buff = new BuffAccumulator(buffData); break;
        }

        return buff;
    }

	public void OnlyAddBuffTimePoint ()
	{
		// Buffs are attached to reality battle data here, while the Check methods below read
		// virtual battle data.
		BattleRecord battleRecord = BattleGlobe.GetInstance ().battleRecord;
		
		if (battleRecord.skillData != null) {
			for (int i = 0; i < battleRecord.skillData.Length; i++) {
				SkillData skillData = battleRecord.skillData [i];
				if (skillData.buffDatas == null || skillData.buffDatas.Length == 0) {
					// A skill with no buffs is passed over and the later skills are still checked.
					continue;
				}
				for (int j = 0; j < skillData.buffDatas.Length; j++) {
					BuffData buffData = skillData.buffDatas [j];
                    // Each BuffData becomes a new Buff object; in skip mode the same object is
                    // also registered with BattleSkip.
                    BattleData battleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(buffData.aimCamp, buffData.aimIndex);
					Buff buff = CreateBuff (buffData);
					battleData.AddBuff (buff);
					if (BattleGlobe.BattleSkipType == EnumBattleSkipType.SKIP) {
						BattleSkip.GetInstance ().AddBuff (buff);
					}
				}
			}
		}
	}

    /// <summary>
    /// 计算是否有隐身或蓄力
    /// </summary>
    /// <param name="battleRecord"></param>
    /// <param name="skillData"></param>
    public SkillData CheckBuffSelf(BattleRecord battleRecord, SkillData skillData)
    {
        // Only NORMAL and FIT_SKILL attacks are affected; for any other attack type skillData is
        // returned unchanged.
        if (battleRecord.battleAttackType == EnumBattleAttackType.NORMAL || battleRecord.battleAttackType == EnumBattleAttackType.FIT_SKILL)
        {
            BattleData battleData = globe.GetVirtualCampHeroBattleData(battleRecord.self_camp, battleRecord.self_index);

            // A copy of buffList is iterated, so the loop is not disturbed if the called methods
            // change the list.
            Buff[] tm = battleData.buffList.ToArray();
            foreach (Buff buff in tm)
            {
                if (buff is BuffStealth)
                {
                    (buff as BuffStealth).CalcSkillData(skillData);
                }
                else if (buff is BuffAccumulator)
                {
                    (buff as BuffAccumulator).CalcSkillData(skillData);
                }
            }
        }
        return skillData;
    }

    /// <summary>
    /// 检查目标是否存在防御Buff
    /// </summary>
    /// <param name="skillData"></param>
    /// <param name="aimData"></param>
    public void CheckBuffShield(BattleRecord battleRecord, SkillData skillData, AimData aimData)
    {
        // isReturnDamageBuff is set by any of the three protective buffs, not only return-damage,
        // and a set flag skips all escort handling.
        bool isReturnDamageBuff = false;
        bool isEscortBuff = false;
        int aim_camp = skillData.aim_camp;
        // The target's data comes from the virtual camp, using skillData.aim_camp and the hit's
        // aim_index.
        BattleData aimBattleData = globe.GetVirtualCampHeroBattleData(aim_camp, aimData.aim_index);
        if (!aimBattleData.IsEmpty)
        {
            Buff[] tm = aimBattleData.buffList.ToArray();
            if (tm != null && tm.Length > 0)
            {
                BuffReturnDamage reutrnDamageBuff = null;
                BuffValueShield valueShieldBuff = null;
                BuffTime timeBuff = null;
                for (int i = 0; i < tm.Length; ++i)
                {
                    var item = tm[i];
                    if (item is BuffReturnDamage && item.IsValueEnable)
                    {
                        // Return-damage only qualifies when the hit is smaller than the target's
                        // current hp truncated to int; for example, hp 500.9 with AttackHp 500
                        // does not qualify.
                        if (aimData.AttackHp < (int)aimBattleData.hp)
                        {
                            reutrnDamageBuff = item as BuffReturnDamage;
                        }
                            
                    }
                    else if (item is BuffValueShield && item.IsValueEnable)
                    {
                        valueShieldBuff = item as BuffValueShield;
                    }
                    else if (item is BuffTime && item.IsValueEnable)
                    {
                        timeBuff = item as BuffTime;
                    }
                }
                // At most one buff handles the hit, in the order return-damage, value shield,
                // time; among several of one type, the last enabled one in the list wins.
                if (reutrnDamageBuff != null)
                {
                    isReturnDamageBuff = true;
                    reutrnDamageBuff.CalcAimData(aimData, battleRecord.self_camp, battleRecord.self_index);
                }
                else if (valueShieldBuff != null)
                {
                    isReturnDamageBuff = true;
                    valueShieldBuff.CalcAimData(aimData);
                }
                else if (timeBuff != null)
                {
                    isReturnDamageBuff = true;
                    timeBuff.CalcAimData(aimData);
                }
            }
        }

        if (!isReturnDamageBuff)
        {
            // Without a protective buff, an escort buff on the target itself is used first, and
            // only the first one found.
            Buff[] tm2 = aimBattleData.buffList.ToArray();
            foreach (Buff item in tm2)
            {
                if (item is BuffEscort)
                {
                    (item as BuffEscort).CalcAimData(aimData);
                    isEscortBuff = true;
                    break;
                }
            }

            // For a single-target skill whose target has no escort buff of its own, every ally
            // with IsCanCastEscort is searched. The escort buff that ranks highest under Buff's >
            // operator takes part of the hit.
            if (skillData.aimData.Length == 1 && !isEscortBuff)
            {
                BuffEscort maxBuffEscort = null;
                BattleData[] aimCampBattleDatas = globe.GetVirtualCampHeroBattleDatas(skillData.aim_camp);
                foreach(BattleData item in aimCampBattleDatas)
                {
                    if (item.IsEmpty || !item.IsCanCastEscort)
                    {
                        continue;
                    }
                    Buff[] buffList = item.buffList.ToArray();
                    foreach (Buff buff in buffList)
                    {
                        if (buff is BuffEscort)
                        {
                            // The casts to Buff select the comparison operator defined for Buff.
                            if (maxBuffEscort == null || (Buff)(buff as BuffEscort) > (Buff)maxBuffEscort)
                            {
                                maxBuffEscort = buff as BuffEscort;
                            }

                        }
                    }
                }
                if (maxBuffEscort != null)
                {
                    // The target carries no escort buff, so the chosen buff belongs to another
                    // slot, and its CalcAimData splits off a share into buffEscortHp.
                    maxBuffEscort.CalcAimData(aimData);
                }
            }
        }
    }

    private void Update()
    {
        // Timers advance only on every fifth frame, so buff expiry is handled in those steps and
        // not every frame.
        if (Time.frameCount % 5 != 0)
        {
            return;
        }

        // Covers slots 0 to 4 of both camps, with camp 1 before camp 0 at each slot.
        for (int i = 0; i < 5; ++i)
        {
            UpdateBuffTime(1, i);
            UpdateBuffTime(0, i);
        }
    }

    private void UpdateBuffTime(int camp, int index)
    {
        BattleData battleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(camp, index);
        // Empty slots and slots with no buffs are skipped; a copy is iterated so UpdateTime can
        // change buffList without disturbing the loop.
        if (!battleData.IsEmpty)
        {
            if (battleData.buffList != null && battleData.buffList.Count > 0)
            {
                Buff[] buffs = battleData.buffList.ToArray();
                foreach (Buff item in buffs)
                {
                    item.UpdateTime();
                }
            }
        }
    }
}
