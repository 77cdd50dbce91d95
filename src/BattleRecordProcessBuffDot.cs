/*
 * Replays the periodic heal and damage phase of the current battle record held by the shared
 * BattleGlobe. Heal entries are applied first. After a 250 ms pause the damage entries are played,
 * with each target's hits staggered 500 ms apart. Once the last hit has had time to show,
 * BattleGlobe.BattleRecordEnd closes the record. All data is read from BattleGlobe's battleRecord
 * when each phase starts, so Execute must only run once that record is in place.
 */
using UnityEngine;

public class BattleRecordProcessBuffDot : IBattleRecordProcess, IBattleInstance {
    private static BattleRecordProcessBuffDot instance;
    public BattleRecordProcessBuffDot() {
    }

    /// <summary>
    /// Creates the instance on first call. After Release clears it, the next call builds a fresh
    /// object.
    /// </summary>
    public static BattleRecordProcessBuffDot GetInstance() {
        if (instance == null) {
            instance = new BattleRecordProcessBuffDot();
        }

        return instance;
    }

    /// <summary>
    /// For each heal entry, a positive hotHp is added as a BUFF_HOT gain. The first BuffDot on the
    /// target with buff id 45 then plays its effect animation, and InvalidTypeWaitTime is called on
    /// it when the entry asks for removal. The 250 ms wait before the damage phase only happens
    /// when there was at least one heal entry. With an empty list, showBuffDot runs at once.
    /// </summary>
    public void Execute() {
        BattleRecord battleRecord = BattleGlobe.GetInstance().battleRecord;

        if (battleRecord.buffHotDataList.Length > 0) {
            foreach (BuffHotData buffHotData in battleRecord.buffHotDataList) {
                if (buffHotData.hotHp > 0) {
                    BattleGlobe.GetInstance().AddHP(buffHotData.aimCamp, buffHotData.aimIndex, buffHotData.hotHp, buffHotData.isCrit, EnumGainType.BUFF_HOT);
                }

                BattleData campHeroBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(buffHotData.aimCamp, buffHotData.aimIndex);
                // The loop walks a copy of buffList, so calls made on a buff inside the loop that
                // change the list do not disturb the enumeration.
                Buff[] buffs = campHeroBattleData.buffList.ToArray();
                foreach (Buff buff in buffs) {
                    if (buff is BuffDot && buff.buffId == 45) {
                        buff.PlayBuffEffectiveAnim();
                        if (buffHotData.isNeedRemove) {
                            buff.InvalidTypeWaitTime();
                        }

                        // Only the first matching buff reacts to each heal entry.
                        break;
                    }
                }
            }

            TaskManager.Timeout(() => { showBuffDot(); }, 250, false);
        }
        else {
            showBuffDot();
        }
    }

    /// <summary>
    /// Each target's damage list is played over time: entry k runs k*500 ms after this call, and
    /// entry 0 runs immediately. End is scheduled at maxRow*500 ms, where maxRow is the longest
    /// list. Example: targets with 3 and 1 entries sync at 0, 500 and 1000 ms and at 0 ms, and End
    /// fires at 1500 ms. An empty damage list ends the record immediately.
    /// </summary>
    private void showBuffDot() {
        BattleRecord battleRecord = BattleGlobe.GetInstance().battleRecord;
        if (battleRecord.buffDotDataList.Length > 0) {
            // Starting at 1 means End still waits 500 ms even if every target's list is empty.
            int maxRow = 1;
            foreach (BuffDotData buffDotData in battleRecord.buffDotDataList) {
                if (buffDotData.buffDotAimData.Length > maxRow) {
                    maxRow = buffDotData.buffDotAimData.Length;
                }

                for (int index = 0; index < buffDotData.buffDotAimData.Length; ++index) {
                    BuffDotAimData buffDotAimData = buffDotData.buffDotAimData[index];
                    if (index == 0) {
                        SyncDotInfo(buffDotData, buffDotAimData);
                    }
                    else {
                        // The lambda captures this iteration's buffDotData and buffDotAimData, so
                        // each delayed call applies its own entry.
                        TaskManager.Timeout(() => { SyncDotInfo(buffDotData, buffDotAimData); }, index * 500, false);
                    }
                }
            }
		
            TaskManager.Timeout(() => {
                End();
            }, maxRow * 500, false);
        }
        else {
            End();
        }
    }

