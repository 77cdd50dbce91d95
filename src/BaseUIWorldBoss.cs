/*
 * Builds the world boss panel by loading its prefab under this object and binding the prefab's
 * named children to protected fields. Initialite finds each control by a fixed path inside the
 * loaded hierarchy, grouped under Cell, Info, ConOver and ConAtk, and routes the clicks of the
 * five buttons to the shared ButtonClickHandler. The prefab has to be loaded before any lookup,
 * and the base initialisation runs only once every field is assigned.
 */
using System;
using UnityEngine;

public class BaseUIWorldBoss : UIBase
{
    protected UIZoomButton mBtnPrize;
    protected UIRichText mTxtStart;
    protected UITexture mIcon;
    protected UIRichText mOpenText;
    protected UIRichText mTitle;
    protected UIZoomButton mBtnRank;
    protected UIZoomButton mBtnFormation;
    protected UIModel mModel;
    protected Transform mProgressLife;
    protected UIRichText mTxtBossHp;
    protected UIRichText mTxtDamage;
    protected UIRichText mTxtName;
    protected Transform mConOver;
    protected UISprite mSprWin;
    protected UIRichText mTxtLastInfo;
    protected Transform mConAtk;
    protected UIZoomButton mBtnAtk;
    protected UIZoomButton mBtnAtkPay;
    protected UIRichText mTxtCD;
    protected UIRichText mTxtPlayers;

    protected override void  Initialite(HomeButtonType buttonType, String tips = null)
    {
        Transform rootTransform = transform;
        // Every path below is resolved against the hierarchy this call places under rootTransform,
        // so renaming a node in the prefab breaks the lookup that uses its path.
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIWorldBoss", rootTransform, false);

        mBtnPrize = ObjectUtil.Find("Cell/btnPrize", rootTransform).GetComponent<UIZoomButton>();
        // Assigning onClick with = replaces any handler already on that listener; prize, rank,
        // formation, attack and paid attack all end up in the one ButtonClickHandler.
        UIEventListener.Get(mBtnPrize.gameObject).onClick = ButtonClickHandler;
        mTxtStart = ObjectUtil.Find("Cell/txtStart", rootTransform).GetComponent<UIRichText>();
        mIcon = ObjectUtil.Find("Cell/icon", rootTransform).GetComponent<UITexture>();
        mOpenText = ObjectUtil.Find("Cell/openText", rootTransform).GetComponent<UIRichText>();
        mTitle = ObjectUtil.Find("Cell/title", rootTransform).GetComponent<UIRichText>();
        mBtnRank = ObjectUtil.Find("Info/btnRank", rootTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnRank.gameObject).onClick = ButtonClickHandler;
        mBtnFormation = ObjectUtil.Find("Info/btnFormation", rootTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnFormation.gameObject).onClick = ButtonClickHandler;
        mModel = ObjectUtil.Find("Info/Model", rootTransform).GetComponent<UIModel>();
        // ProgressLife, ConOver and ConAtk are kept as bare Transforms rather than widgets.
        mProgressLife = ObjectUtil.Find("Info/ProgressLife", rootTransform).GetComponent<Transform>();
        mTxtBossHp = ObjectUtil.Find("Info/txtBossHp", rootTransform).GetComponent<UIRichText>();
        mTxtDamage = ObjectUtil.Find("Info/txtDamage", rootTransform).GetComponent<UIRichText>();
        mTxtName = ObjectUtil.Find("Info/txtName", rootTransform).GetComponent<UIRichText>();
        mConOver = ObjectUtil.Find("ConOver", rootTransform).GetComponent<Transform>();
        mSprWin = ObjectUtil.Find("ConOver/SprWin", rootTransform).GetComponent<UISprite>();
        mTxtLastInfo = ObjectUtil.Find("ConOver/txtLastInfo", rootTransform).GetComponent<UIRichText>();
        mConAtk = ObjectUtil.Find("ConAtk", rootTransform).GetComponent<Transform>();
        mBtnAtk = ObjectUtil.Find("ConAtk/btnAtk", rootTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnAtk.gameObject).onClick = ButtonClickHandler;
        mBtnAtkPay = ObjectUtil.Find("ConAtk/btnAtkPay", rootTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnAtkPay.gameObject).onClick = ButtonClickHandler;
        mTxtCD = ObjectUtil.Find("ConAtk/txtCD", rootTransform).GetComponent<UIRichText>();
        mTxtPlayers = ObjectUtil.Find("ConAtk/txtPlayers", rootTransform).GetComponent<UIRichText>();

        // Runs last, so every field above is already assigned when the base initialisation
        // executes.
        base.Initialite(buttonType, tips);
    }
}
