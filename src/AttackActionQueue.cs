/*
 * Picks who acts next in a battle and turns each pick into a battle record. ResetQueue builds a
 * round order alternating player and enemy heroes. NextAttack first lets a saved skill fire, then
 * walks that order from a shared cursor, skipping heroes that cannot act; when nobody can, it
 * fast-forwards timed buffs and then lifts round-wait buffs until someone can. Passing the end of
 * the order starts a new round and rebuilds the list. The singleton is created lazily and dropped
 * by Release, and ResetQueue must fill the list before NextAttack reads it.
 */
using System;
using System.Collections.Generic;

public class AttackActionQueue : IBattleInstance
{
	/// <summary>
	/// Created by GetInstance and discarded by Release, so the next GetInstance call starts with an
	/// empty list and a round count of zero.
	/// </summary>
	private static AttackActionQueue instance;
	/// <summary>
	/// Round order rebuilt by ResetQueue; normalAttackActionIndex is the cursor into it.
	/// </summary>
	private List<AttackAction> normalAttackActionList = new List<AttackAction> ();
	private int normalAttackActionIndex = 0;
	/// <summary>
	/// Pending skill for each camp, set through SaveAttackAction; NextAttack may fire it ahead of
	/// the normal order.
	/// </summary>
	public AttackAction playerSkillAttackAction = null;
	//本方技能释放,只切换一次,然后赋值null.
	private AttackAction enemySkillAttackAction = null;
	//敌方技能释放,只切换一次,然后赋值null.
	private int currentNormalRoundCount = 0;
	//当前回合数.
	private bool roundChange = false;
	//回合是否切换.
	public static int ROUND_NEED_TIP_COUNT = 5;

	public AttackActionQueue ()
	{

	}

	public static AttackActionQueue GetInstance ()
	{
		if (instance == null) {
			instance = new AttackActionQueue ();
		}
		return instance;
	}

	public void Release ()
	{
		instance = null;
	}

	/// <summary>
	/// Counts a finished round and flags roundChange so the next attack record is marked as a new
	/// round. The tip shows once few rounds remain: with BATTLE_ROUND_ALL at 30 and a tip count of
	/// 5, it shows from round 25 on. The list is rebuilt without touching the cursor or the round
	/// count.
	/// </summary>
	private void RoundChange ()
	{
		currentNormalRoundCount++;
		roundChange = true;
			
		if (BattleGlobe.BATTLE_ROUND_ALL - currentNormalRoundCount <= ROUND_NEED_TIP_COUNT) {
			
			UIManager.Get<UIBattle> ().ShowRoundTip (currentNormalRoundCount);
		}

		ResetQueue (false);
	}

	/// <summary>
	/// Stamps the battle time so NextAttack can tell which camp saved first. Passing null clears
	/// that camp's slot, and every camp other than the player's shares the enemy slot.
	/// </summary>
	public void SaveAttackAction (int camp, AttackAction attackAction)
	{
		if (attackAction != null) {
			//保存时候,加入时间.用来排列点击队列
			attackAction.saveTime = BattleGlobe.GetInstance ().BattleDurationTime;
		}
		if (camp == BattleGlobe.CAMP_PLAYER) {
			playerSkillAttackAction = attackAction;
		} else {
			enemySkillAttackAction = attackAction;
		}
	}

	public AttackAction GetAttackAction (int camp)
	{
		if (camp == BattleGlobe.CAMP_PLAYER) {
			return playerSkillAttackAction;
		} else {
			return enemySkillAttackAction;
		}
	}