    /// <summary>
    /// Applies one damage hit. A positive dotHp lowers HP as BUFF_DOT damage with the entry's hurt
    /// type. Triggered defensive buffs then react, taking their remaining count or value from the
    /// record. Finally the BuffDot with buff id 46 whose onlyId matches the entry animates, and it
    /// is removed if the entry asks for that.
    /// </summary>
    private void SyncDotInfo(BuffDotData buffDotData, BuffDotAimData buffDotAimData) {
        if (buffDotAimData.dotHp > 0) {
            BattleGlobe.GetInstance().LowerHP(buffDotData.aimCamp, buffDotData.aimIndex, buffDotAimData.dotHp, buffDotAimData.isCrit, false, EnumDamageType.BUFF_DOT,
                buffDotAimData.dotBuffHurtType);
        }

        BattleData campHeroBattleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(buffDotData.aimCamp, buffDotData.aimIndex);
        Buff[] buffs = campHeroBattleData.buffList.ToArray();
        // The scan is skipped when none of the four trigger flags is set. BuffEscort matches by
        // type alone, so every BuffEscort on the target animates, while the other three kinds must
        // also match the onlyId given in the record.
        if (buffDotAimData.isTriggerBuffEscort || buffDotAimData.isTriggerBuffReturnDamage || buffDotAimData.isTriggerBuffTime || buffDotAimData.isTriggerBuffValueShield) {
            foreach (Buff buff in buffs) {
                if (buff is BuffEscort && buffDotAimData.isTriggerBuffEscort) {
                    buff.PlayBuffEffectiveAnim();
                }
                else if (buff is BuffReturnDamage && buffDotAimData.isTriggerBuffReturnDamage && buff.onlyId == buffDotAimData.buffReturnDamageBuffOnlyId) {
                    buff.PlayBuffEffectiveAnim();
                    // The remaining count is taken from the record rather than counted down here,
                    // and InvalidTypeCount is then called on the buff.
                    buff.limitCount = buffDotAimData.buffReturnDamageLastCount;
                    buff.InvalidTypeCount();
                }
                else if (buff is BuffTime && buffDotAimData.isTriggerBuffTime && buff.onlyId == buffDotAimData.buffTimeOnlyId) {
                    buff.PlayBuffEffectiveAnim();
                    buff.limitCount = buffDotAimData.buffTimeLastCount;
                    buff.InvalidTypeCount();
                    // A triggered BuffTime also shows the immunity marker on the target.
                    EffectController.battleGlobe.PutImmunity(buffDotData.aimCamp, buffDotData.aimIndex);
                }
                else if (buff is BuffValueShield && buffDotAimData.isTriggerBuffValueShield && buff.onlyId == buffDotAimData.buffValueShieldBuffOnlyId) {
                    buff.PlayBuffEffectiveAnim();
                    // The absorbed amount is displayed 300 ms after the shield animation starts.
                    // The remaining shield value is set at once.
                    TaskManager.Timeout(() => {
                        EffectController.battleGlobe.PutAbsorb(buffDotData.aimCamp, buffDotData.aimIndex, buffDotAimData.buffValueShieldAbsorbValue);
                    }, 300, false);
                    buff.limitValue = buffDotAimData.buffValueShieldLastValue;
                    buff.InvalidTypeValue();
                }
            }
        }

        foreach (Buff buff in buffs) {
            if (buff is BuffDot && buff.buffId == 46 && buffDotAimData.buffOnlyId == buff.onlyId) {
                buff.PlayBuffEffectiveAnim();
                if (buffDotAimData.isNeedRemove) {
                    buff.InvalidTypeWaitTime();
                }

                break;
            }
        }
    }

    /// <summary>
    /// The null check lets a delayed End do nothing if BattleGlobe.GetInstance returns null by the
    /// time it fires.
    /// </summary>
    public void End() {
        if (BattleGlobe.GetInstance() != null) {
            BattleGlobe.GetInstance().BattleRecordEnd();
        }
    }

    /// <summary>
    /// Clears only the static reference. The next GetInstance call creates a new object.
    /// </summary>
    public void Release() {
        instance = null;
    }
}
