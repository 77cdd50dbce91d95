/*
 * Binds three text widgets, for core, transform and skill, to fields by their paths directly under
 * the template's transform.
 */
using UnityEngine;

public class BaseTransformerEvolutionInfo : UITemplate
{
    protected UIRichText mTxtCore;
    protected UIRichText mTxtTransform;
    protected UIRichText mTxtSkill;

    protected override void Initialite()
    {
        UnityEngine.Transform transform = base.transform;
        this.mTxtCore = ObjectUtil.Find("txtCore", transform).GetComponent<UIRichText>();
        this.mTxtTransform = ObjectUtil.Find("txtTransform", transform).GetComponent<UIRichText>();
        this.mTxtSkill = ObjectUtil.Find("txtSkill", transform).GetComponent<UIRichText>();
    }
}