	/// <summary>
	/// The default true is a full restart that zeroes the cursor and the round count; RoundChange
	/// passes false. Non-empty slots are collected per camp, sorted, then interleaved player first:
	/// three player heroes and two enemies give P, E, P, E, P.
	/// </summary>
	public void ResetQueue (bool isResetIndex = true)
	{
		normalAttackActionList.Clear ();
		List <BattleData> playBattleDatalist = new List<BattleData> ();
		List <BattleData> enemyBattleDatalist = new List<BattleData> ();
		for (int i = 0; i < BattleGlobe.ACTOR_COUNT; i++) {
			BattleData bd = BattleGlobe.GetInstance ().GetRealityCampHeroBattleData (BattleGlobe.CAMP_PLAYER, i);
			BattleData bd2 = BattleGlobe.GetInstance ().GetRealityCampHeroBattleData (BattleGlobe.CAMP_ENEMY, i);
			if (!bd.IsEmpty) {
				playBattleDatalist.Add (bd);
			}
			if (!bd2.IsEmpty) {
				enemyBattleDatalist.Add (bd2);
			}
		}
		playBattleDatalist.Sort (SortCampSpeedAndIndex);
		enemyBattleDatalist.Sort (SortCampSpeedAndIndex);
		int playerIndex = 0;
		int enemyIndex = 0;
		while (playerIndex < playBattleDatalist.Count || enemyIndex < enemyBattleDatalist.Count)
		{
			if (playerIndex < playBattleDatalist.Count)
			{
				normalAttackActionList.Add (new AttackAction (playBattleDatalist [playerIndex]));
				playerIndex++;
			}
			if (enemyIndex < enemyBattleDatalist.Count)
			{
				normalAttackActionList.Add (new AttackAction (enemyBattleDatalist [enemyIndex]));
				enemyIndex++;
			}
		}
		if (isResetIndex) {
			normalAttackActionIndex = 0;
			currentNormalRoundCount = 0;
		}

	}

	/// <summary>
	/// Orders by death state and then by id only: dead heroes come first, living ones by ascending
	/// id.
	/// </summary>
	private int SortCampSpeedAndIndex (BattleData a, BattleData b)
	{
		if (a.isActorDeath && b.isActorDeath) {
			return 0;
		}
		if (a.isActorDeath) {
			return -1;
		}
		if (b.isActorDeath) {
			return 1;
		}
		if (a.id < b.id) {
			return -1;
		} else {
			return 1;
		}
	}

	/// <summary>
	/// Always removes the camp's ready icon. With runCD it also starts the public cooldown from the
	/// current battle time and the skill's own cooldown. UI calls are skipped when no UIBattle
	/// exists.
	/// </summary>
	private void DoSkillRelease (AttackAction skillAttackAction, bool runCD)
	{
		if (UIManager.Get<UIBattle> () != null) {
			UIManager.Get<UIBattle> ().RemoveSkillReady (skillAttackAction.camp);
		}
		if (runCD) {
			//执行 公共CD,和 技能CD
			if (UIManager.Get<UIBattle> () != null) {
				UIManager.Get<UIBattle> ().RunPublicCD (skillAttackAction.camp, BattleGlobe.GetInstance ().BattleDurationTime);
				UIManager.Get<UIBattle> ().RunSkillCD (skillAttackAction.camp, skillAttackAction.index, skillAttackAction.type);
			}
		} else {
			//只去掉 准备图标,不执行CD
		}
	}

