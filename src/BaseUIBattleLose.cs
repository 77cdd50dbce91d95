/*
 * Builds the battle-defeat screen. It loads the UIBattleLose prefab under this object's transform,
 * then finds each named child by its path and stores its component in a protected field. The
 * children fall into sections: enemy, loss guide, movie, ore, arena, activity, boss, PvP replay,
 * experience, gold and sky, and each section's widgets are found under that root's path. The four
 * loss-guide buttons are the only controls wired here, and all of them go to one click handler.
 * Every field stays null until Initialite has run.
 */
using UnityEngine;

/// <summary>
/// Fields are only assigned in Initialite; nothing here gives them values, text or visibility.
/// </summary>
public class BaseUIBattleLose : UIBase, IFix {
	protected UIBattleEndBtn mBattleEndBtn;
	protected UnityEngine.Transform mEnemy;
	protected UIRichText mTxtReturnValue;

	/// <summary>
	/// The loss-guide root holds a layout container, and its four buttons share one click handler.
	/// </summary>
	protected UnityEngine.Transform mLossGuide;
	protected UILayout mLossContainer;
	protected UIZoomButton mBtn1;
	protected UIZoomButton mBtn2;
	protected UIZoomButton mBtn3;
	protected UIZoomButton mBtn4;
	protected UnityEngine.Transform mMovie;
	protected UISprite mIconWin;
	protected UISprite mBg;
	protected UISprite mDaoright;
	protected UISprite mDaoleft;
	protected UnityEngine.Transform mEffectLeft;
	protected UnityEngine.Transform mEffectRight;
	protected UnityEngine.Transform mOre;
	protected UnityEngine.Transform mArena;
	protected UIIconBox mArenaIconBox;
	protected UIRichText mTxtVsInfo;
	protected UnityEngine.Transform mActivity;
	protected UnityEngine.Transform mBoss;
	protected UIIconBox mFriendBossIconBox;
	protected UIRichText mTxtBossDamage;
	protected UnityEngine.Transform mPvpReply;
	protected UIRichText mTxtPlayerName;
	protected UIRichText mTxtEnemyName;
	protected UnityEngine.Transform mRewardExp;
	protected UIProgress mEnemyExpBar;
	protected UIRichText mPlayerExp;
	protected UIRichText mPlayerLevel;
	protected UnityEngine.Transform mParticleLevelUp;
	protected UnityEngine.Transform mRewardGold;
	protected UIRichText mPlayerGold;
	protected UnityEngine.Transform mSky;
	protected UIRichText mTxtSkyTip;

