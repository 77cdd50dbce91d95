/*
 * Holds one entry from the player's friend list along with the gifts exchanged with that friend.
 * Update copies server fields into the object and then reads the icon, quality and job from the
 * Hero row for the friend's hero. Gift records are added through InitGift and later changed in
 * place by UpdateSendTime and UpdateGift, which compare against Global.Player.Id. The static
 * helpers scan Global.Player.Friends to count invites and to find confirmed friends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Friend
{

    public int Level;
    public int LoginTime;
    public int HeroEntryId;
    public int Job;
    public string Icon;
    public int Id;
    public bool NewMessage;
    public int Achieve;
    public int Exp;
    public string Name;
    public FriendStatus Status;
    public int Quality;
    public List<Gift> Gifts = new List<Gift>();
    public int HelpCount;
    public int ResponseCount;
    public int power;
    public int vip;

    /// <summary>
    /// The Hero table row behind Icon, Quality and Job; it is refreshed on each Update.
    /// </summary>
    string[] heroInfo;

    public Friend(Hashtable data)
    {
        Update(data);
    }

    public void Update(Hashtable data)
    {
        // The id comes from "id", and from "friendId" only when "id" is absent.
        if (!HashUtil.TryGetValue(data, "id", ref this.Id))
            HashUtil.TryGetValue(data, "friendId", ref this.Id);

        // Here "icon" holds a hero entry id, and that id is used as the key into the Hero table
        // below.
        this.HeroEntryId = (int)data["icon"]; // 英雄EntryId
        this.Level = (int)data["level"];
        this.Exp = (int)data["exp"];
        // With no loginTime field, this falls back to the current time in seconds.
        if (!HashUtil.TryGetValue(data, "loginTime", ref this.LoginTime))
            this.LoginTime = Now.Seconds;

        this.Status = (FriendStatus)(int)data["status"];
        this.Name = (string)data["name"];
        this.Achieve = (int)data["achieve"];
        HashUtil.TryGetValue(data, "newMessage", ref this.NewMessage);
        HashUtil.TryGetValue(data, "help", ref this.HelpCount);
        HashUtil.TryGetValue(data, "response", ref this.ResponseCount);
        HashUtil.TryGetValue(data, "power", ref this.power);
        HashUtil.TryGetValue(data, "vip", ref this.vip);
        //下面三个是EntryId对应表里的数据
        heroInfo = DataBase.SelectWhere("Hero", this.HeroEntryId);
        this.Icon = heroInfo[3];
        this.Quality = int.Parse(heroInfo[6]);
        this.Job = int.Parse(heroInfo[5]);
    }

    /// <summary>
    /// Gift is a struct, so a copy read from Gifts must be stored back by index for a change to
    /// last.
    /// </summary>
    public struct Gift
    {
        public int SendId;
        public int AcceptId;
        public GiftStatus Status;
        public int SendTime;
        public int ItemEntryId;
        public int ItemCategory;
        public int ItemNum;
    }

    public void InitGift(ArrayList gifts)
    {
        // A null list adds no gifts.
        if (gifts != null)
        {
            for (int i = 0; i < gifts.Count; i++)
            {
                var tempData = (Hashtable)gifts[i];
                InitGift(tempData);
            }
        }
    }

    /// <summary>
    /// 为Friend.Gifts赋值
    /// </summary>
    /// <param name="data">data为查询返回的数据</param>
    public void InitGift(Hashtable data)
    {
        var tempGift = new Gift();
        tempGift.SendId = (int)data["sendId"];
        tempGift.AcceptId = (int)data["acceptId"];
        // Records unrelated to this friend are dropped, while matching ones are appended without
        // any check for duplicates.
        if (tempGift.SendId == this.Id || tempGift.AcceptId == this.Id)
        {
            tempGift.Status = (GiftStatus)(int)data["status"];

            string item = (string)data["item"];

            // The item string has the form category_entry_count; for example "2_1005_3" gives
            // category 2, entry 1005 and count 3.
            string[] items = item.Split('_');
            tempGift.ItemCategory = int.Parse(items[0]);
            tempGift.ItemEntryId = int.Parse(items[1]);
            tempGift.ItemNum = int.Parse(items[2]);



            tempGift.SendTime = (int)data["sendTime"];

            Gifts.Add(tempGift);
        }
    }

    /// <summary>
    /// 好友送给自己的礼物
    /// </summary>
    public Gift SentGiftToPlayer()
    {
        // When nothing matches, the default Gift with all-zero fields is returned, which isNull
        // reports as empty.
        var gift = new Gift();
        foreach (var i in this.Gifts)
        {
            // Returns the first gift whose receiver is the player.
            if (i.AcceptId == Global.Player.Id)
            {
                gift = i;
                break;
            }
        }

        return gift;
    }

    /// <summary>
    /// 自己送给好友的礼物
    /// </summary>
    public Gift GotGiftFromPlayer()
    {
        // Returns the first gift whose sender is the player, or the all-zero default when there is
        // none.
        var gift = new Gift();
        foreach (var i in this.Gifts)
        {
            if (i.SendId == Global.Player.Id)
            {
                gift = i;
                break;
            }
        }

        return gift;
    }

    /// <summary>
    /// 赠送
    /// </summary>
    public void UpdateSendTime()
    {
        // Rebuilds the first gift the player sent, with AcceptId set to this friend and SendTime
        // set to now; the other fields are copied across.
        var gift = new Gift();
        for (int i = 0; i < this.Gifts.Count; i++)
        {
            if (this.Gifts[i].SendId == Global.Player.Id)
            {
                gift.SendId = this.Gifts[i].SendId;
                gift.AcceptId = this.Id;
                gift.Status = this.Gifts[i].Status;
                gift.ItemCategory = this.Gifts[i].ItemCategory;
                gift.ItemEntryId = this.Gifts[i].ItemEntryId;
                gift.ItemNum = this.Gifts[i].ItemNum;
                gift.SendTime = Now.Seconds;
                // Writes the changed copy back, because the struct taken from the list is a
                // separate value.
                this.Gifts[i] = gift;
                break;
            }
        }
    }

    /// <summary>
    /// 领取
    /// </summary>
    public void UpdateGift()
    {
        // Marks only the first gift received by the player as ACCEPT, storing the copy back in the
        // same way.
        for (int i = 0; i < this.Gifts.Count; i++)
        {
            var gift = this.Gifts[i];
            if (gift.AcceptId == Global.Player.Id)
            {
                gift.Status = GiftStatus.ACCEPT;
                this.Gifts[i] = gift;
                break;
            }
        }
    }

    public bool IsFriend
    {
        get { return this.Status == FriendStatus.CONFIRM; }
    }

    /// <summary>
    /// A zero sender or receiver id marks the empty default Gift returned by the lookups above.
    /// </summary>
    public static bool isNull(Gift gift)
    {
        return gift.AcceptId == 0 || gift.SendId == 0;
    }

    /// <summary>
    /// 未读通知
    /// </summary>
    public static int SysMsgNum
    {
        // Counts the friends whose status is INVITE.
        get
        {
            int num = 0;
            foreach (var f in Global.Player.Friends.Values)
            {
                if (f.Status == FriendStatus.INVITE)
                    num++;
            }

            return num;
        }
    }

    public static bool IsAlreadyMyFriend( string name )
    {
        // Matches by name, and only friends in CONFIRM status count.
        foreach ( var Friend in Global.Player.Friends.Values )
        {
            if ( Friend.Name == name && Friend.Status == FriendStatus.CONFIRM )
            {
                return true;
            }
        }
        return false;
    }

    public static Friend FindFriend(int userId)
    {
        foreach (var friend in Global.Player.Friends.Values)
        {
            // Entries in other statuses are skipped, so an id that is only invited gives null.
            if (friend.Id == userId && friend.Status == FriendStatus.CONFIRM)
            {
                return friend;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns confirmed friends in the order the Friends values enumerate, or an empty array when
    /// there are none.
    /// </summary>
    public static Friend[] GetConfirmFriends()
    {
        List<Friend> retList = new List<Friend>();
        foreach (var friend in Global.Player.Friends.Values)
        {
            if ( friend.Status == FriendStatus.CONFIRM)
            {
                retList.Add(friend);
            }
        }
        return retList.ToArray();
    }

}
