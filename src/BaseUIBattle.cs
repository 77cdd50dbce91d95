/*
 * Builds the battle screen by loading the UIBattle prefab under this object and binding its
 * widgets to typed, protected fields. Initialite finds each widget by its path inside the loaded
 * prefab, stores the matching component, points three buttons at one click handler, and then hands
 * off to the base initialisation. The fields follow the prefab's regions: the lower region with
 * player skill icons, the center tip effects, the resource counters, the upper region with enemy
 * icons and buttons, the top-left info panels, and per-slot hero job widgets for both sides.
 * Nothing here sets widget contents or visibility; subclasses work with the fields after
 * initialisation.
 */
using UnityEngine;

/// <summary>
/// In this class the fields are assigned only in Initialite, so they stay null until it has run,
/// and derived code must not read them earlier.
/// </summary>
public class BaseUIBattle : UIBase, IFix
{
    /// <summary>
    /// Root of the lower region; every path bound below it begins with "downRegion/".
    /// </summary>
    protected Transform mDownRegion;
    protected UIChatHomeworld mUIChatHomeworld;
    protected Transform mPointSkillTip;
    protected Transform mSkillTip;
    protected UIRichText mTxtSkillTip;
    protected Transform mPlayericons;
    protected Transform mPlayerIconReady;
    protected Transform mParticleFireMag;
    protected Transform mParticleFirePhy;
    protected Transform mParticleMoveMag;
    protected Transform mParticleMovePhy;
    protected Transform mParticleReadyPhy;
    protected Transform mParticleReadyMag;
    /// <summary>
    /// The single icon under playerIconReady, which sits beside the Mag and Phy pairs of ready,
    /// move and fire particle transforms declared above.
    /// </summary>
    protected UIIconBox mIconBox;
    protected Transform mPlayerFitSkillicons;
    /// <summary>
    /// mIconBox1 to mIconBox5 are slots 0 to 4 of playerFitSkillicons, so slot n maps to
    /// mIconBox(n+1); for example, slot 4 is mIconBox5.
    /// </summary>
    protected UIIconBox mIconBox1;
    protected UIIconBox mIconBox2;
    protected UIIconBox mIconBox3;
    protected UIIconBox mIconBox4;
    protected UIIconBox mIconBox5;
    protected Transform mPlayerSkillicons;
    /// <summary>
    /// mIconBox6 to mIconBox10 are slots 0 to 4 of playerSkillicons, so slot n maps to
    /// mIconBox(n+6); for example, slot 2 is mIconBox8.
    /// </summary>
    protected UIIconBox mIconBox6;
    protected UIIconBox mIconBox7;
    protected UIIconBox mIconBox8;
    protected UIIconBox mIconBox9;
    protected UIIconBox mIconBox10;
    protected Transform mPlayerSubBlood;
    /// <summary>
    /// The unsuffixed mTempIconBox is slot 0 of playerSubBlood, and mTempIconBox1 to mTempIconBox4
    /// match node indices 1 to 4 directly.
    /// </summary>
    protected UIIconBox mTempIconBox;
    protected UIIconBox mTempIconBox1;
    protected UIIconBox mTempIconBox2;
    protected UIIconBox mTempIconBox3;
    protected UIIconBox mTempIconBox4;
    protected UISprite mIconSkillMovie;
    protected Transform mTipEffect;
    protected UISprite mSpBossEffect;
    protected UISprite mSpFightTip;
    protected Transform mParticleFightTipEffect;
    protected Transform mResource;
    protected UISprite mBox_bg;
    protected UISprite mCard_bg;
    protected UIRichText mCardCount;
    protected UIRichText mBoxCount;
    protected UIRichText mMoneyCount;
    protected UISprite mMoney_bg;
    protected Transform mUpRegion;
    protected UIZoomButton mBtnOperate;
    protected Transform mEnemyFitSkillicons;
    /// <summary>
    /// mIconBox11 to mIconBox15 are slots 0 to 4 of enemyFitSkillicons, so slot n maps to
    /// mIconBox(n+11); for example, slot 3 is mIconBox14.
    /// </summary>
    protected UIIconBox mIconBox11;
    protected UIIconBox mIconBox12;
    protected UIIconBox mIconBox13;
    protected UIIconBox mIconBox14;
    protected UIIconBox mIconBox15;
    protected Transform mEnemySkillicons;
    /// <summary>
    /// mIconBox16 to mIconBox20 are slots 0 to 4 of enemySkillicons, so slot n maps to
    /// mIconBox(n+16); for example, slot 3 is mIconBox19.
    /// </summary>
    protected UIIconBox mIconBox16;
    protected UIIconBox mIconBox17;
    protected UIIconBox mIconBox18;
    protected UIIconBox mIconBox19;
    protected UIIconBox mIconBox20;
    protected Transform mEnemyIconReady;
    /// <summary>
    /// The enemy counterpart of mIconBox, found under enemyIconReady rather than playerIconReady.
    /// </summary>
    protected UIIconBox mIconBox21;
    protected UIZoomButton mTimeScaleButton;
    protected UIRichText mTimeScaleText;
    protected Transform mParticleSpeedUp;
    protected UIRichText mTxtRoundTip;
    protected UIZoomButton mBtnEscape;
    protected Transform mPageTopLeft;
    protected Transform mActivityTwo;
    protected Transform mActivityPlayer;
    /// <summary>
    /// Three player icons and three enemy icons, with the digit in each field name matching the
    /// digit in its node name.
    /// </summary>
    protected UIIconBox mPlayer0;
    protected UIIconBox mPlayer1;
    protected UIIconBox mPlayer2;
    protected Transform mActivityEnemy;
    protected UIIconBox mEnemy0;
    protected UIIconBox mEnemy1;
    protected UIIconBox mEnemy2;
    protected Transform mDungeonProgress;
    protected Transform mMapstart;
    protected UISprite mJiantou;
    protected Transform mFriendBoss;
    protected Transform mBossBuffPoint;
    protected UIIconBox mFriendBossIconBox;
    protected UIRichText mFriendBossVsName;
    protected Transform mFriendBossProgress;
    protected UISprite mGreen;
    protected UIRichText mTxtBossHp;
    protected Transform mSky;
    protected UIIconBox mSkyIconBox;
    protected UIRichText mSkyVsName;
    protected Transform mVsInfo;
    protected UIRichText mVsName;
    protected Transform mPlayerUI;
    /// <summary>
    /// The unsuffixed mHeroJob is playerUI slot 0, and mHeroJob1 to mHeroJob4 match slots 1 to 4
    /// directly.
    /// </summary>
    protected UIHeroJob mHeroJob;
    protected UIHeroJob mHeroJob1;
    protected UIHeroJob mHeroJob2;
    protected UIHeroJob mHeroJob3;
    protected UIHeroJob mHeroJob4;
    protected Transform mEnemyUI;
    /// <summary>
    /// mHeroJob5 to mHeroJob9 are enemyUI slots 0 to 4, so enemy slot n maps to mHeroJob(n+5); for
    /// example, slot 2 is mHeroJob7.
    /// </summary>
    protected UIHeroJob mHeroJob5;
    protected UIHeroJob mHeroJob6;
    protected UIHeroJob mHeroJob7;
    protected UIHeroJob mHeroJob8;
    protected UIHeroJob mHeroJob9;

