/*
 * Builds the adventure-hero screen: it loads its prefab under this object's transform, walks fixed
 * child paths to cache each widget in a protected field, and sends every button's click to the
 * shared ButtonClickHandler. The widgets fall into three groups under the State0, State1 and
 * State2 nodes. State0 holds one CopyAllButton plus nine numbered sets, 0 through 8, each with an
 * Accepted, CopyButton, Location, LocationLabel, Progress and Seal widget. The fields stay null
 * until Initialite has run, so code that reads them must run after it.
 */
using UnityEngine;

public class BaseUIAdventureHero : UIBase
{
	/// <summary>
	/// Back button in the BackgroundTemplate header; its Image and NameLabel children are cached
	/// separately below.
	/// </summary>
	protected UIZoomButton mBackButton;

	protected UISprite mImage;

	protected UIRichText mNameLabel;

	/// <summary>
	/// Handle for the first group; every Accepted, CopyButton, Location, LocationLabel, Progress
	/// and Seal widget and the CopyAllButton is looked up under State0/.
	/// </summary>
	protected Transform mState0;

	/// <summary>
	/// Indexed 0 to 8 like the other State0 widgets; the digit in each field name matches the digit
	/// in its prefab path, so index n uses mAcceptedn, mCopyButtonn, mLocationn and so on.
	/// </summary>
	protected UISprite mAccepted0;

	protected UISprite mAccepted1;

	protected UISprite mAccepted2;

	protected UISprite mAccepted3;

	protected UISprite mAccepted4;

	protected UISprite mAccepted5;

	protected UISprite mAccepted6;

	protected UISprite mAccepted7;

	protected UISprite mAccepted8;

	/// <summary>
	/// CopyAllButton and all nine CopyButtons report to the same ButtonClickHandler as the other
	/// buttons, so telling them apart is left to the GameObject the handler receives.
	/// </summary>
	protected UIZoomButton mCopyAllButton;

	protected UIZoomButton mCopyButton0;

	protected UIZoomButton mCopyButton1;

	protected UIZoomButton mCopyButton2;

	protected UIZoomButton mCopyButton3;

	protected UIZoomButton mCopyButton4;

	protected UIZoomButton mCopyButton5;

	protected UIZoomButton mCopyButton6;

	protected UIZoomButton mCopyButton7;

	protected UIZoomButton mCopyButton8;

	/// <summary>
	/// mLocation0 and mLocation8 are declared and looked up ahead of mLocation1 to mLocation7; each
	/// lookup sets only its own field, so this order has no effect.
	/// </summary>
	protected UISprite mLocation0;

	protected UISprite mLocation8;

	protected UIRichText mLocationLabel0;

	protected UIRichText mLocationLabel1;

	protected UIRichText mLocationLabel2;

	protected UIRichText mLocationLabel3;

	protected UIRichText mLocationLabel4;

	protected UIRichText mLocationLabel5;

	protected UIRichText mLocationLabel6;

	protected UIRichText mLocationLabel7;

	protected UIRichText mLocationLabel8;

	protected UISprite mProgress0;

	protected UISprite mLocation1;

	protected UISprite mLocation2;

	protected UISprite mLocation3;

	protected UISprite mLocation4;

	protected UISprite mLocation5;

	protected UISprite mLocation6;

	protected UISprite mLocation7;

	protected UISprite mProgress1;

	protected UISprite mProgress2;

	protected UISprite mProgress5;

	protected UISprite mProgress6;

	protected UISprite mProgress8;

	protected UISprite mProgress7;

	protected UISprite mProgress4;

	protected UISprite mProgress3;

	protected UISprite mSeal1;

	protected UISprite mSeal2;

	protected UISprite mSeal3;

	protected UISprite mSeal4;

	protected UISprite mSeal5;

	protected UISprite mSeal6;

	protected UISprite mSeal7;

	protected UISprite mSeal8;

	protected UISprite mSeal0;

	/// <summary>
	/// Handle for the second group, which holds the LocaltionInput field and the SearchButton.
	/// </summary>
	protected Transform mState1;

	/// <summary>
	/// The path string below must keep the prefab's spelling "LocaltionInput" even if this field is
	/// renamed.
	/// </summary>
	protected UIInput mLocaltionInput;

