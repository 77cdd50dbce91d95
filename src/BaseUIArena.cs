/*
 * Binds the arena screen's prefab to typed fields. Initialite loads the UIArena prefab under this
 * object's transform, looks up each child by its path, and stores the component in a protected
 * field for a subclass to fill in. The search, rank, camp, challenge-add and refresh buttons all
 * send their clicks to the one ButtonClickHandler. Several labels are given a starting text. Every
 * field is assigned before base.Initialite runs, which is why that call comes last.
 */
using UnityEngine;

// gen by uiprefab2cs
public class BaseUIArena : UIBase, IFix
{
    protected UIZoomButton mBtnSearch;
    protected UIZoomButton mBtnRank;
    protected UIRichText mRank;
    protected UIRichText mTimes;
    protected UIZoomButton mCampbtn;
    protected UIZoomButton mChallengeAddButton;
    protected UIRichText mChallengeCount;
    protected Transform mEnemyList;
    protected Transform mModel;
    /// <summary>
    /// m0 to m4 are the five model slots found at enemyList/model/0 through enemyList/model/4, so
    /// each field's digit matches its child name.
    /// </summary>
    protected UIModel m0;
    protected UIModel m1;
    protected UIModel m2;
    protected UIModel m3;
    protected UIModel m4;
    protected UIZoomButton mRefresh;
    protected UILayout mRefreshLayout;
    protected UISprite mRefreshIcon;
    protected UILabel mRefreshNum;
    protected UITexture mBg;
    protected UIPanel mUi;
    protected UIRecordBtn mUIRecordBtn;
    protected UILabel mLeftAreanLevel;
    protected UILabel mLeftAreanScores;
    protected UILabel mRightAreanLevel;
    protected UILabel mRightAreanScores;
    protected UIProgress mExpBar;
    protected UILabel mPlayerAreanLevel;
    protected UILabel mPlayerAreanScores;
    protected UIRichText mPlayerAttacks;
    override protected void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform thisTransform = transform;
        // The prefab is loaded under thisTransform before any lookup, and every Find path below is
        // relative to this transform; for example "btnRank/rank" is the rank child of btnRank.
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIArena", thisTransform, false);
        mBtnSearch = ObjectUtil.Find("btnSearch", thisTransform).GetComponent<UIZoomButton>();
        // With NGUI's UIEventListener the delegate receives the clicked GameObject, so
        // ButtonClickHandler has to tell these buttons apart by it. Plain assignment replaces any
        // onClick already set on that object rather than adding to it.
        UIEventListener.Get(mBtnSearch.gameObject).onClick = ButtonClickHandler;
        mBtnRank = ObjectUtil.Find("btnRank", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnRank.gameObject).onClick = ButtonClickHandler;
        mRank = ObjectUtil.Find("btnRank/rank", thisTransform).GetComponent<UIRichText>();
        mTimes = ObjectUtil.Find("btnRank/times", thisTransform).GetComponent<UIRichText>();
        mCampbtn = ObjectUtil.Find("campbtn", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCampbtn.gameObject).onClick = ButtonClickHandler;
        mChallengeAddButton = ObjectUtil.Find("challenge/challengeAddButton", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mChallengeAddButton.gameObject).onClick = ButtonClickHandler;
        mChallengeCount = ObjectUtil.Find("challenge/challengeCount", thisTransform).GetComponent<UIRichText>();
        // GetComponent<Transform> on a found child returns that child's own transform, so these
        // two fields hold the containers themselves.
        mEnemyList = ObjectUtil.Find("enemyList", thisTransform).GetComponent<Transform>();
        mModel = ObjectUtil.Find("enemyList/model", thisTransform).GetComponent<Transform>();
        m0 = ObjectUtil.Find("enemyList/model/0", thisTransform).GetComponent<UIModel>();
        m1 = ObjectUtil.Find("enemyList/model/1", thisTransform).GetComponent<UIModel>();
        m2 = ObjectUtil.Find("enemyList/model/2", thisTransform).GetComponent<UIModel>();
        m3 = ObjectUtil.Find("enemyList/model/3", thisTransform).GetComponent<UIModel>();
        m4 = ObjectUtil.Find("enemyList/model/4", thisTransform).GetComponent<UIModel>();
        mRefresh = ObjectUtil.Find("refresh", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mRefresh.gameObject).onClick = ButtonClickHandler;
        mRefreshLayout = ObjectUtil.Find("refresh/refreshLayout", thisTransform).GetComponent<UILayout>();
        mRefreshIcon = ObjectUtil.Find("refresh/refreshLayout/refreshIcon", thisTransform).GetComponent<UISprite>();
        mRefreshNum = ObjectUtil.Find("refresh/refreshLayout/refreshNum", thisTransform).GetComponent<UILabel>();
        // The refresh count starts at "0" and the arena level and score labels start empty until
        // real values are written into them.
        mRefreshNum.text = "0";
        mBg = ObjectUtil.Find("bg", thisTransform).GetComponent<UITexture>();
        mUi = ObjectUtil.Find("ui", thisTransform).GetComponent<UIPanel>();
        mUIRecordBtn = ObjectUtil.Find("UIRecordBtn", thisTransform).GetComponent<UIRecordBtn>();
        mLeftAreanLevel = ObjectUtil.Find("vs/Left/leftAreanLevel", thisTransform).GetComponent<UILabel>();
        mLeftAreanLevel.text = string.Empty;
        mLeftAreanScores = ObjectUtil.Find("vs/Left/leftAreanScores", thisTransform).GetComponent<UILabel>();
        mLeftAreanScores.text = string.Empty;
        mRightAreanLevel = ObjectUtil.Find("vs/Right/rightAreanLevel", thisTransform).GetComponent<UILabel>();
        mRightAreanLevel.text = string.Empty;
        mRightAreanScores = ObjectUtil.Find("vs/Right/rightAreanScores", thisTransform).GetComponent<UILabel>();
        mRightAreanScores.text = string.Empty;
        mExpBar = ObjectUtil.Find("vs/ExpBar", thisTransform).GetComponent<UIProgress>();
        mPlayerAreanLevel = ObjectUtil.Find("player/playerAreanLevel", thisTransform).GetComponent<UILabel>();
        mPlayerAreanLevel.text = string.Empty;
        mPlayerAreanScores = ObjectUtil.Find("player/playerAreanScores", thisTransform).GetComponent<UILabel>();
        mPlayerAreanScores.text = string.Empty;
        mPlayerAttacks = ObjectUtil.Find("player/playerAttacks", thisTransform).GetComponent<UIRichText>();
        // Runs last, after every field is set, so the base initialisation starts with all of this
        // panel's fields already bound.
        base.Initialite(buttonType, tips);
    }
}
