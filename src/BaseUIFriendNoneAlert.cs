/// <summary>
/// Binds the UIFriendNoneAlert prefab: Initialite loads it under this object, resolves the cancel
/// and OK buttons and two rich-text fields, and routes both buttons to the shared
/// ButtonClickHandler before calling the base setup.
/// </summary>
public class BaseUIFriendNoneAlert : UIBase , IFix {
		protected UIZoomButton mBtnCancel;
		protected UIZoomButton mBtnOk;
		protected UIRichText mTxtTitle;
		protected UIRichText mTxtContent;

		protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null){
			var t = this.transform;
			 UIBase.LoadUIPrefab("UI/UIPrefabs/UIFriendNoneAlert", t, false);
			mBtnCancel = ((UnityEngine.Component)ObjectUtil.Find ("btnCancel", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnCancel).gameObject).onClick = ButtonClickHandler;
			mBtnOk = ((UnityEngine.Component)ObjectUtil.Find ("btnOk", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnOk).gameObject).onClick = ButtonClickHandler;
			mTxtTitle = ((UnityEngine.Component)ObjectUtil.Find ("txtTitle", t)).GetComponent<UIRichText> ();
			mTxtContent = ((UnityEngine.Component)ObjectUtil.Find ("txtContent", t)).GetComponent<UIRichText> ();

			// Runs only after both buttons have their click routing and all four fields are set.
			base.Initialite(buttonType, tips);
		}
	}