	protected UIZoomButton mSearchButton;

	/// <summary>
	/// Handle for the third group, whose only cached child is JoinButton.
	/// </summary>
	protected Transform mState2;

	protected UIZoomButton mJoinButton;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		// Cached once because every lookup below resolves its path relative to this transform.
		Transform transform = base.transform;
		// Must come first: every Find below searches the hierarchy this call adds under the
		// transform, and each path string has to match a node name in that prefab.
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIAdventureHero", transform, false);
		mBackButton = ObjectUtil.Find("BackgroundTemplate/BackButton", transform).GetComponent<UIZoomButton>();
		// Assigning with = makes this handler the listener's only onClick delegate, replacing any
		// delegate already set on that object.
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage = ObjectUtil.Find("BackgroundTemplate/BackButton/Image", transform).GetComponent<UISprite>();
		mNameLabel = ObjectUtil.Find("BackgroundTemplate/BackButton/NameLabel", transform).GetComponent<UIRichText>();
		// GetComponent<Transform>() yields the node's own Transform, kept as the handle for the
		// whole State0 group.
		mState0 = ObjectUtil.Find("State0", transform).GetComponent<Transform>();
		mAccepted0 = ObjectUtil.Find("State0/Accepted0", transform).GetComponent<UISprite>();
		mAccepted1 = ObjectUtil.Find("State0/Accepted1", transform).GetComponent<UISprite>();
		mAccepted2 = ObjectUtil.Find("State0/Accepted2", transform).GetComponent<UISprite>();
		mAccepted3 = ObjectUtil.Find("State0/Accepted3", transform).GetComponent<UISprite>();
		mAccepted4 = ObjectUtil.Find("State0/Accepted4", transform).GetComponent<UISprite>();
		mAccepted5 = ObjectUtil.Find("State0/Accepted5", transform).GetComponent<UISprite>();
		mAccepted6 = ObjectUtil.Find("State0/Accepted6", transform).GetComponent<UISprite>();
		mAccepted7 = ObjectUtil.Find("State0/Accepted7", transform).GetComponent<UISprite>();
		mAccepted8 = ObjectUtil.Find("State0/Accepted8", transform).GetComponent<UISprite>();
		mCopyAllButton = ObjectUtil.Find("State0/CopyAllButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyAllButton.gameObject).onClick = ButtonClickHandler;
		mCopyButton0 = ObjectUtil.Find("State0/CopyButton0", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton0.gameObject).onClick = ButtonClickHandler;
		mCopyButton1 = ObjectUtil.Find("State0/CopyButton1", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton1.gameObject).onClick = ButtonClickHandler;
		mCopyButton2 = ObjectUtil.Find("State0/CopyButton2", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton2.gameObject).onClick = ButtonClickHandler;
		mCopyButton3 = ObjectUtil.Find("State0/CopyButton3", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton3.gameObject).onClick = ButtonClickHandler;
		mCopyButton4 = ObjectUtil.Find("State0/CopyButton4", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton4.gameObject).onClick = ButtonClickHandler;
		mCopyButton5 = ObjectUtil.Find("State0/CopyButton5", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton5.gameObject).onClick = ButtonClickHandler;
		mCopyButton6 = ObjectUtil.Find("State0/CopyButton6", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton6.gameObject).onClick = ButtonClickHandler;
		mCopyButton7 = ObjectUtil.Find("State0/CopyButton7", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton7.gameObject).onClick = ButtonClickHandler;
		mCopyButton8 = ObjectUtil.Find("State0/CopyButton8", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton8.gameObject).onClick = ButtonClickHandler;
		// These lookups only read the hierarchy and each fills a separate field, so their order
		// among themselves does not matter.
		mLocation0 = ObjectUtil.Find("State0/Location0", transform).GetComponent<UISprite>();
		mLocation8 = ObjectUtil.Find("State0/Location8", transform).GetComponent<UISprite>();
		mLocationLabel0 = ObjectUtil.Find("State0/LocationLabel0", transform).GetComponent<UIRichText>();
		mLocationLabel1 = ObjectUtil.Find("State0/LocationLabel1", transform).GetComponent<UIRichText>();
		mLocationLabel2 = ObjectUtil.Find("State0/LocationLabel2", transform).GetComponent<UIRichText>();
		mLocationLabel3 = ObjectUtil.Find("State0/LocationLabel3", transform).GetComponent<UIRichText>();
		mLocationLabel4 = ObjectUtil.Find("State0/LocationLabel4", transform).GetComponent<UIRichText>();
		mLocationLabel5 = ObjectUtil.Find("State0/LocationLabel5", transform).GetComponent<UIRichText>();
		mLocationLabel6 = ObjectUtil.Find("State0/LocationLabel6", transform).GetComponent<UIRichText>();
		mLocationLabel7 = ObjectUtil.Find("State0/LocationLabel7", transform).GetComponent<UIRichText>();
		mLocationLabel8 = ObjectUtil.Find("State0/LocationLabel8", transform).GetComponent<UIRichText>();
		mProgress0 = ObjectUtil.Find("State0/Progress0", transform).GetComponent<UISprite>();
		mLocation1 = ObjectUtil.Find("State0/Location1", transform).GetComponent<UISprite>();
		mLocation2 = ObjectUtil.Find("State0/Location2", transform).GetComponent<UISprite>();
		mLocation3 = ObjectUtil.Find("State0/Location3", transform).GetComponent<UISprite>();
		mLocation4 = ObjectUtil.Find("State0/Location4", transform).GetComponent<UISprite>();
		mLocation5 = ObjectUtil.Find("State0/Location5", transform).GetComponent<UISprite>();
		mLocation6 = ObjectUtil.Find("State0/Location6", transform).GetComponent<UISprite>();
		mLocation7 = ObjectUtil.Find("State0/Location7", transform).GetComponent<UISprite>();
		mProgress1 = ObjectUtil.Find("State0/Progress1", transform).GetComponent<UISprite>();
		mProgress2 = ObjectUtil.Find("State0/Progress2", transform).GetComponent<UISprite>();
		mProgress5 = ObjectUtil.Find("State0/Progress5", transform).GetComponent<UISprite>();
		mProgress6 = ObjectUtil.Find("State0/Progress6", transform).GetComponent<UISprite>();
		mProgress8 = ObjectUtil.Find("State0/Progress8", transform).GetComponent<UISprite>();
		mProgress7 = ObjectUtil.Find("State0/Progress7", transform).GetComponent<UISprite>();
		mProgress4 = ObjectUtil.Find("State0/Progress4", transform).GetComponent<UISprite>();
		mProgress3 = ObjectUtil.Find("State0/Progress3", transform).GetComponent<UISprite>();
		mSeal1 = ObjectUtil.Find("State0/Seal1", transform).GetComponent<UISprite>();
		mSeal2 = ObjectUtil.Find("State0/Seal2", transform).GetComponent<UISprite>();
		mSeal3 = ObjectUtil.Find("State0/Seal3", transform).GetComponent<UISprite>();
		mSeal4 = ObjectUtil.Find("State0/Seal4", transform).GetComponent<UISprite>();
		mSeal5 = ObjectUtil.Find("State0/Seal5", transform).GetComponent<UISprite>();
		mSeal6 = ObjectUtil.Find("State0/Seal6", transform).GetComponent<UISprite>();
		mSeal7 = ObjectUtil.Find("State0/Seal7", transform).GetComponent<UISprite>();
		mSeal8 = ObjectUtil.Find("State0/Seal8", transform).GetComponent<UISprite>();
		mSeal0 = ObjectUtil.Find("State0/Seal0", transform).GetComponent<UISprite>();
		mState1 = ObjectUtil.Find("State1", transform).GetComponent<Transform>();
		mLocaltionInput = ObjectUtil.Find("State1/LocaltionInput", transform).GetComponent<UIInput>();
		mSearchButton = ObjectUtil.Find("State1/SearchButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mSearchButton.gameObject).onClick = ButtonClickHandler;
		mState2 = ObjectUtil.Find("State2", transform).GetComponent<Transform>();
		mJoinButton = ObjectUtil.Find("State2/JoinButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mJoinButton.gameObject).onClick = ButtonClickHandler;
		// Called last, so every field above is already assigned when the base initialisation runs.
		base.Initialite(buttonType, tips);
	}
}
