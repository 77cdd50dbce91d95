/*
 * Shows the player's compose formulas. Opening requests the formula list, and the reply builds
 * formulaInfoList from database rows, sorts it by target quality with the highest first, fills
 * formulaItemDict with owned chips and picks a tag, which is a target type. ShowTag fills the
 * draggable list with one type's formulas, and ShowFormulaInfo lays out up to five required chips
 * around the target, showing Compose when every chip is held and Fight otherwise. A compose reply
 * plays an animation, lowers the used chip counts and then either redraws the formula or drops it;
 * a fight reply hands off to UIOre, and clicking a chip tied to an enemy opens UIFormulaRevenge.
 * The tag and each tag's selected row are kept in RuntimeConfig between opens.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

public class UIFormula : BaseUIFormula, IModal
{
    /// <summary>
    /// Slot positions keyed by count * 10 + index. For three chips, keys 30, 31 and 32 give the
    /// top, lower-left and lower-right spots. Only counts 1 to 5 have entries, matching the five
    /// icon boxes.
    /// </summary>
    private static Dictionary<int, Vector2> VectorDict = new Dictionary<int, Vector2>();

    /// <summary>
    /// Passed to InitRecordBtn so the record dialog opens as soon as the formula list arrives.
    /// </summary>
    public bool AutoOpen;

    private Transform[] itemBoxList;
    /// <summary>
    /// Built on the first formula reply from mItem0 to mItem4; box i shows formulaItemList[i].
    /// </summary>
    private UIIconBox[] iconBoxList;
    /// <summary>
    /// Database rows of the formulas the server returned, sorted by target quality; ShowTag filters
    /// it by target type.
    /// </summary>
    private List<string[]> formulaInfoList = new List<string[]>();
    private int formulaId;
    /// <summary>
    /// Row currently shown; Compose and Fight do nothing while it is null.
    /// </summary>
    private string[] formulaInfo;
    /// <summary>
    /// Chip ids of the shown formula, kept as strings after splitting the needed-items column on
    /// ';'.
    /// </summary>
    private ArrayList formulaItemList;
    /// <summary>
    /// Owned chips keyed by chip id, rebuilt from the reply's chips array; after a compose the
    /// counts are lowered here instead of being fetched again.
    /// </summary>
    private Dictionary<int, ChipInfo> formulaItemDict = new Dictionary<int, ChipInfo>();
    /// <summary>
    /// Distinct target types found in formulaInfoList, as sorted strings; mTagIndex points into it.
    /// </summary>
    private List<string> mTagList = new List<string>();
    /// <summary>
    /// Indexed by target type 1 to 3, so slot 0 is only a filler.
    /// </summary>
    private string[] mTagNames = {string.Empty, "装备", "符文", "图腾"};
    /// <summary>
    /// Target type currently listed; ShowTag compares it with the new type before overwriting it.
    /// </summary>
    private int mTagType;
    /// <summary>
    /// Position of mTagType in mTagList, wrapped by ShowTag and saved by Terminate.
    /// </summary>
    private int mTagIndex;

    /// <summary>
    /// Listeners, icon boxes and the timer are set up only on the first formula reply that has
    /// formulas; later replies only reload data.
    /// </summary>
    private bool mFirst = true;
    private Timetxt mTimeTxt;

    static UIFormula()
    {
        VectorDict.Add(10, new Vector2(-13, 164));
        VectorDict.Add(20, new Vector2(-199, 56));
        VectorDict.Add(21, new Vector2(176, 56));
        VectorDict.Add(30, new Vector2(-13, 164));
        VectorDict.Add(31, new Vector2(-147, -127));
        VectorDict.Add(32, new Vector2(115, -127));
        VectorDict.Add(40, new Vector2(-199, 56));
        VectorDict.Add(41, new Vector2(176, 56));
        VectorDict.Add(42, new Vector2(-147, -127));
        VectorDict.Add(43, new Vector2(115, -127));
        VectorDict.Add(50, new Vector2(-13, 164));
        VectorDict.Add(51, new Vector2(-199, 56));
        VectorDict.Add(52, new Vector2(176, 56));
        VectorDict.Add(53, new Vector2(-147, -127));
        VectorDict.Add(54, new Vector2(115, -127));
    }

    /// <summary>
    /// Restores the tag position that Terminate saved. Base UI setup is held back until the first
    /// formula reply confirms there is something to show.
    /// </summary>
    protected override void Initialite()
    {
        mHttp.Request(Protocol.PackOreGetFormulas());

        mHttp.AddEventListener(Protocol.ORE_GETFORMULAS, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.ORE_COMPOSE, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.ORE_COMPOSE_ERROR, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.ORE_GETENEMYS, HttpRequestEventHandler);

        mTagIndex = RuntimeConfig.GetInt<UIFormula>("tag");
        mTagType = RuntimeConfig.GetInt<UIFormula>("type");
    }

    /// <summary>
    /// Removes the property handler, swipe handler and HTTP listeners, and saves the tag position
    /// for the next open.
    /// </summary>
    protected override void Terminate()
    {
        Global.Player.RemovePropertyUpdatedHandler(UpdateProperty);

        RuntimeConfig.Set<UIFormula>("tag", mTagIndex);
        RuntimeConfig.Set<UIFormula>("type", mTagType);
        EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;

        mHttp.RemoveEventListener(Protocol.ORE_GETFORMULAS, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.ORE_COMPOSE, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.ORE_COMPOSE_ERROR, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.ORE_GETENEMYS, HttpRequestEventHandler);

        base.Terminate();
    }

    void UpdateProperty()
    {
        // RefreshTxt runs on mTimeTxt, which is only set when this object had no Timetxt at first
        // load.
        if (mTimeTxt != null)
        {
            mTimeTxt.RefreshTxt();
        }
    }

    /// <summary>
    /// Lays out the chip slots for one formula row and decides which button shows. Example: needed
    /// items "101;102;103" give count 3, so slots 0 to 2 go to keys 30 to 32 and slots 3 and 4 are
    /// hidden.
    /// </summary>
    private void ShowFormulaInfo(string[] formulaInfo)
    {
        this.formulaInfo = formulaInfo;
        this.formulaId = int.Parse(formulaInfo[DB.FORMULA_ID]);

        formulaItemList = Function.Split(formulaInfo[DB.FORMULA_NEEDITEM], ";");

        ShowFormula(formulaInfo, mTarget, true);

        // Capped at five because there are five icon boxes and VectorDict has no key above 54.
        int count = Mathf.Min(formulaItemList.Count, 5);
        bool iscompose = true;
        for (int i = 0; i < 5; i += 1)
        {
            Transform tran = iconBoxList[i].transform;
            if (i < count)
            {
                Vector2 pos = VectorDict[count * 10 + i];
                Vector3 localPos = tran.localPosition;
                localPos.x = pos.x;
                localPos.y = pos.y;
                tran.localPosition = localPos;
                tran.gameObject.SetActive(true);

                int itemId = int.Parse((string)this.formulaItemList[i]);
                int chipNum = 0;
                if (this.formulaItemDict.ContainsKey(itemId))
                {
                    ChipInfo chipInfo = this.formulaItemDict[itemId];
                    chipNum = chipInfo.count;
                    // A chip with no copies left but with an enemy attached shows that enemy's
                    // hero and level instead of a zero count; clicking it then leads to
                    // UIFormulaRevenge through CheckEnemyOrChip.
                    if(chipInfo.userId > 0 && chipNum == 0)
                    {
                        iconBoxList[i].SetIcon(ItemType.Hero, chipInfo.heroId, "Lv." + chipInfo.userLevel);
                    }
                    else
                    {
                        // A zero count is wrapped in red colour markup.
                        iconBoxList[i].SetIcon(ItemType.Chip, itemId,  chipNum > 0? chipNum.ToString() : "[ff0000]" + chipNum.ToString() + "[-]");
                    }
                }
                else
                {
                    iconBoxList[i].SetIcon(ItemType.Chip, itemId, chipNum > 0? chipNum.ToString() : "[ff0000]" + chipNum.ToString() + "[-]");
                }

                // Any required chip with count zero, including one missing from formulaItemDict,
                // turns compose off; the loop keeps going so the remaining slots are still laid
                // out.
                if (iscompose)
                {
                    if (chipNum == 0)
                    {
                        iscompose = false;
                    }
                }

                // Scales each shown slot back to 1, undoing the shrink to zero from the compose
                // animation.
                TweenScale.Begin(tran.gameObject, 0.2f, new Vector3(1, 1, 1));
            }
            else
            {
                tran.gameObject.SetActive(false);
            }
        }

        // Exactly one of the two buttons is visible at a time.
        mBtnCompose.gameObject.SetActive(iscompose);
        mBtnFight.gameObject.SetActive(!iscompose);
    }

    /// <summary>
    /// Target types 1, 2 and 3 map to equip, rune and totem; any other type leaves the icon box
    /// unchanged. Tips are attached only for the large target icon, not for list cells.
    /// </summary>
    private void ShowFormula(string[] info, UIIconBox iconBox, bool showTips = false)
    {
        int type = int.Parse(info[DB.FORMULA_TARGETTYPE]);
        int entryId = int.Parse(info[DB.FORMULA_TARGETID]);
        if (type == 1)
        {
            iconBox.SetIcon(ItemType.Equip, entryId);
            if (showTips)
            {
                iconBox.SetTips(new Equip(entryId));
            }
        }
        else if (type == 2)
        {
            iconBox.SetIcon(ItemType.Rune, entryId);
            if (showTips)
            {
                iconBox.SetTips(new Rune(entryId));
            }
        }
        else if (type == 3)
        {
            iconBox.SetIcon(ItemType.Totem, entryId);
            if (showTips)
            {
                iconBox.SetTips(new Totem(entryId));
            }
        }
    }

    /// <summary>
    /// Called for each recycled list cell; it only draws the target icon.
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        if (panel == mFormulaList)
        {
            string[] info = (string[])mFormulaList.getData(go);

            PanelFormulaList.Cell cell = PanelFormulaList.Get(go);
            ShowFormula(info, cell.iconBox);
        }
    }

    /// <summary>
    /// Saves the selected row under "type" plus the type number, so each tag keeps its own
    /// selection; ShowTag reads it back.
    /// </summary>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        if (panel == mFormulaList && isSelected)
        {
            RuntimeConfig.Set<UIFormula>("type" + mTagType.ToString(), mFormulaList.getDataIndex(go));
            ShowFormulaInfo((string[])mFormulaList.getData(go));
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnCompose.gameObject)
        {
            if (formulaInfo != null)
            {
                // IsBagFull receives a close callback, and compose is requested only when it
                // reports the bag is not full.
                if(!UIFullAlert.IsBagFull(() => UIManager.Close(this)))
                {
                    mHttp.Request(Protocol.PackOreCompose(formulaId));
                }
            }
        }
        else if (go == mBtnFight.gameObject)
        {
            if (formulaInfo != null)
            {
                mHttp.Request(Protocol.PackOreGetEnemys(formulaId));
            }
        }
        else if (go == mItem0.gameObject)
        {
            // Slot boxes 0 to 4 map to the same positions in formulaItemList.
            CheckEnemyOrChip(0);
        }
        else if (go == mItem1.gameObject)
        {
            CheckEnemyOrChip(1);
        }
        else if (go == mItem2.gameObject)
        {
            CheckEnemyOrChip(2);
        }
        else if (go == mItem3.gameObject)
        {
            CheckEnemyOrChip(3);
        }
        else if (go == mItem4.gameObject)
        {
            CheckEnemyOrChip(4);
        }
    }

    /// <summary>
    /// Ignores clicks on slots beyond the formula's chip count and on chips with no attached enemy
    /// (userId 0).
    /// </summary>
    private void CheckEnemyOrChip(int pos)
    {
        if (this.formulaItemList == null || this.formulaItemList.Count <= pos)
        {
            return;
        }
        int chipId = Convert.ToInt32(this.formulaItemList[pos]);
        if (this.formulaItemDict.ContainsKey(chipId))
        {
            ChipInfo info = this.formulaItemDict[chipId];
            if (info.userId > 0)
            {
                UIManager.Open<UIFormulaRevenge>().Init(info, this.formulaId, chipId);
            }
        }
    }

    /// <summary>
    /// Collects the distinct target types, replaces mTagList when they differ and reselects the
    /// saved type. Example: types 3, 1, 1 give ["1", "3"]; a saved type 2 gives IndexOf -1, so
    /// Math.Max falls back to index 0.
    /// </summary>
    private void AutoSelectTag()
    {
        List<string> tagList = new List<string>();
        for (int i = 0; i < formulaInfoList.Count; i += 1)
        {
            string[] info = formulaInfoList[i];
            // Parsing and printing again normalises the column text, so "01" and "1" count as one
            // tag.
            string tag = int.Parse(info[DB.FORMULA_TARGETTYPE]).ToString();
            if (!tagList.Contains(tag))
            {
                tagList.Add(tag);
            }
        }
        // Sorted as strings; for types 1 to 3 this matches numeric order.
        tagList.Sort();

        if (this.mTagList == null || string.Join(",", tagList.ToArray()) != string.Join(",", this.mTagList.ToArray()))
        {
            this.mTagList = tagList;
        }

        ShowTag(Math.Max(0, this.mTagList.IndexOf(mTagType.ToString())));
    }

    /// <summary>
    /// Wraps the index so swiping past either end cycles; with three tags, -1 becomes 2 and 3
    /// becomes 0.
    /// </summary>
    private void ShowTag(int index)
    {
        if (index < 0)
        {
            index = this.mTagList.Count - 1;
        }
        else if (index >= this.mTagList.Count)
        {
            index = 0;
        }

        mTagIndex = index;

        int type = int.Parse(this.mTagList[mTagIndex]);
        // mTagType still holds the previous type here, so the argument is true only when the same
        // tag is being redrawn.
        mFormulaList.clearDatas(mTagType == type);
        foreach (string[] info in formulaInfoList)
        {
            if (int.Parse(info[DB.FORMULA_TARGETTYPE]) == type)
            {
                mFormulaList.addData(info);
            }
        }
        // Set only after the list is filled, because the clearDatas comparison above depends on
        // the old value.
        mTagType = type;

        mTxtTag.text = mTagNames[type];
        mPageTag.curPageIndex = mTagIndex;
        mPageTag.maxPageNum = mTagList.Count;

        // Restores this type's saved row. An index past the new list, for example after a formula
        // was removed, falls back to 0 and is saved.
        int dataIndex = RuntimeConfig.GetInt<UIFormula>("type" + mTagType.ToString());

        if(dataIndex >= mFormulaList.datasCount)
        {
            dataIndex = 0;
            RuntimeConfig.Set<UIFormula>("type" + mTagType.ToString(), dataIndex);
        }

        ShowFormulaInfo((string[])mFormulaList.getData(dataIndex));
        mFormulaList.setSelected(false, dataIndex);
    }

    void EasyTouch_On_SwipeEnd(Gesture gesture)
    {
        // Swipes shorter than 60 are ignored; a left swipe moves to the next tag and a right swipe
        // to the previous one.
        if (gesture.swipeLength < 60)
        {
            return;
        }

        if (gesture.swipe == EasyTouch.SwipeType.Left)
        {
            ShowTag(mTagIndex + 1);
        }
        else if (gesture.swipe == EasyTouch.SwipeType.Right)
        {
            ShowTag(mTagIndex - 1);
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent _e = (HttpRequestEvent)e;
        Hashtable data =  (Hashtable)_e.data;

        if (_e.Type == Protocol.ORE_GETFORMULAS)
        {
            // A missing formulaIds array means the player has no chips; the alert returns home and
            // nothing else is set up.
            ArrayList formulaIds = (ArrayList)data["formulaIds"];

            if(formulaIds == null)
            {
                UIManager.Alert("当前没有任何碎片，通关副本等有概率获得各种碎片。", () => ReturnToHome(true));
                return;
            }

            if (mFirst)
            {
                // The dungeon screen is closed and base setup runs only after the server confirms
                // there are formulas.
                UIManager.Close<UIDungeon>();
                mFirst = false;
                base.Initialite(HomeButtonType.BATTLE, "piecesFormula");

                UIEventListener.Get(mItem0.gameObject).onClick = ButtonClickHandler;
                UIEventListener.Get(mItem1.gameObject).onClick = ButtonClickHandler;
                UIEventListener.Get(mItem2.gameObject).onClick = ButtonClickHandler;
                UIEventListener.Get(mItem3.gameObject).onClick = ButtonClickHandler;
                UIEventListener.Get(mItem4.gameObject).onClick = ButtonClickHandler;

                iconBoxList = new UIIconBox[] { mItem0, mItem1, mItem2, mItem3, mItem4 };

                EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;
                
                Global.Player.AddPropertyUpdatedHandler(UpdateProperty);

                // The guard keeps a second Timetxt from being added when the object already has
                // one.
                if(GetComponent<Timetxt>() == null)
                {
                    mTimeTxt = gameObject.AddComponent<Timetxt>();
                    mTimeTxt.Init(mTxtPK, mTxtPKTime, Timetxt.TimeType.PK, new Color32(105, 52, 33, 255), new Color32(192, 22, 0, 255), 1, "{0}/{1}");
                }
            }

            // Cleared so that a repeat request, such as the one after a compose error, replaces
            // the rows instead of adding to them.
            formulaInfoList.Clear();
            for (int i = 0; i < formulaIds.Count; i += 1)
            {
                string[] info = DataBase.SelectWhere("Formula", (int)formulaIds[i]);

                formulaInfoList.Add(info);
            }

            // Looks up the target's quality in the table for its type; unknown types score 0 and
            // sort last.
            Func<int, int, int> getQuality = (type, entryId) =>
            {
                if (type == 1)
                {
                    return DataBase.SelectWhereInt("Equip", DB.EQUIP_EQUIP_QUALITY, entryId);
                }
                else if (type == 2)
                {
                    return DataBase.SelectWhereInt("Rune", DB.RUNE_RUNEQUA, entryId);
                }
                else if (type == 3)
                {
                    return DataBase.SelectWhereInt("Totems", DB.TOTEMS_TOTEMS_QUALITY, entryId);
                }
                return 0;
            };

            // Caches quality per formula id, so each row's database lookup runs once however many
            // comparisons the sort makes.
            Dictionary<int, int> formulaQualityDict = new Dictionary<int, int>();
            formulaInfoList.Sort((x, y) =>
            {
                int typeX = int.Parse(x[DB.FORMULA_TARGETTYPE]);
                int typeY = int.Parse(y[DB.FORMULA_TARGETTYPE]);

                int formulaIdX = int.Parse(x[DB.FORMULA_ID]);
                int formulaIdY = int.Parse(y[DB.FORMULA_ID]);

                int qualityX;
                if (!formulaQualityDict.TryGetValue(formulaIdX, out qualityX))
                {
                    formulaQualityDict[formulaIdX] = qualityX = getQuality(typeX, int.Parse(x[DB.FORMULA_TARGETID]));
                }
                int qualityY;
                if (!formulaQualityDict.TryGetValue(formulaIdY, out qualityY))
                {
                    formulaQualityDict[formulaIdY] = qualityY = getQuality(typeY, int.Parse(y[DB.FORMULA_TARGETID]));
                }

                // The reversed comparison puts the highest quality first. List.Sort is not stable,
                // so formulas of equal quality have no fixed order.
                return qualityY.CompareTo(qualityX);
            });

            formulaItemDict.Clear();
            ArrayList chips = (ArrayList)data["chips"];
            if (chips != null)
            {
                for (int i = 0; i < chips.Count; i += 1)
                {
                    Hashtable t = (Hashtable)chips[i];
                    // Chips are keyed by id, so a repeated id keeps the last entry.
                    formulaItemDict[(int)t["id"]] = new ChipInfo(t);
                }
            }

            int reportNum = 0;

            HashUtil.TryGetValue(data, "reportNum", ref reportNum);
            mUIRecordBtn.InitRecordBtn(RecordEnum.ORE, reportNum, () => UIManager.Close(this), AutoOpen);

            // Runs last because it shows a formula, which needs both the sorted rows and the chip
            // counts.
            AutoSelectTag();
        }
        else if(_e.Type == Protocol.ORE_COMPOSE)
        {
            // Input stays locked for the whole animation; the only Unlock is inside the reward
            // card's close callback.
            UIManager.Lock();
            AudioManager.PlaySound("UI_SoundNormal1");

            // Each visible slot grows to 1.2, then flies to the target and shrinks to 0;
            // ShowFormulaInfo scales the slots back later.
            foreach (UIIconBox iconBox in iconBoxList)
            {
                GameObject go = iconBox.gameObject;
                if(!go.activeSelf)
                {
                    continue;
                }
                TweenScale tween = TweenScale.Begin(go, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
                EventDelegate.Add(tween.onFinished, () =>
                {
                    TweenPosition.Begin(go, 0.2f, mTarget.transform.localPosition);
                    TweenScale.Begin(go, 0.3f, new Vector3(0, 0, 0));
                }, true);
            }

            // Takes the first rune, totem or equip in Reward.rewards as the crafted item; it stays
            // null if there is none.
            Reward rewardItem = null;
            foreach (Reward reward in Reward.rewards)
            {
                if (reward.type == ItemType.Rune || reward.type == ItemType.Totem || reward.type == ItemType.Equip)
                {
                    rewardItem = reward;
                    break;
                }
            }

            Function.PlayParticle("UI_zhuangbeihecheng_02", mCenter.transform);
            // Timing: a particle at the centre at once, one at the target after 550 ms, then the
            // reward card a further 2000 ms later.
            TaskManager.Timeout(() =>
            {
                Function.PlayParticle("UI_zhuangbeihecheng_03", mTarget.transform);
                TaskManager.Timeout(() =>                {
                    UIManager.Open<UIRewardCard>().Show(rewardItem, () =>
                    {
                        //刷新

                        for (int i = 0; i < formulaItemList.Count; i += 1)
                        {
                            // Each needed chip's local count drops by one instead of the list
                            // being requested again; ids missing from formulaItemDict are skipped.
                            int itemId = int.Parse((string)this.formulaItemList[i]);

                            if (this.formulaItemDict.ContainsKey(itemId))
                            {
                                ChipInfo chipInfo = this.formulaItemDict[itemId];
                                chipInfo.Expend();
                            }
                        }
                        UIManager.Unlock();

                        // When the server reports the formula removed, it is dropped and a tag is
                        // reselected. If none remain, CheckForUse gets AlertEmpty as its callback,
                        // and when it returns false the empty alert is shown directly.
                        if ((bool)data["removed"])
                        {
                            formulaInfoList.Remove(formulaInfo);
                            if(formulaInfoList.Count > 0)
                            {
                                AutoSelectTag();
                                Global.Player.CheckForUse<UIFormula>(rewardItem, null);
                                return;
                            }
                            else if(Global.Player.CheckForUse<UIFormula>(rewardItem, AlertEmpty))
                            {
                                return;
                            }
                            else
                            {
                                AlertEmpty();
                                return;
                            }
                        }
                        else
                        {
                            // The formula stays, so it is redrawn with the lowered counts, which
                            // may switch the button from Compose to Fight.
                            ShowFormulaInfo(formulaInfo);
                        }
                        Global.Player.CheckForUse<UIFormula>(rewardItem, null);
                    });
                }, 2000);
            }, 550);
        }
        else if (_e.Type == Protocol.ORE_COMPOSE_ERROR)
        {
            // After a compose error the whole formula list is requested again once the alert
            // closes, which reloads the chip counts.
            UIManager.Alert(Global.GetErrorMsg(_e.error), () =>
            {
                mHttp.Request(Protocol.PackOreGetFormulas());
            });
        }
        else if (_e.Type == Protocol.ORE_GETENEMYS)
        {
            // Replaces this screen with UIOre and passes it the enemy data through InitFormula.
            UIManager.Replace<UIFormula, UIOre>().InitFormula(formulaId, data);
        }
    }   

    private void AlertEmpty()
    {
        UIManager.Alert("当前没有任何碎片，通关副本等有概率获得各种碎片。", () => ReturnToHome(true));
    }

    /// <summary>
    /// Owned-chip record. The enemy fields stay zero or empty unless the entry carries an enemy
    /// table, and callers test userId &gt; 0 to find one.
    /// </summary>
    public class ChipInfo
    {
        public int entryId;
        public int count;

        public int userId;
        public int heroId;
        public int userLevel;
        public string userName;
        public ChipInfo(Hashtable t)
        {
            userId = heroId = userLevel = 0;
            userName = string.Empty;
            entryId = Convert.ToInt32(t["id"]);
            count = Convert.ToInt32(t["num"]);
            if (t.ContainsKey("enemy"))
            {
                Hashtable user = t["enemy"] as Hashtable;
                if(user != null)
                {
                    userId = Convert.ToInt32(user["id"]);
                    heroId = Convert.ToInt32(user["icon"]);
                    userLevel = Convert.ToInt32(user["level"]);
                    userName = (string)user["name"];
                }
            }
        }

        public void Expend()
        {
            count -= 1;
        }
    }
}