	/// <summary>
	/// Each call casts at most one action. It tries a ready saved skill, then the hero at the
	/// cursor, then the next usable hero in order, then one found after fast-forwarding timed buffs
	/// or lifting round-wait buffs. If none is found, nothing is recorded.
	/// </summary>
	public void NextAttack ()
	{
		if (BattleGlobe.GetInstance ().GetRunTimeCampHeroBattleDatas (BattleGlobe.CAMP_ENEMY) == null ||
		   BattleGlobe.GetInstance ().GetRunTimeCampHeroBattleDatas (BattleGlobe.CAMP_PLAYER) == null) {
			//任意一方为不存在
			return;
		}
		// 只让一方的技能优先释放
		AttackAction prefreAttackAction = null;
		UIBattle ui = UIManager.Get<UIBattle> ();
		UISkillReady player_skillReady = ui.GetUIReadySkillIcon (1);
		UISkillReady enemy_skillReady = ui.GetUIReadySkillIcon (0);
		// When both camps have a saved skill whose icon can fire, the earlier saveTime wins and a
		// tie goes to the player. Otherwise whichever single camp is ready is taken.
		if (playerSkillAttackAction != null && player_skillReady.CanFire && enemySkillAttackAction != null && enemy_skillReady.CanFire) {
			if (this.playerSkillAttackAction.saveTime <= this.enemySkillAttackAction.saveTime) {
				prefreAttackAction = this.playerSkillAttackAction;
			} else {
				prefreAttackAction = this.enemySkillAttackAction;
			}

		} else {

			if (playerSkillAttackAction != null && player_skillReady.CanFire) {
				prefreAttackAction = this.playerSkillAttackAction;

			} 
			if (enemySkillAttackAction != null && enemy_skillReady.CanFire) {
				prefreAttackAction = this.enemySkillAttackAction;

			}
		}
		
		if (prefreAttackAction != null) {
			// A usable skill takes this whole turn and returns. An unusable one only loses its
			// ready icon, without cooldown, and the normal order still acts below.
			if (IsAttackActionCanUse (prefreAttackAction)) {
				CastAttackAction (prefreAttackAction);
				//释放技能后立刻隐藏,为了让技能只修改一回
				if (prefreAttackAction.camp == BattleGlobe.CAMP_PLAYER && UIManager.Exist<UIBattle> ()) {
					UISkillReady skillReady = UIManager.Get<UIBattle> ().GetUIReadySkillIcon (BattleGlobe.CAMP_PLAYER);
					//移动技能图标.
					skillReady.SkillReadyMoveToFire ();
				}
				DoSkillRelease (prefreAttackAction, true);
				return;
			} else {
				//玩家点击技能,但是技能不符合释放条件,技能半个CD闪退
				if (prefreAttackAction == this.playerSkillAttackAction && UIManager.Exist<UIBattle> ()) {
					UIManager.Get<UIBattle> ().ShowSkillTip ("技能释放受限制", 3000);
				}
				DoSkillRelease (prefreAttackAction, false);
			}
		}
		//寻找出手人物.
		AttackAction attackAction = normalAttackActionList [normalAttackActionIndex];
		if (IsAttackActionCanUse (attackAction)) {
			CastAttackAction (attackAction);
			NormalAttackActionIndexMoveNext ();
			return;
		} 
		// On a hit this moves the cursor to the found hero, so NormalAttackActionIndexMoveNext
		// then steps past it.
		attackAction = GetCanUseAttackActionInNormalList ();
		if (attackAction != null) { //不是当前,也不是下一个,而是有限制的第一个
			CastAttackAction (attackAction);
			NormalAttackActionIndexMoveNext ();
			return;
		}
		//得到所有有时限制的BUFF
		Buff[] limitTimeBuffs = GetAllLimitTimeBuffList ();
		foreach (Buff limitTimeBuff in limitTimeBuffs) {
			//计算需要向下快进多少s,把这次看做从0s开始检测多少s,所以快进要用下一次负时间/
			float forwardTime = limitTimeBuff.limitTime - (BattleGlobe.GetInstance ().BattleDurationTime - limitTimeBuff.EffectiveTime) + 0.1f;
			//让所有人物的buffList,都执行一个方法,等于快进时间
			SetAllActorForwardByTime (forwardTime);
			attackAction = GetCanUseAttackActionInNormalList ();
			if (attackAction != null) {
				CastAttackAction (attackAction);
				NormalAttackActionIndexMoveNext ();
				return;
			}
		}
		Buff[] limitWaitRoundBuffs = GetAllLimitWaitRoundBuffList ();
		foreach (Buff limitWaitRoundBuff in limitWaitRoundBuffs) {
			// Round-wait buffs are lifted one at a time, soonest-ending first, stopping as soon as
			// someone can act.
			limitWaitRoundBuff.InvalidTypeWaitRound ();
			attackAction = GetCanUseAttackActionInNormalList ();
			if (attackAction != null) {
				CastAttackAction (attackAction);
				NormalAttackActionIndexMoveNext ();
				return;
			}
		}
	}

	private void CastAttackAction (AttackAction attackAction)
	{
		// Once the round count reaches BATTLE_ROUND_ALL, the battle is recorded as a dungeon loss
		// instead of an attack.
		if (IsBeyondRoundMax ()) {
			BattleRecordCreator.GetInstance ().CreateBattleRecordDungeonEnd (EnumBattleResult.LOSE);
			return;
		}
		string[] skillTableValue = DataBase.SelectWhere ("Skill", attackAction.skillId);
		
		int attack_type_index = int.Parse (skillTableValue [16]);
		EnumBattleAttackType attackType = BattleGlobe.GetInstance ().GetBattleAttackTypeByTableValue (attack_type_index);
		
		// 执行战报.
		BattleRecordCreator.GetInstance ().CreateBattleRecordAttack (attackAction.camp, attackAction.index, attackAction.skillId, roundChange);
		roundChange = false;
	}

	public bool IsBeyondRoundMax ()
	{
		return currentNormalRoundCount >= BattleGlobe.BATTLE_ROUND_ALL;
	}

