/*
 * Builds the VIP screen by loading its prefab under root, then resolving five buttons, a progress
 * bar, an icon box, a node holding the old price and a set of texts by child path. Every button is
 * routed to ButtonClickHandler, so that one handler serves left, right, pay, detail and buy alike.
 * The base setup runs only after all fields are set.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using UnityEngine;


public class BaseUIVip : UIBase
{
	protected UIZoomButton mBtnLeft;
	protected UIZoomButton mBtnPay;
	protected UIProgress mExpBar;
	protected UIZoomButton mBtnRight;
	protected Transform mOld;
	protected UIRichText mTxtOldPrice;
	protected UIRichText mTxtVipUpgrade;
	protected UIRichText mTxtProgressNum;
	protected UIRichText mTxtVipIntroTitle23;
	protected UIRichText mTxtVipIntro;
	protected UIZoomButton mBtnDetail;
	protected UIIconBox mIconBox;
	protected UIRichText mTxtTip;
	protected UIRichText mTxtDesc;
	protected UIRichText mTxtVipChest;
	protected UIZoomButton mBtnBuy;
	protected UIRichText mTxtRequire;
	protected UIRichText mTxtVipIntroTitle28;
	
	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		var root = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIVip", root, false);
		// onClick is assigned with =, so each button ends up with this handler in place of any
		// delegate already set on its listener.
		this.mBtnLeft = ObjectUtil.Find("btnLeft", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnLeft.gameObject).onClick = ButtonClickHandler;
		this.mBtnPay = ObjectUtil.Find("btnPay", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnPay.gameObject).onClick = ButtonClickHandler;
		this.mExpBar = ObjectUtil.Find("ExpBar", root).GetComponent<UIProgress>();
		this.mBtnRight = ObjectUtil.Find("btnRight", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnRight.gameObject).onClick = ButtonClickHandler;
		this.mOld = ObjectUtil.Find("Old", root).GetComponent<Transform>();
		// Nested paths such as Old/txtOldPrice resolve from root, so the parent name is part of
		// the lookup.
		this.mTxtOldPrice = ObjectUtil.Find("Old/txtOldPrice", root).GetComponent<UIRichText>();
		this.mTxtVipUpgrade = ObjectUtil.Find("txtVipUpgrade", root).GetComponent<UIRichText>();
		this.mTxtProgressNum = ObjectUtil.Find("txtProgressNum", root).GetComponent<UIRichText>();
		this.mTxtVipIntroTitle23 = ObjectUtil.Find("txtVipIntroTitle23", root).GetComponent<UIRichText>();
		this.mTxtVipIntro = ObjectUtil.Find("txtVipIntro", root).GetComponent<UIRichText>();
		// The detail button, the icon box with its tip text, the description and the chest text
		// all live under CardContainer.
		this.mBtnDetail = ObjectUtil.Find("CardContainer/btnDetail", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnDetail.gameObject).onClick = ButtonClickHandler;
		this.mIconBox = ObjectUtil.Find("CardContainer/IconBox", root).GetComponent<UIIconBox>();
		this.mTxtTip = ObjectUtil.Find("CardContainer/IconBox/txtTip", root).GetComponent<UIRichText>();
		this.mTxtDesc = ObjectUtil.Find("CardContainer/txtDesc", root).GetComponent<UIRichText>();
		this.mTxtVipChest = ObjectUtil.Find("CardContainer/txtVipChest", root).GetComponent<UIRichText>();
		this.mBtnBuy = ObjectUtil.Find("btnBuy", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnBuy.gameObject).onClick = ButtonClickHandler;
		this.mTxtRequire = ObjectUtil.Find("txtRequire", root).GetComponent<UIRichText>();
		// The two intro titles sit in separate fields, each found by its own numbered child name.
		this.mTxtVipIntroTitle28 = ObjectUtil.Find("txtVipIntroTitle28", root).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
}
