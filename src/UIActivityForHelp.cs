/*
 * Builds a pick list for one helper slot of a friend activity and reports the choice back to the
 * window that opened it. Row 0 is always an empty entry, and the confirmed friends follow, sorted
 * by power from highest to lowest; friends that `UIActivityFriend.isHaveFriend` reports as taken
 * are left out. Choosing a friend calls `onSelectFriend` with the slot `index`, and choosing the
 * empty row calls `onClean`; the window closes in both cases. The opener sets `index` and both
 * delegates, and `Terminate` clears the delegates again.
 */
using System;
using UnityEngine;

public class UIActivityForHelp : BaseUIActivityForHelp, IModal
{
    public delegate void CleanDelegate(int index);
    public delegate void SelectFriendDelegate(Friend friend, int index);

    /// <summary>
    /// Slot number passed back unchanged to whichever delegate fires; the window itself never reads
    /// it otherwise.
    /// </summary>
    public int index = 0;

    public CleanDelegate onClean = null;
    public SelectFriendDelegate onSelectFriend = null;

    protected override void Initialite()
    {
        base.Initialite();
        RefreshFriendList();
    }

    protected override void Terminate()
    {
        // Dropping the delegates here releases the opener's methods once this window is closed.
        onClean = null;
        onSelectFriend = null;
        base.Terminate();
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        // A row whose data has `isFriend` false is the empty entry added first by
        // `RefreshFriendList`.
        ActivityForHelpListData data = (ActivityForHelpListData)panel.getData(go);
        PanelList.Cell cell = PanelList.Get(go);
        if (data.isFriend)
        {
            Friend friend = data.friend;
            cell.Air.gameObject.SetActive(false);
            cell.friends.gameObject.SetActive(true);
            cell.iconBox.SetIcon(UIIconBox.IconType.HERO, friend.Icon, friend.Quality, "lv." + friend.Level, false);
            cell.TxtPlayerName.text = friend.Name;
            // Shows time since last login: the difference in seconds between `Now.Seconds` and
            // `friend.LoginTime`, formatted by `TimeConverter`.
            cell.RTxtLoginTime.text = TimeConverter.ConvertToTime(Now.Seconds - friend.LoginTime);
            cell.powerText.text = string.Format("战力：{0}", friend.power);
        }
        else
        {
            cell.Air.gameObject.SetActive(true);
            cell.friends.gameObject.SetActive(false);
        }
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        ActivityForHelpListData data = (ActivityForHelpListData)panel.getData(go);
        if (data.isFriend)
        {
            Friend friend = data.friend;
            // `onSelectFriend` is called without a null check, so the opener must assign it before
            // any friend row can be chosen.
            onSelectFriend(friend,index);
            UIManager.Close(this);
        }
        else
        {
            if (null != onClean)
            {
                onClean(index);
            }
            UIManager.Close(this);
        }
    }

    void RefreshFriendList()
    {
        mList.clearDatas(true);
        // The empty entry is always row 0, so the list is never empty and choosing it clears the
        // slot.
        mList.addData(new ActivityForHelpListData());

        Friend[] all = Friend.GetConfirmFriends();
        // Exchange sort, descending by power: powers [3,5,4] become [5,3,4] when i=0, then [5,4,3]
        // when i=1.
        for (int i = 0; i < all.Length; i++)
        {
            for (int j = i; j < all.Length; j++)
            {
                if (all[i].power < all[j].power)
                {
                    Friend temp = all[i];
                    all[i] = all[j];
                    all[j] = temp;
                }
            }
        }

        for (int i = 0; i < all.Length; i++)
        {
            // Needs a `UIActivityFriend` instance available from `UIManager` to filter out friends
            // already placed or already used in the activity.
            if (!UIManager.Get<UIActivityFriend>().isHaveFriend(all[i].Id))
            {
                mList.addData(new ActivityForHelpListData(all[i]));
            }
        }

        // A count of 1 means only the empty entry was added, so no friend is eligible; Ok (which
        // opens the friend window) and the add-friend hint are shown.
        if (mList.datasCount == 1)
        {
            mABtnCancel.gameObject.SetActive(true);
            mABtnOk.gameObject.SetActive(true);
            mAddFriend.gameObject.SetActive(true);
        }
        else
        {
            mABtnCancel.gameObject.SetActive(true);
            mABtnOk.gameObject.SetActive(false);
            mAddFriend.gameObject.SetActive(false);
        }
        // Re-lays out the button group after the visibility changes above.
        mButton.Layout();
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mABtnCancel.gameObject)
        {
            UIManager.Close(this);
        }
        else if(go == mABtnOk.gameObject)
        {
            UIManager.Replace<UIActivityForHelp, UIFriend>();
        }
    }
}

/// <summary>
/// Row data for the pick list: the parameterless constructor makes the empty entry, the other wraps
/// a friend.
/// </summary>
public class ActivityForHelpListData
{
    public bool isFriend;
    public Friend friend;
    public ActivityForHelpListData()
    {
        isFriend = false;
    }
    public ActivityForHelpListData(Friend f)
    {
        isFriend = true;
        friend = f;
    }
}
