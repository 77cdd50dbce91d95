/*
 * Builds the ore screen by loading its prefab under this object's transform and caching its
 * widgets in protected fields. Initialite looks each widget up by its hierarchy path, wires the
 * camp and refresh buttons to the shared click handler, and writes starting text into the energy,
 * timer and rate labels. Only after all of that does it hand off to the base Initialite. The enemy
 * area holds five model slots, and the ui panel holds five rows reached through 'ui/0' to 'ui/4',
 * each with a name, info text, icon and rate label.
 */
using UnityEngine;

public class BaseUIOre : UIBase, IFix {
	#region Members
	protected UIZoomButton			mCampbtn;
	protected UIIconBox				mAimIconBox;
	protected UIProgress			mExpBar;
	protected UILabel				mTxtPKEnergy;
	protected UIRichText			mAimName;
	protected UIRichText			mItemType;
	protected UILabel				mTxtPKEnergyTime;
	protected Transform				mEnemyList;
	protected Transform				mModel;
	protected UIModel				m0;
	protected UIModel				m1;
	protected UIModel				m2;
	protected UIModel				m3;
	protected UIModel				m4;
	protected UIZoomButton			mRefreshBtn;
	protected UITexture				mBg;
	protected Transform				mTempBackground;
	protected UIPanel				mUi;
	protected UIRichText			mName;
	protected UIRichText			mInfo;
	protected UIIconBox				mOreicon;
	protected UILabel				mRate;
	protected UIRichText			mInfo1;
	protected UIRichText			mName1;
	protected UIIconBox				mOreicon1;
	protected UILabel				mRate1;
	protected UIRichText			mInfo2;
	protected UIRichText			mName2;
	protected UIIconBox				mOreicon2;
	protected UILabel				mRate2;
	protected UIRichText			mInfo3;
	protected UIRichText			mName3;
	protected UIIconBox				mOreicon3;
	protected UILabel				mRate3;
	protected UIRichText			mInfo4;
	protected UIRichText			mName4;
	protected UIIconBox				mOreicon4;
	protected UILabel				mRate4;
	protected UIRecordBtn			mUIRecordBtn;
	#endregion

	/// <summary>
	/// Every Find below searches from rootTransform, so the prefab load has to come first. Renaming
	/// a node in the prefab means changing the matching path string here.
	/// </summary>
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var rootTransform = this.transform;

		// Runs before any lookup so that the paths below are searched under the freshly loaded
		// hierarchy root.
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIOre", rootTransform, false);

		mCampbtn = ObjectUtil.Find( "campbtn", rootTransform).GetComponent<UIZoomButton>();
		// Plain assignment, not +=, replaces any click delegate already on this listener. The
		// refresh button gets the same handler, so the handler can tell the two buttons apart only
		// by the clicked object passed to it.
		UIEventListener.Get(mCampbtn.gameObject).onClick = ButtonClickHandler;

		mAimIconBox = ObjectUtil.Find( "aimOre/aimIconBox", rootTransform).GetComponent<UIIconBox>();

		mExpBar = ObjectUtil.Find( "aimOre/expBar", rootTransform).GetComponent<UIProgress>();

		mTxtPKEnergy = ObjectUtil.Find( "aimOre/txtPKEnergy", rootTransform).GetComponent<UILabel>();
		// Fixed starting text written at load. Nothing in this class changes it afterwards.
		mTxtPKEnergy.text = "活力:100/100";

		mAimName = ObjectUtil.Find( "aimOre/aimName", rootTransform).GetComponent<UIRichText>();

		mItemType = ObjectUtil.Find( "aimOre/itemType", rootTransform).GetComponent<UIRichText>();

		mTxtPKEnergyTime = ObjectUtil.Find( "aimOre/txtPKEnergyTime", rootTransform).GetComponent<UILabel>();
		mTxtPKEnergyTime.text = "00:00:00";

		// GetComponent<Transform>() yields the found object's own transform, so mEnemyList and
		// mModel are plain hierarchy handles rather than widget scripts.
		mEnemyList = ObjectUtil.Find( "enemyList", rootTransform).GetComponent<Transform>();

