/*
 * Runs the arena screen. On open it registers HTTP handlers and requests the arena state. Each
 * info or enemy-refresh response replaces Global.Player.AreanInfo with a new Arean and redraws the
 * screen through RefreshUI. Button clicks lead to refresh, buy-challenge, team, ranking and
 * reward-claim requests, and paid actions first check diamonds against the client balance.
 * RefreshUI reads grade rows from the SportsLV table, then either fills up to five opponent slots
 * or opens the lottery once every opponent is beaten, and finally calls RefreshReward.
 * RefreshReward shows the pending reward or a one-second countdown. Arean and AreanData parse the
 * server hashtables these handlers read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 竞技场
/// </summary>
public class UIArena : BaseUIArena, IModal
{
    /// <summary>
    /// Number of opponent slots drawn. RefreshUI loops over this many model and label children
    /// named "0" to "4", and it hides any slot past the end of the server's enemy list.
    /// </summary>
    public const int ENEMY_COUNT = 5; //5个敌人
    /// <summary>
    /// Refreshes are free while refreshTimes is below this. At 3 or more, the button shows
    /// refreshPrice and asks for diamonds.
    /// </summary>
    public const int FREE_REFRESH_COUNT = 3 ;//刷新免费次数

    /// <summary>
    /// Handle of the repeating countdown task started by RefreshReward. It is passed by ref to
    /// TaskManager.Remove before each new interval and again in Terminate, so only one countdown
    /// runs at a time.
    /// </summary>
    int taskTimeId; //计时ID

    /// <summary>
    /// 竞技场等级
    /// </summary>
    private int currentLeve = 1;

    /// <summary>
    /// 事件初始化
    /// </summary>
    protected override void Initialite ()
	{
		base.Initialite (UIBase.HomeButtonType.BACK, "Sport");

        //增加事件
        mHttp.AddEventListener(Protocol.ARENA_GETINFO, HttpRequestHandlerGetInfo);
        // Success and error codes for both info and enemy refresh share one handler, because both
        // return the full arena state.
        mHttp.AddEventListener(Protocol.ARENA_GETINFO_ERROR, HttpRequestHandlerGetInfo);
        mHttp.AddEventListener(Protocol.ARENA_REFRESHENEMY, HttpRequestHandlerGetInfo);
        mHttp.AddEventListener(Protocol.ARENA_REFRESHENEMY_ERROR, HttpRequestHandlerGetInfo);

        mHttp.AddEventListener(Protocol.ARENA_BUYTIMES, HttpRequestHandlerBuy);
        mHttp.AddEventListener(Protocol.ARENA_BUYTIMES_ERROR, HttpRequestHandlerBuy);
        mHttp.AddEventListener(Protocol.ARENA_GETREWARD, HttpRequestHandlerGetReward);
        mHttp.AddEventListener(Protocol.ARENA_GETREWARD_ERROR, HttpRequestHandlerGetReward);


        // The opponent label layer stays hidden until RefreshUI has data to fill it.
        mUi.gameObject.SetActive(false);

        // Seeding currentLeve with the cached grade lets RefreshUI notice a grade rise in the
        // fresh response and open UIArenaLevel. With no cached info it stays 1.
        if (Global.Player.AreanInfo != null)
            currentLeve = Global.Player.AreanInfo.grade;

        //发送竞技场信息
        mHttp.Request(Protocol.PackArenaGetInfo());
	}

    /// <summary>
    /// 关闭事件
    /// </summary>
    protected override void Terminate ()
	{
		base.Terminate ();


		// Listeners are removed in the same pairs Initialite added. Removing the timer task stops
		// the countdown from writing to this closed screen.
		mHttp.RemoveEventListener(Protocol.ARENA_GETINFO, HttpRequestHandlerGetInfo);
        mHttp.RemoveEventListener(Protocol.ARENA_GETINFO_ERROR, HttpRequestHandlerGetInfo);
        mHttp.RemoveEventListener(Protocol.ARENA_REFRESHENEMY, HttpRequestHandlerGetInfo);
        mHttp.RemoveEventListener(Protocol.ARENA_REFRESHENEMY_ERROR, HttpRequestHandlerGetInfo);

		mHttp.RemoveEventListener(Protocol.ARENA_BUYTIMES, HttpRequestHandlerBuy);
        mHttp.RemoveEventListener(Protocol.ARENA_BUYTIMES_ERROR, HttpRequestHandlerBuy);

        mHttp.RemoveEventListener(Protocol.ARENA_GETREWARD, HttpRequestHandlerGetReward);
        mHttp.RemoveEventListener(Protocol.ARENA_GETREWARD_ERROR, HttpRequestHandlerGetReward);

        UIManager.Close<UIRewardCard>();
        TaskManager.Remove(ref taskTimeId);
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    /// <param name="go"></param>
    protected override void ButtonClickHandler(GameObject go)
	{
		// Each click is compared against each button in turn. The refresh and paid-challenge paths
		// return early, and the remaining checks are independent ifs.
		if (go == mRefresh.gameObject) 
        {
            //点击刷新按钮
            if (Global.Player.AreanInfo.refreshTimes < FREE_REFRESH_COUNT)
            {
                // Free refresh. RefreshEnemyUI picks the free or paid flag again from
                // refreshTimes.
                this.RefreshEnemyUI();
            }
            else
            {
                // Paid refresh. The prompt shows refreshPrice in diamonds, and the callback gets
                // true when the player confirms.
                UIManager.Confirm(string.Format("亲:您可以花费<font color='#FF6934'>{0}</font><img atlasPath ='UI/Common/LayoutAtlas' spriteName ='zjm_tubiao_zuanshi' />钻石刷新敌人列表！", Global.Player.AreanInfo.refreshPrice), (obj) =>
                {
                    if (obj)
                    {
                        // The client checks the balance against the same server refresh price
                        // shown in the prompt. A short balance leads to the recharge offer, and no
                        // request is sent.
                        if (Global.Player.Money >= Global.Player.AreanInfo.refreshPrice)
                        {
                            this.RefreshEnemyUI();
                        }
                        else
                        {
                            UIManager.Confirm("亲:\n    您的钻石不足啦，无法购买呢.充值后可以获得大量钻石哦！", "钻石不足", (nobj) =>
                            {
                                if (nobj)
                                {
                                    // Replace swaps this screen for the shop, opened on its
                                    // recharge page.
                                    UIManager.Replace<UIArena, UIShop>().InitShopPage(ShopPage.SHOP_RECH);
                                }
                            }, "充值", "取消", UIRichText.Direction.Left);
                        }
                    }

                });
            }
            return;
        }

        //增加挑战 增加挑战按钮点击
        if (go == mChallengeAddButton.gameObject)
        {
            // When the server reports no more purchases, no prompt appears and the click falls
            // through to the remaining checks.
            if(Global.Player.AreanInfo.isCanBuy)
            {
                UIManager.Confirm(string.Format("亲:您可以花费<font color='#FF6934'>{0}</font><img atlasPath ='UI/Common/LayoutAtlas' spriteName ='zjm_tubiao_zuanshi' />增加一次挑战机会，您确定要增加吗？！", Global.Player.AreanInfo.bugMoney), (obj) =>
                {
                    if (obj)
                    {
                        // Same balance check as the refresh path, this time against bugMoney,
                        // before the buy request is sent.
                        if (Global.Player.Money >= Global.Player.AreanInfo.bugMoney)
                        {
                            this.mHttp.Request(Protocol.PackArenaBuyTimes());
                        }
                        else
                        {
                            UIManager.Confirm("亲:\n    您的钻石不足啦，无法购买呢.充值后可以获得大量钻石哦！", "钻石不足", (nobj) =>
                            {
                                if (nobj)
                                {
                                    UIManager.Replace<UIArena, UIShop>().InitShopPage(ShopPage.SHOP_RECH);
                                }
                            }, "充值", "取消", UIRichText.Direction.Left);
                        }
                    }
                
                });

                return;
            }

        }

        //班阵 班阵按钮点击
        if (go == mCampbtn.gameObject)
        {
			UIManager.Replace<UIArena,UIHeroTeam>();
        }

        //竞技排名 竞技排名按钮点击
        if (go == mBtnSearch.gameObject)
        {
            // Opens the ranking screen on its arena tab.
            UIManager.Replace<UIArena, UIRank>().Init(UIRank.TabTag.JJC, true);
        }

        //竞技奖品 竞技奖品按钮点击
        if(go == mBtnRank.gameObject)
        {
            // A claim is requested only while a reward is pending. RefreshReward also keeps this
            // button disabled while reward is null.
            if (Global.Player.AreanInfo.reward != null)
            {
                this.mHttp.Request(Protocol.PackArenaGetReward());
            }
        }
    }

    /// <summary>
    /// 刷新敌人列表的UI界面
    /// </summary>
    void RefreshEnemyUI()
    {
        // Sends flag 0 for a free refresh, or 1 once refreshTimes has reached FREE_REFRESH_COUNT.
        // The response is handled by HttpRequestHandlerGetInfo.
        mEnemyList.gameObject.SetActive(true);
        if (Global.Player.AreanInfo.refreshTimes < FREE_REFRESH_COUNT)
        {
            mHttp.Request(Protocol.PackArenaRefreshEnemy(0));
        }
        else
        {
            mHttp.Request(Protocol.PackArenaRefreshEnemy(1));
        }
    }

    /// <summary>
    /// 清空
    /// </summary>
    void Clear()
    {
        // Closes the dungeon, lottery and reward-card screens and then this one. It is handed to
        // InitRecordBtn and EntraceArean as a callback.
        UIManager.Close<UIDungeon>();
        UIManager.Close<UIArenaLottery>();
        UIManager.Close<UIRewardCard>();
        UIManager.Close(this);
    }

    void HttpRequestHandlerGetReward(BaseEvent e)
    {
        HttpRequestEvent res = e as HttpRequestEvent;
        Hashtable ht = (Hashtable)res.data;

        // On success the cached reward is cleared and the next rewardTime is read from the
        // response. RefreshReward then switches the panel to the countdown view.
        if (res.Type == Protocol.ARENA_GETREWARD)
        {
            Global.Player.AreanInfo.reward = null;
            HashUtil.TryGetValue(ht, "rewardTime", ref Global.Player.AreanInfo.rewardTime);
            RefreshReward();
            UIManager.Alert("奖品领取成功");
        }
        else if (res.Type == Protocol.ARENA_GETREWARD_ERROR)
        {
            // Error responses carry an "error" code, which Global.GetErrorMsg turns into text
            // shown in a popup for 3000.
            string error = Convert.ToString(ht["error"]);
            string errorMessage = Global.GetErrorMsg(error);
            UIManager.Popup(errorMessage, 3000);
        }
    }


    /// <summary>
    /// 增加竞技挑战次数
    /// </summary>
    /// <param name="e"></param>
    void HttpRequestHandlerBuy(BaseEvent e)
    {
        HttpRequestEvent res = e as HttpRequestEvent;
        Hashtable ht = (Hashtable)res.data;

        if (res.Type == Protocol.ARENA_BUYTIMES)
        {
            // A purchase updates only these three fields of the existing Arean. Unlike the
            // TryGetValue reads in Arean, these keys are unboxed directly, so a missing key
            // throws.
            Global.Player.AreanInfo.attackiTmes =(int)ht["attackTimes"];
            //竞技场挑战次数增加
            Global.Player.AreanInfo.isCanBuy = (bool)ht["canBuy"];
            Global.Player.AreanInfo.bugMoney = (int)ht["buyPrice"];
            this.RefreshUI();
        }
        else if(res.Type==Protocol.ARENA_BUYTIMES_ERROR)
        {
            string error = Convert.ToString(ht["error"]);
            string errorMessage = Global.GetErrorMsg(error);
            UIManager.Popup(errorMessage, 3000);
        }
    }


    /// <summary>
    /// 获取竞技场服务器信息
    /// </summary>
    /// <param name="e"></param>
    void HttpRequestHandlerGetInfo(BaseEvent e)
	{
		HttpRequestEvent res = e as HttpRequestEvent;
		Hashtable ht = (Hashtable)res.data;

        //获取竞技场信息
        if (res.Type == Protocol.ARENA_GETINFO || res.Type == Protocol.ARENA_REFRESHENEMY)
        {
            // The whole Arean is rebuilt from the response. Its constructor also writes
            // Global.Player.ArenaRank, which RefreshUI and RefreshReward read next.
            Global.Player.AreanInfo = new Arean(ht);
            AudioManager.PlaySound("UI_SoundNormal1");
            this.RefreshUI();
        }
        else if(res.Type == Protocol.ARENA_GETINFO_ERROR || res.Type == Protocol.ARENA_REFRESHENEMY_ERROR)
        {
            string error = System.Convert.ToString(ht["error"]);
            string errorMessage = Global.GetErrorMsg(error);
            // When loading or refreshing fails, the player is offered a relogin. Confirming logs
            // out and returns to the main screen; the other button only closes the dialog.
            UIManager.Confirm(errorMessage, (obj) =>
            {
                if (obj)
                {
                    Global.LogoutAndReturnToMain(false);
                }
            }, "重登录", "关闭");
           
        }
    }

    /// <summary>
    /// 刷新UI界面
    /// </summary>
	void RefreshUI()
	{
        Arean arean = Global.Player.AreanInfo;
        // Nothing is drawn until a response with an enemy list has arrived.
        if (arean.enemyList == null)
            return;

		// A rank of 0 means unranked and is shown as none.
		if(Global.Player.ArenaRank == 0)
		{
			mBtnSearch.text = "我的竞技排行:无";
		}
		else
		{
			mBtnSearch.text = string.Format("我的竞技排行:{0}",Global.Player.ArenaRank);
		}
	
        int attackiTmes = arean.attackiTmes;
        bool isCanBuy = arean.isCanBuy;
        int bugMoney = arean.bugMoney;

        //剩余挑战次数 mChallengeCount 
        mChallengeCount.text = arean.attackiTmes + "";

        //刷新价格
        int refreshPrice = arean.refreshPrice;
        //刷新次数
        int refreshTimes = arean.refreshTimes;
        //战报数量
        int reportNum = arean.reportNum;
	

        //剩余挑战次数 mChallengeCount 
        mChallengeCount.text = Global.Player.AreanInfo.attackiTmes + "";

        // The record button receives the report count and Clear as its callback.
        mUIRecordBtn.InitRecordBtn(RecordEnum.AREAN, reportNum, Clear, false);

        // Shows a free label with no icon, or the diamond icon with the price. Layout then
        // rearranges the row after the icon is toggled.
        if (refreshTimes < FREE_REFRESH_COUNT)
        {
            mRefreshIcon.gameObject.SetActive(false);
            mRefreshNum.text = "(免费)";
        }
        else
        {
            mRefreshIcon.gameObject.SetActive(true);
            mRefreshNum.text = string.Empty + refreshPrice;
        }
        //相违重新布局
        mRefreshLayout.Layout();

        // The add-challenge button is enabled only while the server allows purchases.
        if (isCanBuy)
        {
            this.mChallengeAddButton.disabled = false;
        }
        else
        {
            this.mChallengeAddButton.disabled = true;
        }

        int grade = arean.grade;
        int nextGrade = grade + 1;

        string lastLevelScore = string.Empty;
        // Column 4 of SportsLV at grade - 1 gives the score on the left end of the bar. For
        // example, grade 3 reads row 2, and grade 1 skips the lookup and shows "0".
        if (grade - 1 <= 0)
        {
            //对当前等级进行绑定
            //服务器命令有误，暂时按照0进行返回(如果当前等级是1，那么减1，计算出来的结果就是0)
            lastLevelScore = "0";
        }
        else
        { 
            lastLevelScore = DataBase.SelectWhere("SportsLV", 4, grade - 1);
        }

        string currentLevelScore = string.Empty;
        // nextGrade - 1 equals grade, so this reads the current row's column 4 as the score to
        // reach. For example, grade 3 reads row 3. It is "0" only when grade is 0 or below.
        if (nextGrade - 1 <= 0)
        {
            //对下一个等级进行绑定
            //服务器命令有误，暂时按照0进行返回(如果当前等级是1，那么加1，计算出来的结果就是2-1，为了避免2-1，先进行减法计算，负数显示进行异常处理)
            currentLevelScore = "0";
        }
        else
        {
            currentLevelScore = DataBase.SelectWhere("SportsLV", 4, nextGrade - 1);
        }

        //设置竞技场的等级信息和名称
        mPlayerAreanLevel.text = DataBase.SelectWhere("SportsLV", 1, grade);

        //从表格中查询当前积分信息
        string currentGrade = DataBase.SelectWhere("SportsLV", 1, grade);
        string currentScore = arean.score + "";

        //设置两边的等级信息
        mLeftAreanLevel.text = currentGrade;
        mLeftAreanScores.text = lastLevelScore + "";
        mPlayerAreanScores.text = arean.score + "";
        // When a row for the next grade exists, the right side shows that level and the target
        // score. The bar runs from 0 to the target, so score 150 with a target of 200 fills three
        // quarters.
        if (DataBase.ContainsKey("SportsLV", nextGrade))
        {
            string nextGradeString = DataBase.SelectWhere("SportsLV", 1, nextGrade);
            mRightAreanLevel.text = nextGradeString;
            mRightAreanScores.text = currentLevelScore + "";

            //计算当前增加的经验比无法计算，修改为数值计算
            mExpBar.Value = float.Parse(currentScore);
            mExpBar.MaxValue = float.Parse(currentLevelScore);
        }
        else
        {
            //如果当前是最高等级，那么直接从表格中读取数据进行显示
            mRightAreanLevel.text = currentGrade;
            // At the top grade the right side repeats the current level and the left score. The
            // bar's maximum equals the score, so it shows full.
            mRightAreanScores.text = lastLevelScore;

            //计算当前增加的经验比无法计算，修改为数值计算
            mExpBar.Value = float.Parse(currentScore);
            mExpBar.MaxValue = float.Parse(currentScore);
        }

        // Columns 5 to 8 hold attack, broken, defense and hp bonuses for the grade. The format
        // string shows them in the order attack, hp, defense, broken.
        string attack = DataBase.SelectWhere("SportsLV", 5, grade);
        string broken = DataBase.SelectWhere("SportsLV", 6, grade);
        string defense = DataBase.SelectWhere("SportsLV", 7, grade);
        string hp = DataBase.SelectWhere("SportsLV", 8, grade);

        //根据属性类型创建string描述，方便进行直接显示
        string attributeString = string.Format("<font color='#ffffff'>攻击</font>" +
            "<font color='#76EE00'>+{0}</font>" +
            "<font color='#ffffff'> 血量</font>" +
            "<font color='#76EE00'>+{1}</font>" +
            "<font color='#ffffff'> 防御</font>" +
            "<font color='#76EE00'>+{2}</font>" +
            "<font color='#ffffff'> 破防</font>" +
            "<font color='#76EE00'>+{3}</font>",
            attack, hp, defense, broken);

        mPlayerAttacks.text = attributeString;

        //刷新敌人列表信息
        bool isNeedLottery = this.isNeedLottery();
        // isNeedLottery is true when no opponent is unbeaten, including an empty list. In that
        // case the opponent list is hidden and the lottery opens instead of the slots.
        if (isNeedLottery)
        {
            //如果有奖品 打开奖品抽奖界面
            this.mEnemyList.gameObject.SetActive(false);
            UIManager.Open<UIArenaLottery>();
        }
        else
        {
            this.mEnemyList.gameObject.SetActive(true);
            ArrayList enemyList = arean.enemyList;
            //刷新模型
            for (int i = 0; i < ENEMY_COUNT; i++)
            {
                // For slots past enemyList.Count, eneny stays null. The && below stops before icon
                // is read.
                AreanData eneny = null;
                if (i < enemyList.Count)
                {
                    Hashtable enemyInfo = (Hashtable)enemyList[i];
                    eneny = new AreanData((Hashtable)enemyInfo["info"], (bool)enemyInfo["win"]);
                }

                // Model children are found by index name. For an opponent with a positive icon,
                // field 29 of the matching Hero row is parsed as the model id, and isUpdate asks
                // the model to reload.
                UIModel model = mModel.FindChild(i + "").GetComponent<UIModel>();

                if (i < enemyList.Count && eneny.icon > 0)
                {
                    model.gameObject.SetActive(true);
                    string[] hero = DataBase.SelectWhere("Hero", eneny.icon);
                    model.model = int.Parse(hero[29]);
                    model.isUpdate = true;
                }
                else
                {
                    model.gameObject.SetActive(false);
                }
            }

            //获取第一层
            mUi.gameObject.SetActive(true);
            for (int i = 0; i < ENEMY_COUNT; i++)
            {
                // Second pass over the same entries for the label layer. It parses each entry
                // again to fill the win marker, level text, name and a "第N名" rank.
                Transform uii = mUi.transform.FindChild(i + "");
                if (i < enemyList.Count)
                {
                    Hashtable enemyInfo = (Hashtable)enemyList[i];
                    AreanData areanData = new AreanData((Hashtable)enemyInfo["info"], (bool)enemyInfo["win"]);

                    uii.FindChild("isWin").gameObject.SetActive(areanData.isWin);
                    uii.FindChild("level").GetComponent<UIRichText>().text = DataBase.SelectWhere("SportsLV", 1, areanData.grade);
                    uii.FindChild("name").GetComponent<UIRichText>().text = areanData.name;
                    uii.FindChild("rank").GetComponent<UIRichText>().text = "第" + areanData.rank + "名";
                    // Rows of beaten opponents are shown with no click handler; unbeaten rows are
                    // shown and bound to their opponent.
                    if (!areanData.isWin)
                    {
                        uii.gameObject.SetActive(true);
                        // areanData is declared inside the loop, so each closure captures its own
                        // opponent. The click reaches EnemeyClicked through
                        // UIManager.Get<UIArena>().
                        UIEventListener.Get(uii.gameObject).onClick = (go) =>
                        {
                            UIManager.Get<UIArena>().EnemeyClicked(areanData);
                        };
                    }
                    else
                    {
                        uii.gameObject.SetActive(true);
                        // Clearing onClick keeps a handler from an earlier draw from firing on a
                        // beaten slot.
                        UIEventListener.Get(uii.gameObject).onClick = null;
                    }
                }
                else
                {
                    uii.gameObject.SetActive(false);

                    // Empty slots are hidden and lose any earlier click handler.
                    UIEventListener.Get(uii.gameObject).onClick = null;
                }
            }
        }

        RefreshReward();

        // currentLeve holds the last grade shown. A rise such as 2 to 3 opens UIArenaLevel once. A
        // drop only resyncs the value, so a later rise is detected again.
        if(arean.grade > currentLeve)
        {
            currentLeve = arean.grade;
            UIManager.Open<UIArenaLevel>();
        }
        else if(arean.grade < currentLeve)
        {
            currentLeve = arean.grade;
        }
    }

	void RefreshReward ()
	{
        Arean arean = Global.Player.AreanInfo;
		// No pending reward. The panel shows the rank gold from SportsJL and a countdown to
		// rewardTime, and the claim button is disabled.
		if(null == arean.reward)
		{
			if(Global.Player.ArenaRank > 0)
			{
                List<string[]> sportsJL = DataBase.GetTabList("SportsJL");

                // A row matches when column 1 ≤ rank ≤ column 2. Gold is column 3 plus column 4
                // divided by rank in integer division, so 1000 and 5000 at rank 4 give 2250. The
                // first match wins, and with no match mRank keeps its old text.
                foreach (string[] line in sportsJL)
                {
                    int min = int.Parse(line[1]);
                    int max = int.Parse(line[2]);

                    if (Global.Player.ArenaRank >= min && Global.Player.ArenaRank <= max)
                    {
                        int gold = int.Parse(line[3]) + int.Parse(line[4]) / Global.Player.ArenaRank;
                        mRank.text = "排行奖励"+string.Format("<img atlasPath ='UI/Common/LayoutAtlas' spriteName ='zd_tubiao_huodejinbi' />{0}", gold);
                        break;
                    }
                }
            }
			else
			{
				mRank.text = "目前没有排名";
			}
			

			// Remaining time is rewardTime - Now.Seconds, rewritten every 1000 ms. The lambda
			// captures this arean, so a later rebuilt AreanInfo shows only after RefreshReward
			// runs again.
			mTimes.text = string.Format("({0}领取)", TimeConverter.ConvertToTimeDuration(arean.rewardTime - Now.Seconds, true));

			TaskManager.Remove(ref taskTimeId);
			taskTimeId = TaskManager.Interval(()=>{
				if(mTimes != null && arean != null)

					mTimes.text = string.Format("({0}领取)", TimeConverter.ConvertToTimeDuration(arean.rewardTime - Now.Seconds, true));
			}, 1000);

			mBtnRank.disabled = true;
		}
		else
		{
			// Pending reward. Coupon and gold start at 0, each is added to the text only if
			// positive, and the claim button is enabled.
			int coupon = 0;
			int gold = 0;
			HashUtil.TryGetValue(arean.reward, "coupon", ref coupon);
			HashUtil.TryGetValue(arean.reward, "gold", ref gold);
	
			string msg = "排行奖励";
			if(coupon > 0)
			{
                msg += string.Format("<img atlasPath ='UI/Common/LayoutAtlas' spriteName ='zjm_tubiao_zuanshi' />{0}", coupon);
			}
			if(gold > 0)
			{
                msg += string.Format("<img atlasPath ='UI/Common/LayoutAtlas' spriteName ='zd_tubiao_huodejinbi' />{0}", gold);
			}
			mRank.text = msg;
			mTimes.text = "(点击领奖)";
			mBtnRank.disabled = false;
		}
	}

	/// <summary>
	/// Only unbeaten opponents start a battle, with Clear and RefreshUI passed as callbacks.
	/// </summary>
	public void EnemeyClicked(AreanData areaData)
	{
		if(!areaData.isWin)
            BattleEntrance.EntraceArean(areaData.type, areaData.id, areaData.name, Clear, RefreshUI);
	}

    /// <summary>
    /// Returns false at the first entry whose win flag is false. Otherwise it returns true, which
    /// includes an empty list.
    /// </summary>
    private bool isNeedLottery()
    {
        ArrayList enemylist = Global.Player.AreanInfo.enemyList;
        bool res = true;
        for (int i = 0; i < enemylist.Count; i++)
        {
            Hashtable enemyInfo = (Hashtable)enemylist[i];
            if (!((bool)enemyInfo["win"]))
            {
                res = false;
                break;
            }
        }
        return res;
    }

    /// <summary>
    /// Called when the lottery's card flow ends, to show the opponent slots again and redraw them.
    /// </summary>
    public void ReturnEnemyList()
    {
        mEnemyList.gameObject.SetActive(true);
        this.RefreshUI();
    }
}

/// <summary>
/// 竞技场的数据
/// 同时包括挑战次数、刷新次数、战报、积分、等级等数量
/// </summary>
public class Arean
{
	/// <summary>
	/// Fields are filled from server keys whose names differ from some field names: attackiTmes
	/// comes from "attackTimes" and bugMoney from "buyPrice".
	/// </summary>
	public int attackiTmes;
    public bool isCanBuy;
    public int bugMoney;
    public int refreshPrice;
    public int refreshTimes;
    public int reportNum;

    public ArrayList enemyList;

    public int grade;
	public int score;
	public int lastScoreDiff;
	public int rewardTime;
	public Hashtable reward;
    
    /// <summary>
    /// Reading the "rank" key writes straight into Global.Player.ArenaRank, so building an Arean
    /// also updates the player's rank. The reward and enemyList casts give null when a key is
    /// absent, and RefreshUI returns early when enemyList is null.
    /// </summary>
    public Arean(Hashtable data)
    {
        HashUtil.TryGetValue(data, "attackTimes", ref attackiTmes);
        HashUtil.TryGetValue(data, "canBuy", ref isCanBuy);
        HashUtil.TryGetValue(data, "buyPrice", ref bugMoney);
        HashUtil.TryGetValue(data, "refreshPrice", ref refreshPrice);
        HashUtil.TryGetValue(data, "refreshTimes", ref refreshTimes);
        HashUtil.TryGetValue(data, "reportNum", ref reportNum);
        HashUtil.TryGetValue(data, "grade", ref grade);
        HashUtil.TryGetValue(data, "score", ref score);
        HashUtil.TryGetValue(data, "rewardTime", ref rewardTime);
        HashUtil.TryGetValue(data, "rank", ref Global.Player.ArenaRank);
        reward = (Hashtable)data["reward"];

        enemyList = (ArrayList)data["enemyList"];
    }

}


public class AreanData{
	public int grade;
	public int icon;
	public int id;
	public int level;
	public string name;
	public int type;
	public bool isWin;
    public int rank;

    /// <summary>
    /// Parses one opponent from an entry's "info" table. The win flag comes from the entry's
    /// separate "win" value.
    /// </summary>
    public AreanData(Hashtable enemyInfo, bool win)
	{
		HashUtil.TryGetValue(enemyInfo, "grade", ref grade);
		HashUtil.TryGetValue(enemyInfo, "icon", ref icon);
		HashUtil.TryGetValue(enemyInfo, "id", ref id);
		HashUtil.TryGetValue(enemyInfo, "level", ref level);
		HashUtil.TryGetValue(enemyInfo, "name", ref name);
		HashUtil.TryGetValue(enemyInfo, "type", ref type);
        HashUtil.TryGetValue(enemyInfo, "rank", ref rank);
		isWin = win;
	}
}
