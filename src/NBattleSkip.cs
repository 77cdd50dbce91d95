/*
 * Replays a battle record without its animations. Each Skip* method applies the record's HP
 * changes and buff updates directly, then calls Process with an absolute battle time and the
 * action to run there, usually BattleRecordEnd. Process keeps a list of pending steps, such as
 * skill cooldown resets and buff expiry checks added through AddBuff and SkillCD. When its
 * deferred task runs, it fast-forwards the battle to each step earlier than the target and runs
 * that step, then fast-forwards to the target and runs the action. The first Process call also
 * switches the UI to skip mode and speeds up Unity time, and Release discards the singleton
 * together with its steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleSkip : IBattleInstance
{
    /// <summary>
    /// Small margin added to scheduled times so that a step lands just after the moment it waits
    /// for; a buff ending at 13.0 is checked at 13.01.
    /// </summary>
    private const float ALLOWANCE = 0.01f;

    private static BattleSkip instance;

    /// <summary>
    /// Pending steps holding absolute battle times. They stay unsorted until Process sorts them.
    /// </summary>
    private List<Step> stepList = new List<Step>();

    /// <summary>
    /// Set by the first Process call, so the cooldown scan, the UI switch and the time scale change
    /// happen once per instance.
    /// </summary>
    private bool isFirstExec = false;

    public BattleSkip()
    {
    }

    public static BattleSkip GetInstance()
    {
        if (instance == null)
        {
            instance = new BattleSkip();
        }
        return instance;
    }

    /// <summary>
    /// Only drops the static reference. The next GetInstance builds a new object with an empty step
    /// list and isFirstExec set to false.
    /// </summary>
    public void Release()
    {
        instance = null;
    }

    /// <summary>
    /// Turns an offset into an absolute battle time: battle time 20.5 with an offset of 1.5 gives
    /// 22.
    /// </summary>
    private float GetTimeStep(float addTime)
    {
        return BattleGlobe.GetInstance().BattleDurationTime + addTime;
    }

    private void Process(float time, Action action)
    {
        // For each camp, over slots 0 to 4, finds the smallest LastCDTime among normal and fit
        // skills still on cooldown. A result of 0 means nothing is cooling down.
        if (!isFirstExec)
        {
            float leftCDMinTime = 0;
            for (int i = 0; i < 5; i++)
            {
                BattleData campBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(1, i);
                if (!campBattleData.skill.isCDComplete)
                {
                    if (leftCDMinTime == 0 || campBattleData.skill.LastCDTime < leftCDMinTime)
                    {
                        leftCDMinTime = campBattleData.skill.LastCDTime;
                    }
                }
                if (!campBattleData.fitSkill.isCDComplete)
                {
                    if (leftCDMinTime == 0 || campBattleData.fitSkill.LastCDTime < leftCDMinTime)
                    {
                        leftCDMinTime = campBattleData.fitSkill.LastCDTime;
                    }
                }
            }

            float leftCDMinTime1 = 0;
            for (int i = 0; i < 5; i++)
            {
                BattleData campBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(0, i);
                if (!campBattleData.skill.isCDComplete)
                {
                    if (leftCDMinTime1 == 0 || campBattleData.skill.LastCDTime < leftCDMinTime1)
                    {
                        leftCDMinTime1 = campBattleData.skill.LastCDTime;
                    }
                }
                if (!campBattleData.fitSkill.isCDComplete)
                {
                    if (leftCDMinTime1 == 0 || campBattleData.fitSkill.LastCDTime < leftCDMinTime1)
                    {
                        leftCDMinTime1 = campBattleData.fitSkill.LastCDTime;
                    }
                }
            }

            // With nothing on cooldown, the camp's skill-ready area is reset now. Otherwise a step
            // resets it at the smallest LastCDTime plus ALLOWANCE, with that sum used directly as
            // the step's battle time.
            if (leftCDMinTime == 0)
            {
                BattleGlobe.GetInstance().ResetSkillReadyArea(1);
            }
            else
            {
                AddStep(leftCDMinTime + ALLOWANCE, delegate
                        {
                            BattleGlobe.GetInstance().ResetSkillReadyArea(1);
                        }
                        );
            }
            if (leftCDMinTime1 == 0)
            {
                BattleGlobe.GetInstance().ResetSkillReadyArea(0);
            }
            else
            {
                AddStep(leftCDMinTime1 + ALLOWANCE, delegate
                        {
                            BattleGlobe.GetInstance().ResetSkillReadyArea(0);
                        }
                        );
            }

            // Switches the battle UI into skip mode and runs Unity at five times normal speed.
            UIManager.Get<UIBattle>().FilmStart(null, false);
            UIManager.Open<UIBattleSkip>();
            Time.timeScale = 5;
            isFirstExec = true;
        }

        // The pending steps and the target action run inside a TaskManager.Timeout callback rather
        // than during this call.
        TaskManager.Timeout(delegate
                {
                    if (stepList.Count > 0)
                    {
                        // The loop walks a copy because matching steps are removed from stepList
                        // inside it. The list is sorted first, so steps run in time order.
                        SortStep();
                        Step[] stepArr = stepList.ToArray();
                        for (int i = 0; i < stepArr.Length; i++)
                        {
                            // Only steps strictly before the target run, and a step at exactly the
                            // target time waits for a later Process. For example, steps at 3.0 and
                            // 5.0 with a target of 5.0 run only the first.
                            if (stepArr[i].time < time)
                            {
                                // Each step runs after the battle is fast-forwarded to its own
                                // time, and the target action runs only after the final
                                // fast-forward to the target time.
                                BattleGlobe.GetInstance().BattleSkipFastForward(stepArr[i].time);
                                stepArr[i].action();
                                stepList.Remove(stepArr[i]);
                            }
                        }
                    }
                    BattleGlobe.GetInstance().BattleSkipFastForward(time);
                    action();
                }
                );
    }

    private void AddStep(float time, Action action)
    {
        stepList.Add(new Step(time, action));
    }

    private void SortStep()
    {
        // Orders steps by ascending time. List.Sort is not stable, so steps with equal times may
        // run in any order.
        stepList.Sort(delegate(Step a, Step b)
                      {
                          if (a.time < b.time)
                          {
                              return -1;
                          }
                          else if (a.time == b.time)
                          {
                              return 0;
                          }
                          else
                          {
                              return 1;
                          }
                      }
                     );
    }

    /// <summary>
    /// Skips empty slots. The sign of the HP amount is dropped with Mathf.Abs, and the actor's HP
    /// bar is refreshed after the damage.
    /// </summary>
    public void LowerHP(int actorCamp, int index, int hp, bool isCrit, bool isBlock, EnumDamageType damageType, EnumBattleHurtType hurtType)
    {
        BattleData actorBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(actorCamp, index);
        if (!actorBattleData.IsEmpty)
        {
            actorBattleData.BeDamage(damageType, Mathf.Abs(hp));
            UIActor uiActor = UIManager.Get<UIBattle>().GetActorUI(actorBattleData.camp, actorBattleData.id);
            uiActor.UpdateHp();
        }
    }

    /// <summary>
    /// Follows the same pattern as LowerHP, but heals through BeGain.
    /// </summary>
    public void AddHP(int actorCamp, int index, int hp, bool isCrit, EnumGainType gainType)
    {
        BattleData actorBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(actorCamp, index);
        if (!actorBattleData.IsEmpty)
        {
            actorBattleData.BeGain(gainType, Mathf.Abs(hp));
            UIActor uiActor = UIManager.Get<UIBattle>().GetActorUI(actorBattleData.camp, actorBattleData.id);
            uiActor.UpdateHp();
        }
    }

    /// <summary>
    /// Revives the actor only if it is dead, then heals it by addHp when addHp is non-zero. A
    /// living actor given an addHp is just healed.
    /// </summary>
    public void ActorRebirth(int camp, int index, int addHp = 0)
    {
        BattleData actorBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(camp, index);
        if (!actorBattleData.IsEmpty)
        {
            if (actorBattleData.isActorDeath)
            {
                actorBattleData.ActorRebirth();
            }
            if (addHp != 0)
            {
                AddHP(camp, index, addHp, false, EnumGainType.SKILL_REBIRTH_CURE);
            }
        }
    }

    /// <summary>
    /// Only time-limited buffs get a step, which runs UpdateTime's expiry check at DisappearTime
    /// plus ALLOWANCE. For example, a start of 10 and a limit of 3 give a step at 13.01.
    /// </summary>
    public void AddBuff(Buff buff)
    {
        if (buff.isLogicTypeTime)
        {
            AddStep(buff.DisappearTime + ALLOWANCE, delegate
                    {
                        buff.UpdateTime();
                    }
                    );
        }
    }

    /// <summary>
    /// This step time is relative to now: current battle time plus the cooldown plus ALLOWANCE.
    /// </summary>
    public void SkillCD(float time, int camp)
    {
        AddStep(GetTimeStep(time + ALLOWANCE), delegate
                {
                    BattleGlobe.GetInstance().ResetSkillReadyArea(camp);
                }
                );
    }

    /// <summary>
    /// Handles a normal skill record in two stages. Effects are applied when the battle reaches
    /// buffTime, and the record ends at finishTime through a second Process queued from inside the
    /// first stage's action.
    /// </summary>
    public void SkipHeroAttack()
    {
        BattleRecord battleRecord = BattleGlobe.GetInstance().battleRecord;

        // A failed skill release applies nothing and just ends the record one second later.
        if (!battleRecord.isSkillReleaseSuccess)
        {
            Process(GetTimeStep(1f), delegate
                    {
                        BattleGlobe.GetInstance().BattleRecordEnd();
                    }
                    );
            return;
        }

        SkillData skillData = battleRecord.skillData[0];
        AimData[] aimDatas = skillData.aimData;

        float moveTime = DataBase.GetSkillEffectTimeStep(battleRecord.skill_id, "finishTime");
        for (int i = 0; i < aimDatas.Length; i++)
        {
            AimData aimData = aimDatas[i];
            if (aimData.isTriggerBuffReturnDamage)
            {
                moveTime += DataBase.GetSkillEffectTimeStep("Buff_" + aimData.buffReturnDamageDisplayId, "maxTime");
                break;
            }
        }

        Process(battleRecord.buffTime, delegate
                {
                    // A hurt type other than NONE means a damaging skill. Otherwise the else
                    // branch applies the healing, rebirth and purify effects.
                    if (battleRecord.battleHurtType != EnumBattleHurtType.NONE)
                    {
                        BattleData selfBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(battleRecord.self_camp, battleRecord.self_index);
                        // A dead caster is only logged, and its effects are still applied.
                        if (selfBattleData.isActorDeath)
                        {
                            Debug.LogWarning(battleRecord.skill_id + " " + battleRecord.self_camp + " " + battleRecord.self_index + " " + selfBattleData.isActorDeath + " " + selfBattleData.hp);
                        }
                        // With a single target protected by an escort, the escort's HP loss is
                        // applied to the escort's slot before the target's own damage.
                        if (aimDatas.Length == 1 && aimDatas[0].isTriggerBuffEscort)
                        {
                            LowerHP(skillData.aim_camp, aimDatas[0].buffEscortIndex, aimDatas[0].buffEscortHp, false, false, EnumDamageType.BUFF_ESCORT, battleRecord.battleHurtType);
                        }
                        for (int i = 0; i < aimDatas.Length; i++)
                        {
                            AimData aimData = aimDatas[i];
                            int aimDataHp = aimData.AttackHp;
                            int selfStatus = aimData.self_status;
                            int index = aimData.aim_index;
                            int aimStatus = aimData.aim_status;
                            // Targets with status 1 get no damage and no buff updates. Status 2 is
                            // passed to LowerHP as the block flag, and self_status 1 is passed as
                            // the crit flag.
                            if (aimStatus != 1)
                            {
                                // Called once for each affected target before its damage, and once
                                // at the end of the non-damage branch.
                                BuffManager.GetInstance().OnlyAddBuffTimePoint();
                                if (aimDataHp > 0)
                                {
                                    LowerHP(skillData.aim_camp, index, Mathf.Abs(aimDataHp), selfStatus == 1, aimStatus == 2, EnumDamageType.NORMAL, battleRecord.battleHurtType);
                                }

                                if (aimData.isTriggerBuffReturnDamage)
                                {
                                    // Reflected damage is applied to buffReturnDamageCamp by slot.
                                    // Entry j is the HP for slot j, and -1 means no damage for
                                    // that slot.
                                    for (int j = 0; j < aimData.buffReturnDamageHps.Length; j++)
                                    {
                                        if (aimData.buffReturnDamageHps[j] != -1)
                                        {
                                            LowerHP(aimData.buffReturnDamageCamp, j, aimData.buffReturnDamageHps[j], false, false, EnumDamageType.BUFF_RETURN_DAMAGE, aimData.buffReturnDamageHurtType);
                                        }
                                    }
                                }

                                BattleData aimBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
                                // Buff counters and shield values from the record overwrite the
                                // live buffs matched by onlyId, and the InvalidType checks remove
                                // any that reached zero. A copy of the list is walked because
                                // those checks can remove buffs.
                                if (aimData.isTriggerBuffReturnDamage || aimData.isTriggerBuffValueShield || aimData.isTriggerBuffTime)
                                {
                                    Buff[] buffArr = aimBattleData.buffList.ToArray();
                                    foreach (Buff buff in buffArr)
                                    {
                                        if (aimData.isTriggerBuffReturnDamage)
                                        {
                                            if (buff is BuffReturnDamage && buff.onlyId == aimData.buffReturnDamageBuffOnlyId)
                                            {
                                                buff.limitCount = aimData.buffReturnDamageLastCount;
                                                buff.InvalidTypeCount();
                                            }
                                        }

                                        if (aimData.isTriggerBuffTime)
                                        {
                                            if (buff is BuffTime && buff.onlyId == aimData.buffTimeOnlyId)
                                            {
                                                buff.limitCount = aimData.buffTimeLastCount;
                                                buff.InvalidTypeCount();
                                            }
                                        }

                                        if (aimData.isTriggerBuffValueShield)
                                        {
                                            if (buff is BuffValueShield && buff.onlyId == aimData.buffValueShieldBuffOnlyId)
                                            {
                                                buff.limitValue = aimData.buffValueShieldLastValue;
                                                buff.InvalidTypeValue();
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        SkillData[] skillArr = battleRecord.skillData;
                        // Machine-skill records keep stealth and accumulator buffs. Otherwise,
                        // when the first skill entry triggered either one, the first such buff
                        // found on the caster is removed through its wait-round flag.
                        if (battleRecord.battleAttackType != EnumBattleAttackType.MACHINE_SKILL)
                        {
                            if (skillArr != null && skillArr.Length > 0)
                            {
                                if (skillArr[0].isTriggerBuffStealth || skillArr[0].isTriggerBuffAccumulator)
                                {
                                    BattleData selfBattleData1 = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(battleRecord.self_camp, battleRecord.self_index);

                                    Buff[] buffArr = selfBattleData1.buffList.ToArray();
                                    foreach (Buff buff in buffArr)
                                    {
                                        if (buff is BuffStealth)
                                        {
                                            buff.InvalidTypeWaitRound();
                                            break;
                                        }
                                        else if (buff is BuffAccumulator)
                                        {
                                            buff.InvalidTypeWaitRound();
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // Vampire healing goes to the caster after all damage has been applied.
                        if (skillData.isTriggerEffectVampire)
                        {
                            AddHP(battleRecord.self_camp, battleRecord.self_index, skillData.effectVapireHp, skillData.isEffectVampireCrit, EnumGainType.SKILL_VAMPIRE);
                        }
                    }
                    else
                    {
                        if (skillData.isTriggerEffectCuring)
                        {
                            // effectCuringHp and effectCuringCrit are indexed in parallel with
                            // aimData.
                            for (int i = 0; i < skillData.aimData.Length; i++)
                            {
                                AimData aimData1 = skillData.aimData[i];
                                AddHP(skillData.aim_camp, aimData1.aim_index, skillData.effectCuringHp[i], skillData.effectCuringCrit[i], EnumGainType.SKILL_CURE);
                            }
                        }

                        if (skillData.isTriggerEffectRebirth)
                        {
                            // Type 1 revives the actor and heals it; type 2 only heals.
                            if (skillData.effectRebirthType == 1)
                            {
                                ActorRebirth(battleRecord.self_camp, skillData.effectRebirthIndex, skillData.effectRebirthHp);
                            }
                            else if (skillData.effectRebirthType == 2)
                            {
                                AddHP(battleRecord.self_camp, skillData.effectRebirthIndex, skillData.effectRebirthHp, false, EnumGainType.SKILL_REBIRTH_CURE);
                            }
                        }

                        if (skillData.isTriggerEffectSinglePurify)
                        {
                            // Single purify uses only the first aim's slot and removes every buff
                            // there whose onlyId is in the list.
                            AimData aimData1 = skillData.aimData[0];
                            BattleData aimBattleData1 = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(skillData.aim_camp, aimData1.aim_index);
                            Buff[] buffArr = aimBattleData1.buffList.ToArray();
                            foreach (Buff buff in buffArr)
                            {
                                foreach (string onlyId in skillData.effectSinglePurifyIds)
                                {
                                    if (buff.onlyId == onlyId)
                                    {
                                        aimBattleData1.RemoveBuff(buff);
                                        break;
                                    }
                                }
                            }
                        }

                        if (skillData.isTriggerEffectGroupPurify)
                        {
                            foreach (string idAndOnlyId in skillData.effectGroupPurifyIds)
                            {
                                // Each entry is a slot and an onlyId separated by ':'. For
                                // example, "2:1001_46_12.35" removes the first buff with that
                                // onlyId from slot 2 of the aim camp.
                                string[] idAndOnlyIdArr = idAndOnlyId.Split(':');
                                int index = int.Parse(idAndOnlyIdArr[0]);
                                string onlyId = idAndOnlyIdArr[1];
                                BattleData aimBattleData1 = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(skillData.aim_camp, index);
                                Buff[] buffArr = aimBattleData1.buffList.ToArray();
                                foreach (Buff buff in buffArr)
                                {
                                    if (buff.onlyId == onlyId)
                                    {
                                        aimBattleData1.RemoveBuff(buff);
                                        break;
                                    }
                                }
                            }
                        }

                        BuffManager.GetInstance().OnlyAddBuffTimePoint();
                    }
                    // Queued from inside the first stage, so the record ends only after the
                    // effects above have been applied.
                    Process(battleRecord.finishTime, delegate
                            {
                                BattleGlobe.GetInstance().BattleRecordEnd();
                            }
                            );
                }
                );
    }

    /// <summary>
    /// Machine attacks apply damage and vampire healing for every skill entry of the record, with
    /// no buff counter updates or non-damage effects. They then end at finishTime, as
    /// SkipHeroAttack does.
    /// </summary>
    public void SkipMachineAttack()
    {
        BattleRecord battleRecord = BattleGlobe.GetInstance().battleRecord;

        Process(battleRecord.buffTime, delegate
                {
                    for (int i = 0; i < battleRecord.skillData.Length; i++)
                    {
                        SkillData skillData = battleRecord.skillData[i];
                        AimData[] aimDatas = skillData.aimData;
                        if (battleRecord.battleHurtType != EnumBattleHurtType.NONE)
                        {
                            for (int j = 0; j < aimDatas.Length; j++)
                            {
                                AimData aimData = aimDatas[j];
                                int aimDataHp = aimData.AttackHp;
                                int selfStatus = aimData.self_status;
                                int index = aimData.aim_index;
                                int aimStatus = aimData.aim_status;
                                if (aimStatus != 1)
                                {
                                    BuffManager.GetInstance().OnlyAddBuffTimePoint();
                                    if (aimDataHp > 0)
                                    {
                                        LowerHP(skillData.aim_camp, index, Mathf.Abs(aimDataHp), selfStatus == 1, aimStatus == 2, EnumDamageType.NORMAL, battleRecord.battleHurtType);
                                    }
                                }
                            }

                            if (skillData.isTriggerEffectVampire)
                            {
                                AddHP(battleRecord.self_camp, battleRecord.self_index, skillData.effectVapireHp, skillData.isEffectVampireCrit, EnumGainType.SKILL_VAMPIRE);
                            }
                        }
                    }
                    Process(battleRecord.finishTime, delegate
                            {
                                BattleGlobe.GetInstance().BattleRecordEnd();
                            }
                            );
                }
                );
    }

    /// <summary>
    /// Deform records only need time to pass, so the record ends two seconds later. SkipTeamMove,
    /// SkipDirectAppear and SkipTeamTurnNext below follow the same pattern with their own waits.
    /// </summary>
    public void SkipMachineDeform()
    {
        Process(GetTimeStep(2), delegate 
                {
                    BattleGlobe.GetInstance().BattleRecordEnd();
                }
                );
    }

    /// <summary>
    /// Unlike the attack methods, heal-over-time and damage-over-time results are applied
    /// immediately, and only the record's end is delayed. The delay is built from the entry counts.
    /// </summary>
    public void SkipBuffDot()
    {
        BattleRecord battleRecord = BattleGlobe.GetInstance().battleRecord;

        float time = 0;
        if (battleRecord.buffHotDataList.Length > 0)
        {
            foreach (BuffHotData hotData in battleRecord.buffHotDataList)
            {
                if (hotData.hotHp > 0)
                {
                    AddHP(hotData.aimCamp, hotData.aimIndex, hotData.hotHp, hotData.isCrit, EnumGainType.BUFF_HOT);
                }

                BattleData aimBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(hotData.aimCamp, hotData.aimIndex);
                Buff[] buffArr = aimBattleData.buffList.ToArray();
                foreach (Buff buff in buffArr)
                {
                    if (buff is BuffDot)
                    {
                        // For each healed slot, only the first dot buff with id 45 is examined. It
                        // is removed through its wait-time flag when the record says so, and the
                        // search stops there either way.
                        if (buff.buffId == 45)
                        {
                            if (hotData.isNeedRemove)
                            {
                                buff.InvalidTypeWaitTime();
                            }
                            break;
                        }
                    }
                }
            }
            // Any heal entries add a single 0.25 seconds, while each damage entry adds 0.5. For
            // example, two heal entries and three damage entries give 0.25 + 1.5 = 1.75 seconds.
            time += 0.25f;
        }

        if (battleRecord.buffDotDataList.Length > 0)
        {
            time += battleRecord.buffDotDataList.Length * 0.5f;
            foreach (BuffDotData dotData in battleRecord.buffDotDataList)
            {
                for (int i = 0; i < dotData.buffDotAimData.Length; i++)
                {
                    BuffDotAimData buffDotAimData = dotData.buffDotAimData[i];
                    if (buffDotAimData.dotHp > 0)
                    {
                        LowerHP(dotData.aimCamp, dotData.aimIndex, buffDotAimData.dotHp, buffDotAimData.isCrit, false, EnumDamageType.BUFF_DOT, buffDotAimData.dotBuffHurtType);
                    }

                    BattleData aimBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(dotData.aimCamp, dotData.aimIndex);
                    Buff[] buffArr = aimBattleData.buffList.ToArray();
                    if (buffDotAimData.isTriggerBuffEscort || buffDotAimData.isTriggerBuffReturnDamage || buffDotAimData.isTriggerBuffTime || buffDotAimData.isTriggerBuffValueShield)
                    {
                        // Escort buffs are passed over. Return-damage, time and shield buffs
                        // matched by onlyId take their remaining count or value from the record,
                        // and a matched time buff also triggers PutImmunity for that slot.
                        foreach (Buff buff in buffArr)
                        {
                            if (buff is BuffEscort && buffDotAimData.isTriggerBuffEscort)
                            {
                                continue;
                            }
                            else if (buff is BuffReturnDamage && buffDotAimData.isTriggerBuffReturnDamage && buff.onlyId == buffDotAimData.buffReturnDamageBuffOnlyId)
                            {
                                buff.limitCount = buffDotAimData.buffReturnDamageLastCount;
                                buff.InvalidTypeCount();
                            }
                            else if (buff is BuffTime && buffDotAimData.isTriggerBuffTime && buff.onlyId == buffDotAimData.buffTimeOnlyId)
                            {
                                buff.limitCount = buffDotAimData.buffTimeLastCount;
                                buff.InvalidTypeCount();
                                EffectController.battleGlobe.PutImmunity(dotData.aimCamp, dotData.aimIndex);
                            }
                            else if (buff is BuffValueShield && buffDotAimData.isTriggerBuffValueShield && buff.onlyId == buffDotAimData.buffValueShieldBuffOnlyId)
                            {
                                buff.limitValue = buffDotAimData.buffValueShieldLastValue;
                                buff.InvalidTypeValue();
                            }
                        }
                    }

                    // The dot buff with id 46 whose onlyId matches this entry is removed through
                    // its wait-time flag when the entry is flagged for removal. The search stops
                    // at that buff.
                    foreach (Buff buff in buffArr)
                    {
                        if (buff is BuffDot)
                        {
                            if (buff.buffId == 46)
                            {
                                if (buffDotAimData.buffOnlyId == buff.onlyId)
                                {
                                    if (buffDotAimData.isNeedRemove)
                                    {
                                        buff.InvalidTypeWaitTime();
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        Process(GetTimeStep(time), delegate
                {
                    BattleGlobe.GetInstance().BattleRecordEnd();
                }
                );
    }

    public void SkipTeamMove()
    {
        // Team movement waits for the map scroll time before the record ends.
        Process(GetTimeStep(BattleGlobe.GetInstance().mapScript.mapScrollTime), delegate
                {
                    BattleGlobe.GetInstance().BattleRecordEnd();
                }
                );
    }

    public void SkipDirectAppear()
    {
        Process(GetTimeStep(ALLOWANCE), delegate
                {
                    BattleGlobe.GetInstance().BattleRecordEnd();
                }
                );
    }

    public void SkipTeamTurnNext()
    {
        Process(GetTimeStep(1.5f), delegate
                {
                    BattleGlobe.GetInstance().BattleRecordEnd();
                }
                );
    }
}

/// <summary>
/// A pending action and the absolute battle time at which Process runs it.
/// </summary>
class Step
{
    public float time;
    public Action action;
    public Step(float time, Action action)
    {
        this.time = time;
        this.action = action;
    }
}
