/// <summary>
/// Reduces the damage the bearer takes while active and, when a hit triggers it, deals damage back
/// to the attacker for a limited number of uses. The four parameters are the reduction, the return
/// multiple, the use count and a display id. ValueEnable and ValueDisable add and remove the
/// reduction on iDamageDefRate, guarded by isValueEnable. Each return calculation briefly raises
/// the bearer's physical or magic attack rate by the return multiple, calls CalcDamage, then
/// restores the rate. Single-target ids hit only the attacker, and all-target ids hit every
/// eligible hero in the attacker's camp. Each spent use ends with InvalidTypeCount.
/// </summary>
public class BuffReturnDamage : Buff
{
    /// <summary> 伤害减免比例 </summary>
    private float reduceDamageMultiple;
    /// <summary> 返还伤害比例 </summary>
    private float returnDamageMultiple;
    /// <summary>
    /// Copied from parameter[3] as text and passed unchanged into each AimData trigger.
    /// </summary>
    public string buffReturnDamageDisplay;

    public BuffReturnDamage(BuffData buffData) : base(buffData)
    { 
    }

    protected override void SetOperatorValue()
    {
        // The operator value reflects the damage reduction, not the return multiple.
        mOperatorValue = GetOverlyingValue(reduceDamageMultiple);
    }

    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            applyBattleData.iDamageDefRate += GetOverlyingValue(reduceDamageMultiple);

            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            applyBattleData.iDamageDefRate -= GetOverlyingValue(reduceDamageMultiple);

            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        reduceDamageMultiple = parameter[0];
        returnDamageMultiple = parameter[1];
        // The count is truncated to int, so a parameter of 2.9 gives 2 uses.
        limitCount = (int)parameter[2];
        buffReturnDamageDisplay = parameter[3].ToString();

