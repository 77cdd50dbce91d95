/*
 * Caches a record button wired to the shared click handler, plus the count node and its text. All
 * three are looked up from this template's transform without loading a prefab or calling a base
 * Initialite.
 */
using UnityEngine;

public class BaseUIRecordBtn : UITemplate {
	#region Members
	protected UIZoomButton		mRecordbtn;
	protected Transform			mRecordNum;
	protected UIRichText		mRecordTex;
	#endregion

	protected override void Initialite()
	{
		var rootTransform = this.transform;

		mRecordbtn = ObjectUtil.Find( "recordbtn",rootTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mRecordbtn.gameObject).onClick = ButtonClickHandler;

		mRecordNum = ObjectUtil.Find( "recordNum",rootTransform).GetComponent<Transform>();

		mRecordTex = ObjectUtil.Find( "recordNum/recordTex", rootTransform).GetComponent<UIRichText>();
	}
}
