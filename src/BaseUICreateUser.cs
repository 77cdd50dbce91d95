/// <summary>
/// ui创建角色界面代码
/// </summary>
public class BaseUICreateUser : UIBase, IFix
{
    protected UnityEngine.Transform mState0;
    protected UnityEngine.Transform mTargetUI;
    protected UnityEngine.Transform mTarget1;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnChoose1;
    protected UIHeroJob mHeroJob;
    protected UnityEngine.Transform mTarget0;
    protected UIHeroJob mHeroJob1;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnChoose0;
    protected UnityEngine.Transform mTarget2;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnChoose2;
    protected UIHeroJob mHeroJob2;
    protected UnityEngine.Transform mState1;
    protected UIHeroStar mHeroStar;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mLeftButton;
    protected UIRichText mSelectedLabel;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mRightButton;
    protected UIHeroJob mHeroJobCurrent;
    protected UIRichText mHeroNameLabel;
    protected UISprite mTrigger;
    protected UnityEngine.Transform mState2;
    protected UnityEngine.Transform mSpTalk;
    protected UnityEngine.Transform mPageCreate;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mEnterButton;
    protected UIInput mNicknameInput;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mRandomButton;
    protected UIRichText mTxtSuccess;
    /// <summary>
    /// Builds the screen by loading the UICreateUser prefab under this object's own transform, then
    /// finding every child by a path relative to that transform and storing the typed component in
    /// a field. The prefab must hold each path with the named component type; for each button the
    /// component's gameObject is read on the very next line to attach the listener.
    /// </summary>
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform curTransform = transform;
        // LoadUIPrefab is given curTransform, and every later Find searches beneath that same
        // transform, so the load has to come before any lookup.
        LoadUIPrefab("UI/UIPrefabs/UICreateUser", curTransform, false);
        // Root of the first of three sibling groups, State0, State1 and State2; each group's
        // widgets are found by paths beneath its root.
        mState0 = ObjectUtil.Find("State0", curTransform).GetComponent<UnityEngine.Transform>();
        mTargetUI = ObjectUtil.Find("State0/targetUI", curTransform).GetComponent<UnityEngine.Transform>();
        mTarget1 = ObjectUtil.Find("State0/targetUI/target1", curTransform).GetComponent<UnityEngine.Transform>();
        mBtnChoose1 = ObjectUtil.Find("State0/targetUI/target1/btnChoose1", curTransform).GetComponent<UIZoomButton>();
        // Assignment replaces any onClick delegate the listener already held, so
        // ButtonClickHandler becomes this button's only click handler. All seven buttons on this
        // screen share that one handler, so any per-button behaviour has to be chosen inside it
        // from the clicked object.
        UIEventListener.Get(mBtnChoose1.gameObject).onClick = ButtonClickHandler;
        // This HeroJob sits under target1, yet it goes into mHeroJob; the suffix on mHeroJob,
        // mHeroJob1 and mHeroJob2 does not follow the target index.
        mHeroJob = ObjectUtil.Find("State0/targetUI/target1/HeroJob", curTransform).GetComponent<UIHeroJob>();
        mTarget0 = ObjectUtil.Find("State0/targetUI/target0", curTransform).GetComponent<UnityEngine.Transform>();
        // target0's HeroJob goes into mHeroJob1, while target1's went into mHeroJob above.
        mHeroJob1 = ObjectUtil.Find("State0/targetUI/target0/HeroJob", curTransform).GetComponent<UIHeroJob>();
        mBtnChoose0 = ObjectUtil.Find("State0/targetUI/target0/btnChoose0", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnChoose0.gameObject).onClick = ButtonClickHandler;
        mTarget2 = ObjectUtil.Find("State0/targetUI/target2", curTransform).GetComponent<UnityEngine.Transform>();
        mBtnChoose2 = ObjectUtil.Find("State0/targetUI/target2/btnChoose2", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnChoose2.gameObject).onClick = ButtonClickHandler;
        mHeroJob2 = ObjectUtil.Find("State0/targetUI/target2/HeroJob", curTransform).GetComponent<UIHeroJob>();
        mState1 = ObjectUtil.Find("State1", curTransform).GetComponent<UnityEngine.Transform>();
        mHeroStar = ObjectUtil.Find("State1/HeroStar", curTransform).GetComponent<UIHeroStar>();
        mLeftButton = ObjectUtil.Find("State1/LeftButton", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mLeftButton.gameObject).onClick = ButtonClickHandler;
        mSelectedLabel = ObjectUtil.Find("State1/SelectedLabel", curTransform).GetComponent<UIRichText>();
        mRightButton = ObjectUtil.Find("State1/RightButton", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mRightButton.gameObject).onClick = ButtonClickHandler;
        mHeroJobCurrent = ObjectUtil.Find("State1/HeroJobCurrent", curTransform).GetComponent<UIHeroJob>();
        mHeroNameLabel = ObjectUtil.Find("State1/HeroNameLabel", curTransform).GetComponent<UIRichText>();
        // trigger is read as a UISprite, not as a button, and gets no click listener here.
        mTrigger = ObjectUtil.Find("State1/trigger", curTransform).GetComponent<UISprite>();
        mState2 = ObjectUtil.Find("State2", curTransform).GetComponent<UnityEngine.Transform>();
        mSpTalk = ObjectUtil.Find("State2/spTalk", curTransform).GetComponent<UnityEngine.Transform>();
        mPageCreate = ObjectUtil.Find("State2/pageCreate", curTransform).GetComponent<UnityEngine.Transform>();
        mEnterButton = ObjectUtil.Find("State2/pageCreate/EnterButton", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mEnterButton.gameObject).onClick = ButtonClickHandler;
        // The nickname input is only found here; nothing in this method reads or limits its text.
        mNicknameInput = ObjectUtil.Find("State2/pageCreate/NicknameInput", curTransform).GetComponent<UIInput>();
        mRandomButton = ObjectUtil.Find("State2/pageCreate/RandomButton", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mRandomButton.gameObject).onClick = ButtonClickHandler;
        mTxtSuccess = ObjectUtil.Find("State2/pageCreate/txtSuccess", curTransform).GetComponent<UIRichText>();
        // The base initialisation runs last, after every field above has been assigned.
        base.Initialite(buttonType, tips);
    }
}