        logicType = LOGIC_TYPE_COUNT;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }

    /// <summary>
    /// For damage over time, this only flags the trigger and spends a use; nothing is reflected
    /// here. When limitCount is already 0, the trigger is still flagged but InvalidTypeCount is not
    /// called.
    /// </summary>
    public void CalcBuffDotAimData(BuffDotAimData buffDotAimData)
    {        
        buffDotAimData.isTriggerBuffReturnDamage = true;
        buffDotAimData.buffReturnDamageBuffOnlyId = onlyId;

        //有次数限制
        if (limitCount > 0)
        {
            limitCount--;//次数减一
            InvalidTypeCount();
        }

        buffDotAimData.buffReturnDamageLastCount = limitCount;
    }

    /// <summary>
    /// With no uses left, the trigger flag stays true with an all-zero hp array, and
    /// buffReturnDamageLastCount is not updated.
    /// </summary>
    public void CalcAimData(AimData aimData, int selfCamp, int selfIndex)
    {
        aimData.isTriggerBuffReturnDamage = true;
        aimData.buffReturnDamageBuffOnlyId = onlyId;
        aimData.buffReturnDamageDisplayId = buffReturnDamageDisplay;
        aimData.buffReturnDamageHps = new int[5];

        // The damage is calculated from the attacker's runtime data, while BeDamage is applied to
        // the attacker's virtual data.
        BattleData returnDamageBattleData = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(selfCamp, selfIndex);

        int damage = 0;

        if (limitCount > 0)
        {
            limitCount--;//次数减一

            switch (buffId)
            {
                case 51://单体 物理
                case 53://单体 魔法
                    // An attacker that reflect damage can't affect still spends the use, as in the all-target case.
                    if (!returnDamageBattleData.IsCanBeAffectBuffReturnDamage)
                    {
                        aimData.isTriggerBuffReturnDamage = false;
                        break;
                    }

                    if (buffId == DB.SKILLBUFF_WUDANFAN)
                    {
                        aimData.buffReturnDamageHurtType = EnumBattleHurtType.PHYSICS;

                        // The raise is undone right after CalcDamage, so the bearer's own attacks
                        // are not affected by the return multiple.
                        applyBattleData.iPhyDamageAttRate += GetOverlyingValue(returnDamageMultiple);

                        damage = BattleRecordCreator.GetInstance().CalcDamage(applyBattleData, returnDamageBattleData, EnumBattleHurtType.PHYSICS);

                        applyBattleData.iPhyDamageAttRate -= GetOverlyingValue(returnDamageMultiple);
                    }
                    else
                    {
                        aimData.buffReturnDamageHurtType = EnumBattleHurtType.MAGIC;

                        applyBattleData.iMagDamageAttRate += GetOverlyingValue(returnDamageMultiple);

                        damage = BattleRecordCreator.GetInstance().CalcDamage(applyBattleData, returnDamageBattleData, EnumBattleHurtType.MAGIC);

                        applyBattleData.iMagDamageAttRate -= GetOverlyingValue(returnDamageMultiple);
                    }

                    // Each entry is a slot in the attacker's camp, and -1 means no returned
                    // damage. An attacker with id 2 and damage 130 gives {-1,-1,130,-1,-1}.
                    for (int i = 0; i < 5; i++)
                    {
                        if (i == returnDamageBattleData.id)
                        {
                            aimData.buffReturnDamageHps[i] = Function.RoundToInt(damage);
                        }
                        else
                        {
                            aimData.buffReturnDamageHps[i] = -1;
                        }
                    }

                    aimData.buffReturnDamageCamp = selfCamp;

                    BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(selfCamp, selfIndex).BeDamage(EnumDamageType.BUFF_RETURN_DAMAGE, aimData.buffReturnDamageHps[returnDamageBattleData.id]);

                    break;
                case 52://全体 物理
                case 54://全体 魔法
                    aimData.buffReturnDamageCamp = selfCamp;

                    bool haveTriggerSuccessHero = false;

                    // Empty slots and slots that cannot be affected get -1. Each eligible slot
                    // gets its own CalcDamage call, with returnDamageBattleData as the target.
                    for (int i = 0; i < 5; i++)
                    {
                        BattleData r = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(selfCamp, i);
                        if (r.IsEmpty || !r.IsCanBeAffectBuffReturnDamage)
                        {
                            aimData.buffReturnDamageHps[i] = -1;
                        }
                        else
                        {
                            if (buffId == DB.SKILLBUFF_WUQUNFAN)
                            {
                                aimData.buffReturnDamageHurtType = EnumBattleHurtType.PHYSICS;

                                applyBattleData.iPhyDamageAttRate += GetOverlyingValue(returnDamageMultiple);

                                damage = BattleRecordCreator.GetInstance().CalcDamage(applyBattleData, returnDamageBattleData, EnumBattleHurtType.PHYSICS);

                                applyBattleData.iPhyDamageAttRate -= GetOverlyingValue(returnDamageMultiple);
                            }
                            else
                            {
                                aimData.buffReturnDamageHurtType = EnumBattleHurtType.MAGIC;

                                applyBattleData.iMagDamageAttRate += GetOverlyingValue(returnDamageMultiple);

                                damage = BattleRecordCreator.GetInstance().CalcDamage(applyBattleData, returnDamageBattleData, EnumBattleHurtType.MAGIC);

                                applyBattleData.iMagDamageAttRate -= GetOverlyingValue(returnDamageMultiple);
                            }

                            aimData.buffReturnDamageHps[i] = Function.RoundToInt(damage);

                            //HERO 单体有值并有能力触发技能
                            BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(selfCamp, i).BeDamage(EnumDamageType.BUFF_RETURN_DAMAGE, aimData.buffReturnDamageHps[i]);

                            haveTriggerSuccessHero = true;
                        }
                    }
                    // If no slot qualified, the trigger is cleared, but the use stays spent.
                    if (!haveTriggerSuccessHero)
                    {
                        aimData.isTriggerBuffReturnDamage = false;
                    }

                    break;
                default:
                    break;
            }

            // These two steps run after every branch once a use is spent, including unlisted buff
            // ids.
            aimData.buffReturnDamageLastCount = limitCount;
            InvalidTypeCount();
        }
    }
}
