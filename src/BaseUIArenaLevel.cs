/*
 * Binds the arena level screen. Initialite loads the UIArenaLevel prefab and routes the single OK
 * button to ButtonClickHandler. It also stores the title, the current level, and two matching
 * columns of level, attack, hp, defense and broken texts in fields for a subclass to fill.
 */
using UnityEngine;

// gen by uiprefab2cs
public class BaseUIArenaLevel : UIBase, IFix
{
    protected UIZoomButton mBtnOk;
    protected UIRichText mCurrentLevel;
    protected UIRichText mLeftLevel;
    protected UIRichText mLeftAttack;
    protected UIRichText mLeftHp;
    protected UIRichText mLeftDefense;
    protected UIRichText mLeftBroken;
    protected UIRichText mRightLevel;
    protected UIRichText mRightAttack;
    protected UIRichText mRightHp;
    protected UIRichText mRightDefense;
    protected UIRichText mRightBroken;
    protected UIRichText mTitle;
    override protected void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform thisTransform = transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIArenaLevel", thisTransform, false);
        mBtnOk = ObjectUtil.Find("btnOk", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mCurrentLevel = ObjectUtil.Find("CurrentLevel", thisTransform).GetComponent<UIRichText>();
        // The left and right columns mirror each other under LeftProps and RightProps with the
        // same five children, so renaming a child on one side of the prefab needs the matching
        // path change here as well.
        mLeftLevel = ObjectUtil.Find("LeftProps/leftLevel", thisTransform).GetComponent<UIRichText>();
        mLeftAttack = ObjectUtil.Find("LeftProps/leftAttack", thisTransform).GetComponent<UIRichText>();
        mLeftHp = ObjectUtil.Find("LeftProps/leftHp", thisTransform).GetComponent<UIRichText>();
        mLeftDefense = ObjectUtil.Find("LeftProps/leftDefense", thisTransform).GetComponent<UIRichText>();
        mLeftBroken = ObjectUtil.Find("LeftProps/leftBroken", thisTransform).GetComponent<UIRichText>();
        mRightLevel = ObjectUtil.Find("RightProps/rightLevel", thisTransform).GetComponent<UIRichText>();
        mRightAttack = ObjectUtil.Find("RightProps/rightAttack", thisTransform).GetComponent<UIRichText>();
        mRightHp = ObjectUtil.Find("RightProps/rightHp", thisTransform).GetComponent<UIRichText>();
        mRightDefense = ObjectUtil.Find("RightProps/rightDefense", thisTransform).GetComponent<UIRichText>();
        mRightBroken = ObjectUtil.Find("RightProps/rightBroken", thisTransform).GetComponent<UIRichText>();
        mTitle = ObjectUtil.Find("title", thisTransform).GetComponent<UIRichText>();
        // Called only after every lookup, so all the fields are set before the base initialisation
        // runs.
        base.Initialite(buttonType, tips);
    }
}
