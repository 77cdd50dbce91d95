/*
 * Drives the sky tower screen: a layer's progress strip in the upper region, and the next level's
 * monster or the layer's chest with its rewards in the lower region. Global.Player.towerId,
 * towerAward and towerReward decide the page. InitSkyInfo picks a level id, InitPageLevel fills
 * the lower region and InitProgress fills the strip. A fight tap enters battle or claims a pending
 * award or reward. The server reply opens UIReward, whose close plays slide and bar animations
 * ending in a rebuild through InitSkyInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class UISkyTower : BaseUISkyTower,IModal
{
    private bool IsExeced = false;

    /// <summary>
    /// CurrTotal is the layer's level count plus one step for the chest; CurrProgress is the step
    /// the bar shows. Both are set by InitProgress.
    /// </summary>
    private int CurrTotal = 0;
    private int CurrProgress = 0;

    /// <summary>
    /// Bar start widths indexed by total - 1 in GetBarWidth, which equals the layer's level count.
    /// Example: a 3-level layer uses index 3, which is 137.
    /// </summary>
    private int[] SpBarStartX = new int[6]{0,248,184,137,109,101};

    /// <summary>
    /// Interval task id shared by ShowProgressAdd, HideModel and ShowModel, so only one of these
    /// animations can be tracked at a time; each clears it through TaskManager.Remove when it ends.
    /// </summary>
    private int taskId = 0;
    private int LockId = 0;
	// Use this for initialization
	protected override void Initialite ()
    {
        base.Initialite(UIBase.HomeButtonType.BACK, "skyTower");

        mTxtPassTip.gameObject.SetActive(false);

        mHttp.AddEventListener(Protocol.TOWER_AWARD, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.TOWER_REWARD, HttpRequestEventHandler);
        InitSkyInfo();

        // Tapping the model behaves exactly like the fight button.
        UIEventListener.Get(mModelHolder.gameObject).onClick = (GameObject go) =>
        {
            ExecFightClick();

        };
 
	}

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.TOWER_AWARD, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.TOWER_REWARD, HttpRequestEventHandler);
        base.Terminate();

        
    }



    protected override void  HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent evt = (HttpRequestEvent)e;

        // The row of the current towerId is read before dispatch; column 4 fills the award message
        // and column 2 the layer message.
        string[] skyInfo = DataBase.SelectWhere("SkyTower", Global.Player.towerId);
        if (evt.Type == Protocol.TOWER_AWARD)
        {
            // Hiding the model and disabling its collider stops further fight taps until the
            // animation below restores them.
            mModelHolder.GetComponent<UIModel>().alpha = 0;
            mModelHolder.GetComponent<BoxCollider>().enabled = false;

            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", string.Format("恭喜你战胜'{0}'获得丰厚的奖励！", skyInfo[4]), () =>
                                                                                                    {
                                                                                                        // After UIReward closes, input stays locked while
                                                                                                        // the lower region slides out, the bar grows one
                                                                                                        // step, the model returns and InitSkyInfo rebuilds
                                                                                                        // the page. The region then slides back, and the
                                                                                                        // lock is released as soon as that slide starts.
                                                                                                        UIManager.Lock();
                                                                                                        HideDownRegion(() =>
                                                                                                          {
                                                                                                              ShowProgressAdd(() =>
                                                                                                                              {

                                                                                                                                  mModelHolder.GetComponent<BoxCollider>().enabled = true;
                                                                                                                                  mModelHolder.GetComponent<UIModel>().alpha = 1;

                                                                                                                                  InitSkyInfo();


                                                                                                                                  ShowDownRegion(null);

                                                                                                                                  UIManager.Unlock();

                                                                                                                              });
                                                                                                          });
                                                                                                        
                                                                                                        
                                                                                                        
                                                                                                    });

      
        }
        else if(evt.Type == Protocol.TOWER_REWARD)
        {

            int lockId = Global.Player.towerId;
            int nextLockID = lockId + 1;
           
            // With no row after the current id, the whole tower is cleared, and after the dialog
            // the pass screen replaces both regions.
            if (!DataBase.ContainsKey("SkyTower", nextLockID))
            {
                UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", string.Format("恭喜你通关'{0}'获得丰厚的奖励！", skyInfo[2]), () =>
                                                                                    {
                                                                                        InitPassInfo();
                                                                                    });

            }
            else
            {
                mModelHolder.GetComponent<UIModel>().alpha = 0;
                mModelHolder.GetComponent<BoxCollider>().enabled = false;

                UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", string.Format("恭喜你通关'{0}'获得丰厚的奖励！", skyInfo[2]), () =>
                                                                                                  {
                                                                                                      UIManager.Lock();
                                                                                                      // Both regions slide out together and the upper one
                                                                                                      // returns by itself. The lower one first restores
                                                                                                      // the model and rebuilds the page through
                                                                                                      // InitSkyInfo, then returns and releases input.
                                                                                                      HideUpRegion(() =>
                                                                                                         {
                                                                                                             ShowUpRegion(null);
                                                                                                         });
                                                                                                      HideDownRegion(() =>
                                                                                                       {

                                                                                                           mModelHolder.GetComponent<BoxCollider>().enabled = true;
                                                                                                           mModelHolder.GetComponent<UIModel>().alpha = 1;

                                                                                                           InitSkyInfo();

                                                                                                           ShowDownRegion(null);

                                                                                                           UIManager.Unlock();

                                                                                                       });

                                                                                                      
                                                                                                  });

                
    
            }

        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
       if (go == mBtnFight.gameObject)
       {
           ExecFightClick();
        }
       
    }

    /// <summary>
    /// Rebuilds Reward objects from the shown rows so UIFullAlert.CanGetReward can check them
    /// before any request or battle. A pending award is checked before a pending layer reward; with
    /// neither pending, the level after towerId is entered as a battle.
    /// </summary>
    private void ExecFightClick()
    {

        List<Reward> rewards = new List<Reward>();
        foreach (string[] item in mItemRewardList.Datas)
        {
            ItemType type = (ItemType)(int.Parse(item[0]));
            int itemId = int.Parse(item[1]);
            int amount = int.Parse(item[2]);
            if (type == ItemType.Hero)
            {
                // Hero entries pack several values into itemId: part 0 becomes the entry id, and
                // parts 0 to 2 build the Hero.
                int[] heroinfo_ = Function.ParseHeroStr(itemId);
                rewards.Add(new Reward(type, heroinfo_[0], amount, new Hero(heroinfo_[0], heroinfo_[1], heroinfo_[2])));
            }
            else
            {
                rewards.Add(new Reward(type, itemId, amount, null));
            }

        }

        if (Global.Player.towerAward == 1)
        {
            if (!UIFullAlert.CanGetReward(rewards, this))
            {
                return;
            }
            mHttp.Request(Protocol.PackTowerAward(), true);
        }
        else if (Global.Player.towerReward == 1)
        {
            if (!UIFullAlert.CanGetReward(rewards, this))
            {
                return;
            }
            mHttp.Request(Protocol.PackTowerReward(), true);
        }
        else
        {
            {
                // The battle path is gated by the same CanGetReward check as the claim branches.
                if (!UIFullAlert.CanGetReward(rewards, this))
                {
                    return;
                }
            }

            // The battle callback closes UIDungeon and this window.
            BattleEntrance.EntraceSky(Global.Player.towerId+1, () =>
                                                           {
                                                               UIManager.Close<UIDungeon>();
                                                               UIManager.Close(this);
                                                           });





        }

    }

    /// <summary>
    /// Fills a reward cell from its type, id and amount strings, parsed the same way as in
    /// ExecFightClick.
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        
        Transform transform = go.transform;
        if (panel == mItemRewardList)
        {
            var cell = PanelItemRewardList.Get(go);

            
            string[] item = mItemRewardList.getData(go) as string[];

            ItemType type = (ItemType)(int.Parse(item[0]));
            int itemId = int.Parse(item[1]);
            int amount = int.Parse(item[2]);

            Reward reward_ = null;

            if (type == ItemType.Hero)
            {
                int[] heroinfo_ = Function.ParseHeroStr(itemId);
                reward_ = new Reward(type, heroinfo_[0], amount, new Hero(heroinfo_[0], heroinfo_[1], heroinfo_[2]));
            }
            else
            {
                reward_ = new Reward(type, itemId, amount, null);
            }

            cell.TempIconBox.SetIcon(reward_);
            cell.TempIconBox.SetTips(reward_);

           
            // z is 0 while a claim is pending and 1 otherwise, the same value InitProgress gives
            // levels beyond the next one.
            if (Global.Player.towerAward == 1 || Global.Player.towerReward == 1)
            {
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
            }
            else
            {
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 1);
            }
        }
       
	}

    /// <summary>
    /// Chooses which level id to show. Example: towerId 0 shows level 1; towerId 7 with a pending
    /// award or reward shows 7 with the claim label; towerId 7 with no flags shows 8, whether or
    /// not 8 starts a new layer. Without a row for towerId + 1 and no pending layer reward, the
    /// pass screen is shown instead.
    /// </summary>
    private void InitSkyInfo()
    {
        int curId = Global.Player.towerId;
        int nextId = curId + 1;

        if (!DataBase.ContainsKey("SkyTower", nextId) && Global.Player.towerReward == 0)
        {
            InitPassInfo();
            return;
        }

        if (curId == 0)
        {
            InitPageLevel(nextId);
        }
        else if (Global.Player.towerAward == 1)
        {
            InitPageLevel(curId);
            mBtnFight.text = "领奖";
        }
        else if (Global.Player.towerReward == 1) // Is Lyaer End
        {
            InitPageLevel(curId);
            mBtnFight.text = "领奖";
        }
        else if (GetLayer(nextId) > GetLayer(curId)) //Next Layer is not be owned
        {
            InitPageLevel(nextId);
        }
        else // Next Target is Current layer
        {
            InitPageLevel(nextId);
        }
    }


    /// <summary>
    /// End state after the last level: both regions and the model are hidden and only the pass tip
    /// stays visible.
    /// </summary>
    private void InitPassInfo()
    {
        mUpRegion.gameObject.SetActive(false);
        mDownRegion.gameObject.SetActive(false);
        mTxtPassTip.gameObject.SetActive(true);
        mModelHolder.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the fixed cells Cell0 to Cell4 from the SkyTower rows whose column 1 equals layer.
    /// Rows past the fifth are not drawn, and cells without a row are hidden. The title reads the
    /// first row, so the layer must have at least one row.
    /// </summary>
    private void InitProgress(int layer, int level)
    {

        List<string[]> resultList = DataBase.GetTabList("SkyTower", 1, layer + string.Empty);

        for (int index = 0; index < 5; index++)
        {

            GameObject cell = mContinerTarget.transform.Find("Cell" + index).gameObject;
            if (index < resultList.Count)
            {
                string[] levelInfo_ = resultList[index];

                UIIconBox iconBox = cell.transform.Find("iconBox").GetComponent<UIIconBox>();
                UISprite spWin = cell.transform.Find("spWin").GetComponent<UISprite>();

                cell.SetActive(true);
                iconBox.SetIcon(UIIconBox.IconType.HERO,levelInfo_[6],0,string.Empty,false);

                bool isEffect = false;
                // Column 0 is the level id: ids up to towerId are cleared and show the win sprite,
                // towerId + 1 is the next fight, and later ids get z 1. Example: towerId 12 marks
                // 11 and 12 won, 13 next and 14 at z 1.
                if (int.Parse(levelInfo_[0]) > Global.Player.towerId)
                {
                    spWin.gameObject.SetActive(false);

                    if (int.Parse(levelInfo_[0]) == Global.Player.towerId + 1)
                    {
                        isEffect = false;
                    }
                    else
                    {
                        isEffect = true;
                    }
                }
                else
                {
                    spWin.gameObject.SetActive(true);
                    isEffect = false;
                }

                cell.transform.localPosition = new Vector3(cell.transform.localPosition.x, cell.transform.localPosition.y, isEffect ? 1 : 0);


            }
            else
            {
                cell.SetActive(false);
            }
        }

        UILayout layout = mContinerTarget.GetComponent<UILayout>();
        layout.SetGap(GetGap(resultList.Count));
        layout.Layout();

        // One extra step for the chest: a 4-level layer has CurrTotal 5, and its bar is full only
        // at progress 5.
        CurrTotal = resultList.Count + 1;

        // At a layer end the bar is full and GetBarWidth un-grays the big reward. Otherwise
        // progress is the level's position within its layer, taken from column 3 by InitPageLevel.
        if (IsLayerEnd)
        {
            CurrProgress = CurrTotal;
            mSpBar.width = GetBarWidth(CurrTotal, CurrTotal);
        }
        else
        {
            CurrProgress = level;
            mSpBar.width = GetBarWidth(CurrTotal, level);
        }
        // The target marker follows the bar's right end, so it must be repositioned after every
        // width change.
        UpdateSpriteTargetPos();

        if (IsLayerEnd)
        {
            mTxtLayerName.text = string.Format("第{0}层 {1} 已通关", resultList[0][1], resultList[0][2]);
        }
        else
        {
            mTxtLayerName.text = string.Format("第{0}层 {1}", resultList[0][1], resultList[0][2]);
        }
    }

    private void UpdateSpriteTargetPos()
    {
        // x is the bar's x plus its width; y is kept and z is reset to 0.
        Vector3 pos = new Vector3(mSpBar.transform.localPosition.x + mSpBar.width, mSpTarget.transform.localPosition.y, 0);
        mSpTarget.transform.localPosition = pos;
    }

    /// <summary>
    /// Example: 5 cells give 10, 3 give 50 and 1 gives 90.
    /// </summary>
    private int GetGap(int total)
    {
        return 10 + (5 - total) * 20;
    }

    /// <summary>
    /// Full progress returns 466 and un-grays the big reward. Otherwise the reward is grayed, and
    /// the result is the start width for total - 1 plus one step per level past the first. Each
    /// step is GetGap(total - 1) + 10 + 57, and GetGap(total - 1) is the gap InitProgress gives the
    /// layout. Example: total 4, progress 2 gives 137 + (50 + 67) = 254.
    /// </summary>
    private int GetBarWidth(int total, int progress)
    {
        if (total == progress)
        {
            Function.SetGary(mSpBigReward.transform, false);
            return 466;
        }

        Function.SetGary(mSpBigReward.transform, true);
        return SpBarStartX[total - 1] + (progress - 1) * (GetGap(total - 1) + 10 + 57);
    }

    private void ShowProgressAdd(Action callBack)
    {
        // The target is one step beyond CurrProgress, which is not advanced here. When that step
        // equals CurrTotal, the target is 466 and the big reward is un-grayed immediately. The bar
        // grows by 2 per tick until it reaches the target, then the task removes itself and calls
        // back.
        int targetWidth = GetBarWidth(CurrTotal, CurrProgress + 1);

        taskId = TaskManager.Interval(() =>
              {
                  if (mSpBar.width >= targetWidth)
                  {
                      TaskManager.Remove(ref taskId);
                      if (callBack != null)
                      {
                          callBack();
                      }
                  }
                  else
                  {
                      mSpBar.width += 2;
                      UpdateSpriteTargetPos();
                  }
              }, 10);
    }

    /// <summary>
    /// The callback is timed by TaskManager.Timeout with 400 rather than by the tween's onFinished.
    /// </summary>
    private void HideDownRegion(Action callBack)
    {
        TweenPosition.Begin(mDownRegion.gameObject, 0.3f, new Vector3(0, -200, 0));
        TaskManager.Timeout(() =>
                            {
                                if (callBack != null)
                                {
                                    callBack();
                                }
                            }, 400);
    }

    /// <summary>
    /// Slides the lower region back to its origin; the one-shot onFinished handler destroys the
    /// tweener component before calling back.
    /// </summary>
    private void ShowDownRegion(Action callBack)
    {
        TweenPosition tp = TweenPosition.Begin(mDownRegion.gameObject, 0.3f, new Vector3(0, 0, 0));
        EventDelegate.Add(tp.onFinished, () =>
                                         {
                                             UnityEngine.Object.Destroy(tp);
                                             if (callBack != null)
                                             {
                                                 callBack();
                                             }
                                         }, true);
    }

    /// <summary>
    /// Same as HideDownRegion for the upper region, which keeps x at -200 and moves y to 200.
    /// </summary>
    private void HideUpRegion(Action callBack)
    {
        TweenPosition.Begin(mUpRegion.gameObject, 0.3f, new Vector3(-200, 200, 0));
        TaskManager.Timeout(() =>
                            {
                                if (callBack != null)
                                {
                                    callBack();
                                }
                            }, 400);


    }

    /// <summary>
    /// Returns the upper region to y 0 at its resting x of -200, with the same one-shot cleanup as
    /// ShowDownRegion.
    /// </summary>
    private void ShowUpRegion(Action callBack)
    {
        TweenPosition tp = TweenPosition.Begin(mUpRegion.gameObject, 0.3f, new Vector3(-200, 0, 0));
        EventDelegate.Add(tp.onFinished, () =>
                                               {
                                                   UnityEngine.Object.Destroy(tp);
                                                   if (callBack != null)
                                                   {
                                                       callBack();
                                                   }
                                               }, true);
    }

    /// <summary>
    /// Runs the callback immediately when one is given, with no animation.
    /// </summary>
    private void RegionEnd(Action callBack)
    {
        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// Starts at full alpha and subtracts 0.1 per tick, removing the shared task and calling back
    /// once alpha equals 0.
    /// </summary>
    private void HideModel(Action callBack)
    {
        UIModel model = mModelHolder.GetComponent<UIModel>();
        model.alpha = 1;
        taskId = TaskManager.Interval(() =>
                                        {
                                            if (model.alpha == 0)
                                            {
                                                TaskManager.Remove(ref taskId);
                                                if (callBack != null)
                                                {
                                                    callBack();
                                                }
                                            }
                                            else
                                            {
                                                model.alpha -= 0.1f;
                                            }
                                        }, 10);
    }
    /// <summary>
    /// Mirrors HideModel, stepping alpha from 0 up to 1.
    /// </summary>
    private void ShowModel(Action callBack)
    {
        UIModel model = mModelHolder.GetComponent<UIModel>();
        model.alpha = 0;
        taskId = TaskManager.Interval(() =>
                                      {
                                          if (model.alpha == 1)
                                          {
                                              TaskManager.Remove(ref taskId);
                                              if (callBack != null)
                                              {
                                                  callBack();
                                              }
                                          }
                                          else
                                          {
                                              model.alpha += 0.1f;
                                          }
                                      }, 10);
    }
    /// <summary>
    /// Builds the lower region for a level id; columns 1 and 3 of its SkyTower row go to
    /// InitProgress as layer and level. At a layer end the model becomes a chest and the list shows
    /// the chest drops under a claim label. Otherwise column 5 picks the monster model and a random
    /// talk sound, and column 10 supplies the rewards.
    /// </summary>
    private void InitPageLevel(int id)
    {
        LockId = id;
        string[] layerInfo_ = DataBase.SelectWhere("SkyTower", id);
        InitProgress(int.Parse(layerInfo_[1]),int.Parse(layerInfo_[3]));

        if (IsLayerEnd)
        {
            mModelHolder.GetComponent<UIModel>().modelPath = "Battle/Chest"; //模型换成宝箱
            int skyBoxProp = int.Parse(layerInfo_[9]);
            // Column 9 of the level row is looked up in Props, whose column 18 gives the drop id.
            // BoxDrop rows with that id then give type, id and amount from columns 2, 3 and 4.
            int dropid = int.Parse(DataBase.SelectWhere("Props", 18, skyBoxProp)); // 捡到钥匙 根据宝箱怪类型 获得 掉落id
            List<string[]> dropList = DataBase.GetTabList("BoxDrop", 1, dropid + string.Empty);


            mItemRewardList.clearDatas(true);
            for (int index = 0; index < dropList.Count; index++)
            {
                string[] item_ = new string[3];

                item_[0] = dropList[index][2];
                item_[1] = dropList[index][3];
                item_[2] = dropList[index][4];
                mItemRewardList.addData(item_);
            }

            mTxtLevelName.text = string.Format("<font color='#00c0ff'>{0}</font>通关奖励", layerInfo_[2]);
            mBtnFight.text = "领奖";
        }
        else
        {
            int skyModel = int.Parse(layerInfo_[5]);
            mModelHolder.GetComponent<UIModel>().model = skyModel;
            string[] talkInfo = Function.GetDungeonTalkListRandom(skyModel);
            AudioManager.PlaySound(talkInfo[1], false, true);

            // Column 10 lists ';'-separated type|id|amount entries, the same three-string shape
            // the chest branch builds, so OnContentUpdate and ExecFightClick parse both alike.
            string[] items = layerInfo_[10].Split(new char[1] { ';' });

            mItemRewardList.clearDatas(true);
            for (int index = 0; index < items.Length; index++)
            {
                mItemRewardList.addData(items[index].Split(new char[1] { '|' }));
            }

            mTxtLevelName.text = string.Format("第{0}关 <font color='#00c0ff'>{1}</font>", layerInfo_[3], layerInfo_[4]);
            mBtnFight.text = "战斗";
        }


        // Previews the chest drops in UIReward without a request. The closure captures this call's
        // layerInfo_, and the assignment replaces any handler set for an earlier page.
        UIEventListener.Get(mSpBigReward.gameObject).onClick = (GameObject go) =>
                                                               {

                                                                   int skyBoxProp = int.Parse(layerInfo_[9]);
                                                                   int dropid = int.Parse(DataBase.SelectWhere("Props", 18, skyBoxProp)); // 捡到钥匙 根据宝箱怪类型 获得 掉落id
                                                                   List<string[]> dropList = DataBase.GetTabList("BoxDrop", 1, dropid + string.Empty);

                                                                   List<Reward> rewards = new List<Reward>();
                                                                   for (int index = 0; index < dropList.Count; index++)
                                                                   {
                                                                       string[] items = new string[3];
                                                                       items[0] = dropList[index][2];
                                                                       items[1] = dropList[index][3];
                                                                       items[2] = dropList[index][4];
                                                                       ItemType type = (ItemType)(int.Parse(items[0]));
                                                                       int itemId = int.Parse(items[1]);

                                                                       Reward reward_ = null;

                                                                       if (type == ItemType.Hero)
                                                                       {
                                                                           int[] heroinfo_ = Function.ParseHeroStr(itemId);
                                                                           reward_ = new Reward(type, heroinfo_[0], int.Parse(items[2]), new Hero(heroinfo_[0], heroinfo_[1], heroinfo_[2]));
                                                                       }
                                                                       else
                                                                       {
                                                                           reward_ = new Reward(type, itemId, int.Parse(items[2]), null);
                                                                       }
                                                                       rewards.Add(reward_);
                                                                   }

                                                                   UIManager.Open<UIReward>().InitBaseInfo(rewards, "通关奖励", string.Format("通关'{0}'可以获得丰厚的奖励！", layerInfo_[4]), null); 

                                                               };

    }
    /// <summary>
    /// With both flags set the award is handled first, so the page is not shown as a layer end.
    /// </summary>
    private bool IsLayerEnd
    {
        get
        {
            return Global.Player.towerReward == 1 && Global.Player.towerAward == 0;
        }
    }
    /// <summary>
    /// Returns the int DataBase.SelectWhere gives for SkyTower column 1 and the given id;
    /// InitSkyInfo compares it for towerId and towerId + 1.
    /// </summary>
    private int GetLayer(int layer)
    {
        return int.Parse(DataBase.SelectWhere("SkyTower", 1, layer));
    }
}
