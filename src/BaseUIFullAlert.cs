/// <summary>
/// Binds the UIFullAlert prefab: Initialite loads it under this object, resolves a layout holding
/// three buttons plus a title and content text, and routes all three buttons to the shared
/// ButtonClickHandler, which must tell them apart by the clicked object, before calling the base
/// setup.
/// </summary>
public class BaseUIFullAlert : UIBase , IFix {
		protected UILayout mLayout;
		protected UIZoomButton mBtnBuy;
		protected UIZoomButton mBtnCancel;
		protected UIZoomButton mBtnClear;
		protected UIRichText mTxtTitle;
		protected UIRichText mTxtContent;

		protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null){
			var t = this.transform;
			 UIBase.LoadUIPrefab("UI/UIPrefabs/UIFullAlert", t, false);
			// The three buttons are looked up under Layout, while the title and content sit at the
			// prefab root.
			mLayout = ((UnityEngine.Component)ObjectUtil.Find ("Layout", t)).GetComponent<UILayout> ();
			mBtnBuy = ((UnityEngine.Component)ObjectUtil.Find ("Layout/btnBuy", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnBuy).gameObject).onClick = ButtonClickHandler;
			mBtnCancel = ((UnityEngine.Component)ObjectUtil.Find ("Layout/btnCancel", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnCancel).gameObject).onClick = ButtonClickHandler;
			mBtnClear = ((UnityEngine.Component)ObjectUtil.Find ("Layout/btnClear", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnClear).gameObject).onClick = ButtonClickHandler;
			mTxtTitle = ((UnityEngine.Component)ObjectUtil.Find ("txtTitle", t)).GetComponent<UIRichText> ();
			mTxtContent = ((UnityEngine.Component)ObjectUtil.Find ("txtContent", t)).GetComponent<UIRichText> ();

			base.Initialite(buttonType, tips);
		}
	}
