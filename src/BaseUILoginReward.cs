/*
 * Binds the login reward screen from the UILoginReward prefab. It holds nine card buttons (Card0
 * to Card8), nine item slots, two line sprites, three star sprites, a message label and an enter
 * button. Each item slot is made of a root transform, an icon box, a cover sprite and a tip label.
 * All ten buttons report clicks to the shared ButtonClickHandler. The Initialite override does
 * every lookup in one pass after the prefab load and calls the base initialisation last.
 */
using UnityEngine;

public class BaseUILoginReward : UIBase
{
    /// <summary>
    /// Card0 is declared later, next to the enter button, so the nine cards are not contiguous in
    /// declaration or binding order.
    /// </summary>
    protected UIZoomButton mCard1 = null;
    protected UIZoomButton mCard2 = null;
    protected UIZoomButton mCard3 = null;
    protected UIZoomButton mCard4 = null;
    protected UIZoomButton mCard5 = null;
    protected UIZoomButton mCard6 = null;
    protected UIZoomButton mCard7 = null;
    protected UIZoomButton mCard8 = null;
    /// <summary>
    /// Each slot N has mItemN, mIconN, mCoverN and a tip label. Slot 0's tip label is mTxtTip with
    /// no digit, while slots 1 to 8 use mTxtTip1 to mTxtTip8.
    /// </summary>
    protected Transform mItem0 = null;
    protected UIIconBox mIcon0 = null;
    protected UIRichText mTxtTip = null;
    protected UISprite mCover0 = null;
    protected Transform mItem1 = null;
    protected UISprite mCover1 = null;
    protected UIIconBox mIcon1 = null;
    protected UIRichText mTxtTip1 = null;
    protected Transform mItem2 = null;
    protected UISprite mCover2 = null;
    protected UIIconBox mIcon2 = null;
    protected UIRichText mTxtTip2 = null;
    protected Transform mItem3 = null;
    protected UISprite mCover3 = null;
    protected UIIconBox mIcon3 = null;
    protected UIRichText mTxtTip3 = null;
    protected Transform mItem4 = null;
    protected UISprite mCover4 = null;
    protected UIIconBox mIcon4 = null;
    protected UIRichText mTxtTip4 = null;
    protected Transform mItem5 = null;
    protected UISprite mCover5 = null;
    protected UIIconBox mIcon5 = null;
    protected UIRichText mTxtTip5 = null;
    protected Transform mItem6 = null;
    protected UISprite mCover6 = null;
    protected UIIconBox mIcon6 = null;
    protected UIRichText mTxtTip6 = null;
    protected Transform mItem7 = null;
    protected UISprite mCover7 = null;
    protected UIIconBox mIcon7 = null;
    protected UIRichText mTxtTip7 = null;
    protected Transform mItem8 = null;
    protected UISprite mCover8 = null;
    protected UIIconBox mIcon8 = null;
    protected UIRichText mTxtTip8 = null;
    /// <summary>
    /// These sprites sit under LineBox and StarBox0 to StarBox2. The star fields are split around
    /// the card and button fields but are bound by path like the rest.
    /// </summary>
    protected UISprite mLine0 = null;
    protected UISprite mLine1 = null;
    protected UIRichText mMessageLabel = null;
    protected UISprite mStar0 = null;
    protected UISprite mStar1 = null;
    protected UIZoomButton mCard0 = null;
    protected UIZoomButton mEnterButton = null;
    protected UISprite mStar2 = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UILoginReward", root, false);

        // Cards 1 to 8 are found and given the shared click handler in order. If a card object
        // lacks its UIZoomButton, reading .gameObject on the result fails and the rest of this
        // method does not run.
        mCard1 = ObjectUtil.Find("Card1", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard1.gameObject).onClick = ButtonClickHandler;

        mCard2 = ObjectUtil.Find("Card2", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard2.gameObject).onClick = ButtonClickHandler;

        mCard3 = ObjectUtil.Find("Card3", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard3.gameObject).onClick = ButtonClickHandler;

        mCard4 = ObjectUtil.Find("Card4", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard4.gameObject).onClick = ButtonClickHandler;

        mCard5 = ObjectUtil.Find("Card5", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard5.gameObject).onClick = ButtonClickHandler;

        mCard6 = ObjectUtil.Find("Card6", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard6.gameObject).onClick = ButtonClickHandler;

        mCard7 = ObjectUtil.Find("Card7", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard7.gameObject).onClick = ButtonClickHandler;

        mCard8 = ObjectUtil.Find("Card8", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard8.gameObject).onClick = ButtonClickHandler;

        // GetComponent<Transform>() yields the slot's own transform; it is the parent whose path
        // prefixes the icon, cover and tip lookups below.
        mItem0 = ObjectUtil.Find("Item0", root).GetComponent<Transform>();

        mIcon0 = ObjectUtil.Find("Item0/Icon0", root).GetComponent<UIIconBox>();
        // Every slot's tip label is named txtTip, so the full Item/Icon/txtTip path is what tells
        // the nine apart; looking up txtTip alone would not identify a slot.
        mTxtTip = ObjectUtil.Find("Item0/Icon0/txtTip", root).GetComponent<UIRichText>();

