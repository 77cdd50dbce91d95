/// <summary>
/// Binds the UIFriendRecommend prefab: Initialite loads it under this object, resolves two buttons,
/// an icon box, a name label and a title, and routes both buttons to the shared ButtonClickHandler
/// before calling the base setup.
/// </summary>
public class BaseUIFriendRecommend : UIBase , IFix {
		protected UIZoomButton mBtnCancel;
		protected UIZoomButton mBtnOk;
		protected UIIconBox mIconBox;
		protected UILabel mTxtName;
		protected UIRichText mTxtTitle;

		protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null){
			var t = this.transform;
			 UIBase.LoadUIPrefab("UI/UIPrefabs/UIFriendRecommend", t, false);
			mBtnCancel = ((UnityEngine.Component)ObjectUtil.Find ("btnCancel", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnCancel).gameObject).onClick = ButtonClickHandler;
			mBtnOk = ((UnityEngine.Component)ObjectUtil.Find ("btnOk", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnOk).gameObject).onClick = ButtonClickHandler;
			mIconBox = ((UnityEngine.Component)ObjectUtil.Find ("IconBox", t)).GetComponent<UIIconBox> ();
			mTxtName = ((UnityEngine.Component)ObjectUtil.Find ("txtName", t)).GetComponent<UILabel> ();
			// The name label is given fixed text at load time, while the title keeps whatever the
			// prefab holds.
			mTxtName.text = "好友名称六个字";
			mTxtTitle = ((UnityEngine.Component)ObjectUtil.Find ("txtTitle", t)).GetComponent<UIRichText> ();

			base.Initialite(buttonType, tips);
		}
	}
