/*
 * Grab screen for one formula. UIFormula stores the formula id and enemy data in RuntimeConfig
 * through InitFormula, and Refresh reads them back to show up to five enemies with their hero
 * model, chip icon and odds, plus the formula target. The refresh button spends energy through
 * FastConsume and requests new enemies; the reply updates player energy, stores the new data and
 * redraws. RefreshSub keeps the energy bar and record button current and also runs whenever a
 * player property changes. Tapping an enemy starts the ore battle.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIOre : BaseUIOre, IModal
{
    /// <summary>
    /// Holds the last enemy parsed in the model loop of Refresh.
    /// </summary>
    private OreData oreData;    

    public const int ENEMY_COUNT = 5;
    private Timetxt mTimeTxt;

    #region 初始化
    /// <summary>
    /// Values go into RuntimeConfig rather than fields, and Refresh reads them back, so this can be
    /// called before Start.
    /// </summary>
    public void InitFormula(int id, Hashtable data)
    {
        RuntimeConfig.Set<UIOre>("id", id);
        RuntimeConfig.Set<UIOre>("data", data);
    }
    #endregion
    private int formulaId;
    private Hashtable formulas;
    private int reportNum = 0;

	protected override void Initialite () {
        base.Initialite(HomeButtonType.BATTLE, "piecesGrab");

        mHttp.AddEventListener(Protocol.ORE_REFRESHENEMY, HttpRequestHandler);
        mHttp.AddEventListener(Protocol.ORE_REFRESHENEMY_ERROR, HttpRequestHandler);

        // RefreshSub runs on every player property update until Terminate removes it.
        Global.Player.AddPropertyUpdatedHandler(RefreshSub);
        // The enemy UI stays hidden until Refresh finds an enemys list.
        mUi.gameObject.SetActive(false);
	}

    protected override void Terminate()
    {
        base.Terminate();

        mHttp.RemoveEventListener(Protocol.ORE_REFRESHENEMY, HttpRequestHandler);
        mHttp.RemoveEventListener(Protocol.ORE_REFRESHENEMY_ERROR, HttpRequestHandler);

        Global.Player.RemovePropertyUpdatedHandler(RefreshSub);
    }
    
    #region Http消息处理
    private void HttpRequestHandler(BaseEvent e)
    {
        HttpRequestEvent _e = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)_e.data;

        if(_e.Type == Protocol.ORE_REFRESHENEMY)
        {
            if (data.ContainsKey("user"))
            {
                Hashtable user = (Hashtable)data["user"];

                // Energy and its timer are updated from the reply's user table before the redraw,
                // so the bar shows the energy just spent.
                Global.Player.PKEnergy = Function.SetHashtableValue(Global.Player.PKEnergy, user, "lastPKEnergy");
                Global.Player.PKEnergyModifyTimer = Function.SetHashtableValue(Global.Player.PKEnergyModifyTimer, user, "lastPKModify");
            }
            // Stores the new enemy list under the same formula id so that Refresh reads it.
            InitFormula(formulaId, data);
            Refresh();
        }
        else if(_e.Type == Protocol.ORE_REFRESHENEMY_ERROR)
        {
            string error = Convert.ToString(data["error"]);
            string msg = Global.GetErrorMsg(error);
            UIManager.Popup(msg, 3000);
        }
    }
    #endregion
    // Use this for initialization
    void Start()
    {
        Refresh();

        if(GetComponent<Timetxt>() == null)
        {
            mTimeTxt = gameObject.AddComponent<Timetxt>();
            mTimeTxt.Init(mTxtPKEnergy, mTxtPKEnergyTime, Timetxt.TimeType.PK, 1, "活力：{0}/{1}");
        }
    }

    #region 刷新
    private void Refresh()
    {
        formulaId = RuntimeConfig.GetInt<UIOre>("id");
        formulas = (Hashtable)RuntimeConfig.GetObject<UIOre>("data");
        
        // With no enemy data the alert is shown and the target icon and energy bar are not drawn.
        if(formulas == null || formulas["enemys"] == null)
        {
            UIManager.Alert("目前没有可以抢夺的碎片，请重新刷新对手！！");
            return;
        }

        ArrayList enemys = (ArrayList)formulas["enemys"];

        if (enemys != null)
        {
            // The first loop sets hero models for all five slots and hides slots beyond the enemy
            // count; the second loop fills labels only for enemies that exist.
            for (int i = 0; i < ENEMY_COUNT; i++)
            {
                UIModel model = mModel.FindChild(i + "").GetComponent<UIModel>();
                if (i < enemys.Count)
                {
                    Hashtable eKEY = (Hashtable)enemys[i];
                    oreData = new OreData(eKEY);
                    model.gameObject.SetActive(true);
                    string[] info = DataBase.SelectWhere("Hero", oreData.icon);
                    // The model id comes from the hero row of the enemy's icon id.
                    model.model = int.Parse(info[DB.HERO_HEROMOVEMENTID]);
                }
                else
                {
                    model.gameObject.SetActive(false);
                }
            }

            mUi.gameObject.SetActive(true);

            for (int i = 0; i < ENEMY_COUNT && i < enemys.Count; i++)
            {
                Hashtable f_item = (Hashtable)enemys[i];

                // A new local on each pass, so each click closure keeps its own enemy instead of
                // the last one.
                OreData oreData = new OreData(f_item);

                Transform item = mUi.transform.FindChild(i + "");
                item.FindChild("name").GetComponent<UIRichText>().text = string.Format("{0} lv.{1}", oreData.name, oreData.level);
                item.FindChild("rate").GetComponent<UILabel>().text = oreData.odds.ToString() + "% 概率";
                item.FindChild("oreicon").GetComponent<UIIconBox>().SetIcon(ItemType.Chip, oreData.chipid);
                item.FindChild("info").gameObject.SetActive(false);
                UIEventListener.Get(item.gameObject).onClick = (go) =>
                {
                    EnemeyClicked(oreData);
                };
            }
        }

        string[] info2 = DataBase.SelectWhere("Formula", formulaId);
        int type = int.Parse(info2[DB.FORMULA_TARGETTYPE]);
        int entryId = int.Parse(info2[DB.FORMULA_TARGETID]);
        if (type == 1)
        {
            mAimIconBox.SetIcon(ItemType.Equip, entryId);
        }
        else if (type == 2)
        {
            mAimIconBox.SetIcon(ItemType.Rune, entryId);
        }
        else if (type == 3)
        {
            mAimIconBox.SetIcon(ItemType.Totem, entryId);
        }

        RefreshSub();
    }

    private void RefreshSub()
    {
        if(formulas != null)
        {
            // The record button is set up only when the data contains reportNum.
            if (HashUtil.TryGetValue(formulas, "reportNum", ref reportNum))
            {
                reportNum = (int)formulas["reportNum"];
                mUIRecordBtn.InitRecordBtn(RecordEnum.ORE, reportNum, Clear, false);
            }
        }

        mExpBar.MaxValue = Global.Player.PKEnergyMax;
        mExpBar.Value = Global.Player.PKEnergy;

        if (mTimeTxt != null)
        {
            mTimeTxt.RefreshTxt();
        }
    }
    #endregion

    #region 挑战
    public void EnemeyClicked(OreData oreData)
    {
        BattleEntrance.EntraceOre(oreData.type , formulaId, oreData.id, oreData.chipid, oreData.name, false, Clear);
    }
    #endregion

    #region 按键响应
    protected override void ButtonClickHandler(GameObject go)
    {
        if (mRefreshBtn.gameObject == go)
        {
            // Refreshing costs one energy, and the enemy request is sent only when FastConsume
            // returns true; the callback passed in closes the screens through Clear.
            if (FastConsume.Use("活力", 1, Global.Player.PKEnergy, Global.Player.PKEnergyMax
                , new int[] { 5, 77 }, 5, 14, -1, Global.Player.RestPKEnergyNum
                , false, () => Clear()))
            {
                mHttp.Request(Protocol.PackOreRefreshEnemy(formulaId));
            }
        }
        else if(mCampbtn.gameObject==go)
        {
            UIManager.Replace<UIOre, UIHeroTeam>();
        }
    }
    #endregion

    /// <summary>
    /// Exit path shared by the record button, the battle entry and the energy purchase; it closes
    /// UIDungeon and this screen.
    /// </summary>
    private void Clear()
    {
        UIManager.Close<UIDungeon>();
        UIManager.Close<UIOre>();
        UIManager.Close(this);
    }
}