        mCover0 = ObjectUtil.Find("Item0/Cover0", root).GetComponent<UISprite>();

        // From slot 1 on, the cover is looked up before the icon, the reverse of slot 0. The order
        // has no effect on the result because each lookup is independent.
        mItem1 = ObjectUtil.Find("Item1", root).GetComponent<Transform>();

        mCover1 = ObjectUtil.Find("Item1/Cover1", root).GetComponent<UISprite>();

        mIcon1 = ObjectUtil.Find("Item1/Icon1", root).GetComponent<UIIconBox>();
        mTxtTip1 = ObjectUtil.Find("Item1/Icon1/txtTip", root).GetComponent<UIRichText>();

        mItem2 = ObjectUtil.Find("Item2", root).GetComponent<Transform>();

        mCover2 = ObjectUtil.Find("Item2/Cover2", root).GetComponent<UISprite>();

        mIcon2 = ObjectUtil.Find("Item2/Icon2", root).GetComponent<UIIconBox>();
        mTxtTip2 = ObjectUtil.Find("Item2/Icon2/txtTip", root).GetComponent<UIRichText>();

        mItem3 = ObjectUtil.Find("Item3", root).GetComponent<Transform>();

        mCover3 = ObjectUtil.Find("Item3/Cover3", root).GetComponent<UISprite>();

        mIcon3 = ObjectUtil.Find("Item3/Icon3", root).GetComponent<UIIconBox>();
        mTxtTip3 = ObjectUtil.Find("Item3/Icon3/txtTip", root).GetComponent<UIRichText>();

        mItem4 = ObjectUtil.Find("Item4", root).GetComponent<Transform>();

        mCover4 = ObjectUtil.Find("Item4/Cover4", root).GetComponent<UISprite>();

        mIcon4 = ObjectUtil.Find("Item4/Icon4", root).GetComponent<UIIconBox>();
        mTxtTip4 = ObjectUtil.Find("Item4/Icon4/txtTip", root).GetComponent<UIRichText>();

        mItem5 = ObjectUtil.Find("Item5", root).GetComponent<Transform>();

        mCover5 = ObjectUtil.Find("Item5/Cover5", root).GetComponent<UISprite>();

        mIcon5 = ObjectUtil.Find("Item5/Icon5", root).GetComponent<UIIconBox>();
        mTxtTip5 = ObjectUtil.Find("Item5/Icon5/txtTip", root).GetComponent<UIRichText>();

        mItem6 = ObjectUtil.Find("Item6", root).GetComponent<Transform>();

        mCover6 = ObjectUtil.Find("Item6/Cover6", root).GetComponent<UISprite>();

        mIcon6 = ObjectUtil.Find("Item6/Icon6", root).GetComponent<UIIconBox>();
        mTxtTip6 = ObjectUtil.Find("Item6/Icon6/txtTip", root).GetComponent<UIRichText>();

        mItem7 = ObjectUtil.Find("Item7", root).GetComponent<Transform>();

        mCover7 = ObjectUtil.Find("Item7/Cover7", root).GetComponent<UISprite>();

        mIcon7 = ObjectUtil.Find("Item7/Icon7", root).GetComponent<UIIconBox>();
        mTxtTip7 = ObjectUtil.Find("Item7/Icon7/txtTip", root).GetComponent<UIRichText>();

        mItem8 = ObjectUtil.Find("Item8", root).GetComponent<Transform>();

        mCover8 = ObjectUtil.Find("Item8/Cover8", root).GetComponent<UISprite>();

        mIcon8 = ObjectUtil.Find("Item8/Icon8", root).GetComponent<UIIconBox>();
        mTxtTip8 = ObjectUtil.Find("Item8/Icon8/txtTip", root).GetComponent<UIRichText>();

        // The two line sprites are nested under LineBox, so their paths include that parent.
        mLine0 = ObjectUtil.Find("LineBox/Line0", root).GetComponent<UISprite>();

        mLine1 = ObjectUtil.Find("LineBox/Line1", root).GetComponent<UISprite>();

        mMessageLabel = ObjectUtil.Find("MessageLabel", root).GetComponent<UIRichText>();

        // Each star sits in its own box, StarBox0 to StarBox2, rather than under one shared
        // parent.
        mStar0 = ObjectUtil.Find("StarBox0/Star0", root).GetComponent<UISprite>();

        mStar1 = ObjectUtil.Find("StarBox1/Star1", root).GetComponent<UISprite>();

        // Card0 and the enter button are bound after all item slots but join the same handler as
        // cards 1 to 8, so the handler receives clicks from ten objects in all.
        mCard0 = ObjectUtil.Find("Card0", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCard0.gameObject).onClick = ButtonClickHandler;

        mEnterButton = ObjectUtil.Find("EnterButton", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mEnterButton.gameObject).onClick = ButtonClickHandler;

        mStar2 = ObjectUtil.Find("StarBox2/Star2", root).GetComponent<UISprite>();

        base.Initialite(buttonType, tips);
    }
}