    #region Initialization
    /// <summary>
    /// The order of steps matters. The prefab is loaded first because every lookup searches inside
    /// it, and base.Initialite runs only after every field is assigned. buttonType and tips are
    /// passed through unchanged, and tips defaults to null.
    /// </summary>
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        // The UI's own transform serves as both the parent the prefab is loaded under and the root
        // that every path is resolved from, so paths start at the prefab's top-level nodes such as
        // downRegion.
        Transform go = base.transform;
        // This must come before any Find call, because the nodes being searched for exist only
        // once the prefab is loaded under go.
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIBattle", go, false);
        // GetComponent<Transform> returns the node's own Transform, which every GameObject has, so
        // such fields hold a handle to a container node rather than a widget. Each path string
        // must match the prefab's node names exactly, including the spellings BottonRight and
        // BottomLeft used side by side; renaming a prefab node means changing its string here.
        mDownRegion = ObjectUtil.Find("downRegion", go).GetComponent<Transform>();
        mUIChatHomeworld = ObjectUtil.Find("downRegion/BottomLeft/UIChatHomeworld", go).GetComponent<UIChatHomeworld>();
        mPointSkillTip = ObjectUtil.Find("downRegion/BottonRight/pointSkillTip", go).GetComponent<Transform>();
        mSkillTip = ObjectUtil.Find("downRegion/BottonRight/pointSkillTip/skillTip", go).GetComponent<Transform>();
        mTxtSkillTip = ObjectUtil.Find("downRegion/BottonRight/pointSkillTip/skillTip/txtSkillTip", go).GetComponent<UIRichText>();
        mPlayericons = ObjectUtil.Find("downRegion/BottonRight/playericons", go).GetComponent<Transform>();
        mPlayerIconReady = ObjectUtil.Find("downRegion/BottonRight/playericons/playerIconReady", go).GetComponent<Transform>();
        mParticleFireMag = ObjectUtil.Find("downRegion/BottonRight/playericons/playerIconReady/moveToFire/particleFireMag", go).GetComponent<Transform>();
        mParticleFirePhy = ObjectUtil.Find("downRegion/BottonRight/playericons/playerIconReady/moveToFire/particleFirePhy", go).GetComponent<Transform>();
        mParticleMoveMag = ObjectUtil.Find("downRegion/BottonRight/playericons/playerIconReady/moveToFire/particleMoveMag", go).GetComponent<Transform>();
        mParticleMovePhy = ObjectUtil.Find("downRegion/BottonRight/playericons/playerIconReady/moveToFire/particleMovePhy", go).GetComponent<Transform>();
        mParticleReadyPhy = ObjectUtil.Find("downRegion/BottonRight/playericons/playerIconReady/particleReadyPhy", go).GetComponent<Transform>();
        mParticleReadyMag = ObjectUtil.Find("downRegion/BottonRight/playericons/playerIconReady/particleReadyMag", go).GetComponent<Transform>();
        mIconBox = ObjectUtil.Find("downRegion/BottonRight/playericons/playerIconReady/IconBox", go).GetComponent<UIIconBox>();
        mPlayerFitSkillicons = ObjectUtil.Find("downRegion/BottonRight/playericons/playerFitSkillicons", go).GetComponent<Transform>();
        mIconBox1 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerFitSkillicons/0/IconBox", go).GetComponent<UIIconBox>();
        mIconBox2 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerFitSkillicons/1/IconBox", go).GetComponent<UIIconBox>();
        mIconBox3 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerFitSkillicons/2/IconBox", go).GetComponent<UIIconBox>();
        mIconBox4 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerFitSkillicons/3/IconBox", go).GetComponent<UIIconBox>();
        mIconBox5 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerFitSkillicons/4/IconBox", go).GetComponent<UIIconBox>();
        mPlayerSkillicons = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSkillicons", go).GetComponent<Transform>();
        mIconBox6 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSkillicons/0/IconBox", go).GetComponent<UIIconBox>();
        mIconBox7 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSkillicons/1/IconBox", go).GetComponent<UIIconBox>();
        mIconBox8 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSkillicons/2/IconBox", go).GetComponent<UIIconBox>();
        mIconBox9 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSkillicons/3/IconBox", go).GetComponent<UIIconBox>();
        mIconBox10 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSkillicons/4/IconBox", go).GetComponent<UIIconBox>();
        mPlayerSubBlood = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSubBlood", go).GetComponent<Transform>();
        // Each slot under playerSubBlood is searched for a node named TempIconBox, not IconBox as
        // in the two skill rows above.
        mTempIconBox = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSubBlood/0/TempIconBox", go).GetComponent<UIIconBox>();
        mTempIconBox1 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSubBlood/1/TempIconBox", go).GetComponent<UIIconBox>();
        mTempIconBox2 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSubBlood/2/TempIconBox", go).GetComponent<UIIconBox>();
        mTempIconBox3 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSubBlood/3/TempIconBox", go).GetComponent<UIIconBox>();
        mTempIconBox4 = ObjectUtil.Find("downRegion/BottonRight/playericons/playerSubBlood/4/TempIconBox", go).GetComponent<UIIconBox>();
        // iconSkillMovie is a sibling of playericons under BottonRight, not part of either icon
        // row.
        mIconSkillMovie = ObjectUtil.Find("downRegion/BottonRight/iconSkillMovie", go).GetComponent<UISprite>();
        // centerRegion itself gets no field; only tipEffect and its three children are bound.
        mTipEffect = ObjectUtil.Find("centerRegion/tipEffect", go).GetComponent<Transform>();
        mSpBossEffect = ObjectUtil.Find("centerRegion/tipEffect/spBossEffect", go).GetComponent<UISprite>();
        mSpFightTip = ObjectUtil.Find("centerRegion/tipEffect/spFightTip", go).GetComponent<UISprite>();
        mParticleFightTipEffect = ObjectUtil.Find("centerRegion/tipEffect/particleFightTipEffect", go).GetComponent<Transform>();
        // The resource counters sit directly under the root, outside both the lower and upper
        // regions.
        mResource = ObjectUtil.Find("resource", go).GetComponent<Transform>();
        mBox_bg = ObjectUtil.Find("resource/box_bg", go).GetComponent<UISprite>();
        mCard_bg = ObjectUtil.Find("resource/card_bg", go).GetComponent<UISprite>();
        mCardCount = ObjectUtil.Find("resource/cardCount", go).GetComponent<UIRichText>();
        mBoxCount = ObjectUtil.Find("resource/boxCount", go).GetComponent<UIRichText>();
        mMoneyCount = ObjectUtil.Find("resource/moneyCount", go).GetComponent<UIRichText>();
        mMoney_bg = ObjectUtil.Find("resource/money_bg", go).GetComponent<UISprite>();
        mUpRegion = ObjectUtil.Find("upRegion", go).GetComponent<Transform>();
        mBtnOperate = ObjectUtil.Find("upRegion/TopRight/btnOperate", go).GetComponent<UIZoomButton>();
        // UIEventListener.Get returns the listener on the button's GameObject and adds one if none
        // exists. Assigning onClick with = replaces any earlier delegate rather than adding to it.
        UIEventListener.Get(mBtnOperate.gameObject).onClick = ButtonClickHandler;
        mEnemyFitSkillicons = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemyFitSkillicons", go).GetComponent<Transform>();
        mIconBox11 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemyFitSkillicons/0/IconBox", go).GetComponent<UIIconBox>();
        mIconBox12 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemyFitSkillicons/1/IconBox", go).GetComponent<UIIconBox>();
        mIconBox13 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemyFitSkillicons/2/IconBox", go).GetComponent<UIIconBox>();
        mIconBox14 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemyFitSkillicons/3/IconBox", go).GetComponent<UIIconBox>();
        mIconBox15 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemyFitSkillicons/4/IconBox", go).GetComponent<UIIconBox>();
        mEnemySkillicons = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemySkillicons", go).GetComponent<Transform>();
        mIconBox16 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemySkillicons/0/IconBox", go).GetComponent<UIIconBox>();
        mIconBox17 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemySkillicons/1/IconBox", go).GetComponent<UIIconBox>();
        mIconBox18 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemySkillicons/2/IconBox", go).GetComponent<UIIconBox>();
        mIconBox19 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemySkillicons/3/IconBox", go).GetComponent<UIIconBox>();
        mIconBox20 = ObjectUtil.Find("upRegion/TopRight/enemyicons/enemySkillicons/4/IconBox", go).GetComponent<UIIconBox>();
        // The enemy ready icon sits under an extra "ready" node, which has no field of its own.
        mEnemyIconReady = ObjectUtil.Find("upRegion/TopRight/enemyicons/ready/enemyIconReady", go).GetComponent<Transform>();
        mIconBox21 = ObjectUtil.Find("upRegion/TopRight/enemyicons/ready/enemyIconReady/IconBox", go).GetComponent<UIIconBox>();
        mTimeScaleButton = ObjectUtil.Find("upRegion/TopRight/TimeScaleButton", go).GetComponent<UIZoomButton>();
        // The same handler serves btnOperate, TimeScaleButton and btnEscape. NGUI passes the
        // clicked GameObject, so the handler has to tell the buttons apart by that argument.
        UIEventListener.Get(mTimeScaleButton.gameObject).onClick = ButtonClickHandler;
        mTimeScaleText = ObjectUtil.Find("upRegion/TopRight/TimeScaleButton/TimeScaleText", go).GetComponent<UIRichText>();
        mParticleSpeedUp = ObjectUtil.Find("upRegion/TopRight/TimeScaleButton/particleSpeedUp", go).GetComponent<Transform>();
        // txtRoundTip is the only node bound from upRegion/Top.
        mTxtRoundTip = ObjectUtil.Find("upRegion/Top/txtRoundTip", go).GetComponent<UIRichText>();
        mBtnEscape = ObjectUtil.Find("upRegion/TopLeft/btnEscape", go).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnEscape.gameObject).onClick = ButtonClickHandler;
        mPageTopLeft = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft", go).GetComponent<Transform>();
        mActivityTwo = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo", go).GetComponent<Transform>();
        mActivityPlayer = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo/activityPlayer", go).GetComponent<Transform>();
        // The player and enemy rows under activityTwo each have three icon nodes, numbered 0 to 2.
        mPlayer0 = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo/activityPlayer/player0", go).GetComponent<UIIconBox>();
        mPlayer1 = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo/activityPlayer/player1", go).GetComponent<UIIconBox>();
        mPlayer2 = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo/activityPlayer/player2", go).GetComponent<UIIconBox>();
        mActivityEnemy = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo/activityEnemy", go).GetComponent<Transform>();
        mEnemy0 = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo/activityEnemy/enemy0", go).GetComponent<UIIconBox>();
        mEnemy1 = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo/activityEnemy/enemy1", go).GetComponent<UIIconBox>();
        mEnemy2 = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/activityTwo/activityEnemy/enemy2", go).GetComponent<UIIconBox>();
        mDungeonProgress = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/dungeonProgress", go).GetComponent<Transform>();
        // jiantou is bound as a sprite under mapstart, while mapstart and dungeonProgress are kept
        // only as container transforms.
        mMapstart = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/dungeonProgress/mapstart", go).GetComponent<Transform>();
        mJiantou = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/dungeonProgress/mapstart/jiantou", go).GetComponent<UISprite>();
        mFriendBoss = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/friendBoss", go).GetComponent<Transform>();
        mBossBuffPoint = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/friendBoss/bossBuffPoint", go).GetComponent<Transform>();
        // friendBoss and sky each have their own vsInfo child. Because the full path includes the
        // parent, these differ from the vsInfo node directly under pageTopLeft bound further down.
        mFriendBossIconBox = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/friendBoss/vsInfo/friendBossIconBox", go).GetComponent<UIIconBox>();
        mFriendBossVsName = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/friendBoss/vsInfo/friendBossVsName", go).GetComponent<UIRichText>();
        mFriendBossProgress = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/friendBoss/vsInfo/friendBossProgress", go).GetComponent<Transform>();
        // The green sprite and the txtBossHp text are both children of friendBossProgress, so
        // moving either one out of that node in the prefab breaks its path here.
        mGreen = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/friendBoss/vsInfo/friendBossProgress/green", go).GetComponent<UISprite>();
        mTxtBossHp = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/friendBoss/vsInfo/friendBossProgress/txtBossHp", go).GetComponent<UIRichText>();
        mSky = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/sky", go).GetComponent<Transform>();
        mSkyIconBox = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/sky/vsInfo/skyIconBox", go).GetComponent<UIIconBox>();
        mSkyVsName = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/sky/vsInfo/skyVsName", go).GetComponent<UIRichText>();
        // This vsInfo sits directly under pageTopLeft and carries only vsName, unlike the
        // friendBoss and sky versions, which also hold an icon box.
        mVsInfo = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/vsInfo", go).GetComponent<Transform>();
        mVsName = ObjectUtil.Find("upRegion/TopLeft/pageTopLeft/vsInfo/vsName", go).GetComponent<UIRichText>();
        // The player side has five hero job slots, numbered 0 to 4, each looked up through its own
        // heroJob child.
        mPlayerUI = ObjectUtil.Find("playerUI", go).GetComponent<Transform>();
        mHeroJob = ObjectUtil.Find("playerUI/0/heroJob", go).GetComponent<UIHeroJob>();
        mHeroJob1 = ObjectUtil.Find("playerUI/1/heroJob", go).GetComponent<UIHeroJob>();
        mHeroJob2 = ObjectUtil.Find("playerUI/2/heroJob", go).GetComponent<UIHeroJob>();
        mHeroJob3 = ObjectUtil.Find("playerUI/3/heroJob", go).GetComponent<UIHeroJob>();
        mHeroJob4 = ObjectUtil.Find("playerUI/4/heroJob", go).GetComponent<UIHeroJob>();
        // The enemy side mirrors playerUI with five slots, and its field numbering continues from
        // the player fields instead of restarting.
        mEnemyUI = ObjectUtil.Find("enemyUI", go).GetComponent<Transform>();
        mHeroJob5 = ObjectUtil.Find("enemyUI/0/heroJob", go).GetComponent<UIHeroJob>();
        mHeroJob6 = ObjectUtil.Find("enemyUI/1/heroJob", go).GetComponent<UIHeroJob>();
        mHeroJob7 = ObjectUtil.Find("enemyUI/2/heroJob", go).GetComponent<UIHeroJob>();
        mHeroJob8 = ObjectUtil.Find("enemyUI/3/heroJob", go).GetComponent<UIHeroJob>();
        mHeroJob9 = ObjectUtil.Find("enemyUI/4/heroJob", go).GetComponent<UIHeroJob>();

        // This runs last, so anything the base initialisation triggers, including overridden
        // members it may call, already finds every field assigned.
        base.Initialite(buttonType, tips);
    }
    #endregion
}
