/*
 * Sets up a three-slot team for a friend activity dungeon and starts the battle with the chosen
 * friend ids. Slot 0 shows the player; slots 1 and 2 start empty and are filled through
 * `UIActivityForHelp`, which calls back `friendDelegate` or `CleanDelegate`. `datas` holds the
 * three card transforms, `datasIndex` maps a slot position to the card currently in it, and
 * `friendId` holds each slot's id (0 for the player's card, -1 for empty). Dragging a card onto
 * another slot swaps both the cards and the ids. `Record` stores the dungeon and activity ids in
 * `RuntimeConfig`, and `Start` reads them back into the fields.
 */
using UnityEngine;

public class UIActivityFriend : BaseUIActivityFriend, IModal
{
    public int selectDungeonId;

    Transform[] datas = new Transform[3];
    /// <summary>
    /// Slot-to-card map; starts as identity and is permuted by drag swaps in `format`.
    /// </summary>
    int[] datasIndex = new int[3];
    /// <summary>
    /// Per-slot id: -1 means empty, any other value is sent to the battle by the Ok button.
    /// </summary>
    int[] friendId = new int[3];

    public int actionId = 0;

    protected override void Initialite()
    {
        base.Initialite();
        mIconBox.SetIcon(UIIconBox.IconType.HERO, Global.Player.HeadIconId, Global.Player.HeadQuality, "lv:" + Global.Player.Level, false);
        mNameText.text = Global.Player.Name;
        mPowerText.text = "战力：" + Global.Player.Power;
        datasIndex[0] = 0;
        datasIndex[1] = 1;
        datasIndex[2] = 2;
        datas[0] = mData;
        datas[1] = mData1;
        datas[2] = mData2;
        friendId[0] = 0;
        // Only the player's slot starts filled; -1 marks the two helper slots as empty.
        friendId[1] = -1;
        friendId[2] = -1;

        mData.gameObject.SetActive(true);
        UIEventListener.Get(mData.gameObject).onPress = delegate(GameObject go, bool state)
        {
            // The release of a press ends a drag, so `format` either moves the card to another
            // slot or snaps it back.
            if (!state)
            {
                format(go);
            }
        };
        UIEventListener.Get(mNone1.gameObject).onClick = delegate(GameObject go)
        {
            OpenFriendUI(0);
        };
        UIEventListener.Get(mNone2.gameObject).onClick = delegate(GameObject go)
        {
            OpenFriendUI(1);
        };
        UIEventListener.Get(mNone3.gameObject).onClick = delegate(GameObject go)
        {
            OpenFriendUI(2);
        };

        mData1.gameObject.SetActive(false);
        mData2.gameObject.SetActive(false);
        UIEventListener.Get(mData1.gameObject).onPress = delegate(GameObject go, bool state)
        {
            if (!state)
            {
                format(go);
            }
        };
        UIEventListener.Get(mData2.gameObject).onPress = delegate(GameObject go, bool state)
        {
            if (!state)
            {
                format(go);
            }
        };

        UIEventListener.Get(mData1.gameObject).onClick = delegate(GameObject go)
        {
            // The card's slot is read from its parent's name, because swaps move cards between
            // slot parents named "0", "1" and "2".
            OpenFriendUI(int.Parse(mData1.parent.name));
        };
        UIEventListener.Get(mData2.gameObject).onClick = delegate(GameObject go)
        {
            OpenFriendUI(int.Parse(mData2.parent.name));
        };
    }

    public void Record(int dungeonid, int actionid)
    {
        // Stored in `RuntimeConfig` rather than in fields; `Start` reads these keys back,
        // defaulting to 1 when they are unset.
        RuntimeConfig.Set<UIActivityFriend>("dungeonid", dungeonid);
        RuntimeConfig.Set<UIActivityFriend>("actionid", actionid);
    }

    void Start()
    {
        selectDungeonId = RuntimeConfig.GetInt<UIActivityFriend>("dungeonid", 1);
        actionId = RuntimeConfig.GetInt<UIActivityFriend>("actionid",1);
    }