	private void NormalAttackActionIndexMoveNext ()
	{
		// At the end of the list RoundChange runs before the modulo, so the wrap uses the rebuilt
		// list's count: with 5 entries and the cursor at 4, the cursor becomes 0.
		if (normalAttackActionIndex + 1 >= normalAttackActionList.Count) {
			//已经没有下一个,则切换回合,重置.
			RoundChange ();
		}
		normalAttackActionIndex = (normalAttackActionIndex + 1) % normalAttackActionList.Count;
	}

	/// <summary>
	/// Rejects the action when the hero cannot act, when the skill's attack type from column 16 is
	/// blocked for the hero, when a fit skill lacks assistants, or when target selection from
	/// columns 21, 22 and 18 returns no targets.
	/// </summary>
	private bool IsAttackActionCanUse (AttackAction attackAction)
	{
		BattleData battleData = BattleGlobe.GetInstance ().GetRealityCampHeroBattleData (attackAction.camp, attackAction.index);
		//先判断人物是否 能 行动
		if (!battleData.IsCanAction) {
			return false;
		}
		string[] skillTableValue = DataBase.SelectWhere ("Skill", attackAction.skillId);
		
		int attack_type_index = int.Parse (skillTableValue [16]);
		EnumBattleAttackType attackType = BattleGlobe.GetInstance ().GetBattleAttackTypeByTableValue (attack_type_index);
		//普通攻击
		if (attackType == EnumBattleAttackType.NORMAL && !battleData.IsCanCastNormal) {
			return false;
		}
		if (attackType == EnumBattleAttackType.SKILL || attackType == EnumBattleAttackType.FIT_SKILL) {
			if (!battleData.IsCanCastSkill) {
				return false;
			}
		}
		//准备计算型攻击技能
		if (attackType == EnumBattleAttackType.FIT_SKILL && !IsFitSkillCanUse (attackAction)) {
			return false;
		}
	
		int attack_camp_value = BattleRecordCreator.GetInstance ().GetBattleAimCamp (attackAction.camp, int.Parse (skillTableValue [21]));
		int defender_type_index = int.Parse (skillTableValue [18]);
		EnumBattleHurtType defenderType = BattleGlobe.GetInstance ().GetBattleHurtTypeByTableValue (defender_type_index);
		//每个人物会选择攻击目标
		int[] battleDatas = BattleRecordCreator.GetInstance ().GetBattleSelectAim (attackAction.skillId,
		                                                                        attack_camp_value, attackAction.camp, attackAction.index, 
		                                                                        int.Parse (skillTableValue [21]), int.Parse (skillTableValue [22]),
		                                                                        defenderType);
		//将攻击目标用来生成技能战报.currentAttackActionCamp
		if (battleDatas.Length == 0) {
			return false;
		}
		return true;
	}

	public bool FitSkillCanCase (int camp, int skillId)
	{
		// Only camp and skillId are set, which is all IsFitSkillCanUse reads.
		AttackAction attackAction = new AttackAction ();
		attackAction.camp = camp;
		attackAction.skillId = skillId;
		return IsFitSkillCanUse (attackAction);
	}