		mModel = ObjectUtil.Find( "enemyList/model", rootTransform).GetComponent<Transform>();

		// m0 to m4 are bound in order to the children named '0' to '4' under enemyList/model.
		m0 = ObjectUtil.Find( "enemyList/model/0", rootTransform).GetComponent<UIModel>();

		m1 = ObjectUtil.Find( "enemyList/model/1", rootTransform).GetComponent<UIModel>();

		m2 = ObjectUtil.Find( "enemyList/model/2", rootTransform).GetComponent<UIModel>();

		m3 = ObjectUtil.Find( "enemyList/model/3", rootTransform).GetComponent<UIModel>();

		m4 = ObjectUtil.Find( "enemyList/model/4", rootTransform).GetComponent<UIModel>();

		mRefreshBtn = ObjectUtil.Find( "refreshBtn", rootTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mRefreshBtn.gameObject).onClick = ButtonClickHandler;

		mBg = ObjectUtil.Find( "bg", rootTransform).GetComponent<UITexture>();

		mTempBackground = ObjectUtil.Find( "TempBackground", rootTransform).GetComponent<Transform>();

		mUi = ObjectUtil.Find( "ui", rootTransform).GetComponent<UIPanel>();

		// Row 0 uses unsuffixed fields (mName, mInfo, mOreicon, mRate). Rows 1 to 4 use the
		// suffixes 1 to 4, matching child names '1' to '4' under ui.
		mName = ObjectUtil.Find( "ui/0/name", rootTransform).GetComponent<UIRichText>();

		mInfo = ObjectUtil.Find( "ui/0/info", rootTransform).GetComponent<UIRichText>();

		mOreicon = ObjectUtil.Find( "ui/0/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate = ObjectUtil.Find( "ui/0/rate", rootTransform).GetComponent<UILabel>();
		// All five rate labels receive the same starting text.
		mRate.text = "60% 概率";

		mInfo1 = ObjectUtil.Find( "ui/1/info", rootTransform).GetComponent<UIRichText>();

		mName1 = ObjectUtil.Find( "ui/1/name", rootTransform).GetComponent<UIRichText>();

		mOreicon1 = ObjectUtil.Find( "ui/1/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate1 = ObjectUtil.Find( "ui/1/rate", rootTransform).GetComponent<UILabel>();
		mRate1.text = "60% 概率";

		mInfo2 = ObjectUtil.Find( "ui/2/info", rootTransform).GetComponent<UIRichText>();

		mName2 = ObjectUtil.Find( "ui/2/name", rootTransform).GetComponent<UIRichText>();

		mOreicon2 = ObjectUtil.Find( "ui/2/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate2 = ObjectUtil.Find( "ui/2/rate", rootTransform).GetComponent<UILabel>();
		mRate2.text = "60% 概率";

		mInfo3 = ObjectUtil.Find( "ui/3/info", rootTransform).GetComponent<UIRichText>();

		mName3 = ObjectUtil.Find( "ui/3/name", rootTransform).GetComponent<UIRichText>();

		mOreicon3 = ObjectUtil.Find( "ui/3/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate3 = ObjectUtil.Find( "ui/3/rate", rootTransform).GetComponent<UILabel>();
		mRate3.text = "60% 概率";

		mInfo4 = ObjectUtil.Find( "ui/4/info", rootTransform).GetComponent<UIRichText>();

		mName4 = ObjectUtil.Find( "ui/4/name", rootTransform).GetComponent<UIRichText>();

		mOreicon4 = ObjectUtil.Find( "ui/4/oreicon", rootTransform).GetComponent<UIIconBox>();

		mRate4 = ObjectUtil.Find( "ui/4/rate", rootTransform).GetComponent<UILabel>();
		mRate4.text = "60% 概率";

		// The record button is cached as a UIRecordBtn component found directly under the root.
		mUIRecordBtn = ObjectUtil.Find( "UIRecordBtn", rootTransform).GetComponent<UIRecordBtn>();

		// Called last, once every field above has been assigned.
		base.Initialite(buttonType, tips);
	}
}
