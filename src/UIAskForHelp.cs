/*
 * Shows the player's friends in a scrolling list so they can be asked to help fight a chosen
 * friend boss, either one at a time or all at once. Setup happens in two stages. Initialite only
 * subscribes to friend updates and requests boss-response data. The base setup, the boss-update
 * subscription, the BOSS_HELP listener and the first list fill all wait for the
 * FRIEND_GETBOSSRESPONSE update, guarded by mInit. InitBaseInfo must supply the boss before any
 * request goes out, since the help requests and the Hp check read its Id.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAskForHelp : BaseUIAskForHelp, IForward, IModal
{
    private FriendBoss mSelectedFriendBoss;
    /// <summary>
    /// Set once the boss-response data has arrived. Until then, friend-list updates are ignored,
    /// and any later boss-response update does not repeat setup.
    /// </summary>
    private bool mInit;

    protected override void Initialite()
    {
        Global.Player.onFriendUpdate += OnFriendUpdate;
        mHttp.Request(Protocol.PackFriendGetBossResponse());
    }

    public void InitBaseInfo(FriendBoss selected)
    {
        mSelectedFriendBoss = selected;
    }


    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.BOSS_HELP, HttpRequestEventHandler);
        Global.Player.onFriendUpdate -= OnFriendUpdate;
        // If setup never completed, this handler was never added, and removing it from a C# event
        // is a no-op.
        Global.Player.onFriendBossUpdate -= OnFriendBossUpdate;
        mSelectedFriendBoss = null;
        base.Terminate();
    }

    private void RefreshList()
    {
        if (mList.datasCount > 0)
        {
            // Clears the list before refilling it, so a refresh does not duplicate rows.
            mList.clearDatas(true);
        }
        List<Friend> canHelpFriends = new List<Friend>();
        List<Friend> alreadyHelpedFriends = new List<Friend>();

        foreach (var pair in Global.Player.Friends)
        {
            Friend friend = pair.Value;
            if (friend.IsFriend)
            {
                // A friend whose Id is already in HelperList has been asked before. Such friends
                // go after the askable ones and are added with the extra true flag.
                if (Global.Player.HelperList.IndexOf(friend.Id) < 0)
                    canHelpFriends.Add(friend);
                else
                    alreadyHelpedFriends.Add(friend);
            }
        }
        canHelpFriends.Sort(Compare);
        alreadyHelpedFriends.Sort(Compare);

        for (int i = 0; i < canHelpFriends.Count; i++)
        {
            mList.addData(canHelpFriends[i]);
        }
        for (int i = 0; i < alreadyHelpedFriends.Count; i++)
        {
            mList.addData(alreadyHelpedFriends[i], true);
        }
    }

    /// <summary>
    /// Sorts by ResponseCount descending, then Level descending, then HelpCount descending, then Id
    /// ascending as the final tie-break. Example: ResponseCount 5 against 3 gives 3.CompareTo(5) =
    /// -1, so the friend with 5 comes first.
    /// </summary>
    private int Compare(Friend x, Friend y)
    {
        if (x.ResponseCount == y.ResponseCount)
        {
            if (x.Level == y.Level)
            {
                return x.HelpCount == y.HelpCount ? x.Id.CompareTo(y.Id) : y.HelpCount.CompareTo(x.HelpCount);
            }
            return y.Level.CompareTo(x.Level);
        }
        return y.ResponseCount.CompareTo(x.ResponseCount);
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        var item = PanelList.Get(go);
        var friend = panel.getData(go) as Friend;
        item.IconBox.SetIcon(UIIconBox.IconType.HERO, friend.Icon, friend.Quality, StringUtil.Substitution("LV.%1", friend.Level), false, null, string.Empty);
        item.TxtPlayerName.text = friend.Name;
        // Shows how long ago the friend logged in, computed as Now.Seconds minus LoginTime.
        item.RTxtLoginTime.text = string.Format("{0}登陆", TimeConverter.ConvertToTime(Now.Seconds - friend.LoginTime));
        item.RTxtMsgDesc.text = string.Format("{0}次求援,{1}次回应", friend.HelpCount, friend.ResponseCount);
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        var item = PanelList.Get(go);
        var friend = panel.getData(go) as Friend;
        // Tapping a row sends a help request for that single friend. The success message comes
        // later from HttpRequestEventHandler.
        mHttp.Request(Protocol.PackBossHelp(mSelectedFriendBoss.Id, friend.Id.ToString()));
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnCancel.gameObject)
        {
            UIManager.Close<UIAskForHelp>();
        }
        else if (go == mBtnInviteAll.gameObject)
        {
            // Builds a comma-separated id list; for example, friends 12 and 34 give "12,34".
            // Nothing is sent if no friend is left to ask, but the window closes either way.
            string fids = string.Empty;
            var friends = GetHelpFriends(true);
            foreach (var friend in friends)
            {
                if (fids.Equals(string.Empty))
                    fids += friend.Id.ToString();
                else
                    fids += "," + friend.Id.ToString();
            }
            if (!fids.Equals(string.Empty))
            {
                mHttp.Request(Protocol.PackBossHelp(mSelectedFriendBoss.Id, fids));
                // Shown immediately, without waiting for the BOSS_HELP response.
                UIManager.Message("成功发送全部求援!", 3000);
            }
            UIManager.Close(this);
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        var evt = e as HttpRequestEvent;
        if (evt == null) return;
        if (evt.Type == Protocol.BOSS_HELP)
        {
            UIManager.Message("成功发送求援!", 3000);
        }
    }

    private void OnFriendUpdate(HttpRequestEvent evt, params Friend[] friends)
    {
        if (evt.Type == Protocol.FRIEND_GETUSERFRIEND)
        {
            if (mInit)
            {
                RefreshList();
            }
        }
        else if (evt.Type == Protocol.FRIEND_GETBOSSRESPONSE)
        {
            // Only the first boss-response update completes setup.
            if (!mInit)
            {
                mInit = true;
                base.Initialite();
                Global.Player.onFriendBossUpdate += OnFriendBossUpdate;
                mHttp.AddEventListener(Protocol.BOSS_HELP, HttpRequestEventHandler);
                RefreshList();
            }
        }
    }

    private void OnFriendBossUpdate(HttpRequestEvent evt, params FriendBoss[] friendBosses)
    {
        if (evt.Type == Protocol.BOSS_HELP)
        {
            // A help request can change HelperList, so the list is rebuilt to move newly asked
            // friends into the already-asked group.
            RefreshList();
        }
        else if (evt.Type == Protocol.BOSS_GETBOSS || evt.Type == Protocol.BOSS_GETUSERBOSS)
        {
            // Closes the window once the selected boss's Hp is zero or below. If the boss is no
            // longer in FriendBosses, the window stays open.
            if (Global.Player.FriendBosses.ContainsKey(mSelectedFriendBoss.Id))
            {
                FriendBoss boss = Global.Player.FriendBosses[mSelectedFriendBoss.Id];
                if (boss.Hp <= 0)
                {
                    UIManager.Close(this);
                }
            }
        }
    }

    /// <summary>
    /// Returns friends with IsFriend set, filtered by canHelp: true keeps those not in HelperList,
    /// and false keeps those already in it. The result follows the enumeration order of Friends and
    /// is not sorted.
    /// </summary>
    private List<Friend> GetHelpFriends(bool canHelp)
    {
        List<Friend> canHelpFriends = new List<Friend>();
        foreach (var pair in Global.Player.Friends)
        {
            Friend friend = pair.Value;
            bool helpCheck = canHelp ? Global.Player.HelperList.IndexOf(friend.Id) < 0 : Global.Player.HelperList.IndexOf(friend.Id) >= 0;
            if (friend.IsFriend && helpCheck)
                canHelpFriends.Add(friend);
        }
        return canHelpFriends;
    }


}
