/*
 * Static entry points that gate each battle mode before asking BattleInfoManager to create the
 * matching battle and request entry. Most check for a free bag slot and hero capacity, opening a
 * full alert that carries the continuation. Dungeon modes also spend energy and check attempts,
 * and ore spends 6 of a second stamina. The arena can buy an extra attempt over HTTP; a static
 * listener handles the reply, updates arena info, calls the saved refresh callback once and
 * unsubscribes.
 */
using System;
using UnityEngine;

/**
 * 总入口
*/
public class BattleEntrance {
	/// <summary>
	/// Set by EntraceArean and called then cleared by the handler after a successful purchase; a
	/// later EntraceArean call overwrites it.
	/// </summary>
	static System.Action RefreshUI = null;

	public static void EntraceDungon(int dungeonId,int buildid, System.Action LoadFinsh,System.Action Refresh,bool isOpen=false)
	{
		// The prompts below get LoadFinsh as their continuation only when isOpen is true, but
		// RequestIn always receives it.
		var continuevalue = isOpen ? LoadFinsh : null;
		int costenergy = DataBase.SelectWhereInt ("Dungeon", 5, dungeonId); //副本id 5列表示使用的体力
		if (!FastConsume.Use ("体力", costenergy, Global.Player.Energy,Global.Player.EnergyMax, new int[]{3,ItemKey.DAMIANBAO,ItemKey.XIAOMIANBAO}, ItemKey.MIANBAO, ShopKey.MIANBAO, -1, Global.Player.RestEnergyNum,false, continuevalue))
			return;
		if (!Global.Player.HasEmptySlot ()) 
		{
			UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.BagSlot, continuevalue);
			return;
		}
		if (!Global.Player.CanAddHero) 
		{
			UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.HeroSlot, continuevalue);
			return;
		}
		if (!FastConsume.isDungeonTimesAttack (dungeonId, continuevalue, Refresh))
			return;
		BattleInfoManager.Creat<BattleEnemy>().RequestIn(dungeonId,buildid,LoadFinsh);

	}

	public static void EntraceActivityDungon(ActivityType type,int actionid,int dungeonid,string friends, System.Action LoadFinsh)
	{  
		// Remaining attempts come from the player's record for this dungeon, or from column 10 of
		// the dungeon row if it was never fought.
		int count = 0;
		if (Global.Player.InstancesFighted.ContainsKey (dungeonid)) 
		{ 
			BattleCheck battlecheck = Global.Player.InstancesFighted[dungeonid];
			count = battlecheck.lastTime;
		}
		else
			count = DataBase.SelectWhereInt("Dungeon",10,dungeonid);

		int costenergy = DataBase.SelectWhereInt ("Dungeon", 5, dungeonid); //副本id 5列表示使用的体力
		// Entry needs the dungeon to be fought before or listed in nextBattleids.
		if (!Global.Player.InstancesFighted.ContainsKey (dungeonid) &&!Global.Player.nextBattleids.Contains(dungeonid))
		{  
			UIManager.Alert ("请通关前置副本！！");
			return;
		}
		if (count == 0) 
		{
			UIManager.Alert ("今日挑战次数已用完！！");
			return;
		}
		if(!FastConsume.Use ("体力", costenergy, Global.Player.Energy,Global.Player.EnergyMax, new int[]{3,ItemKey.XIAOMIANBAO,ItemKey.DAMIANBAO}, ItemKey.MIANBAO, ShopKey.MIANBAO, -1, Global.Player.RestEnergyNum, false,()=>{LoadFinsh();}))
			return;

		if (!Global.Player.HasEmptySlot ()) 
		{
			UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.BagSlot, LoadFinsh);
			return;
		}
		if (!Global.Player.CanAddHero) 
		{
			UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.HeroSlot, LoadFinsh);
			return;
		}
		BattleInfoManager.Creat<BattleActivity>().RequestIn (type,dungeonid,actionid,friends,LoadFinsh);

	}

	public static void EntraceArean(int type, int id,string name, System.Action LoadFinsh,System.Action Refresh)
	{
		RefreshUI = Refresh;
		if (!Global.Player.HasEmptySlot ()) 
		{
			UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.BagSlot, LoadFinsh);
			return;
		}
		if (!Global.Player.CanAddHero) 
		{
			UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.HeroSlot, LoadFinsh);
			return;
		}

		// With zero attempts left, the buy flow runs instead of entering.
		if (Global.Player.AreanInfo.attackiTmes == 0) 
		{

			if(Global.Player.AreanInfo.isCanBuy)
			{
				UIManager.Confirm (string.Format("亲:您可以花费<font color='#FF6934'>{0}</font><img atlasPath ='UI/Common/LayoutAtlas' spriteName ='zjm_tubiao_zuanshi' />增加一次挑战机会，您确定要增加吗？！",Global.Player.AreanInfo.bugMoney), (obj)=>
				{
					if(obj)
					{
						// Money is checked locally first, and the listener is added before the
						// request so the reply is caught; when short, a confirm offers the
						// recharge shop page.
						if(Global.Player.Money>=Global.Player.AreanInfo.bugMoney)
						{
							Global.Http.AddEventListener (Protocol.ARENA_BUYTIMES, HttpRequestEventHandler);
							Global.Http.Request (Protocol.PackArenaBuyTimes());
						}
						else
						{
							UIManager.Confirm("亲:\n    您的钻石不足啦，无法购买呢\n充值后可以获得大量钻石哦！","钻石不足",(nobj)=>
							   {
								if(nobj)
								{
									UILoading.LoadShop(LoadFinsh, ShopPage.SHOP_RECH);
								}
							},"充值","取消",UIRichText.Direction.Left);
						}
					}

				});

			}
			else
			{
				UIManager.Alert("今日挑战次数已用完，无法购买。");
			}
		} 
		else 
		{
			BattleInfoManager.Creat<BattleArean>().RequestIn(type,id,name,LoadFinsh);
		}


	}

	public static void EntraceSky(int levelid, System.Action LoadFinsh)
	{
			
			if (!Global.Player.HasEmptySlot ()) 
			{
				UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.BagSlot, LoadFinsh);
				return;
			}
			if (!Global.Player.CanAddHero) 
			{
				UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.HeroSlot, LoadFinsh);
				return;
			}
			BattleInfoManager.Creat<BattleSky>().RequestIn(levelid,LoadFinsh);
	}

	public static void EntraceOre(int formulaId,int enemyid,int chipid,string vsname, System.Action LoadFinsh)
	{
		EntraceOre (EnumEnemyType.HERO, formulaId, enemyid, chipid, vsname, true, LoadFinsh);
	}


	public static void EntraceOre(EnumEnemyType type,int formulaId, int enemyid, int chipid, string vsname,bool isEnemies ,Action LoadFinsh)
	{
		if (!Global.Player.HasEmptySlot ()) 
		{
			UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.BagSlot, LoadFinsh);
			return;
		}
		if (!Global.Player.CanAddHero) 
		{
			UIManager.Open<UIFullAlert> ().InitBaseInfo (UIFullAlert.Type.HeroSlot, LoadFinsh);
			return;
		}
		if(FastConsume.Use ("活力", 6, Global.Player.PKEnergy,Global.Player.PKEnergyMax, new int[]{5,ItemKey.HUOLIYAOSHUIXIAO}, ItemKey.HUOLIYAOSHUI, ShopKey.HUOLIYAOSHUI, -1, Global.Player.RestPKEnergyNum,false, LoadFinsh))
		{
			BattleInfoManager.Creat<BattleOre>().RequestIn(type,formulaId,enemyid,chipid,vsname,isEnemies,LoadFinsh);
		}

	}

	/// <summary>
	/// 进入世界BOSS战斗界面，调用与竞技场、副本库存方式一致
	/// </summary>
	public static void EntraceWorldBoss(int bossId, int did, int bossHp, System.Action LoadFinsh)
	{
		// World boss entry skips the slot and stamina checks.
		BattleInfoManager.Creat<BattleWorldBoss>().loadWorldBossBattle(bossId, did, bossHp, LoadFinsh);
	}

	protected static void HttpRequestEventHandler (BaseEvent e)
	{
		HttpRequestEvent evt = (HttpRequestEvent)e;
		// The unboxing casts need the reply values to be boxed int and bool exactly.
		if (evt.Type == Protocol.ARENA_BUYTIMES) {

			System.Collections.Hashtable info = (System.Collections.Hashtable)evt.data;
			Global.Player.AreanInfo.attackiTmes =	(int)info ["attackTimes"];
			Global.Player.AreanInfo.isCanBuy = (bool)info ["canBuy"];
			Global.Player.AreanInfo.bugMoney = (int)info ["buyPrice"];
			UIManager.Alert("乱斗学院挑战次数购买成功！");

			if(RefreshUI != null)
			{
				RefreshUI();
				RefreshUI = null;
			}
			// The listener is removed only after a purchase reply is handled.
			Global.Http.RemoveEventListener (Protocol.ARENA_BUYTIMES, HttpRequestEventHandler);
		} 
	}
}
