/*
 * Builds the top strip of the homeworld by loading its prefab, then finding the TopMiddle and
 * TopLeft widgets and the SprTop sprite by path and storing each in a protected field. Only the
 * mail, diamond, rank and news buttons get ButtonClickHandler; the energy area is fetched as a
 * sprite with no click wiring here. The two energy labels are plain UILabel components that get
 * fixed starting text during initialisation.
 */
using UnityEngine;

public class BaseUIHomeworldProps : UIBase, IFix {
    protected Transform mTopMiddle;
    protected UIZoomButton mBtnMail;
    protected UIProgress mExpBar;
    protected UIIconBox mIconBox;
    protected UILayout mLayout;
    protected UIZoomButton mBtnDiamond;
    protected UIZoomButton mBtnRank;
    protected UIZoomButton mBtnNews;
    protected Transform mNewMailTag;
    protected UIRichText mTxtNewMail;
    protected UISprite mSprMonthCard;
    protected UIRichText mTxtFp;
    protected UIRichText mTxtLv;
    protected UIRichText mTxtName;
    protected UIRichText mTxtVip;
    protected Transform mTopLeft;
    protected UISprite mBuyEnergyArea;
    protected UILabel mTxtEnergyTime;
    protected UILabel mTxtEnergy;
    protected UISprite mSprPropsBg;
    protected UIRichText mTxtGold;
    protected UIRichText mTxtMoney;
    protected UISprite mSprTop;



	
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIHomeworldProps", t, false);
		this.mTopMiddle = ObjectUtil.Find("TopMiddle", t).GetComponent<Transform>();
		this.mBtnMail = ObjectUtil.Find("TopMiddle/btnMail", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnMail.gameObject).onClick = ButtonClickHandler;
		this.mExpBar = ObjectUtil.Find("TopMiddle/expBar", t).GetComponent<UIProgress>();
		this.mIconBox = ObjectUtil.Find("TopMiddle/IconBox", t).GetComponent<UIIconBox>();
		this.mLayout = ObjectUtil.Find("TopMiddle/Layout", t).GetComponent<UILayout>();
		// These three buttons are found through the Layout node, which is itself kept as mLayout.
		this.mBtnDiamond = ObjectUtil.Find("TopMiddle/Layout/btnDiamond", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnDiamond.gameObject).onClick = ButtonClickHandler;
		this.mBtnRank = ObjectUtil.Find("TopMiddle/Layout/btnRank", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnRank.gameObject).onClick = ButtonClickHandler;
		this.mBtnNews = ObjectUtil.Find("TopMiddle/Layout/btnNews", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnNews.gameObject).onClick = ButtonClickHandler;
		// The new-mail tag and its text are kept as separate references, and the tag itself is
		// only a Transform.
		this.mNewMailTag = ObjectUtil.Find("TopMiddle/newMailTag", t).GetComponent<Transform>();
		this.mTxtNewMail = ObjectUtil.Find("TopMiddle/newMailTag/txtNewMail", t).GetComponent<UIRichText>();
		this.mSprMonthCard = ObjectUtil.Find("TopMiddle/SprMonthCard", t).GetComponent<UISprite>();
		this.mTxtFp = ObjectUtil.Find("TopMiddle/txtFp", t).GetComponent<UIRichText>();
		this.mTxtLv = ObjectUtil.Find("TopMiddle/txtLv", t).GetComponent<UIRichText>();
		this.mTxtName = ObjectUtil.Find("TopMiddle/txtName", t).GetComponent<UIRichText>();
		this.mTxtVip = ObjectUtil.Find("TopMiddle/txtVip", t).GetComponent<UIRichText>();
		this.mTopLeft = ObjectUtil.Find("TopLeft", t).GetComponent<Transform>();
		this.mBuyEnergyArea = ObjectUtil.Find("TopLeft/BuyEnergyArea", t).GetComponent<UISprite>();
		this.mTxtEnergyTime = ObjectUtil.Find("TopLeft/txtEnergyTime", t).GetComponent<UILabel>();
			// Sets fixed text straight after the lookup; it stays until other code writes to the
			// label.
			this.mTxtEnergyTime.text = "10:00";
		this.mTxtEnergy = ObjectUtil.Find("TopLeft/txtEnergy", t).GetComponent<UILabel>();
			// Same pattern as the timer label: a literal is written once at start-up.
			this.mTxtEnergy.text = "120/120";
		this.mSprPropsBg = ObjectUtil.Find("TopLeft/SprPropsBg", t).GetComponent<UISprite>();
		this.mTxtGold = ObjectUtil.Find("TopLeft/txtGold", t).GetComponent<UIRichText>();
		this.mTxtMoney = ObjectUtil.Find("TopLeft/txtMoney", t).GetComponent<UIRichText>();
		this.mSprTop = ObjectUtil.Find("SprTop", t).GetComponent<UISprite>();
		// Runs only after every field, including the two labels given text, is ready.
		base.Initialite(buttonType, tips);
	}
}
