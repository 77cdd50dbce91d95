/*
 * Shows the map-box hero screen, with three state panels and nine slots, each with a seal,
 * location marker, progress, label, copy button and accepted marker. When Global.Player.mapBox is
 * 1, Initialite counts accepted boxes and, if some remain, sorts their codes into the slots; if
 * all are accepted it shows the third panel, and other mapBox values show the second. Players can
 * copy one or all unaccepted codes to the clipboard, search a 12-character coordinate or join.
 * Either reward response removes the assistant entry, returns home and opens the first rewarded
 * hero.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAdventureHero : BaseUIAdventureHero, IModal
{
    /// <summary>
    /// Box codes, filled only when mapBox is 1 and read again by the copy-all button.
    /// </summary>
    protected List<string> codes;
    /// <summary>
    /// Number of boxes with acceptId above zero; it marks the slot where the location marker sits.
    /// </summary>
    protected int acceptCount;
    protected List<GameObject> states = new List<GameObject>();
    protected List<GameObject> seals = new List<GameObject>();
    protected List<GameObject> locations = new List<GameObject>();
    protected List<GameObject> progresses = new List<GameObject>();
    protected List<UIRichText> locationLabels = new List<UIRichText>();
    protected List<UIZoomButton> copyButtons = new List<UIZoomButton>();
    protected List<GameObject> accepteds = new List<GameObject>();

    protected Dictionary<string, MapBox> MapBoxes = new Dictionary<string, MapBox>();
    /// <summary>
    /// Maps each slot's copy button to its code, so a click can be resolved to the code to copy.
    /// </summary>
    protected Dictionary<GameObject, string> ButtonCodes = new Dictionary<GameObject, string>();

    public UIAdventureHero() : base()
    {

    }

    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BACK);

        states.Add(mState0.gameObject);
        states.Add(mState1.gameObject);
        states.Add(mState2.gameObject);
        seals.Add(mSeal0.gameObject);
        seals.Add(mSeal1.gameObject);
        seals.Add(mSeal2.gameObject);
        seals.Add(mSeal3.gameObject);
        seals.Add(mSeal4.gameObject);
        seals.Add(mSeal5.gameObject);
        seals.Add(mSeal6.gameObject);
        seals.Add(mSeal7.gameObject);
        seals.Add(mSeal8.gameObject);
        locations.Add(mLocation0.gameObject);
        locations.Add(mLocation1.gameObject);
        locations.Add(mLocation2.gameObject);
        locations.Add(mLocation3.gameObject);
        locations.Add(mLocation4.gameObject);
        locations.Add(mLocation5.gameObject);
        locations.Add(mLocation6.gameObject);
        locations.Add(mLocation7.gameObject);
        locations.Add(mLocation8.gameObject);
        progresses.Add(mProgress0.gameObject);
        progresses.Add(mProgress1.gameObject);
        progresses.Add(mProgress2.gameObject);
        progresses.Add(mProgress3.gameObject);
        progresses.Add(mProgress4.gameObject);
        progresses.Add(mProgress5.gameObject);
        progresses.Add(mProgress6.gameObject);
        progresses.Add(mProgress7.gameObject);
        progresses.Add(mProgress8.gameObject);
        locationLabels.Add(mLocationLabel0);
        locationLabels.Add(mLocationLabel1);
        locationLabels.Add(mLocationLabel2);
        locationLabels.Add(mLocationLabel3);
        locationLabels.Add(mLocationLabel4);
        locationLabels.Add(mLocationLabel5);
        locationLabels.Add(mLocationLabel6);
        locationLabels.Add(mLocationLabel7);
        locationLabels.Add(mLocationLabel8);
        copyButtons.Add(mCopyButton0);
        copyButtons.Add(mCopyButton1);
        copyButtons.Add(mCopyButton2);
        copyButtons.Add(mCopyButton3);
        copyButtons.Add(mCopyButton4);
        copyButtons.Add(mCopyButton5);
        copyButtons.Add(mCopyButton6);
        copyButtons.Add(mCopyButton7);
        copyButtons.Add(mCopyButton8);
        accepteds.Add(mAccepted0.gameObject);
        accepteds.Add(mAccepted1.gameObject);
        accepteds.Add(mAccepted2.gameObject);
        accepteds.Add(mAccepted3.gameObject);
        accepteds.Add(mAccepted4.gameObject);
        accepteds.Add(mAccepted5.gameObject);
        accepteds.Add(mAccepted6.gameObject);
        accepteds.Add(mAccepted7.gameObject);
        accepteds.Add(mAccepted8.gameObject);

        mHttp.AddEventListener(Protocol.BOX_GETAREWARD_ERROR, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.BOX_GETAREWARD, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.BOX_GETSREWARD, HttpRequestEventHandler);

        if (Global.Player.mapBox == 1)
        {
            // 计算已领取的数量
            acceptCount = 0;
            codes = new List<string>();
            foreach (MapBox mapBox in Global.Player.MapBoxes.Values)
            {
                codes.Add(mapBox.code);
                if (mapBox.acceptId > 0)
                    acceptCount++;
            }

            if (acceptCount < codes.Count)
            {
                ChangeState(0);

                // Sorted with the default string comparer, so slot order follows the codes rather
                // than dictionary order.
                codes.Sort();

                // Slots are filled by index up to codes.Count against lists of nine entries, so at
                // most nine boxes fit.
                for (int i = 0; i < codes.Count; i++)
                {
                    MapBox mapBox = Global.Player.MapBoxes[codes[i]];

                    // Seals, marker and gray progress depend on position relative to acceptCount;
                    // for example, 9 codes with 3 accepted seal slots 3 to 8, put the marker on
                    // slot 3 and gray progress 3 to 8.
                    seals[i].SetActive(i >= acceptCount);
                    locations[i].SetActive(i == acceptCount);

                    Function.SetGray(progresses[i], i >= acceptCount);

                    locationLabels[i].text = mapBox.code;
                    // The accepted marker and copy button follow each box's own acceptId, so they
                    // can differ from the position-based seals when accepted codes do not sort
                    // first.
                    accepteds[i].SetActive(mapBox.acceptId > 0);
                    copyButtons[i].gameObject.SetActive(mapBox.acceptId <= 0);

                    ButtonCodes[copyButtons[i].gameObject] = codes[i];
                }
            }
            else
            {
                ChangeState(2);
            }
        }
        else
        {
            ChangeState(1);
        }
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.BOX_GETAREWARD_ERROR, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.BOX_GETAREWARD, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.BOX_GETSREWARD, HttpRequestEventHandler);

        base.Terminate();
    }

    protected void ChangeState(int index)
    {
        for (int i = 0; i < states.Count; i++)
        {
            states[i].SetActive(i == index);
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        base.HttpRequestEventHandler(e);

        HttpRequestEvent http = e as HttpRequestEvent;

        if (http.Type == Protocol.BOX_GETSREWARD || http.Type == Protocol.BOX_GETAREWARD)
        {
            // Both reward responses take this path: the ADVENTURE_HERO assistant entry is removed
            // and any onAdventureChange listener is told.
            Global.Player.RemoveAssistant(AssistantType.ADVENTURE_HERO);

            if (Global.Player.onAdventureChange != null)
                Global.Player.onAdventureChange();

            ReturnToHome();

            // Runs after ReturnToHome and opens hero info only for the first Hero found in the
            // rewards.
            foreach (Reward hero in Reward.rewards)
            {
                if (hero.obj is Hero)
                {
                    UIManager.Open<UIAdventureHeroInfo>().Init(hero.obj as Hero);
                    break;
                }
            }
        }
        else if (http.Type == Protocol.BOX_GETAREWARD_ERROR)
        {
			UIManager.Alert(Global.GetErrorMsg(http.error));
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        base.ButtonClickHandler(go);

        if (go == mSearchButton.gameObject)
        {
            // An empty input only gets focus, and nothing is sent.
            if (string.IsNullOrEmpty(mLocaltionInput.value))
            {
                mLocaltionInput.isSelected = true;
            }
            else if (mLocaltionInput.value.Length != 12)
            {
                UIManager.Popup("请检查坐标输入是否正确");
            }
            else if (!UIFullAlert.isHeroFull(() => UIManager.Close(this)))
            {
                mHttp.Request(Protocol.PackBoxGetAReward(mLocaltionInput.value));
            }
        }
        else if (go == mJoinButton.gameObject)
        {
            if (!UIFullAlert.isHeroFull(() => UIManager.Close(this)))
            {
                mHttp.Request(Protocol.PackBoxGetSReward());
            }
        }
        else if (go == mBackButton.gameObject)
        {
            ReturnToHome();
        }
        else if (go == mCopyAllButton.gameObject)
        {
            // 复制全部
            List<string> allCopyable = new List<string>();
            foreach (string _code in codes)
            {
                MapBox mb = Global.Player.MapBoxes[_code];

                // Only boxes with acceptId exactly 0 are copied; codes are joined with commas, so
                // two codes A and B become "A,B", and with none nothing happens.
                if (mb != null && mb.acceptId == 0)
                {
                    allCopyable.Add(_code);
                }
            }

            if (allCopyable.Count > 0)
            {
                if (SDK.SetClipboardData(string.Join(",", allCopyable.ToArray()), string.Empty))
                {
					UIManager.Alert("全部坐标已复制到系统剪切板，\n坐标全部被激活后即可随机获得一名紫色英雄或蓝色伙伴。");
                }
				else
					UIManager.Popup("复制坐标失败");
            }
        }
        else if (ButtonCodes.ContainsKey(go))
        {
            // Reached only after none of the named buttons above matched; the code tied to the
            // clicked slot button is copied.
            if (SDK.SetClipboardData(ButtonCodes[go], string.Empty))
            {
				UIManager.Alert("坐标已复制到系统剪切板，\n坐标全部被激活后即可随机获得一名紫色英雄或蓝色伙伴。");
            }
            else
                UIManager.Popup("复制坐标失败");
        }
    }
}
