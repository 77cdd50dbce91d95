/*
 * Applies the non-damage effects of the current round's skill: group healing, rebirth, single
 * purify and group purify. Each effect is gated by its own flag and they run in that order.
 * BuffManager's buff time point is then advanced. The round's data is selected by roundIndex into
 * the record's skillData.
 */
using System;
using System.Collections;
using UnityEngine;

class ProcessBuff : ProcessBase {
    public ProcessBuff(Hashtable data) : base(data) {
    }

    public override void Play() {
        base.Play();
        SkillData skillData = EffectController.battleRecord.skillData[roundIndex];

        if (skillData.isTriggerEffectCuring) {
            // effectCuringHp and effectCuringCrit are indexed in step with aimData, so both must
            // be at least as long as aimData.
            for (int index = 0; index < skillData.aimData.Length; ++index) {
                AimData aimData = skillData.aimData[index];
                EffectController.battleGlobe.AddHP(skillData.aim_camp, aimData.aim_index, skillData.effectCuringHp[index], skillData.effectCuringCrit[index],
                    EnumGainType.SKILL_CURE);
            }
        }

        if (skillData.isTriggerEffectRebirth) {
            // Type 1 revives the actor. Type 2 heals it as a non-crit SKILL_REBIRTH_CURE gain. Any
            // other value does nothing. Both types target the record's self camp, not aim_camp.
            if (skillData.effectRebirthType == 1) {
                EffectController.battleGlobe.ActorRebirth(EffectController.battleRecord.self_camp, skillData.effectRebirthIndex, skillData.effectRebirthHp);
            }
            else if (skillData.effectRebirthType == 2) {
                EffectController.battleGlobe.AddHP(EffectController.battleRecord.self_camp, skillData.effectRebirthIndex, skillData.effectRebirthHp, false,
                    EnumGainType.SKILL_REBIRTH_CURE);
            }
        }

        if (skillData.isTriggerEffectSinglePurify) {
            // Single purify only acts on the first aim target.
            AimData aimData = skillData.aimData[0];
            BattleData campHeroBattleData = EffectController.battleGlobe.GetRealityCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
            Buff[] buffs = campHeroBattleData.buffList.ToArray();
            // Every buff whose onlyId appears in effectSinglePurifyIds is removed. Walking a copy
            // lets RemoveBuff change buffList without disturbing the loop.
            foreach (Buff buff in buffs) {
                foreach (string purifyId in skillData.effectSinglePurifyIds) {
                    if (buff.onlyId == purifyId) {
                        campHeroBattleData.RemoveBuff(buff);
                        break;
                    }
                }
            }
        }

        if (skillData.isTriggerEffectGroupPurify) {
            foreach (string groupPurifyId in skillData.effectGroupPurifyIds) {
                // Each entry has the form "index:onlyId". Example: "2:abc" removes the first buff
                // with onlyId abc from hero 2 of aim_camp. A non-numeric index makes int.Parse
                // throw, and an entry without a colon fails on equipIds[1].
                string[] equipIds = groupPurifyId.Split(':');
                int equipIndex = int.Parse(equipIds[0]);
                string equipOnlyId = equipIds[1];
                BattleData campHeroBattleData = EffectController.battleGlobe.GetRealityCampHeroBattleData(skillData.aim_camp, equipIndex);
                Buff[] buffs = campHeroBattleData.buffList.ToArray();
                foreach (Buff buff in buffs) {
                    if (buff.onlyId == equipOnlyId) {
                        campHeroBattleData.RemoveBuff(buff);
                        break;
                    }
                }
            }
        }

        // Runs whether or not any effect flag was set.
        BuffManager.GetInstance().OnlyAddBuffTimePoint();
    }

    public override void Release() {
        base.Release();
    }
}
