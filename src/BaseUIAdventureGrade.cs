/*
 * Sets up an adventure grade screen with a back button and two state roots, State0 and State1,
 * each holding one button. Initialite loads the prefab, binds every widget by path and routes all
 * three buttons to ButtonClickHandler before calling the base initializer. The screen keeps no
 * cell cache and has no Terminate override.
 */
using UnityEngine;

public class BaseUIAdventureGrade : UIBase
{
	protected UIZoomButton mBackButton;
	protected UISprite mImage;
	protected UIRichText mNameLabel;
	protected Transform mState0;
	protected UIZoomButton mGoGradeButton;
	protected Transform mState1;
	protected UIZoomButton mGradeButton;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform trans = transform;
		LoadUIPrefab("UI/UIPrefabs/UIAdventureGrade", trans, false);
		mBackButton =  ObjectUtil.Find( "BackgroundTemplate/BackButton",trans).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage =  ObjectUtil.Find( "BackgroundTemplate/BackButton/Image",trans).GetComponent<UISprite>();
		mNameLabel =  ObjectUtil.Find( "BackgroundTemplate/BackButton/NameLabel",trans).GetComponent<UIRichText>();
		// The state roots are kept as transforms, and each one's button is found through a path
		// under it.
		mState0 =  ObjectUtil.Find( "State0",trans).GetComponent<Transform>();
		mGoGradeButton =  ObjectUtil.Find( "State0/GoGradeButton",trans).GetComponent<UIZoomButton>();
		UIEventListener.Get(mGoGradeButton.gameObject).onClick = ButtonClickHandler;
		mState1 =  ObjectUtil.Find( "State1",trans).GetComponent<Transform>();
		mGradeButton =  ObjectUtil.Find( "State1/GradeButton",trans).GetComponent<UIZoomButton>();
		UIEventListener.Get(mGradeButton.gameObject).onClick = ButtonClickHandler;
		base.Initialite(buttonType, tips);
	}
}
