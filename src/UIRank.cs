/*
 * Leaderboard screen with five tabs. Selecting a tab runs CheckUse, which requests that board with
 * Protocol.PackRankGetRank(tab + 1) once its entry in mExpire has lapsed, or otherwise refills
 * mList from the tab's dictionary in dicts. HttpRequestEventHandler turns each response into
 * RankEntity rows, caches them, records the player's rank in mMyRank, and then ToSelf either
 * scrolls to the player or restores the saved scroll. The search button flips IsFirst between
 * my-rank and first-place; an arena rank of 0 or above 100 fetches a separate board instead. The
 * selected tab and per-tab scroll state persist through RuntimeConfig.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRank : BaseUIRank, IModal {
    /// <summary>
    /// Cached rows per board, keyed by player Id and reached through dicts by TabTag value.
    /// </summary>
    Dictionary<int, RankEntity> GoldDict = new Dictionary<int, RankEntity>();
    Dictionary<int, RankEntity> PowerDict = new Dictionary<int, RankEntity>();
    Dictionary<int, RankEntity> AchievementDict = new Dictionary<int, RankEntity>();
    Dictionary<int, RankEntity> JJCDict = new Dictionary<int, RankEntity>();
    Dictionary<int, RankEntity> TowerDict = new Dictionary<int, RankEntity>();
    Dictionary<int, RankEntity> MyJJCDict = new Dictionary<int, RankEntity>();
    /// <summary>
    /// Built in Initialite in TabTag order Gold, Power, Achievement, JJC, Tower, so dicts[(int)tag]
    /// is the cache for that tab; None and MYJJC have no entry.
    /// </summary>
    Dictionary<int, RankEntity>[] dicts;
    /// <summary>
    /// Per-tab time in Now.Seconds after which the cached board is stale; entries start at 0, so
    /// the first visit to a tab requests the board whenever Now.Seconds is positive.
    /// </summary>
    int[] mExpire = new int[6];
    /// <summary>
    /// The player's 1-based rank per tab, 0 while unknown; JJC is seeded from
    /// Global.Player.ArenaRank in Initialite.
    /// </summary>
    int[] mMyRank = new int[6];
    /// <summary>
    /// Search button label formats indexed by tab; {0} receives the rank, or a placeholder text
    /// when the rank is 0.
    /// </summary>
    string[] mMyButtonName = new string[] {
        "我的排行:{0}",
        "我的排行:{0}",
        "我的排行:{0}",
        "我的排行:{0}",
        "我的排行:{0}",
    };
    /// <summary>
    /// None until the first tab selection, which lets OnContentSelected skip saving the scroll of a
    /// previous tab.
    /// </summary>
    TabTag mCurSelectedTab = TabTag.None;
    /// <summary>
    /// Saved scroll state of the current tab, read from RuntimeConfig on selection and applied by
    /// ToSelf when it is not jumping to the player; can be null.
    /// </summary>
    UILoopDraggablePanel.SaveEntity mSelected;
    bool mIsFirst;
    /// <summary>
    /// True while mList shows the arena rows around the player instead of the normal arena board.
    /// </summary>
    bool mIsMyJJC;
    /// <summary>
    /// Child icons of the search button, found by name in Initialite: spr1 is shown in my-rank mode
    /// and spr2 in return-to-first mode.
    /// </summary>
    GameObject spr1;
    GameObject spr2;
    /// <summary>
    /// Set by Init to make the next ToSelf scroll to the player's row once; ToSelf clears it after
    /// doing so.
    /// </summary>
    bool mSelf;
    /// <summary>
    /// The player's own row from an around-me arena response; an Id of 0 means no response has
    /// contained the player yet.
    /// </summary>
    RankEntity MyJJCRe;

    /// <summary>
    /// Setting IsFirst also rewrites the search button label and swaps the two icons. False means
    /// the button offers my rank for the current tab, and true means it offers to return to first
    /// place; for example, Power with mMyRank[1] = 7 and a value of false shows the format filled
    /// with 7.
    /// </summary>
    bool IsFirst {
        get {
            return mIsFirst;
        }
        set { 
            mIsFirst = value;
            int rank = mMyRank[(int)mCurSelectedTab];
            mBtnSearch.label.text = !mIsFirst ? string.Format(mMyButtonName[(int)mCurSelectedTab], rank == 0 ? "无" : rank.ToString()) : "返回第一名";
            NGUITools.SetActiveSelf(spr1, !mIsFirst);
            NGUITools.SetActiveSelf(spr2, mIsFirst);
        }
    }

    protected override void Initialite() {
        base.Initialite(HomeButtonType.HOME, null);
        // Scans the search button's direct children by name; an icon whose child is absent stays
        // null.
        foreach (Transform trans in mBtnSearch.transform) {
            if (trans.name == "SprMe") {
                this.spr1 = trans.gameObject;
            }
            if (trans.name == "SprNo1") {
                this.spr2 = trans.gameObject;
            }
        }
        // dicts is built here because the field initializers cannot reference the other instance
        // dictionaries.
        dicts = new Dictionary<int, RankEntity>[] {
            GoldDict,
            PowerDict,
            AchievementDict,
            JJCDict,
            TowerDict,
        };
        // Adds tabs 0 to 4, Gold through Tower, as list data; None and MYJJC never get a tab.
        for (int i = 0; i < 5; ++i) {
            mTabList.addData((TabTag)i);
        }
        // The arena rank is already known on the player, so the search label can show it before
        // the arena board has loaded.
        mMyRank[(int)TabTag.JJC] = Global.Player.ArenaRank;
        mHttp.AddEventListener(Protocol.RANK_GETRANK, HttpRequestEventHandler);
    }

    /// <summary>
    /// One board row. Rank is the 1-based position: the list position for normal boards, or the
    /// server's rank field for the around-me arena rows. Index is the row's position in the
    /// around-me list and is used to scroll to the player.
    /// </summary>
    private struct RankEntity {
        public int Id;
        public string Name;
        public int Level;
        public int IconId;
        public string IconHead;
        public int Quality;
		public int Rank;
		public int Power;
		public int Gold;
		public int Achievement;
        public int TowerLevel;
        public int TowerId;
        public int Score;
        public int VipLv;
        public int Index;
    }

    void Start() {
        // Restores the tab stored under Tag by Init or a previous Terminate, defaulting to Gold.
        mTabList.setSelected((TabTag)RuntimeConfig.GetInt<UIRank>("Tag", (int)TabTag.Gold));
    }

    public void Init(TabTag tag) {
        Init(tag, false);
    }

    public void Init(TabTag tag,bool self) {
        // Reuses whatever scroll state is already saved for that tab.
        Init(tag, RuntimeConfig.GetObject<UIRank>(tag.ToString(), null) as UILoopDraggablePanel.SaveEntity, self);
    }

    /// <summary>
    /// Only stores the tab, its scroll state and the self flag; the board itself loads once Start
    /// selects the stored tab. Init therefore matters only if it runs before Start reads Tag.
    /// </summary>
    public void Init(TabTag tag, UILoopDraggablePanel.SaveEntity se,bool self) {
        RuntimeConfig.Set<UIRank>("Tag", (int)tag);
        RuntimeConfig.Set<UIRank>(tag.ToString(), se);
        mSelf = self;
    }

	protected override void Terminate () {
        // Saves the selected tab and the current scroll of mList, so the next opening lands in the
        // same place, before dropping the HTTP listener.
        RuntimeConfig.Set<UIRank>("Tag", (int)mTabList.curSelectedIndex);
        RuntimeConfig.Set<UIRank>(((TabTag)mTabList.curSelectedIndex).ToString(), mList.Save());
        mHttp.RemoveEventListener(Protocol.RANK_GETRANK, HttpRequestEventHandler);
		base.Terminate ();
	}

    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target) {
        if (panel == mList) {
            PanelList.Cell cell = PanelList.Get(go);
            var data = (RankEntity)panel.getData(go);
            // Clicking the icon of another player's row closes this screen and visits that player;
            // rows with Id 0 or the player's own Id ignore the click.
            if (target == cell.IconBox.gameObject && data.Id != 0 && data.Id != Global.Player.Id) {
                UIManager.Close(this);
                UIManager.Open<UIRoleHomeworld>().Visit(data.Id);
            }
        }
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go) {
        if (panel == mList) {
            PanelList.Cell cell = PanelList.Get(go);
            var data = (RankEntity)panel.getData(go);

            cell.txtRank.text = data.Rank.ToString();
            // Shrinks the rank font by 3 for each extra digit but never below 20: rank 5 gets 32,
            // 42 gets 29, 123 gets 26 and 100000 gets 20.
            cell.txtRank.fontSize = Mathf.Max(20, 32 - (cell.txtRank.text.Length - 1) * 3);

            cell.txtName.text = data.Name;
            cell.txtLv.text = string.Format("LV.{0}", data.Level.ToString());
            cell.txtVip.text = string.Format("VIP{0}", data.VipLv.ToString());
            // The value column depends on the tab; in the around-me arena view only vip and score
            // are parsed, and Score is the value the JJC case shows.
            switch (mCurSelectedTab) {
                case TabTag.Achievement:
                    cell.txtFp.text = data.Achievement.ToString();
                    break;
                case TabTag.Gold:
                    cell.txtFp.text = data.Gold.ToString();
                    break;
                case TabTag.JJC:
                    cell.txtFp.text = data.Score.ToString();
                    break;
                case TabTag.Power:
                    cell.txtFp.text = data.Power.ToString();
                    break;
                case TabTag.Tower:
                    // Tower rows show TowerLevel together with column 3 of the SkyTower record
                    // looked up by TowerId.
                    var towerData = DataBase.SelectWhere("SkyTower", data.TowerId);
                    cell.txtFp.text = string.Format("{0}层第{1}关", data.TowerLevel, towerData[3]);
                    break;
            }

            cell.IconBox.SetIcon(UIIconBox.IconType.HERO, data.IconHead, data.Quality, string.Empty, false);
            // Only the type icon that matches the current tab stays active.
            NGUITools.SetActiveSelf(cell.TypeAchievement.gameObject, mCurSelectedTab == TabTag.Achievement);
            NGUITools.SetActiveSelf(cell.TypeGold.gameObject, mCurSelectedTab == TabTag.Gold);
            NGUITools.SetActiveSelf(cell.TypeJJC.gameObject, mCurSelectedTab == TabTag.JJC);
            NGUITools.SetActiveSelf(cell.TypePower.gameObject, mCurSelectedTab == TabTag.Power);
            NGUITools.SetActiveSelf(cell.TypeTower.gameObject, mCurSelectedTab == TabTag.Tower);
        }
        else if (panel == mTabList) {
            PanelTabList.Cell cell = PanelTabList.Get(go);
            // Tab cells hold the TabTag as a boxed int, so the value is unboxed to int before the
            // cast.
            TabTag tag = (TabTag)(int)panel.getData(go);
            TabVisble(cell, tag);
        }
    }
    string TextColor(bool bl, string str, string color1, string color2, string size1, string size2) {
        return bl ? string.Format("<font color={0} size={1} >{2}</font>", color1, size1, str) : string.Format("<font color={0} size={1} >{2}</font>", color2, size2, str);
    }
    /// <summary>
    /// Selecting a tab first saves the outgoing tab's scroll, except from the around-me arena view,
    /// whose rows are not that tab's board. It then loads the new tab's saved scroll and runs
    /// CheckUse.
    /// </summary>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected) {
        if (panel == mList) {
        }
        else if (panel == mTabList) {
            PanelTabList.Cell cell = PanelTabList.Get(go);
            TabTag tag = (TabTag)(int)panel.getData(go);

            if (mCurSelectedTab != TabTag.None && !mIsMyJJC) {
                RuntimeConfig.Set<UIRank>(mCurSelectedTab.ToString(), mList.Save());
            }
            mIsMyJJC = false; //切换标签的时候还原我的竞技场
            mCurSelectedTab = tag;
            // Read now so that ToSelf can apply it once the board arrives or is taken from the
            // cache.
            mSelected = RuntimeConfig.GetObject<UIRank>(mCurSelectedTab.ToString(), null) as UILoopDraggablePanel.SaveEntity;
            CheckUse(tag);
        }
    }
    /// <summary>
    /// Example: Gold fetched at 1000 seconds expires at 87400, so until Now.Seconds passes that
    /// value the cached rows are reused; after it, request type 1 is sent and the button resets to
    /// my-rank while the response is pending. Passing false for toSelf skips ToSelf when the caller
    /// restores the scroll itself.
    /// </summary>
    private void CheckUse(TabTag tag, bool toSelf = true) {
        int tagC = (int)tag;
        if (mExpire[tagC] < Now.Seconds) {
            mHttp.Request(Protocol.PackRankGetRank(tagC + 1));
            IsFirst = false;
        }
        else {
            UseSaved(tag, toSelf);
        }
    }
    /// <summary>
    /// Refills mList from the tab's cache without any request.
    /// </summary>
    private void UseSaved(TabTag tag, bool toSelf) {
        mList.clearDatas(false);
        Dictionary<int, RankEntity> dict = dicts[(int)tag];
        var iter = dict.Values.GetEnumerator();
        while (iter.MoveNext()) {
            mList.addData(iter.Current);
        }
        if (toSelf) {
            ToSelf(tag);
        }
    }
    /// <summary>
    /// Sets each tab's caption and icon sprite, then resizes the sprite to its native pixel size.
    /// </summary>
    private void TabVisble(PanelTabList.Cell cell, TabTag tag) {
        switch (tag) {
            case TabTag.Achievement:
                cell.txtBangName.text = "成就榜";
                cell.sprBang.spriteName = "500q_tubiao_cjb";
                break;
            case TabTag.Gold:
                cell.txtBangName.text = "金币榜";
                cell.sprBang.spriteName = "500q_tubiao_jbb";
                break;
            case TabTag.JJC:
                cell.txtBangName.text = "竞技榜";
                cell.sprBang.spriteName = "500q_tubiao_jjb";
                break;
            case TabTag.Power:
                cell.txtBangName.text = "战力榜";
                cell.sprBang.spriteName = "500q_tubiao_zlb";
                break;
            case TabTag.Tower:
                cell.txtBangName.text = "通天榜";
                cell.sprBang.spriteName = "500q_tubiao_ttb";
                break;
        }
        cell.sprBang.MakePixelPerfect();
    }

    /// <summary>
    /// IsFirst is read before the toggle at the end, so false means this click goes to the player
    /// and true means it goes to row 0.
    /// </summary>
    protected override void ButtonClickHandler(GameObject go) {
        if (go == mBtnSearch.gameObject) {
            var tag = (TabTag)(int)mTabList.curSelectedData;
            if (tag != TabTag.JJC) {
                // A rank r is row r - 1, because the normal boards add rows in rank order starting
                // at 1.
                mList.gotoData(IsFirst ? 0 : mMyRank[(int)mTabList.curSelectedData] - 1);
            }
            else {
                // Index 3 is TabTag.JJC. Ranks 1 to 100 are scrolled to in the loaded arena board.
                // Rank 0 or above 100 instead requests type 6, which HttpRequestEventHandler
                // handles in its mIsMyJJC branch.
                int myRank = mMyRank[3];
                if (myRank == 0 || myRank > 100) {
                    if (!IsFirst) {
                        mIsMyJJC = true;
                        mHttp.Request(Protocol.PackRankGetRank(6));
                        // Keeps the normal arena scroll in RuntimeConfig before the around-me rows
                        // replace the list.
                        RuntimeConfig.Set<UIRank>(TabTag.JJC.ToString(), mList.Save());
                    }
                    else {
                        // Going back leaves the around-me view, rebuilds the arena board from the
                        // cache or a fresh request without ToSelf, and then reapplies the saved
                        // scroll.
                        mIsMyJJC = false;
                        mSelected = RuntimeConfig.GetObject<UIRank>(TabTag.JJC.ToString(), null) as UILoopDraggablePanel.SaveEntity;
                        CheckUse(TabTag.JJC, false);
                        mList.Load(mSelected);
                    }
                }
                else {
                    mList.gotoData(IsFirst ? 0 : mMyRank[3] - 1);
                }
            }
            // Flips the mode and refreshes the label; for the around-me request this runs before
            // the response arrives.
            IsFirst = !IsFirst;
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e) {
        HttpRequestEvent he = (HttpRequestEvent)e;
        if (he.Type == Protocol.RANK_GETRANK) {
            //正常请求流程
            var curTag = (TabTag)mTabList.curSelectedData;
            if (!mIsMyJJC) {
                // The response is filed under the tab that is selected when it arrives.
                int tag = (int)curTag;
                int expireTime = 0;
                // Gold, power and achievement boards stay cached for a day (86400 s); arena and
                // tower boards stay cached for 600 s.
                if (curTag == TabTag.Gold || curTag == TabTag.Power || curTag == TabTag.Achievement) {
                    expireTime = 3600 * 24;
                }
                else {
                    expireTime = 600;
                }
                mExpire[tag] = Now.Seconds + expireTime;

                mList.clearDatas();
                dicts[tag].Clear();
                // When res is missing, the list and cache stay empty but the expiry is already
                // set, so the empty board is reused until it lapses.
                var list = (ArrayList)((Hashtable)he.data)["res"];
                if (list != null) {
                    var tabTag = (TabTag)mTabList.curSelectedData;
                    for (int i = 0; i < list.Count; ++i) {
                        var hash = (Hashtable)list[i];
                        var re = new RankEntity();
                        // id, name, level and icon are cast directly, so each must be present with
                        // that exact type or the cast throws.
                        re.Id = (int)hash["id"];
                        // Rank is the list position, so the third row gets Rank 3.
                        re.Rank = i + 1;
                        // Finding the player updates mMyRank for this tab, and for the arena also
                        // Global.Player.ArenaRank; if the player is absent, the old rank is kept.
                        if (re.Id == Global.Player.Id) {
                            int rank = i + 1;
                            switch (tabTag) {
                                case TabTag.JJC:
                                    Global.Player.ArenaRank = rank;
                                    break;
                            }
                            mMyRank[(int)tabTag] = rank;
                        }
                        re.Name = (string)hash["name"];
                        re.Level = (int)hash["level"];
                        re.IconId = (int)hash["icon"];
                        // Optional fields are read through HashUtil.TryGetValue, so a board that
                        // omits them can still be parsed.
                        HashUtil.TryGetValue(hash, "vip", ref re.VipLv);
                        HashUtil.TryGetValue(hash, "power", ref re.Power);
                        HashUtil.TryGetValue(hash, "gold", ref re.Gold);
                        HashUtil.TryGetValue(hash, "achieve", ref re.Achievement);
                        HashUtil.TryGetValue(hash, "score", ref re.Score);
                        HashUtil.TryGetValue(hash, "towerLevel", ref re.TowerLevel);
                        HashUtil.TryGetValue(hash, "towerId", ref re.TowerId);
                        // Portrait and quality come from columns 3 and 6 of the Hero record for
                        // the icon id.
                        var heroData = DataBase.SelectWhere("Hero", re.IconId);
                        re.IconHead = heroData[3];
                        re.Quality = int.Parse(heroData[6]);
                        // The cache is keyed by Id, so a repeated Id keeps only the last row in
                        // the cache even though both rows go into the list.
                        dicts[tag][re.Id] = re;
                        mList.addData(re);
                    }
                    // Runs only when res was present.
                    ToSelf(curTag);
                }
            }
            else {
                //当是竞技场我的排行请求
                if (curTag == TabTag.JJC) {
                    // The around-me rows replace the list but not the arena cache, so leaving this
                    // view can rebuild the normal arena board.
                    mList.clearDatas(false);
                    var list = (ArrayList)((Hashtable)he.data)["res"];
                    if (list != null) {
                        var tabTag = (TabTag)mTabList.curSelectedData;
                        for (int i = 0; i < list.Count; ++i) {
                            var hash = (Hashtable)list[i];
                            var re = new RankEntity();
							re.Index = i;
                            re.Id = (int)hash["id"];
                            // Rank comes from the server here, because these rows do not start at
                            // first place.
                            re.Rank = (int)hash["rank"];
                            re.Name = (string)hash["name"];
                            re.Level = (int)hash["level"];
                            re.IconId = (int)hash["icon"];
                            HashUtil.TryGetValue(hash, "vip", ref re.VipLv);
                            HashUtil.TryGetValue(hash, "score", ref re.Score);
                            var heroData = DataBase.SelectWhere("Hero", re.IconId);
                            re.IconHead = heroData[3];
                            re.Quality = int.Parse(heroData[6]);
                            if (re.Id == Global.Player.Id) {
                                Global.Player.ArenaRank = re.Rank;
                                mMyRank[(int)TabTag.JJC] = re.Rank;
                                MyJJCRe = re;
                            }
                            mList.addData(re);
                        }
                        // Scrolls to the player's row by its Index and switches the button to
                        // go-back mode; while MyJJCRe.Id is 0, nothing moves.
                        if (MyJJCRe.Id != 0) {
                            mList.gotoData(MyJJCRe.Index);
                            IsFirst = true;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// When Init asked for the player's row and the rank is known, it scrolls once to row rank - 1
    /// (rank 12 goes to row 11) and clears mSelf. Otherwise it restores mSelected and puts the
    /// button in my-rank mode.
    /// </summary>
    private void ToSelf(TabTag tag) {
        int rank = mMyRank[(int)tag];
        if (mSelf && rank != 0) {
            mList.gotoData(rank - 1);
            IsFirst = true;
            mSelf = false;
        }
        else {
            mList.Load(mSelected);
            IsFirst = false;
        }
    }

    /// <summary>
    /// Values 0 to 4 index dicts, mExpire, mMyRank and the tabs, and a board's request type is the
    /// value plus 1; None marks that no tab is selected yet.
    /// </summary>
    public enum TabTag {
        None = -1,
        Gold = 0,
        Power = 1,
        Achievement = 2,
        JJC = 3,
        Tower = 4,
        MYJJC = 5,
    }
}
