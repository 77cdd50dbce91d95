/*
 * Lists the dungeons of one building's dungeon group at a chosen difficulty, adds a closing row
 * for the group's star reward, and shows a detail panel for the selected dungeon. Start reads the
 * building from RuntimeConfig and calls LoadDungeon. LoadDungeon calls SetSelectPage, which fills
 * mHeroList from DataBase rows and the player's battle records and then calls UpdateInfo for the
 * hero model, reward list and attempt counter. The difficulty page for each building is saved
 * through SavaPage and read back through GetPage, and the static CanReward and BattleEndRecord
 * also read that saved state. The two TaskManager handles are shared by ActionAnimation and
 * doAnim, and Terminate clears them together with the reward-response listener that Initialite
 * adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDungeonSelect : BaseUIDungeonSelect, IModal
{
    /// <summary>
    /// The page SetSelectPage last filled the list for; ButtonClickHandler ignores a click on this
    /// same tab.
    /// </summary>
    private UIDungeonSelectPage LastSelectPage = UIDungeonSelectPage.NORMAL;
    /// <summary>
    /// Building id, matched against column 6 of DungeonGroup rows and appended to the PlayerPrefsX
    /// key for the saved page.
    /// </summary>
    private int dungeonBuild;
    /// <summary>
    /// Group shown in the list. SetSelectPage and BattleBackSelect set it, and the star properties
    /// and Award read it.
    /// </summary>
    private int dungeonGroupId;

    /// <summary>
    /// Row index to reselect after coming back from a battle. -1 means none, and SetSelectPage then
    /// picks the last dungeon row instead.
    /// </summary>
    private int backSelectIndx = -1;
	
	/// <summary>
	/// Data index of the selected dungeon row in mHeroList. The go button and highlight are drawn
	/// only on this row.
	/// </summary>
	private int pageSelectIndex;
    /// <summary>
    /// TaskManager handle for the repeating action animation.
    /// </summary>
    private int timerActionId;
    /// <summary>
    /// TaskManager handle for the pending return to the idle animation.
    /// </summary>
    private int timerActionIdleid;

    public UIDungeonSelect()
    {

    }

    /// <summary>
    /// Scans every DungeonGroup row and returns the first group whose star reward is not yet
    /// received and whose earned stars exactly equal the required count. A group counts as received
    /// when a MAX_CAMP_STAR life limit carries its id. Example: column 7 is "9|30" and the group's
    /// three dungeons have 3, 3 and 3 stars, so 9 == 9 and the result is true with that row's
    /// building and id.
    /// </summary>
    public static bool CanReward(out int buildingid, out int dungeonGroupId)
    {
        List<string[]> list = DataBase.GetTabList("DungeonGroup");
        foreach (var datas in list)
        {
            int id = int.Parse(datas[0]);
            bool isReceived = false;

            foreach (var limit in Global.Player.lifeLimits)
            {
                if (limit.typeId == LimitType.MAX_CAMP_STAR && limit.limitId == id)
                {
                    isReceived = true;
                    break;
                }
            }
            if (!isReceived)
            {

                // Column 7 holds the required stars and the stamina granted, separated by '|';
                // only the first field is used here.
                string mTempStr = DataBase.SelectWhere("DungeonGroup", 7, id);
                int rewardStar = int.Parse(mTempStr.Split('|')[0]);

                int star = 0;
                // Dungeons belong to a group through column 3. Dungeons never fought have no
                // BattleCheck and add nothing.
                List<string[]> dungeonList = DataBase.GetTabList("Dungeon", 3, datas[0]);
                foreach (string[] a in dungeonList)
                {
                    int dungeonId = int.Parse(a[0]);


                    BattleCheck data = null;
                    if (Global.Player.InstancesFighted.TryGetValue(dungeonId, out data))
                    {
                        star += data.start;
                    }
                }

                // Equality, not at-least, decides the match.
                if (star == rewardStar)
                {
                    buildingid = int.Parse(datas[6]);
                    dungeonGroupId = int.Parse(datas[0]);

                    return true;
                }
            }

        }
        // With no claimable group, both out values are zero and the result is false.
        buildingid = 0;
        dungeonGroupId = 0;
        return false;
    }

    /// <summary>
    /// Has no backing field. The getter calls GetPage, which may reset the saved page to NORMAL,
    /// and the setter saves for the current dungeonBuild. The value therefore depends on
    /// dungeonBuild at the time of access.
    /// </summary>
    private UIDungeonSelectPage SelectPage
    {
        set
        {
            SavaPage(value, dungeonBuild);
        }
        get
        {
            return GetPage(dungeonBuild);
        }
    }


    /// <summary>
    /// Sum of stars the player has earned in the current group's dungeons. Unfought dungeons count
    /// as zero.
    /// </summary>
    private int currentStar
    {
        get
        {
            int star = 0;
            List<string[]> dungeonList = DataBase.GetTabList("Dungeon", 3, dungeonGroupId + string.Empty);
            foreach (string[] a in dungeonList)
            {
                int id = int.Parse(a[0]);


                BattleCheck data = null;
                if (Global.Player.InstancesFighted.TryGetValue(id, out data))
                {
                    star += data.start;
                }
            }
            return star;
        }
    }

    /// <summary>
    /// Three stars per dungeon row of the group. For example, 5 rows give 15.
    /// </summary>
    private int currentAllStar
    {
        get
        {
            return DataBase.GetTabList("Dungeon", 3, dungeonGroupId + string.Empty).Count * 3;

        }
    }

    /// <summary>
    /// True when a MAX_CAMP_STAR life limit records the current group.
    /// </summary>
    private bool isReceived
    {
        get
        {
            foreach (var limit in Global.Player.lifeLimits)
            {
                if (limit.typeId == LimitType.MAX_CAMP_STAR && limit.limitId == dungeonGroupId)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Same test as CanReward, limited to the current group: not received, and earned stars exactly
    /// equal the first field of column 7.
    /// </summary>
    private bool isCanReward
    {
        get
        {
            if (!isReceived)
            {


                string mTempStr = DataBase.SelectWhere("DungeonGroup", 7, dungeonGroupId);
                int rewardStar = int.Parse(mTempStr.Split('|')[0]);

                return currentStar == rewardStar;
            }
            return false;

        }
    }

    /// <summary>
    /// Returns the second field, the stamina granted; Award compares it against energy as the
    /// amount added.
    /// </summary>
    private int RewardStrengthCount
    {
        get
        {
            string mTempStr = DataBase.SelectWhere("DungeonGroup", 7, dungeonGroupId);
            int rewardStar = int.Parse(mTempStr.Split('|')[1]);

            return rewardStar;
        }
    }
    /// <summary>
    /// Sets up the base UI for the battle home button, listens for the reward response, and lays
    /// mReward out again after each refresh of mRewardList so the container fits its cells.
    /// </summary>
    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BATTLE, "dungeon");
        int buildId = RuntimeConfig.GetInt<UIDungeonSelect>("building", 1);

        mHttp.AddEventListener(Protocol.BATTLE_GETREWARD, HttpRequestHandle);
        mRewardList.onUpdateFinished = (dragPanel) =>
        {
            mReward.Layout();
        };
        backSelectIndx = -1;
    }

    /// <summary>
    /// Building 1 is used when none has been recorded.
    /// </summary>
    void Start()
    {
        dungeonBuild = RuntimeConfig.GetInt<UIDungeonSelect>("building", 1);
        LoadDungeon();
    }



    /// <summary>
    /// Stores the building for the next opening and leaves the saved page unchanged.
    /// </summary>
    public void Record(int building)
    {
        RuntimeConfig.Set<UIDungeonSelect>("building", building);
    }
    /// <summary>
    /// Stores the building and saves the difficulty found in column 3 of the group's row, so the
    /// next GetPage for that building starts there, provided GetPage's own check passes.
    /// </summary>
    public void ReceivePower(int building, int dungeonGroupId)
    {
        RuntimeConfig.Set<UIDungeonSelect>("building", building);

        int page = (int)DataBase.SelectWhereInt("DungeonGroup", 3, dungeonGroupId);

        SavaPage((UIDungeonSelectPage)page, building);


    }

    /// <summary>
    /// Called after a battle. If every dungeon of the current saved page's group has an entry in
    /// InstancesFighted, and the building has a group at the next difficulty, it saves that next
    /// page. Example: on NORMAL with all dungeons fought and a group row whose column 3 is "2",
    /// HARD is saved. VERY_HARD has no next page and is skipped.
    /// </summary>
    public static void BattleEndRecord()
    {
        int building = RuntimeConfig.GetInt<UIDungeonSelect>("building", 1);
        UIDungeonSelectPage page = GetPage(building);

        if (page != UIDungeonSelectPage.VERY_HARD)
        {
            // Takes the first group row that matches both the building and the page.
            string[] mDungeonGroup = DataBase.GetTabList("DungeonGroup", new int[] { 6, 3 }, new string[] { building + string.Empty, ((int)page) + string.Empty })[0];
            int dungeongroupId = int.Parse(mDungeonGroup[0]);

            List<string[]> dungeonList = DataBase.GetTabList("Dungeon", 3, dungeongroupId + string.Empty);

            // Starts as true, so a group with no dungeon rows counts as finished.
            bool isEnd = true;
            foreach (string[] a in dungeonList)
            {
                int id = int.Parse(a[0]);
                if (!Global.Player.InstancesFighted.ContainsKey(id))
                {
                    isEnd = false;
                    break;
                }
            }

            if (isEnd)
            {
                if (page == UIDungeonSelectPage.NORMAL)
                {

                    // The page counts as available here only if a group row exists for the
                    // building at that difficulty.
                    bool isUnLock = DataBase.GetTabList("DungeonGroup", new int[] { 6, 3 }, new string[] { building.ToString(), "2" }).Count > 0;


                    if (isUnLock)
                    {
                        SavaPage(UIDungeonSelectPage.HARD, building);
                    }
                }
                else if (page == UIDungeonSelectPage.HARD)
                {
                    bool isUnLock = DataBase.GetTabList("DungeonGroup", new int[] { 6, 3 }, new string[] { building.ToString(), "3" }).Count > 0;

                    if (isUnLock)
                    {
                        SavaPage(UIDungeonSelectPage.VERY_HARD, building);
                    }
                }

            }


        }

    }

    /// <summary>
    /// Refreshes dungeonBuild and dungeonGroupId from saved state and stores the position of
    /// dungeonid in the group's dungeon list into backSelectIndx. If the id is not found,
    /// backSelectIndx keeps its earlier value.
    /// </summary>
    public void BattleBackSelect(int dungeonid)
    {
        int building = RuntimeConfig.GetInt<UIDungeonSelect>("building", 1);
        dungeonBuild = building;

        string[] mDungeonGroup = DataBase.GetTabList("DungeonGroup", new int[] { 6, 3 }, new string[] { building + string.Empty, ((int)SelectPage) + string.Empty })[0];
        dungeonGroupId = int.Parse(mDungeonGroup[0]);
        List<string[]> dungeonList = DataBase.GetTabList("Dungeon", 3, dungeonGroupId + string.Empty);

        int index = 0;
        for (int i = 0; i < dungeonList.Count; i++)
        {
            string[] temp = dungeonList[i];

            int id = int.Parse(temp[0]);

            if (dungeonid == id)
            {
                backSelectIndx = i;
                break;
            }
        }
    }

    /// <summary>
    /// Cancels both animation timers so their callbacks stop after the UI closes, and removes the
    /// listener added in Initialite.
    /// </summary>
    protected override void Terminate()
    {
        base.Terminate();
        TaskManager.Remove(ref timerActionIdleid);
        TaskManager.Remove(ref timerActionId);

        mHttp.RemoveEventListener(Protocol.BATTLE_GETREWARD, HttpRequestHandle);
    }



    /// <summary>
    /// When the reward response arrives, shows an alert, reruns UpdateInfo for the selected row,
    /// and refreshes the list so the reward row is drawn again from isReceived.
    /// </summary>
    void HttpRequestHandle(BaseEvent e)
    {
        HttpRequestEvent http = (HttpRequestEvent)e;

        Hashtable response = (Hashtable)http.data;
        if (http.Type == Protocol.BATTLE_GETREWARD)
        {


            UIManager.Alert("体力领取完毕 oh yes!!");

            UpdateInfo((DungeonData)mHeroList.getData(pageSelectIndex));

            mHeroList.refresh();



        }
    }



    /// <summary>
    /// Draws one visible cell. Dungeon rows show stars, cost and name; the trailing reward row
    /// shows star progress and claim state; reward cells show item icons.
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        if (panel == mHeroList)
        {

            DungeonData data = (DungeonData)panel.getData(go);

            int index = panel.getDataIndex(go);


            var ui = PanelHeroList.Get(go);


            // Restores the defaults that the branches below switch off, so a cell does not keep
            // state from an earlier render.
            ui.go.gameObject.SetActive(true);
            ui.power.gameObject.SetActive(true);
            Function.SetGary(ui.iconBox.transform, false);

            if (!data.isReward)
            {

                if (data.isEnable)
                {
                    // Three star icons, filled for stars earned. For example, startCount 2 gives
                    // filled, filled, empty.
                    string start = string.Empty;
                    for (int i = 0; i < 3; i++)
                    {
                        if (i < data.startCount)
                        {
                            start += "<img atlasPath='UI/Common/LayoutAtlas' spriteName='zjm_xingxing_1'/>";
                        }
                        else
                        {
                            start += "<img atlasPath='UI/Common/LayoutAtlas' spriteName='zjm_xingxing_2'/>";
                        }
                    }
                    ui.txtDesc.text = start;
                    // The stamina cost comes from column 5 of the Dungeon row.
                    ui.power.text = string.Format("消耗<img atlasPath='UI/Common/LayoutAtlas' spriteName='haoyou-tili'/>{0}", DataBase.SelectWhereInt("Dungeon", 5, data.dungeonid));




                    // Only the selected row gets the go button, which replaces the cost. Clicking
                    // it enters the dungeon for dungeonBuild; the first callback closes this UI
                    // and RefreshInfo reloads the list.
                    if (pageSelectIndex == index)
                    {
                        ui.go.sprite.spriteName = "fb_anniu_go";
                        ui.bg.spriteName = "select_bg";
                        ui.power.gameObject.SetActive(false);
                        UIEventListener.Get(ui.go.gameObject).onClick = delegate(GameObject obj)
                        {
                            int dugeonId = data.dungeonid;

                            BattleEntrance.EntraceDungon(dugeonId, dungeonBuild, () =>
                            {
                                UIManager.Close(this);
                            }, RefreshInfo);
                        };
                    }
                    else
                    {
                        ui.go.gameObject.SetActive(false);

                        ui.bg.spriteName = "haoyou-tiaoxingban";
                    }
                }
                else
                {

                    // A row without isEnable shows the locked message on a red background and
                    // hides both the button and the cost.
                    ui.txtDesc.text = "<font size ='22' color='#bd0a47'>前置难度3星开放</font>";
                    ui.bg.spriteName = "ui_bg_red";
                    ui.go.gameObject.SetActive(false);
                    ui.power.gameObject.SetActive(false);
                }


                ui.txtName.text = data.levelName;


                ui.iconBox.SetIcon(data.iconType, data.iconTypeid, data.value, false);
               
            }
            else
            {
                // The trailing reward row uses a fixed item icon and shows earned stars over total
                // stars.
                ui.bg.spriteName = "ui_greenbtn";
                ui.power.gameObject.SetActive(false);


                ui.iconBox.SetIcon(UIIconBox.IconType.OTHER, "0_item_20", 2, string.Empty, false);


                // Once the reward is received, the icon is greyed and the button hidden. The early
                // return skips the MakePixelPerfect calls below.
                if (isReceived)
                {
                    ui.txtName.text = string.Format("<img atlasPath='UI/Common/LayoutAtlas' spriteName='zjm_xingxing_1'/><font color='#00B62D'>{0}</font><font color='#00B62D'>/{1}奖励</font>", this.currentStar, this.currentAllStar);
                    Function.SetGary(ui.iconBox.transform);
                    ui.go.gameObject.SetActive(false);
                    ui.txtDesc.text = "奖品已经领取过";
                    return;
                }
                else
                {
                    ui.txtName.text = string.Format("<img atlasPath='UI/Common/LayoutAtlas' spriteName='zjm_xingxing_1'/><font color='#FF7F50'>{0}</font><font color='#00B62D'>/{1}奖励</font>", this.currentStar, this.currentAllStar);

                    // The button becomes the claim button and calls Award.
                    if (isCanReward)
                    {

                        Function.SetGary(ui.iconBox.transform, false);
                        ui.go.sprite.spriteName = "qy_wenzi_kelingqu";

                        ui.txtDesc.text = "恭喜你满星，请领奖！";

                        UIEventListener.Get(ui.go.gameObject).onClick = delegate(GameObject obj)
                        {
                            Award();
                        };


                    }
                    else
                    {
                        // When the stars are not yet reached, the icon is greyed and the text
                        // shows the required stars and the stamina from the group's column 7.
                        Function.SetGary(ui.iconBox.transform);


                        ui.go.gameObject.SetActive(false);
                        string mTempStr = DataBase.SelectWhere("DungeonGroup", 7, dungeonGroupId);
                        ui.txtDesc.text = string.Format("<font size ='18'>达到{0}颗星，即可获得{1}点体力值</font>", mTempStr.Split('|')[0], mTempStr.Split('|')[1]);

                    }
                }
            }

            // Resizes both sprites to the sprite names set above.
            ui.go.sprite.MakePixelPerfect();
            ui.bg.MakePixelPerfect();

        }
        else if (panel == mRewardList)
        {
            // Each reward entry is a "type|id" string from the Dungeon reward columns. Type 3 also
            // shows a level, taken from element 1 of ParseHeroStr.
            PanelRewardList.Cell rewardCell = PanelRewardList.Get(go);
            string reward = (string)panel.getData(go);

            int types = int.Parse(reward.Split('|')[0]);
            int typesId = int.Parse(reward.Split('|')[1]);

            string value = string.Empty;
            if (types == 3)
            {
                value = "lv." + Function.ParseHeroStr(typesId)[1];
            }

            rewardCell.iconBox.SetIcon(types, typesId, value, false);
            rewardCell.iconBox.SetTips(new Reward((ItemType)types, typesId, 1, null));

        }
    }


    /// <summary>
    /// A tap on an enabled dungeon row that is not already selected moves the selection, updates
    /// the detail panel and refreshes the list to move the highlight. A tap on the reward row
    /// claims only when isCanReward holds.
    /// </summary>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {

        if (panel == mHeroList)
        {

            DungeonData data = (DungeonData)panel.getData(go);

            if (!data.isReward && data.isEnable)
            {
                if (pageSelectIndex != panel.getDataIndex(go))
                {
                    var ui = PanelHeroList.Get(go);

                    pageSelectIndex = panel.getDataIndex(go);
                    UpdateInfo(data);

                    panel.refresh();
                }
            }
            else if (data.isReward)
            {
                if (isCanReward)
                {
                    Award();
                }
            }


        }
    }

    /// <summary>
    /// Sends the group id together with the star requirement, the first field of column 7. A full
    /// energy bar blocks the claim, and overflow asks for confirmation first. Example: Energy 90,
    /// max 100 and stamina 30 give 120 &gt; 100, so the confirm dialog appears.
    /// </summary>
    void Award()
    {
        string mTempStr = DataBase.SelectWhere("DungeonGroup", 7, dungeonGroupId);
        int sendCount = int.Parse(mTempStr.Split('|')[0]);
        if (Global.Player.Energy >= Global.Player.EnergyMax)
        {
            UIManager.Alert("您的体力值已达到上限，无法领取。");
        }
        else if (Global.Player.Energy + RewardStrengthCount > Global.Player.EnergyMax)
        {

            UIManager.Confirm("此时领取体力将造成浪费，您是否继续领取？", (obj1) =>
            {
                if (obj1 == true)
                {
                    mHttp.Request(Protocol.PackBattleGetReward(dungeonGroupId, sendCount));
                }
            });
        }
        else
        {
            mHttp.Request(Protocol.PackBattleGetReward(dungeonGroupId, sendCount));
        }


    }


    /// <summary>
    /// Returns true when the page is locked, and callers treat it that way: lock icons show on
    /// true, and a tab opens only on false. Column 2 of the group row names a dungeon that must be
    /// fought, with 0 meaning no requirement. Example: column 2 is 1050 and 1050 is not in
    /// InstancesFighted, so the result is true.
    /// </summary>
    bool isUnLock(UIDungeonSelectPage page)
    {
        string[] mDungeonGroup = DataBase.GetTabList("DungeonGroup", new int[] { 6, 3 }, new string[] { dungeonBuild + string.Empty, ((int)page) + string.Empty })[0];
        int reward = int.Parse(mDungeonGroup[2]);
        if (Global.Player.InstancesFighted.ContainsKey(reward) || reward == 0)
        {
            return false;
        }
        return true;
    }



    void UpdateTabButton()
    {
        // When the building has no group for the saved page, VERY_HARD is saved as the page.
        string[] mDungeonGroup = DataBase.SelectWhere("DungeonGroup", new int[] { 6, 3 }, new string[] { dungeonBuild + string.Empty, ((int)SelectPage) + string.Empty });

        if (mDungeonGroup == null)
        {
            SelectPage = UIDungeonSelectPage.VERY_HARD;
        }



        // The three arrays are indexed by page value minus one, so column 3 of each group row must
        // be 1, 2 or 3.
        UIZoomButton[] array = new UIZoomButton[] { mFb_normal, mFb_hard, mFb_vhard };
        UISprite[] locks = new UISprite[] { mNormallock, mHardlock, mVhardlock };
        UILayout[] lockLayout = new UILayout[] { mNormalLayout, mHardLayout, mVhardLayout };


        // All tabs are hidden first, and only those with a group row for this building are shown
        // again.
        mFb_normal.gameObject.SetActive(false);
        mFb_hard.gameObject.SetActive(false);
        mFb_vhard.gameObject.SetActive(false);

        List<string[]> mDungeonType = DataBase.GetTabList("DungeonGroup", 6, dungeonBuild.ToString());
        foreach (var a in mDungeonType)
        {
            int type = int.Parse(a[3]);
            int index = type - 1;

            array[index].gameObject.SetActive(true);

            locks[index].gameObject.SetActive(isUnLock((UIDungeonSelectPage)type));
            lockLayout[index].Layout();
        }
        mDifficultyTab.Layout();

    }



    /// <summary>
    /// Saves the page, highlights its tab, resolves the group for building and page, and rebuilds
    /// mHeroList from that group's dungeons, then selects a row and appends the reward row.
    /// </summary>
    void SetSelectPage(UIDungeonSelectPage newPage)
    {
        SelectPage = newPage;

        mFb_normal.sprite.spriteName = "anniu6";
        mFb_hard.sprite.spriteName = "anniu6";
        mFb_vhard.sprite.spriteName = "anniu6";




        // Reads SelectPage back rather than newPage, because the getter goes through GetPage,
        // which may have reset the saved page to NORMAL.
        switch (SelectPage)
        {
            case UIDungeonSelectPage.NORMAL:
                {
                    mFb_normal.sprite.spriteName = "yx_anniu_2";
                }
                break;
            case UIDungeonSelectPage.HARD:
                {
                    mFb_hard.sprite.spriteName = "yx_anniu_2";
                }
                break;
            case UIDungeonSelectPage.VERY_HARD:
                {
                    mFb_vhard.sprite.spriteName = "yx_anniu_2";
                }
                break;

        }

        string[] mDungeonGroup = DataBase.GetTabList("DungeonGroup", new int[] { 6, 3 }, new string[] { dungeonBuild + string.Empty, ((int)SelectPage) + string.Empty })[0];
        dungeonGroupId = int.Parse(mDungeonGroup[0]);

        mHeroList.clearDatas(true);
        List<string[]> dungeonList = DataBase.GetTabList("Dungeon", 3, dungeonGroupId + string.Empty);

        if (dungeonList.Count > 0)
        {
            int count = 0;
            foreach (var a in dungeonList)
            {

                // A dungeon is listed when it has been fought, with its stars, or appears in
                // nextBattleids, with zero stars. All others are skipped, so list indexes count
                // only listed dungeons.
                DungeonData data = new DungeonData();
                data.dungeonid = int.Parse(a[0]);
                data.levelName = a[1];
                data.groupid = dungeonGroupId;
                BattleCheck checkdata = null;
                if (Global.Player.InstancesFighted.TryGetValue(data.dungeonid, out checkdata))
                {
                    data.startCount = checkdata.start;
                    data.isEnable = true;
                }
                else if (Global.Player.nextBattleids.Contains(data.dungeonid))
                {
                    data.startCount = 0;
                    data.isEnable = true;
                }
                else
                {
                    data.isEnable = false;
                    continue;
                }

                // Column 6 holds "type|id" for the row icon, and column 16 holds the hero model
                // shown in the detail panel.
                data.needFatigue = a[5];
                data.iconType = int.Parse(a[6].Split('|')[0]);
                data.iconTypeid = int.Parse(a[6].Split('|')[1]);
                if (data.iconType == 3)
                {
                    data.value = "lv." + Function.ParseHeroStr(data.iconTypeid)[1];
                }
                data.heroMode = int.Parse(a[16]);
                data.dropIcon = a[17];
                data.isReward = false;
                mHeroList.addData(data);
                count++;
            }



            // Remembered so that ButtonClickHandler ignores a repeat click on this tab.
            LastSelectPage = SelectPage;

            if (backSelectIndx != -1)
			{
				pageSelectIndex = backSelectIndx;
			}
            else
            {
                // With no return index, the last listed dungeon, the furthest reachable one, is
                // selected.
                pageSelectIndex = mHeroList.datasCount - 1;
            }

            // An empty page falls back to NORMAL. An empty NORMAL page is left empty.
            if (mHeroList.datasCount == 0)
            {
                if (SelectPage != UIDungeonSelectPage.NORMAL)
                    SetSelectPage(UIDungeonSelectPage.NORMAL);
                return;
            }

            // Runs before the reward row is appended, so pageSelectIndex still points at a dungeon
            // row.
            UpdateInfo((DungeonData)mHeroList.getData(pageSelectIndex));


            // The reward row carries only isReward; its other fields keep their defaults.
            DungeonData newDungeonData = new DungeonData();
            newDungeonData.isReward = true;
            mHeroList.addData(newDungeonData);

            mTxtTitle.text = DataBase.SelectWhere("DungeonGroup", 1, dungeonGroupId);

            // With the reward row appended, datasCount - 2 is the last dungeon. Example: 5
            // dungeons plus the reward row give datasCount 6, and index 4 scrolls to 6 so the
            // reward row is in view too.
            if (pageSelectIndex == mHeroList.datasCount - 2)
            {
                mHeroList.gotoData(mHeroList.datasCount);
            }
            else
            {
                mHeroList.gotoData(pageSelectIndex);
            }
            mHeroList.refresh();
        }



    }






    /// <summary>
    /// Cancels both timers, plays one action now and then every 5000 ms, and shows a random talk
    /// line chosen by the Dungeon row's column 16. The line's sound is not restarted if it is
    /// already playing.
    /// </summary>
    void ActionAnimation(int dungeonid)
    {



        TaskManager.Remove(ref timerActionId);
        TaskManager.Remove(ref timerActionIdleid);

        doAnim();
        timerActionId = TaskManager.Interval(doAnim, 5000);


        string[] dialogmode = Function.GetDungeonTalkListRandom(int.Parse(DataBase.SelectWhere("Dungeon", 16, dungeonid)));

        mHeroText.text = dialogmode[0];

        if (!AudioManager.IsSoundPlaying(dialogmode[1]))
        {
            AudioManager.PlaySound(dialogmode[1], false, true);
        }


    }

    /// <summary>
    /// Picks one of three actions from Heromovement columns 15–17 for the current model, since
    /// Random.Range with ints excludes the upper bound 3. It then schedules a switch to the column
    /// 7 animation after the clip's length divided by its speed, in milliseconds. Example: length 2
    /// s at speed 1 gives 2000 ms.
    /// </summary>
    void doAnim()
    {

        string[] dialogmode = new string[3];

        dialogmode[0] = DataBase.SelectWhere("Heromovement", 15, mHeroModel.model);
        dialogmode[1] = DataBase.SelectWhere("Heromovement", 16, mHeroModel.model);
        dialogmode[2] = DataBase.SelectWhere("Heromovement", 17, mHeroModel.model);

        Animation animation = mHeroModel.modelAnimation;

        string actionname = dialogmode[UnityEngine.Random.Range(0, 3)];

        mHeroModel.animation = actionname;

        int count = System.Convert.ToInt32((animation[actionname].length / animation[actionname].speed) * 1000);
        // Replaces any pending idle switch, so only the most recent action's timer runs.
        TaskManager.Remove(ref timerActionIdleid);
        timerActionIdleid = TaskManager.Timeout(() =>
        {
            mHeroModel.animation = DataBase.SelectWhere("Heromovement", 7, mHeroModel.model);
        }, count);

    }



    /// <summary>
    /// Fills the detail panel for one dungeon row: hero model and its click replay, experience,
    /// difficulty label with stars, reward list and remaining attempts.
    /// </summary>
    void UpdateInfo(DungeonData data)
    {
        mHeroModel.model = data.heroMode;
        UIEventListener.Get(mHeroModel.gameObject).onClick = delegate(GameObject go)
        {
            ActionAnimation(data.dungeonid);

        };

        ActionAnimation(data.dungeonid);

        mExp.text = "Exp:" + DataBase.SelectWhere("Dungeon", 11, data.dungeonid);



        string star = string.Empty;

        switch (SelectPage)
        {
            case UIDungeonSelectPage.NORMAL:
                star = "普通";
                break;
            case UIDungeonSelectPage.HARD:
                star = "精英";
                break;
            case UIDungeonSelectPage.VERY_HARD:
                star = "英雄";
                break;
        }

        for (int i = 0; i < 3; i++)
        {
            if (i < data.startCount)
            {
                star += "<img atlasPath='UI/Common/LayoutAtlas' spriteName='zjm_xingxing_1'/>";
            }
            else
            {
                star += "<img atlasPath='UI/Common/LayoutAtlas' spriteName='zjm_xingxing_2'/>";
            }
        }
        mLevelText.text = star;

        string mTempStr = null;

        int lastTime;
        int maxTime;

        BattleCheck checkData = null;
        // A fought dungeon shows its repeat rewards from column 17. Otherwise a new BattleCheck
        // supplies the attempt counts, and the first-kill rewards come from column 7.
        if (Global.Player.InstancesFighted.TryGetValue(data.dungeonid, out checkData))
        {
            lastTime = checkData.lastTime;
            maxTime = checkData.maxTime;
            mRewardTitle.text = "奖励";
            mTempStr = DataBase.SelectWhere("Dungeon", 17, data.dungeonid);


        }
        else
        {
            checkData = new BattleCheck(data.dungeonid);
            lastTime = checkData.lastTime;
            maxTime = checkData.maxTime;
            mRewardTitle.text = "首杀\n奖励";

            mTempStr = DataBase.SelectWhere("Dungeon", 7, data.dungeonid);

        }





        // "0" stands for no reward and skips rebuilding the list.
        if (mTempStr != "0")
        {
            mRewardList.clearDatas(true);

            string[] reward = null;
            // Several rewards are separated by ';', and at most two are shown. Example:
            // "1|5;2|3;4|7" gives two cells.
            if (mTempStr.IndexOf(";") > 0)
            {
                reward = mTempStr.Split(';');
            }
            else
            {
                reward = new string[] { mTempStr };
            }

            int count = reward.Length > 2 ? 2 : reward.Length;
            for (int i = 0; i < count; i++)
            {

                mRewardList.addData(reward[i]);
            }


            mRewardList.refresh();
        }
        // The attempt counter gets a red outline when no attempts are left.
        if (lastTime == 0)
        {

            mTimes.effectColor = Color.red;
        }
        else
        {
            mTimes.effectColor = Color.black;

        }

        mTimes.text = lastTime + "/" + maxTime;

    }





    /// <summary>
    /// SetSelectPage runs first because it sets dungeonGroupId and may change the saved page that
    /// UpdateTabButton then reads. The background comes from column 5 of the building's first group
    /// row.
    /// </summary>
    void LoadDungeon()
    {

        SetSelectPage(SelectPage);


        UpdateTabButton();

        string[] mDungeonGroup = DataBase.GetTabList("DungeonGroup", 6, dungeonBuild + string.Empty)[0];
        mBg.mainTexture = Assets.Load("UI/Pictures/" + mDungeonGroup[5], typeof(Texture2D), Global.AssetBundleUI) as Texture2D;

    }




    /// <summary>
    /// A tab click clears backSelectIndx so the new page selects its last row. A click on the page
    /// already shown does nothing. A locked HARD or VERY_HARD page shows an alert chosen by page
    /// value minus one, and a locked NORMAL shows none. The camp button swaps this UI for
    /// UIHeroTeam.
    /// </summary>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mFb_normal.gameObject || go == mFb_hard.gameObject || go == mFb_vhard.gameObject)
        {

            backSelectIndx = -1;
            var difficulty = UIDungeonSelectPage.NORMAL;
            if (go == mFb_normal.gameObject)
                difficulty = UIDungeonSelectPage.NORMAL;
            else if (go == mFb_hard.gameObject)
                difficulty = UIDungeonSelectPage.HARD;
            else if (go == mFb_vhard.gameObject)
                difficulty = UIDungeonSelectPage.VERY_HARD;

            if (LastSelectPage != difficulty)
            {
                if (!isUnLock(difficulty))
                {
                    SetSelectPage(difficulty);
                }
                else
                {


                    int type = (int)difficulty - 1;
                    if (type == 1)
                    {
                        UIManager.Alert("通关该副本组所有普通难度副本后开启。");
                    }
                    else if (type == 2)
                    {
                        UIManager.Alert("通关该副本组所有精英难度副本后开启。");
                    }

                }
            }



        }
        else if (go == mCampbtn.gameObject)
        {

            UIManager.Replace<UIDungeonSelect, UIHeroTeam>();
        }


    }




    static void SavaPage(UIDungeonSelectPage page, int dungeonBuild)
    {
        // The key joins "dungeonBuild" and the building id. For example, building 4 uses
        // "dungeonBuild4".
        PlayerPrefsX.SetInt("dungeonBuild" + dungeonBuild, (int)page);

    }

    /// <summary>
    /// Reads the saved page (default 1) and falls back to NORMAL, saving it, when the building has
    /// no group row for that page or that row's column 2 dungeon is not in InstancesFighted.
    /// Example: saved page 2 with column 2 = 1050 not fought returns NORMAL and overwrites the
    /// saved value.
    /// </summary>
    static UIDungeonSelectPage GetPage(int dungeonBuild)
    {
        int page = PlayerPrefsX.GetInt("dungeonBuild" + dungeonBuild, 1);
        bool isDefault = false;

        List<string[]> list = DataBase.GetTabList("DungeonGroup", new int[] { 3, 6 }, new string[] { page.ToString(), dungeonBuild.ToString() });

        if (list.Count == 0)
        {
            isDefault = true;
        }
        else
        {

            string[] reward = list[0];
            int nextid = int.Parse(reward[2]);

            if (!Global.Player.InstancesFighted.ContainsKey(nextid))
            {
                isDefault = true;
            }
        }

        if (isDefault)
        {
            page = 1;
            SavaPage((UIDungeonSelectPage)page, dungeonBuild);
        }

        return (UIDungeonSelectPage)page;
    }

    /// <summary>
    /// Passed to BattleEntrance as the second callback and reloads the whole list.
    /// </summary>
    private void RefreshInfo()
    {
        LoadDungeon();
    }

}

/// <summary>
/// One row of mHeroList. isReward marks the trailing reward row, and startCount holds the 0–3 stars
/// earned.
/// </summary>
public class DungeonData
{
    public int dungeonid;
    public int groupid;
    public string levelName;
    public int startCount;
    public string needFatigue;
    public int iconType;
    public int iconTypeid;
    public string value = string.Empty;
    public int heroMode;
    public string dropIcon;
    public string HeroText;
    public bool isEnable;
    public bool isReward;
}

public class CheckData
{

    public int id;
    public int start;
    public int time;

    public CheckData()
    {

    }

    /// <summary>
    /// Reads the keys "id", "star" and "times". Each value is unboxed as int, so a missing key or a
    /// value of another type throws.
    /// </summary>
    public CheckData(Hashtable data)
    {
        id = (int)data["id"];
        start = (int)data["star"];
        time = (int)data["times"];
    }
}