	/// <summary>
	/// The prefab is loaded first because every lookup below searches the hierarchy it creates
	/// under this transform. Each path must match the prefab's child names exactly.
	/// </summary>
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null) {
		UnityEngine.Transform parentTransform = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIBattleLose", parentTransform, false);
		mBattleEndBtn = ObjectUtil.Find("BattleEndBtn", parentTransform).GetComponent<UIBattleEndBtn>();
		// Each section root is fetched as its Transform, which is the object the path names, so
		// later child access or changes to the whole section can start from it.
		mEnemy = ObjectUtil.Find("enemy", parentTransform).GetComponent<UnityEngine.Transform>();
		mTxtReturnValue = ObjectUtil.Find("enemy/txtReturnValue", parentTransform).GetComponent<UIRichText>();
		mLossGuide = ObjectUtil.Find("lossGuide", parentTransform).GetComponent<UnityEngine.Transform>();
		mLossContainer = ObjectUtil.Find("lossGuide/lossContainer", parentTransform).GetComponent<UILayout>();
		mBtn1 = ObjectUtil.Find("lossGuide/lossContainer/btn1", parentTransform).GetComponent<UIZoomButton>();
		// Plain assignment, not +=, replaces any click delegate already on the listener. All four
		// buttons route to the same handler, so it can tell them apart only by the clicked object
		// it is given.
		UIEventListener.Get(mBtn1.gameObject).onClick = this.ButtonClickHandler;
		mBtn2 = ObjectUtil.Find("lossGuide/lossContainer/btn2", parentTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtn2.gameObject).onClick = this.ButtonClickHandler;
		mBtn3 = ObjectUtil.Find("lossGuide/lossContainer/btn3", parentTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtn3.gameObject).onClick = this.ButtonClickHandler;
		mBtn4 = ObjectUtil.Find("lossGuide/lossContainer/btn4", parentTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtn4.gameObject).onClick = this.ButtonClickHandler;
		mMovie = ObjectUtil.Find("movie", parentTransform).GetComponent<UnityEngine.Transform>();
		mIconWin = ObjectUtil.Find("movie/iconWin", parentTransform).GetComponent<UISprite>();
		// Unlike the victory screen, the backdrop, blades and effects sit under a gray child of
		// movie, so these paths go through movie/gray.
		mBg = ObjectUtil.Find("movie/gray/bg", parentTransform).GetComponent<UISprite>();
		mDaoright = ObjectUtil.Find("movie/gray/daoright", parentTransform).GetComponent<UISprite>();
		mDaoleft = ObjectUtil.Find("movie/gray/daoleft", parentTransform).GetComponent<UISprite>();
		mEffectLeft = ObjectUtil.Find("movie/gray/effectLeft", parentTransform).GetComponent<UnityEngine.Transform>();
		mEffectRight = ObjectUtil.Find("movie/gray/effectRight", parentTransform).GetComponent<UnityEngine.Transform>();
		// The ore and activity roots are cached bare, with no child widgets looked up under them.
		mOre = ObjectUtil.Find("ore", parentTransform).GetComponent<UnityEngine.Transform>();
		mArena = ObjectUtil.Find("arena", parentTransform).GetComponent<UnityEngine.Transform>();
		mArenaIconBox = ObjectUtil.Find("arena/arenaIconBox", parentTransform).GetComponent<UIIconBox>();
		mTxtVsInfo = ObjectUtil.Find("arena/txtVsInfo", parentTransform).GetComponent<UIRichText>();
		mActivity = ObjectUtil.Find("activity", parentTransform).GetComponent<UnityEngine.Transform>();
		mBoss = ObjectUtil.Find("boss", parentTransform).GetComponent<UnityEngine.Transform>();
		mFriendBossIconBox = ObjectUtil.Find("boss/friendBossIconBox", parentTransform).GetComponent<UIIconBox>();
		mTxtBossDamage = ObjectUtil.Find("boss/txtBossDamage", parentTransform).GetComponent<UIRichText>();
		mPvpReply = ObjectUtil.Find("pvpReply", parentTransform).GetComponent<UnityEngine.Transform>();
		mTxtPlayerName = ObjectUtil.Find("pvpReply/txtPlayerName", parentTransform).GetComponent<UIRichText>();
		mTxtEnemyName = ObjectUtil.Find("pvpReply/txtEnemyName", parentTransform).GetComponent<UIRichText>();
		mRewardExp = ObjectUtil.Find("rewardExp", parentTransform).GetComponent<UnityEngine.Transform>();
		mEnemyExpBar = ObjectUtil.Find("rewardExp/enemyExpBar", parentTransform).GetComponent<UIProgress>();
		mPlayerExp = ObjectUtil.Find("rewardExp/playerExp", parentTransform).GetComponent<UIRichText>();
		mPlayerLevel = ObjectUtil.Find("rewardExp/playerLevel", parentTransform).GetComponent<UIRichText>();
		mParticleLevelUp = ObjectUtil.Find("rewardExp/particleLevelUp", parentTransform).GetComponent<UnityEngine.Transform>();
		mRewardGold = ObjectUtil.Find("rewardGold", parentTransform).GetComponent<UnityEngine.Transform>();
		mPlayerGold = ObjectUtil.Find("rewardGold/playerGold", parentTransform).GetComponent<UIRichText>();
		mSky = ObjectUtil.Find("sky", parentTransform).GetComponent<UnityEngine.Transform>();
		mTxtSkyTip = ObjectUtil.Find("sky/txtSkyTip", parentTransform).GetComponent<UIRichText>();
		// Base initialisation runs last, after every field has been assigned.
		base.Initialite(buttonType, tips);
	}
}
