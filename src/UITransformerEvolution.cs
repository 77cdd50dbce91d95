/*
 * Runs a panel where the player bets a chosen number of the MEDICINE_ITEM_ID item, plus gold, on
 * the OneArmBandit component to gain star experience for one transformer. Init stores the
 * transformer id in RuntimeConfig and Start reads it back before calling Refresh. When the machine
 * raises httpRequest, MyRequest sends MB_UPDATEUSERMBSTAR with the current bet.
 * HttpRequestEventHandler keeps the response in DelayDatas and passes the result to oab; oab then
 * raises delayRequestHandler, and DelayRequestHandler plays effects and hands off to
 * ShowUpgradeEff. ShowUpgradeEff compares the star with mOldStar, taken at the last Refresh, and
 * then refreshes and unlocks the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITransformerEvolution : BaseUITransformerEvolution, IModal
{
    /// <summary>
    /// Holds the flashing state of one label. curTimes counts colour toggles up to maxTimes,
    /// interval is the delay passed to TaskManager.Timeout for each toggle, and taskId holds the
    /// pending timeout so it can be cancelled.
    /// </summary>
    private class BlinkEntity
    {
        public int taskId;
        public int curTimes;
        public int maxTimes = 10;
        public int interval = 100;
        public UIRichText text;
    }

    /// <summary>
    /// The same item id drives the bet stock check, the Props row lookup and the icon, so changing
    /// it changes all three together.
    /// </summary>
    private const int MEDICINE_ITEM_ID = 14;

    public delegate void OnGuide();
    public OnGuide onGuide;

    public OneArmBandit oab;
    UISquares expBar;
    Transformer transformer;
    Hashtable DelayDatas;
    BlinkEntity blinkEntity1;
    BlinkEntity blinkEntity2;
    /// <summary>
    /// Bet sizes that mBtnX cycles through. If mTxtXNum ever holds a value not in this list,
    /// IndexOf returns -1 and the handler picks nums[0], so the cycle restarts at "1".
    /// </summary>
    List<string> nums = new List<string>() { "1", "5", "10", "20", "50"};
    /// <summary>
    /// The setter expects a numeric string, because it is parsed to compare against the item stock.
    /// Example: stock 12 and value "20" show "(12)" and paint the bet red; stock 1500 shows
    /// "(999+)".
    /// </summary>
    private string XNum
    {
        get
        {
            return mTxtXNum.text;
        }
        set
        {
            // The count label's blink task is cancelled first, so a running blink cannot toggle
            // over the colour set below.
            TaskManager.Remove(ref blinkEntity2.taskId);
            mTxtXNum.text = value;
            int num = Global.Player.GetItemCount(MEDICINE_ITEM_ID);
            mTxtItemNum.text = string.Format("({0})", num > 999 ? "999+" : num.ToString());
            mTxtXNum.fontColor = ((num >= int.Parse(value)) ? new Color32(44, 255, 39, 255) : new Color32(192, 22, 0, 255));
        }
    }

    /// <summary>
    /// Pending delayed gold or shop check started by WarningBlink. It is cancelled before each
    /// reschedule and on Terminate.
    /// </summary>
    int taskId;
    public bool IsRunning
    {
        get
        {
            return oab != null ? oab.IsRunning : false;
        }
    }
    /// <summary>
    /// Wires the machine and HTTP events, which Terminate unwires. Both blink entities must exist
    /// before any Refresh, because the XNum setter dereferences blinkEntity2. An open
    /// UIHomeworldProps is closed here, and Terminate reopens it whenever UIManager.Get still finds
    /// it.
    /// </summary>
    protected override void Initialite()
    {
        base.Initialite(UIBase.HomeButtonType.HOME, "machinePetIntense");
        // Props row cached for WarningBlink, which reads columns 6 and 2 for the shop prompt.
        item = DataBase.SelectWhere("Props", MEDICINE_ITEM_ID);
        oab = Function.GetChindrenTransform("OneArmBandit", transform).GetComponent<OneArmBandit>();
        expBar = Function.GetChindrenTransform("Exp", transform).GetComponent<UISquares>();
        oab.httpRequest += MyRequest;
        oab.delayRequestHandler += DelayRequestHandler;
        mHttp.AddEventListener(Protocol.MB_UPDATEUSERMBSTAR, HttpRequestEventHandler);
        blinkEntity1 = new BlinkEntity();
        blinkEntity1.text = mTxtCost;
        blinkEntity2 = new BlinkEntity();
        blinkEntity2.text = mTxtXNum;
        expBar.Init();
        UIHomeworldProps u = UIManager.Get<UIHomeworldProps>();
        if (u != null)
        {
            UIManager.Close<UIHomeworldProps>(false);
        }
    }
    /// <summary>
    /// The id defaults to 0. If the player has no transformer with that id, transformer stays null
    /// and nothing is filled in.
    /// </summary>
    void Start()
    {
        int id = RuntimeConfig.GetInt<UITransformerEvolution>("tId", 0);
        if (Global.Player.Transformers.ContainsKey(id))
        {
            transformer = Global.Player.Transformers[id];
            Refresh(transformer);
        }
    }
    /// <summary>
    /// Snapshot of the bet at request time, so the result message uses the amount actually sent
    /// even if mBtnX changes XNum before the response arrives.
    /// </summary>
    string mPlayNums;
    private void MyRequest()
    {
        if (onGuide != null)
            onGuide();
        mPlayNums = XNum;
        mHttp.Request(Protocol.PackMbUpdateUserMbStar(transformer.Id, int.Parse(mPlayNums)));
    }
    /// <summary>
    /// Cancels all three timeouts so no callback touches labels after the panel closes, then
    /// detaches every handler added in Initialite.
    /// </summary>
    protected override void Terminate()
    {
        UIHomeworldProps u = UIManager.Get<UIHomeworldProps>();
        if (u != null)
        {
            UIManager.Open<UIHomeworldProps>();
        }
        TaskManager.Remove(ref taskId);
        TaskManager.Remove(ref blinkEntity1.taskId);
        TaskManager.Remove(ref blinkEntity2.taskId);
        mHttp.RemoveEventListener(Protocol.MB_UPDATEUSERMBSTAR, HttpRequestEventHandler);
        oab.httpRequest -= MyRequest;
        onGuide = null;
        oab.delayRequestHandler -= DelayRequestHandler;
        oab.DestroyAudio();
        base.Terminate();
    }
    /// <summary>
    /// Finds the MachinePetLevel row whose columns 1, 2 and 3 equal "2", the quality and the
    /// current star, and multiplies its column 7 by the bet. Example: column 7 "300" and bet "5"
    /// give 1500. The cost label's blink is cancelled first.
    /// </summary>
    void RefreshCost()
    {
        TaskManager.Remove(ref blinkEntity1.taskId);
        var cost = DataBase.SelectWhere(
            "MachinePetLevel",
            new int[] { 1, 2, 3 },
            new string[] { "2", transformer.Quality.ToString(), transformer.Star.ToString() });
        mTxtCost.text = (int.Parse(cost[7]) * int.Parse(mTxtXNum.text)).ToString();
        RefreshColor(mTxtCost);
    }
    /// <summary>
    /// Any label other than mTxtCost is treated as the bet label and coloured against the item
    /// stock; mTxtCost is coloured against gold.
    /// </summary>
    void RefreshColor(UIRichText txt)
    {
        if (txt == mTxtCost)
        {
            mTxtCost.fontColor = Global.Player.Gold >= int.Parse(mTxtCost.text) ? new Color32(255, 255, 255, 255) : new Color32(192, 22, 0, 255);
            mTxtCost.effectColor = Global.Player.Gold >= int.Parse(mTxtCost.text) ? new Color32(40, 163, 210, 255) : new Color32(255, 255, 255, 255);
        }
        else
        {
            mTxtXNum.fontColor = Global.Player.GetItemCount(MEDICINE_ITEM_ID) >= int.Parse(mTxtXNum.text) ? new Color32(44, 255, 39, 255) : new Color32(192, 22, 0, 255);
        }

    }
    /// <summary>
    /// Reads mTxtCost, so RefreshCost must run first; every caller keeps that order. The machine is
    /// disabled when the stock is below the bet or the gold is below the cost.
    /// </summary>
    void RefreshOneArmBandit()
    {
        TaskManager.Remove(ref blinkEntity2.taskId);
        oab.disabled = Global.Player.GetItemCount(MEDICINE_ITEM_ID) < int.Parse(XNum) || Global.Player.Gold < int.Parse(mTxtCost.text);
    }
    /// <summary>
    /// Example: "5" advances to "10", while "50", the last entry, wraps to "1". Cost and enabled
    /// state are recomputed for the new bet.
    /// </summary>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnX.gameObject)
        {
            int index = nums.IndexOf(mTxtXNum.text);
            if (index == nums.Count - 1)
            {
                XNum = nums[0];
            }
            else
            {
                XNum = nums[index + 1];
            }
            RefreshCost();
            RefreshOneArmBandit();
        }
    }

    /// <summary>
    /// Only stores the id; the transformer is resolved later in Start.
    /// </summary>
    public void Init(Transformer t)
    {
        RuntimeConfig.Set<UITransformerEvolution>("tId", t.Id);
    }

    /// <summary>
    /// Star level captured at each Refresh. After a spin it is compared with the new star to detect
    /// a level-up and a change in form count.
    /// </summary>
    int mOldStar;
    /// <summary>
    /// With auto true the bet resets to "1". With false the current label is kept if it parses as
    /// an integer, which ShowUpgradeEff uses so the bet survives a spin.
    /// </summary>
    void Refresh(Transformer t,bool auto=true)
    {
        mOldStar = t.Star;
        mModel.model = t.GetModelByStarLv();
        mModel.animation = t.GetIdleAnimation(mModel.model);
        mTxtName.text = t.Name;
        mTxtLv.text = string.Format("(LV.{0})", t.Level);
        mTxtCore.text = string.Format("内核等级：{0}", Transformer.UpgradeName(t.Star));
        mTxtAtk.text = t.Attack.ToString();
        if(t.Star != t.StarLimit)
        {
            mTxtExp.text = string.Format("还需要<font color='#53E82B'>{0}</font>内核经验升级", (t.StarExpMax - t.StarExp).ToString());
        }else
        {
            mTxtExp.text = string.Format("内核等级已达到上限");
        }
        
        UpdateUpgradeValue();
        // Bar position is the star's offset from the start level of its star area, with the
        // cleared exp values as the fill.
        expBar.RefreshExpMode(10f, t.Star - t.GetStarLvArea(t.Star).StartLevel, t.ClearStarExp, t.ClearStarExpMax);
        // Below the limit the "new" column previews the next area's start level; at the limit it
        // shows dashes.
        if (t.Star != t.StarLimit)
        {
            mTransformerEvolutionInfoNew.InitBaseInfo(t.NextStarLvArea.StartLevel);
        }
        else
        {
            mTransformerEvolutionInfoNew.InitBaseInfo();
        }
        mTransformerEvolutionInfoOld.InitBaseInfo(t.Star);
        if (auto)
        {
            XNum = "1";
        }
        else
        {
            int num;
            string str = mTxtXNum.text;
            if (int.TryParse(str, out num))
            {
                XNum = str;
            }
        }
        // Column 10 of the item row is the exp per item used in the result message.
        var item = DataBase.SelectWhere("Props", MEDICINE_ITEM_ID);
        mDeltaExp = int.Parse(item[10]);
        mIconBox.SetIcon(ItemType.Item, MEDICINE_ITEM_ID, string.Empty, false);
        mIconBox.SetTips(new Item(MEDICINE_ITEM_ID, 0));
        RefreshCost();
        RefreshOneArmBandit();
    }
    int mDeltaExp;
    /// <summary>
    /// The response is kept in DelayDatas because the effects run later, when oab calls back.
    /// data["odd"]["exp"] is cast to ResultType for the machine, and the menu is flagged to refresh
    /// its transformer.
    /// </summary>
    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent @event = (HttpRequestEvent)e;
        DelayDatas = (Hashtable)@event.data;
        oab.HttpRequestHandler((OneArmBandit.ResultType)(int)((Hashtable)((Hashtable)@event.data)["odd"])["exp"]);
        RefreshCost();
        RefreshOneArmBandit();
        UIHomeworldMenu um = UIManager.Get<UIHomeworldMenu>();
        if (um != null)
        {
            um.RefreshTransformer = true;
        }
    }
    /// <summary>
    /// NONE returns before the sound plays and leaves DelayDatas untouched. X1 and X2 share the
    /// first particle, X5 and X10 the second, and X20 the third.
    /// </summary>
    void DelayRequestHandler(OneArmBandit.ResultType resultType)
    {
        if (resultType == OneArmBandit.ResultType.NONE)
        {
            return;
        }
        AudioManager.PlaySound("UI_SoundNorma30");

        Hashtable userMb = DelayDatas["userMb"] as Hashtable;
        if (userMb == null)
        {
            return;
        }
        switch (resultType)
        {
            case OneArmBandit.ResultType.X1:
                Function.PlayParticle("UI_LaoHuJi_LiHua_01", mEffPos, true, null);
                break;
            case OneArmBandit.ResultType.X2:
                Function.PlayParticle("UI_LaoHuJi_LiHua_01", mEffPos, true, null);
                break;
            case OneArmBandit.ResultType.X5:
                Function.PlayParticle("UI_LaoHuJi_LiHua_02", mEffPos, true, null);
                break;
            case OneArmBandit.ResultType.X10:
                Function.PlayParticle("UI_LaoHuJi_LiHua_02", mEffPos, true, null);
                break;
            case OneArmBandit.ResultType.X20:
                Function.PlayParticle("UI_LaoHuJi_LiHua_03", mEffPos, true, null);
                break;
        }

        // Cleared once userMb has been read, so each response is consumed once.
        DelayDatas = null;
        Transformer t;
        if (Global.Player.Transformers.TryGetValue((int)userMb["id"], out t))
        {
            int oldCount = t.GetStarMaxTransformCount(mOldStar);
            int nowCount = t.GetStarMaxTransformCount();
            if (nowCount != oldCount)
            {
                switch (nowCount)
                {
                    case 0:
                        break;
                    case 1:
                        Function.PlayParticle("UI_kaiqidierxingtai", mEffPos, true, null);
                        break;
                    case 2:
                        UIManager.Lock(null);
                        Function.PlayParticle("UI_kaiqidisanxingtai", mEffPos, true, delegate ()
                        {
                            ShowUpgradeEff(resultType);
                        });
                        return;
                }
            }
            ShowUpgradeEff(resultType);
        }
    }

    /// <summary>
    /// Uses the transformer field, not the id in the response. On a star increase, the refresh and
    /// unlock wait for the upgrade effect's callback. Otherwise the message shows mDeltaExp × bet ×
    /// the enum's integer value; for example, 10 × 5 × 2 = 100.
    /// </summary>
    void ShowUpgradeEff(OneArmBandit.ResultType resultType)
    {
        Transformer t = transformer;
        if (t.Star > mOldStar)
        {
            AudioManager.PlaySound("UI_SoundNormal1");
            UIManager.UpgradeEffect(UIUpgradeEffect.EffectStyle.SUCCESS, UIUpgradeEffect.EffectText.SHENGJICHENGGONG,
                 string.Format("恭喜机械兽内核进化至<font color='#00ff00'>{0}</font>!", Transformer.UpgradeName(t.Star)), delegate ()
                 {
                     Refresh(t, false);
                     UIManager.Unlock();
                     t.CheckCanEvolution(delegate ()
                     {
                         ReturnToHome(true);
                         UIManager.Message(string.Empty, 3000);
                     });
                 });
        }
        else
        {
            UIManager.Message(
                string.Format(
                    "此次倍率为<font color='#53E82B'>{0}</font>倍,押注<font color='#53E82B'>{1}</font>个内核零件,共获得<font color='#53E82B'>{2}</font>内核经验"
                    , ((int)resultType).ToString()
                    , mPlayNums
                    , (mDeltaExp * int.Parse(mPlayNums) * (int)resultType).ToString()), 3000);
            Refresh(t, false);
            UIManager.Unlock();
            t.CheckCanEvolution(delegate ()
            {
                ReturnToHome(true);
                UIManager.Message(string.Empty, 3000);
            });
        }


    }
    /// <summary>
    /// Bonus shown is column 4 of the next star's row minus StarAddAtk. Example: 120 − 100 shows
    /// "+20". If there is no row, or the difference is not positive, the text is empty.
    /// </summary>
    void UpdateUpgradeValue()
    {
        int beforeAll = 0;
        int lv = transformer.Star;
        int afterLv = lv + 1;
        var after = DataBase.SelectWhere(
            "MachinePetLevel",
            new int[] { 1, 2, 3 },
            new string[] { "2", transformer.Quality.ToString(), afterLv.ToString() });
        if (after != null)
        {
            beforeAll = int.Parse(after[4]) - transformer.StarAddAtk;
        }

        mTxtAtkAdd.text = beforeAll > 0 ? "+" + beforeAll.ToString() : string.Empty;
    }

    string[] item;

    /// <summary>
    /// Flashes each label the player cannot afford, restarting its count at 0. Only if something
    /// flashed, a follow-up after 1000 either runs the gold check or offers a shop visit that
    /// replaces this panel with UIShop.
    /// </summary>
    public void WarningBlink()
    {
        bool doBlink = false;
        if (Global.Player.Gold < int.Parse(mTxtCost.text))
        {
            blinkEntity1.curTimes = 0;
            Blink(blinkEntity1);
            doBlink = true;
        }
        if (Global.Player.GetItemCount(MEDICINE_ITEM_ID) < int.Parse(XNum))
        {
            blinkEntity2.curTimes = 0;
            Blink(blinkEntity2);
            doBlink = true;
        }
        if (doBlink)
        {
            TaskManager.Remove(ref taskId);
            taskId=TaskManager.Timeout(delegate ()
            {
                if (FastConsume.CanUseItem(MEDICINE_ITEM_ID, 1))
                {
                    FastConsume.CanUseGold<UITransformerEvolution>(int.Parse(mTxtCost.text));
                }
                else
                {
                    UIManager.Confirm(string.Format("背包中没有足够的<font color='{0}'>{1}</font>，是否前往商城购买？", Global.GetQualityHexColor(int.Parse(item[6])), item[2]), "提示", delegate (bool bl1)
                    {
                        if (bl1 == true)
                        {
                            UIManager.Replace<UITransformerEvolution, UIShop>().InitShopPage(ShopPage.SHOP_SHOP, 4);
                        }
                    }, "前往", "关闭", UIRichText.Direction.Left);
                }
            }, 1000);

        }
    }

    /// <summary>
    /// Chains timeouts. Each tick increments curTimes and paints odd ticks red and even ticks
    /// white; after maxTimes ticks (10, ending on white), RefreshColor restores the real colour.
    /// Cancelling first keeps one chain per entity.
    /// </summary>
    void Blink(BlinkEntity entity)
    {
        TaskManager.Remove(ref entity.taskId);
        entity.taskId=TaskManager.Timeout(delegate ()
        {
            if (entity.curTimes < entity.maxTimes)
            {
                entity.curTimes++;
                entity.text.fontColor = entity.curTimes % 2 == 0 ? new Color32(255, 255, 255, 255) : new Color32(192, 22, 0, 255);
                Blink(entity);
            }
            else
            {
                RefreshColor(entity.text);
            }
        }, entity.interval);
    }
}
