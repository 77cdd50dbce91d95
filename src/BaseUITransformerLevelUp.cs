/*
 * Builds the transformer level-up screen. Initialite loads its prefab under this panel, binds each
 * named child to a field, wires the confirm button and the counter's max, minus and plus buttons
 * to ButtonClickHandler, and calls the base initialisation last. The fields fall into two groups.
 * Props holds the experience bar, the counter, the item icon and the old and new tween panels.
 * TranformerInfo holds the icon, the model, the in-team tag and labels. No list cache is kept, and
 * Terminate is not overridden.
 */
using UnityEngine;


public class BaseUITransformerLevelUp : UIBase 
{
    protected Transform mEffPos = null;
    protected UIZoomButton mBtnOk = null;
    protected Transform mProps = null;
    protected UIProgress mExpBar = null;
    protected UICounter mCounter = null;
    protected UIZoomButton mBtnMax = null;
    protected UIRichText mTxtCount = null;
    protected UIZoomButton mBtnMinus = null;
    protected UIZoomButton mBtnPlus = null;
    /// <summary>
    /// The old and new tween panels are separate UIPanel children of Props. mTxtLv sits under the
    /// old one, and mTxtLvNew and mTxtAtkAdd under the new one.
    /// </summary>
    protected UIPanel mTweenPanelNew = null;
    protected UIRichText mTxtAtkAdd = null;
    protected UIRichText mTxtLvNew = null;
    protected UIIconBox mItemIconBox = null;
    protected UIPanel mTweenPanelOld = null;
    protected UIRichText mTxtLv = null;
    protected UIRichText mTxtAtk = null;
    protected UIRichText mTxtExpAdd = null;
    protected UIRichText mTxtExpBar = null;
    protected UIRichText mTxtTotalExp = null;
    protected UIRichText mTxtDesc1 = null;
    protected UIRichText mTxtItemName = null;
    protected UIIconBox mIconBox = null;
    protected UIModel mModel = null;
    protected Transform mTagInTeam = null;
    protected UIRichText mTxtUsing = null;
    protected UIRichText mTxtCore = null;
    protected UIRichText mTxtLevel = null;
    protected UIRichText mTxtName = null;
    protected UIRichText mTxtCost = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var root = transform;
        // Must be loaded before the lookups, each of which searches beneath root.
        LoadUIPrefab("UI/UIPrefabs/UITransformerLevelUp", root, false);
        mEffPos = ObjectUtil.Find("EffPos", root).GetComponent<Transform>();
        mBtnOk = ObjectUtil.Find("btnOk", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mProps = ObjectUtil.Find("Props", root).GetComponent<Transform>();
        // Props is bound first as a Transform, but its children are reached by full path from
        // root, not from mProps.
        mExpBar = ObjectUtil.Find("Props/ExpBar", root).GetComponent<UIProgress>();
        mCounter = ObjectUtil.Find("Props/Counter", root).GetComponent<UICounter>();
        // Max, minus and plus are children of the counter. As with btnOk, each onClick is
        // assigned, replacing any earlier delegate, and all four buttons share one handler.
        mBtnMax = ObjectUtil.Find("Props/Counter/btnMax", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnMax.gameObject).onClick = ButtonClickHandler;
        mTxtCount = ObjectUtil.Find("Props/Counter/txtCount", root).GetComponent<UIRichText>();
        mBtnMinus = ObjectUtil.Find("Props/Counter/btnMinus", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnMinus.gameObject).onClick = ButtonClickHandler;
        mBtnPlus = ObjectUtil.Find("Props/Counter/btnPlus", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnPlus.gameObject).onClick = ButtonClickHandler;
        mTweenPanelNew = ObjectUtil.Find("Props/TweenPanelNew", root).GetComponent<UIPanel>();
        mTxtAtkAdd = ObjectUtil.Find("Props/TweenPanelNew/txtAtkAdd", root).GetComponent<UIRichText>();
        mTxtLvNew = ObjectUtil.Find("Props/TweenPanelNew/txtLvNew", root).GetComponent<UIRichText>();
        mItemIconBox = ObjectUtil.Find("Props/ItemIconBox", root).GetComponent<UIIconBox>();
        mTweenPanelOld = ObjectUtil.Find("Props/TweenPanelOld", root).GetComponent<UIPanel>();
        mTxtLv = ObjectUtil.Find("Props/TweenPanelOld/txtLv", root).GetComponent<UIRichText>();
        mTxtAtk = ObjectUtil.Find("Props/txtAtk", root).GetComponent<UIRichText>();
        mTxtExpAdd = ObjectUtil.Find("Props/txtExpAdd", root).GetComponent<UIRichText>();
        mTxtExpBar = ObjectUtil.Find("Props/txtExpBar", root).GetComponent<UIRichText>();
        mTxtTotalExp = ObjectUtil.Find("Props/txtTotalExp", root).GetComponent<UIRichText>();
        mTxtDesc1 = ObjectUtil.Find("Props/txtDesc1", root).GetComponent<UIRichText>();
        mTxtItemName = ObjectUtil.Find("Props/txtItemName", root).GetComponent<UIRichText>();
        // The remaining widgets live under TranformerInfo; mTxtUsing is one level deeper, under
        // TagInTeam.
        mIconBox = ObjectUtil.Find("TranformerInfo/IconBox", root).GetComponent<UIIconBox>();
        mModel = ObjectUtil.Find("TranformerInfo/Model", root).GetComponent<UIModel>();
        mTagInTeam = ObjectUtil.Find("TranformerInfo/TagInTeam", root).GetComponent<Transform>();
        mTxtUsing = ObjectUtil.Find("TranformerInfo/TagInTeam/txtUsing", root).GetComponent<UIRichText>();
        mTxtCore = ObjectUtil.Find("TranformerInfo/txtCore", root).GetComponent<UIRichText>();
        mTxtLevel = ObjectUtil.Find("TranformerInfo/txtLevel", root).GetComponent<UIRichText>();
        mTxtName = ObjectUtil.Find("TranformerInfo/txtName", root).GetComponent<UIRichText>();
        // txtCost is a direct child of root, outside both groups.
        mTxtCost = ObjectUtil.Find("txtCost", root).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }
}
