/*
 * Loads the settings prefab under this panel and binds its controls. These are the battery, music
 * and audio buttons with their inner sprites, the user-centre, exchange-code, return and system
 * buttons, and the user ID text. The six buttons all share ButtonClickHandler from UIBase. Each
 * inner sprite is looked up as a child of its button, for example musicBtn/music, and the base
 * initialisation runs once binding is done.
 */
using UnityEngine;

public class BaseUISetting : UIBase
{
   protected UIZoomButton mBattery;
   protected UISprite mBatter;
   protected UIZoomButton mMusicBtn;
   protected UISprite mMusic;
   protected UIZoomButton mBtnUserCenter;
   protected UIZoomButton mExchangeCodeBtn;
   protected UIRichText mUserID;
   protected UIZoomButton mAudioBtn;
   protected UISprite mAudio;
   protected UIZoomButton mReturnBtn;
   protected UIZoomButton mSystemBtn;
    
	protected override void Initialite(UIBase.HomeButtonType buttonType , string tips = null)
	{
		Transform trans = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UISetting", trans, false);
		
        mBattery = ObjectUtil.Find("battery", trans).GetComponent<UIZoomButton>();
        // Assignment replaces whatever onClick held before rather than adding to it.
        UIEventListener.Get(mBattery.gameObject).onClick = ButtonClickHandler;
        // Each toggle's sprite is a child of its button node: battery/batter, musicBtn/music and
        // audioBtn/audio. The button and its sprite are kept in separate fields.
        mBatter = ObjectUtil.Find("battery/batter", trans).GetComponent<UISprite>();
        mMusicBtn = ObjectUtil.Find("musicBtn", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mMusicBtn.gameObject).onClick = ButtonClickHandler;
        mMusic = ObjectUtil.Find("musicBtn/music", trans).GetComponent<UISprite>();
        mBtnUserCenter = ObjectUtil.Find("btnUserCenter", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnUserCenter.gameObject).onClick = ButtonClickHandler;
        mExchangeCodeBtn = ObjectUtil.Find("exchangeCodeBtn", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mExchangeCodeBtn.gameObject).onClick = ButtonClickHandler;
        mUserID = ObjectUtil.Find("userID", trans).GetComponent<UIRichText>();
        mAudioBtn = ObjectUtil.Find("audioBtn", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mAudioBtn.gameObject).onClick = ButtonClickHandler;
        mAudio = ObjectUtil.Find("audioBtn/audio", trans).GetComponent<UISprite>();
        mReturnBtn = ObjectUtil.Find("returnBtn", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mReturnBtn.gameObject).onClick = ButtonClickHandler;
        mSystemBtn = ObjectUtil.Find("systemBtn", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mSystemBtn.gameObject).onClick = ButtonClickHandler;
        base.Initialite(buttonType , tips);
    }
    
}