    /// <summary>
    /// Drop handling. When the released card's bounds overlap any slot, the nearest slot wins (ties
    /// fall back to slot 0) and the two cards trade parents, `datasIndex` entries and `friendId`
    /// entries. Example: a card in slot 1 with id 5 dropped nearest slot 2 turns `datasIndex`
    /// [0,1,2] into [0,2,1] and `friendId` [0,5,-1] into [0,-1,5].
    /// </summary>
    void format(GameObject go)
    {
        Bounds bounds2 = NGUIMath.CalculateAbsoluteWidgetBounds(mNone1);
        Bounds bounds3 = NGUIMath.CalculateAbsoluteWidgetBounds(mNone2);
        Bounds bounds4 = NGUIMath.CalculateAbsoluteWidgetBounds(mNone3);
        Bounds bounds1 = NGUIMath.CalculateAbsoluteWidgetBounds(go.transform);
        int index = int.Parse(go.transform.parent.name);

        if (bounds1.Intersects(bounds2) || bounds1.Intersects(bounds3) || bounds1.Intersects(bounds4))
        {
            float dis1 = Vector3.Distance(go.transform.position, mNone1.position);
            float dis2 = Vector3.Distance(go.transform.position, mNone2.position);
            float dis3 = Vector3.Distance(go.transform.position, mNone3.position);
            int toindex = 0;
            if (dis1 < dis2 && dis1 < dis3)
            {
                toindex = 0;
            }

            if (dis2 < dis1 && dis2 < dis3)
            {
                toindex = 1;
            }

            if (dis3 < dis1 && dis3 < dis2)
            {
                toindex = 2;
            }

            Transform tr = go.transform.parent;
            datas[datasIndex[index]].parent = datas[datasIndex[toindex]].parent;
            datas[datasIndex[index]].transform.localPosition = Vector3.zero;
            datas[datasIndex[toindex]].parent = tr;
            datas[datasIndex[toindex]].localPosition = Vector3.zero;

            int temp = datasIndex[index];
            datasIndex[index] = datasIndex[toindex];
            datasIndex[toindex] = temp;

            int ftemp = friendId[index];
            friendId[index] = friendId[toindex];
            friendId[toindex] = ftemp;
        }
        // Recentres the card in whichever slot now holds it, which also snaps it back when it was
        // dropped outside every slot.
        datas[datasIndex[index]].transform.localPosition = Vector3.zero;
    }

    void OpenFriendUI(int index)
    {
        UIActivityForHelp ui = UIManager.Open<UIActivityForHelp>();
        // The delegates and slot index are assigned after `Open` returns; the help window uses
        // them only when a row is chosen.
        ui.onSelectFriend = friendDelegate;
        ui.onClean = CleanDelegate;
        ui.index = index;
    }

    void friendDelegate(Friend friend , int index)
    {
        datas[datasIndex[index]].gameObject.SetActive(true);
        // Finds the card by the child path "<index>/data" under this window, so the slot objects'
        // names must match the index.
        Transform tr = transform.FindChild(index + string.Empty).FindChild("data");
        UIIconBox iconBox = tr.FindChild("IconBox").GetComponent<UIIconBox>();
        iconBox.SetIcon(UIIconBox.IconType.HERO, friend.Icon, friend.Quality, "lv." + friend.Level, false);
        UIRichText nameText = tr.FindChild("nameText").GetComponent<UIRichText>();
        nameText.text = friend.Name;
        UIRichText powerText = tr.FindChild("powerText").GetComponent<UIRichText>();
        powerText.text = "战力:" + friend.power;
        // Records the friend in the slot so `isHaveFriend` excludes them from the next pick list.
        friendId[index] = friend.Id;
    }
    void CleanDelegate(int index)
    {
        friendId[index] = -1;
        datas[datasIndex[index]].gameObject.SetActive(false);
    }

    /// <summary>
    /// True when the id is in any slot or in the current activity's `arrayFriendList`; it reads
    /// `DungeonActivities[actionId]`, so `actionId` must be a valid key.
    /// </summary>
    public bool isHaveFriend(int friendid)
    {
        foreach (int id in friendId)
        {
            if(friendid == id){
                return true;
            }
        }
        Activity nowActivity = Global.Player.DungeonActivities[actionId];
        if (nowActivity.arrayFriendList != null)
        {
            foreach (int id in nowActivity.arrayFriendList)
            {
                if (id == friendid)
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnCancel.gameObject)
        {
            UIManager.Close(this);
        }
        else if (go == mBtnOk.gameObject)
        {
            string strs = string.Empty;
            int noneCount = 0;
            // Counts empty slots; with two empty, `strs` stays empty.
            for (int i = 0; i < friendId.Length; ++i)
            {
                if (friendId[i] == -1)
                {
                    noneCount++;
                }
            }

            if (noneCount < 2)
            {
                // Builds comma-separated ids in slot order, the player's 0 included: `friendId`
                // [0,12,-1] gives "0,12," and then "0,12" after the trailing comma is cut.
                for (int i = 0; i < friendId.Length; ++i)
                {
                    if (friendId[i] != -1)
                    {
                        strs += friendId[i] + ",";
                    }
                }
            }

            if (strs.Length > 0)
            {
                strs = strs.Substring(0, strs.Length - 1);
            }
            BattleEntrance.EntraceActivityDungon(ActivityType.FRIEND, actionId, selectDungeonId, strs, Clear);
        }
    }

    /// <summary>
    /// Passed to the battle entrance as its callback; it closes the dungeon, activity and selection
    /// windows along with this one.
    /// </summary>
    void Clear()
    {
        UIManager.Close<UIDungeon>();
        UIManager.Close<UIActivity>();
        UIManager.Close<UIActivitySelect>();
        UIManager.Close<UIActivityFriend>();
        UIManager.Close(this);
    }
}
