/*
 * Binds the widgets of a totem info template to fields: a selectable item icon with a tip text, a
 * totem model, the item's level and name, and five name/value text pairs. There is no list and no
 * cell cache, so no Terminate override is needed here.
 */
using UnityEngine;

public class BaseTempTotemInfo : UITemplate
{
    protected UIIconBox mIconSelectItem;
    protected UIRichText mTxtTip;
    protected UIModel mPointTotem;
    protected UIRichText mTxtItemLevel;
    protected UIRichText mTxtItemName;
    protected UIRichText mTxtName0;
    protected UIRichText mTxtName1;
    protected UIRichText mTxtName2;
    protected UIRichText mTxtName3;
    protected UIRichText mTxtName4;
    protected UIRichText mTxtValue0;
    protected UIRichText mTxtValue1;
    protected UIRichText mTxtValue2;
    protected UIRichText mTxtValue3;
    protected UIRichText mTxtValue4;

    /// <summary>
    /// Each lookup is a path under the template's transform. txtTip is found under iconSelectItem,
    /// while every other widget here sits directly under the root.
    /// </summary>
    protected override void Initialite()
    {
        UnityEngine.Transform transform = base.transform;
        this.mIconSelectItem = ObjectUtil.Find("iconSelectItem", transform).GetComponent<UIIconBox>();
        this.mTxtTip = ObjectUtil.Find("iconSelectItem/txtTip", transform).GetComponent<UIRichText>();
        this.mPointTotem = ObjectUtil.Find("pointTotem", transform).GetComponent<UIModel>();
        this.mTxtItemLevel = ObjectUtil.Find("txtItemLevel", transform).GetComponent<UIRichText>();
        this.mTxtItemName = ObjectUtil.Find("txtItemName", transform).GetComponent<UIRichText>();
        // The pairs share an index, so txtName0 labels the value shown in txtValue0, and so on up
        // to index 4. That makes five fixed rows.
        this.mTxtName0 = ObjectUtil.Find("txtName0", transform).GetComponent<UIRichText>();
        this.mTxtName1 = ObjectUtil.Find("txtName1", transform).GetComponent<UIRichText>();
        this.mTxtName2 = ObjectUtil.Find("txtName2", transform).GetComponent<UIRichText>();
        this.mTxtName3 = ObjectUtil.Find("txtName3", transform).GetComponent<UIRichText>();
        this.mTxtName4 = ObjectUtil.Find("txtName4", transform).GetComponent<UIRichText>();
        this.mTxtValue0 = ObjectUtil.Find("txtValue0", transform).GetComponent<UIRichText>();
        this.mTxtValue1 = ObjectUtil.Find("txtValue1", transform).GetComponent<UIRichText>();
        this.mTxtValue2 = ObjectUtil.Find("txtValue2", transform).GetComponent<UIRichText>();
        this.mTxtValue3 = ObjectUtil.Find("txtValue3", transform).GetComponent<UIRichText>();
        this.mTxtValue4 = ObjectUtil.Find("txtValue4", transform).GetComponent<UIRichText>();
    }
}
