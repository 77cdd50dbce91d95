/*
 * Builds a window with three fixed friend slots and cancel and ok buttons. It loads the prefab,
 * routes both buttons to ButtonClickHandler, then binds each slot's widgets before calling the
 * base initialization. Each slot node, "0", "1" or "2", has a data branch with an icon box and
 * name and power texts, and a none branch with a select sprite. There is no list and no cell
 * cache, so no Terminate override is needed.
 */
using UnityEngine;

public class BaseUIActivityFriend : UIBase, IFix
{
    protected UIZoomButton mBtnCancel;
    protected UIZoomButton mBtnOk;
    protected UnityEngine.Transform m0;
    protected UnityEngine.Transform mData;
    protected UIIconBox mIconBox;
    protected UIRichText mNameText;
    protected UIRichText mPowerText;
    protected UnityEngine.Transform mNone1;
    protected UISprite mSelectrfriend1;
    protected UnityEngine.Transform m1;
    protected UnityEngine.Transform mData1;
    protected UIIconBox mIconBox1;
    protected UIRichText mNameText1;
    protected UIRichText mPowerText1;
    protected UnityEngine.Transform mNone2;
    protected UISprite mSelectrfriend2;
    protected UnityEngine.Transform m2;
    protected UnityEngine.Transform mData2;
    protected UIIconBox mIconBox2;
    protected UIRichText mTxtTip;
    protected UIRichText mNameText2;
    protected UIRichText mPowerText2;
    protected UnityEngine.Transform mNone3;
    protected UISprite mSelectrfriend3;
    protected UIRichText mTxtTitle;

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform transform = base.transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIActivityFriend", transform, false);
        this.mBtnCancel = ObjectUtil.Find("BtnCancel", transform).GetComponent<UIZoomButton>();
        // Assigning onClick with = replaces any delegate already on that listener. Both buttons
        // share ButtonClickHandler, which gets the clicked GameObject and so can tell them apart.
        UIEventListener.Get(this.mBtnCancel.gameObject).onClick = ButtonClickHandler;
        this.mBtnOk = ObjectUtil.Find("BtnOk", transform).GetComponent<UIZoomButton>();
        UIEventListener.Get(this.mBtnOk.gameObject).onClick = ButtonClickHandler;
        // Field suffixes and path numbers are offset. Fields with no suffix (mData, mIconBox,
        // mNameText) belong to slot "0", suffix 1 to slot "1", and suffix 2 to slot "2". The none
        // branches, though, count from 1: slot "0" holds none1 and selectrfriend1, and slot "2"
        // holds none3.
        this.m0 = ObjectUtil.Find("0", transform).GetComponent<UnityEngine.Transform>();
        this.mData = ObjectUtil.Find("0/data", transform).GetComponent<UnityEngine.Transform>();
        this.mIconBox = ObjectUtil.Find("0/data/IconBox", transform).GetComponent<UIIconBox>();
        this.mNameText = ObjectUtil.Find("0/data/nameText", transform).GetComponent<UIRichText>();
        this.mPowerText = ObjectUtil.Find("0/data/powerText", transform).GetComponent<UIRichText>();
        this.mNone1 = ObjectUtil.Find("0/none1", transform).GetComponent<UnityEngine.Transform>();
        this.mSelectrfriend1 = ObjectUtil.Find("0/none1/selectrfriend1", transform).GetComponent<UISprite>();
        this.m1 = ObjectUtil.Find("1", transform).GetComponent<UnityEngine.Transform>();
        this.mData1 = ObjectUtil.Find("1/data", transform).GetComponent<UnityEngine.Transform>();
        this.mIconBox1 = ObjectUtil.Find("1/data/IconBox", transform).GetComponent<UIIconBox>();
        this.mNameText1 = ObjectUtil.Find("1/data/nameText", transform).GetComponent<UIRichText>();
        this.mPowerText1 = ObjectUtil.Find("1/data/powerText", transform).GetComponent<UIRichText>();
        this.mNone2 = ObjectUtil.Find("1/none2", transform).GetComponent<UnityEngine.Transform>();
        this.mSelectrfriend2 = ObjectUtil.Find("1/none2/selectrfriend2", transform).GetComponent<UISprite>();
        this.m2 = ObjectUtil.Find("2", transform).GetComponent<UnityEngine.Transform>();
        this.mData2 = ObjectUtil.Find("2/data", transform).GetComponent<UnityEngine.Transform>();
        this.mIconBox2 = ObjectUtil.Find("2/data/IconBox", transform).GetComponent<UIIconBox>();
        // Only the third slot has a tip text, found under its icon box.
        this.mTxtTip = ObjectUtil.Find("2/data/IconBox/txtTip", transform).GetComponent<UIRichText>();
        this.mNameText2 = ObjectUtil.Find("2/data/nameText", transform).GetComponent<UIRichText>();
        this.mPowerText2 = ObjectUtil.Find("2/data/powerText", transform).GetComponent<UIRichText>();
        this.mNone3 = ObjectUtil.Find("2/none3", transform).GetComponent<UnityEngine.Transform>();
        this.mSelectrfriend3 = ObjectUtil.Find("2/none3/selectrfriend3", transform).GetComponent<UISprite>();
        this.mTxtTitle = ObjectUtil.Find("txtTitle", transform).GetComponent<UIRichText>();
        // The base initialization is called last, once all three slots and both buttons are bound.
        base.Initialite(buttonType, tips);
    }
}
