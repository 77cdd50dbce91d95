/// <summary>
/// Binds the UIGuide prefab: Initialite loads it under this object and resolves an arrow, five
/// state nodes and a talk group with a rich-text label and a background sprite, then calls the base
/// setup. No buttons or list events are wired here.
/// </summary>
public class BaseUIGuide : UIBase , IFix {
		protected UnityEngine.Transform mArrow;
		protected UnityEngine.Transform mState0;
		protected UnityEngine.Transform mState3;
		protected UnityEngine.Transform mState1;
		protected UnityEngine.Transform mState2;
		protected UnityEngine.Transform mTalk;
		protected UIRichText mTalkLabel;
		protected UISprite mTalkBackground;
		protected UnityEngine.Transform mState4;

		protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null){
			var t = this.transform;
			 UIBase.LoadUIPrefab("UI/UIPrefabs/UIGuide", t, false);
			mArrow = ((UnityEngine.Component)ObjectUtil.Find ("Arrow", t)).GetComponent<UnityEngine.Transform> ();
			mState0 = ((UnityEngine.Component)ObjectUtil.Find ("State0", t)).GetComponent<UnityEngine.Transform> ();
			// The state nodes are fetched in the order 0, 3, 1, 2, 4; each lookup is independent,
			// so the order does not change the result.
			mState3 = ((UnityEngine.Component)ObjectUtil.Find ("State3", t)).GetComponent<UnityEngine.Transform> ();
			mState1 = ((UnityEngine.Component)ObjectUtil.Find ("State1", t)).GetComponent<UnityEngine.Transform> ();
			mState2 = ((UnityEngine.Component)ObjectUtil.Find ("State2", t)).GetComponent<UnityEngine.Transform> ();
			mTalk = ((UnityEngine.Component)ObjectUtil.Find ("Talk", t)).GetComponent<UnityEngine.Transform> ();
			// Both the label and its background are children of Talk, so they can be reached
			// together through mTalk.
			mTalkLabel = ((UnityEngine.Component)ObjectUtil.Find ("Talk/TalkLabel", t)).GetComponent<UIRichText> ();
			mTalkBackground = ((UnityEngine.Component)ObjectUtil.Find ("Talk/TalkBackground", t)).GetComponent<UISprite> ();
			mState4 = ((UnityEngine.Component)ObjectUtil.Find ("State4", t)).GetComponent<UnityEngine.Transform> ();

			base.Initialite(buttonType, tips);
		}
	}
