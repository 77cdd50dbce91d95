/*
 * Builds the transformer evolution screen. Initialite loads its prefab under this panel, binds the
 * model, effect anchor, icon, both evolution info widgets and the labels to fields, wires the
 * single button to ButtonClickHandler, and calls the base initialisation last. It keeps no list
 * caches and does not override Terminate.
 */
using UnityEngine;


public class BaseUITransformerEvolution : UIBase, IFix
{
    protected UIImageButton mBtnX = null;
    protected UIModel mModel = null;
    protected Transform mEffPos = null;
    protected UIRichText mTxtXNum = null;
    protected UIRichText mTxtItemNum = null;
    protected UIIconBox mIconBox = null;
    protected UIRichText mTxtExp = null;
    protected UIRichText mTxtCost = null;
    /// <summary>
    /// Two instances of the same widget type, bound to the children TransformerEvolutionInfoNew and
    /// TransformerEvolutionInfoOld.
    /// </summary>
    protected UITransformerEvolutionInfo mTransformerEvolutionInfoNew = null;
    protected UITransformerEvolutionInfo mTransformerEvolutionInfoOld = null;
    protected UIPanel mTurnTable = null;
    protected UIRichText mTxtAtk = null;
    protected UIRichText mTxtLv = null;
    protected UIRichText mTxtName = null;
    protected UIRichText mTxtAtkAdd = null;
    protected UIRichText mTxtCore = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var root = transform;
        // Loaded before the lookups, which all search beneath root; txtXNum and txtItemNum sit one
        // level down, under txtLayout.
        LoadUIPrefab("UI/UIPrefabs/UITransformerEvolution", root, false);
        mBtnX = ObjectUtil.Find("btnX", root).GetComponent<UIImageButton>();
        // Assignment replaces any earlier onClick delegate on this listener.
        UIEventListener.Get(mBtnX.gameObject).onClick = ButtonClickHandler;
        mModel = ObjectUtil.Find("Model", root).GetComponent<UIModel>();
        mEffPos = ObjectUtil.Find("EffPos", root).GetComponent<Transform>();
        mTxtXNum = ObjectUtil.Find("txtLayout/txtXNum", root).GetComponent<UIRichText>();
        mTxtItemNum = ObjectUtil.Find("txtLayout/txtItemNum", root).GetComponent<UIRichText>();
        mIconBox = ObjectUtil.Find("IconBox", root).GetComponent<UIIconBox>();
        mTxtExp = ObjectUtil.Find("txtExp", root).GetComponent<UIRichText>();
        mTxtCost = ObjectUtil.Find("txtCost", root).GetComponent<UIRichText>();
        mTransformerEvolutionInfoNew = ObjectUtil.Find("TransformerEvolutionInfoNew", root).GetComponent<UITransformerEvolutionInfo>();
        mTransformerEvolutionInfoOld = ObjectUtil.Find("TransformerEvolutionInfoOld", root).GetComponent<UITransformerEvolutionInfo>();
        mTurnTable = ObjectUtil.Find("TurnTable", root).GetComponent<UIPanel>();
        mTxtAtk = ObjectUtil.Find("txtAtk", root).GetComponent<UIRichText>();
        mTxtLv = ObjectUtil.Find("txtLv", root).GetComponent<UIRichText>();
        mTxtName = ObjectUtil.Find("txtName", root).GetComponent<UIRichText>();
        mTxtAtkAdd = ObjectUtil.Find("txtAtkAdd", root).GetComponent<UIRichText>();
        mTxtCore = ObjectUtil.Find("txtCore", root).GetComponent<UIRichText>();
        // Runs only after every field above is set.
        base.Initialite(buttonType, tips);
    }
}
