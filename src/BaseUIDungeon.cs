/// <summary>
/// ui副本界面代码
/// </summary>
public class BaseUIDungeon : UIBase, IFix
{
    /// <summary>
    /// Declared as UIChatHomeworld although it is found at bottomLeft/UIChatDungeon; the component
    /// type, not the field name, decides what GetComponent returns.
    /// </summary>
    protected UIChatHomeworld mUIChatDungeon;
    protected UnityEngine.Transform mBottomRight;
    protected UIPanel mUICommonFunction;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnHome;
    protected UnityEngine.Transform mSpeak;
    protected UIRichText mText;
    protected UnityEngine.Transform mUIbtn;
    /// <summary>
    /// Twelve fuben transforms, numbered 0 to 11, each a direct child of UIbtn; like the other
    /// entries under UIbtn, they get no click listener in this class.
    /// </summary>
    protected UnityEngine.Transform mFuben0;
    protected UnityEngine.Transform mFuben1;
    protected UnityEngine.Transform mFuben2;
    protected UnityEngine.Transform mFuben3;
    protected UnityEngine.Transform mFuben4;
    protected UnityEngine.Transform mFuben5;
    protected UnityEngine.Transform mFuben6;
    protected UnityEngine.Transform mFuben8;
    protected UnityEngine.Transform mFuben7;
    protected UnityEngine.Transform mFuben9;
    protected UnityEngine.Transform mFuben10;
    protected UnityEngine.Transform mFuben11;
    protected UnityEngine.Transform mMeiriweituo;
    protected UnityEngine.Transform mJingjichang;
    protected UnityEngine.Transform mQingbaochu;
    /// <summary>
    /// recordNum and its text recordTex both sit under qingbaochu, which also holds the qExpBar
    /// progress bar.
    /// </summary>
    protected UnityEngine.Transform mRecordNum;
    protected UIRichText mRecordTex;
    protected UIProgress mQExpBar;
    protected UnityEngine.Transform mSuipianzhan;
    /// <summary>
    /// Progress bar under suipianzhan, the counterpart of mQExpBar under qingbaochu.
    /// </summary>
    protected UIProgress mSExpBar;
    protected UnityEngine.Transform mTongtianta;
    /// <summary>
    /// Loads the UIDungeon prefab under this transform and finds every widget by a path relative to
    /// it. Only btnHome gets a click listener; every other field is a plain reference. Each path
    /// must exist in the prefab with the requested component.
    /// </summary>
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform curTransform = transform;
        LoadUIPrefab("UI/UIPrefabs/UIDungeon", curTransform, false);
        // No field holds bottomLeft itself; only the chat component beneath it is kept.
        mUIChatDungeon = ObjectUtil.Find("bottomLeft/UIChatDungeon", curTransform).GetComponent<UIChatHomeworld>();
        mBottomRight = ObjectUtil.Find("BottomRight", curTransform).GetComponent<UnityEngine.Transform>();
        mUICommonFunction = ObjectUtil.Find("BottomRight/UICommonFunction", curTransform).GetComponent<UIPanel>();
        mBtnHome = ObjectUtil.Find("BottomRight/UICommonFunction/btnHome", curTransform).GetComponent<UIZoomButton>();
        // Assigning onClick replaces any delegate already on the listener, so ButtonClickHandler
        // is the only click handler on btnHome.
        UIEventListener.Get(mBtnHome.gameObject).onClick = ButtonClickHandler;
        mSpeak = ObjectUtil.Find("Speak", curTransform).GetComponent<UnityEngine.Transform>();
        mText = ObjectUtil.Find("Speak/text", curTransform).GetComponent<UIRichText>();
        mUIbtn = ObjectUtil.Find("UIbtn", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben0 = ObjectUtil.Find("UIbtn/fuben0", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben1 = ObjectUtil.Find("UIbtn/fuben1", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben2 = ObjectUtil.Find("UIbtn/fuben2", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben3 = ObjectUtil.Find("UIbtn/fuben3", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben4 = ObjectUtil.Find("UIbtn/fuben4", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben5 = ObjectUtil.Find("UIbtn/fuben5", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben6 = ObjectUtil.Find("UIbtn/fuben6", curTransform).GetComponent<UnityEngine.Transform>();
        // fuben8 is found before fuben7; each Find is independent of the others, so the order has
        // no effect on the result.
        mFuben8 = ObjectUtil.Find("UIbtn/fuben8", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben7 = ObjectUtil.Find("UIbtn/fuben7", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben9 = ObjectUtil.Find("UIbtn/fuben9", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben10 = ObjectUtil.Find("UIbtn/fuben10", curTransform).GetComponent<UnityEngine.Transform>();
        mFuben11 = ObjectUtil.Find("UIbtn/fuben11", curTransform).GetComponent<UnityEngine.Transform>();
        mMeiriweituo = ObjectUtil.Find("UIbtn/meiriweituo", curTransform).GetComponent<UnityEngine.Transform>();
        mJingjichang = ObjectUtil.Find("UIbtn/jingjichang", curTransform).GetComponent<UnityEngine.Transform>();
        mQingbaochu = ObjectUtil.Find("UIbtn/qingbaochu", curTransform).GetComponent<UnityEngine.Transform>();
        // recordNum is kept as a Transform and its child recordTex as a rich text label, so the
        // container and its text are separate references.
        mRecordNum = ObjectUtil.Find("UIbtn/qingbaochu/recordNum", curTransform).GetComponent<UnityEngine.Transform>();
        mRecordTex = ObjectUtil.Find("UIbtn/qingbaochu/recordNum/recordTex", curTransform).GetComponent<UIRichText>();
        mQExpBar = ObjectUtil.Find("UIbtn/qingbaochu/qExpBar", curTransform).GetComponent<UIProgress>();
        mSuipianzhan = ObjectUtil.Find("UIbtn/suipianzhan", curTransform).GetComponent<UnityEngine.Transform>();
        mSExpBar = ObjectUtil.Find("UIbtn/suipianzhan/sExpBar", curTransform).GetComponent<UIProgress>();
        mTongtianta = ObjectUtil.Find("UIbtn/tongtianta", curTransform).GetComponent<UnityEngine.Transform>();
        // The base initialisation runs only after every field has been assigned.
        base.Initialite(buttonType, tips);
    }
}
