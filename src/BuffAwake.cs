/*
 * Applies a timed buff that raises the target's iDamageAttRate and, in the reality run, changes
 * how the target looks. Buff 59 scales the model and buff 47 swaps in another model id, and both
 * changes are undone in BuffBecomeInvalid. Parameter 0 is read as the scale or the model id
 * depending on buffId, parameter 1 is the damage-rate bonus and parameter 2 is the duration.
 */
using UnityEngine;

public class BuffAwake : Buff
{
    private float zoomMultiple;
    private int changeId;
    private float damageMultiple;

    public BuffAwake(BuffData buffData)
        : base(buffData)
    {
    }

    /// <summary>
    /// Used for ordering against other buffs through the &gt; and &lt; operators. It is the stacked
    /// bonus, so 0.3 with overlying 1 gives 0.6.
    /// </summary>
    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(damageMultiple);
    }

    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            BattleData applyData = applyBattleData;
            applyData.iDamageAttRate += GetOverlyingValue(damageMultiple);
            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            BattleData applyData = applyBattleData;
            applyData.iDamageAttRate -= GetOverlyingValue(damageMultiple);
            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        if (buffId == 59)
        {
            zoomMultiple = parameter[0];
        }
        else if (buffId == 47)
        {
            changeId = (int)parameter[0];
        }
        damageMultiple = parameter[1];
        limitTime = parameter[2];
        logicType = LOGIC_TYPE_TIME;

        if (buffId == 59)
        {
            if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
            {
                iTween.ScaleTo(applyBattleData.actorBattle.Model, new Vector3(zoomMultiple, zoomMultiple, zoomMultiple), 0.5f);
            }
        }
        else if (buffId == 47)
        {
            if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
            {
                applyBattleData.actorBattle.ChangeModel(changeId, false);
                RestoreModelOther();
            }
        }
    }

    /// <summary>
    /// Runs after each ChangeModel. It resets the model's scale from GetModeScale and, for a camp 0
    /// boss whose model has a foot child, attaches and plays the BossGuanghuan effect there again.
    /// </summary>
    private void RestoreModelOther()
    {
        applyBattleData.actorBattle.Model.transform.localScale = new Vector3(applyBattleData.GetModeScale(), applyBattleData.GetModeScale(), applyBattleData.GetModeScale());

        if (applyBattleData.camp == 0 && applyBattleData.IsBoss)
        {
            Transform bosstrans = applyBattleData.actorBattle.Model.transform.Find("foot");
            if (bosstrans != null)
            {
                GameObject bossTouxiaoEffect = Assets.Load("Effect/BossGuanghuan", typeof(GameObject), Global.AssetBundleEffect) as GameObject;
                GameObject bossTouxiaoEffectInstantiatePrefab = Function.InstantiateChindrenPerfab(bossTouxiaoEffect, bosstrans);
                Function.SetParticlePlay(bossTouxiaoEffectInstantiatePrefab.transform);
            }
        }
    }

    /// <summary>
    /// The stat bonus is removed first. Then the model is scaled back to one or switched to the id
    /// from GetHeroMovementId, and this visual part is skipped in the virtual run.
    /// </summary>
    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
        if (buffId == 59)
        {
            if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
            {
                iTween.ScaleTo(applyBattleData.actorBattle.Model, Vector3.one, 0.5f);
            }
        }
        else if (buffId == 47)
        {
            if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
            {
                applyBattleData.actorBattle.ChangeModel(applyBattleData.GetHeroMovementId(), false);
                RestoreModelOther();
            }
        }
    }
}