	/// <summary>
	/// Columns 11 and 13 hold semicolon-separated hero ids, with the required counts in 12 and 14;
	/// "0" or empty means unset. Exactly one list must be set, so both or neither fails. For
	/// "101;102;103" needing 2, two of those heroes able to assist in the camp make it pass.
	/// </summary>
	private bool IsFitSkillCanUse (AttackAction attackAction)
	{
		//协助列表为0，
		string[] skillTableValue = DataBase.SelectWhere ("Skill", attackAction.skillId);
		string assistHeroIDs1 = skillTableValue [11];
		string assistHeroIDs2 = skillTableValue [13];
		if (assistHeroIDs1 != "0" && assistHeroIDs1 != string.Empty && assistHeroIDs2 != "0" && assistHeroIDs2 != string.Empty) {
			return false;
		}
		if (assistHeroIDs1 != "0" && assistHeroIDs1 != string.Empty) {
			string[] heroIDs = skillTableValue [11].Split (';');
			int needAssistHeroCount = int.Parse (skillTableValue [12]);
			int heroAssistCount = 0;
			foreach (string index in heroIDs) {
				if (IsHeroCanAssistFitSkill (attackAction.camp, int.Parse (index)))
					heroAssistCount++;
			}
			if (heroAssistCount >= needAssistHeroCount) {
				return true;
			} else {
				return false;
			}
		} else if (assistHeroIDs2 != "0" && assistHeroIDs2 != string.Empty) {
			string[] heroIDs = skillTableValue [13].Split (';');
			int needAssistHeroCount = int.Parse (skillTableValue [14]);
			int heroAssistCount = 0;
			foreach (string index in heroIDs) {
				if (IsHeroCanAssistFitSkill (attackAction.camp, int.Parse (index)))
					heroAssistCount++;
			}
			if (heroAssistCount >= needAssistHeroCount) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	
	private bool IsHeroCanAssistFitSkill (int camp, int heroId)
	{
		//队友协助
		BattleData[] battleDatas = BattleGlobe.GetInstance ().GetRealityCampHeroBattleDatas (camp);
		foreach (BattleData bd in battleDatas) {
			// A hero id counts if any non-empty slot in the camp matches it and can assist.
			if (!bd.IsEmpty && bd.heroId == heroId && bd.IsCanAssistFitSkill) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Searches forward from the slot after the cursor, then wraps to the start, and a wrap counts
	/// as a new round. It scans a snapshot array because RoundChange rebuilds the live list, and it
	/// sets the cursor to the hit.
	/// </summary>
	private AttackAction GetCanUseAttackActionInNormalList ()
	{
		//不能直接使用normalAttackInfoList[normalAttackActionIndex],如果第一个人没有办法行动,则会卡在一个地方.
		AttackAction[] attackActions = normalAttackActionList.ToArray ();
		
		for (int i = normalAttackActionIndex + 1; i < attackActions.Length; i++) {
			if (IsAttackActionCanUse (attackActions [i])) {
				normalAttackActionIndex = i;
				return attackActions [i];
			}
		}
		for (int i = 0; i < normalAttackActionIndex; i++) {
			if (IsAttackActionCanUse (attackActions [i])) {
				RoundChange ();
				//说明换了一个回合,注意回合数的增加.
				normalAttackActionIndex = i;
				
				return attackActions [i];
			}
		} 
		
		return null;
		//此时没有办法找到一个可以有效行动的人物.
	}

	/// <summary>
	/// Collects the timed buffs of every queued hero, soonest DisappearTime first.
	/// </summary>
	private Buff[] GetAllLimitTimeBuffList ()
	{
		
		List<Buff> buffList = new List<Buff> ();
		//此方法会产生回合,所以不用检测边界问题.
		AttackAction[] attackActions = normalAttackActionList.ToArray ();
		
		foreach (AttackAction attackAction in attackActions) {
			BattleData battleData = BattleGlobe.GetInstance ().GetRealityCampHeroBattleData (attackAction.camp, attackAction.index);
			Buff[] buffs = battleData.buffList.ToArray ();
			foreach (Buff buff in buffs) {
				if (buff.IsLimitBuff) {
					buffList.Add (buff);
				}
			}
		}
		buffList.Sort (SortBuffByDisappearTime);
		return buffList.ToArray ();
	}

	private Buff[] GetAllLimitWaitRoundBuffList ()
	{
		
		List<Buff> buffList = new List<Buff> ();
		//此方法会产生回合,所以不用检测边界问题.
		AttackAction[] attackActions = normalAttackActionList.ToArray ();
		
		foreach (AttackAction attackAction in attackActions) {
			BattleData battleData = BattleGlobe.GetInstance ().GetRealityCampHeroBattleData (attackAction.camp, attackAction.index);
			Buff[] buffs = battleData.buffList.ToArray ();
			foreach (Buff buff in buffs) {
				if (buff.IsRoundLimitBuff) {
					buffList.Add (buff);
				}
			}
		}
		buffList.Sort (SortBuffByDisappearTime);
		return buffList.ToArray ();
	}

	private int SortBuffByDisappearTime (Buff a, Buff b)
	{
		if (a.DisappearTime < b.DisappearTime) {
			return -1;
		} else if (a.DisappearTime > b.DisappearTime) {
			return 1;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Applies the step to every buff of each queued hero, timed or not.
	/// </summary>
	private void SetAllActorForwardByTime (float forwardTime)
	{
		AttackAction[] attackActions = normalAttackActionList.ToArray ();
		
		foreach (AttackAction attackAction in attackActions) {
			BattleData battleData = BattleGlobe.GetInstance ().GetRealityCampHeroBattleData (attackAction.camp, attackAction.index);
			Buff[] buffs = battleData.buffList.ToArray ();
			foreach (Buff buff in buffs) {
				buff.RealityForwardEffectiveTime (forwardTime);
			}
		}
	}
}
