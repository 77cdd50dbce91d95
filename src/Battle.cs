/*
 * Builds and tears down one battle. A subclass fills its Dungeon with BattleData for each wave,
 * built from heroes, monsters and machines. It then publishes that Dungeon to BattleGlobe. After
 * that, LoadPlayer, LoadEnemy and LoadSweepEnemy copy one wave into BattleGlobe's actors and
 * battle UI through LoadRealBattleData and LoadRealBattleUI. The subclass's ShowBattleResult
 * decides when BattleEnd runs. BattleEnd clears buffs and UI, marks most slots empty and moves the
 * camera to one player actor. It then opens the win or lose screen and calls Release so the
 * subclass can remove its Http listeners.
 */
using UnityEngine;
using System.Collections;

public abstract class Battle
{
    /// <summary>
    /// Set by ShowBattleResult in each subclass before BattleEnd. BattleEnd reads it to pick the
    /// focus actor and the result screen, including later inside the camera callback.
    /// </summary>
    public EnumBattleResult battleResult;
    /// <summary>
    /// Handed to UILoading.LoadBattle. BattleInfoManager.Record sets it to REPLY for replays.
    /// </summary>
    public EnumBattleProcessType battleProcessType;
       
    /// <summary>
    /// Callback stored by the subclass request methods and passed to UILoading.LoadBattle together
    /// with the load delegate.
    /// </summary>
    public System.Action action;

	//释放事件
	public abstract void Release();

    //返回结果
    public abstract void ShowBattleResult(EnumBattleResult result);
    
    /// <summary>
    /// Private to this battle until a subclass assigns it to globe.dungeon. LoadRealBattleData
    /// reads globe.dungeon, not this field, so that assignment must happen before any Load call.
    /// </summary>
    protected Dungeon dungeon = new Dungeon();
    

    public Battle()
    {
        // The dungeon takes the player's battleRandoms as they are when the battle object is
        // constructed.
        dungeon.randoms = Global.Player.battleRandoms;
       
    }

    /// <summary>
    /// Must run once the result is known. Release is called at its end, so the subclass's listeners
    /// stop firing from here on.
    /// </summary>
    protected void BattleEnd() 
    {       
        BattleGlobe.GetInstance().DebugBattleRecordList.Clear();
        battleUI.ReleaseBattleUI();        
        globe.UpdateSkillReadyEffectState(true);
        UIManager.Close<UIChat>();//关闭聊天框
        BattleCameraController.GetInstance().SetCameraOpreate(false);
        //释放Action Buff
        Time.timeScale = 1;       
        globe.ClearCampAllBuffs(BattleGlobe.CAMP_PLAYER);
        globe.ClearCampAllBuffs(BattleGlobe.CAMP_ENEMY);
        battleUI.RemoveActorAllUI(BattleGlobe.CAMP_ENEMY);//隐藏头顶UI
        battleUI.RemoveActorAllUI(BattleGlobe.CAMP_PLAYER);//隐藏头顶UI
        // Needs a GameObject named Map in the scene. BattleInfoManager.BattleLoadScene turns these
        // renderers back on for the next battle.
        Renderer[] mapRenderer = GameObject.Find("Map").GetComponentsInChildren<Renderer>();//关闭场景背景的隐藏
        foreach (Renderer r in mapRenderer)
        {
            r.enabled = false;
        }
        
        ActorBattle actorBattle = null;
        
        // The focus actor is the last player actor to act on a win and the last player actor to
        // die otherwise. For example, a loss with lasetPlayerDeathIndex 2 focuses slot 2, unless
        // the round limit was reached, in which case lasetPlayerActionIndex wins.
        int lastIndex = 0;
        if (battleResult == EnumBattleResult.WIN)
        {
            lastIndex = globe.lasetPlayerActionIndex;
        }
        else
        {
            lastIndex = globe.lasetPlayerDeathIndex;
        }

        if (AttackActionQueue.GetInstance().IsBeyondRoundMax())
        {
            lastIndex = globe.lasetPlayerActionIndex;//回合到达上线。用最后出手的为准
        }

        // Index 5 is the machine slot, matching the index CreatMachine gives every machine.
        if (lastIndex == 5)//攻击顺序是机械
        {
            actorBattle = globe.GetCampMachineActorBattle(BattleGlobe.CAMP_PLAYER);
        }
        else
        {
            actorBattle = globe.GetCampHeroActorBattle(BattleGlobe.CAMP_PLAYER, lastIndex);
        }
        if (BattleGlobe.GetInstance().dungeon.dungeonType == EnumDungeonType.FIRENDBOSS)
        {
            // Enemy slot 0 is where BattleFriendBoss places its boss. The cast to int drops any
            // fraction of hp.
            BattleGlobe.GetInstance().FriendBossEndHp = (int)BattleGlobe.GetInstance().GetRealityCampHeroBattleData(BattleGlobe.CAMP_ENEMY, 0).hp;
        }

        if (BattleGlobe.GetInstance().dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
        {
            BattleGlobe.GetInstance().WorldBossEndHp = (int)BattleGlobe.GetInstance().GetRealityCampHeroBattleData(BattleGlobe.CAMP_ENEMY, 0).hp;
        }

        //恢复数据到原始状态
        for (int i = 0; i < 5; i++)
        {
            // Every occupied slot is marked empty, except the CAMP_PLAYER slot holding the focus
            // actor, so only that actor stays in play for the camera move and win animation.
            BattleData enemyHeroData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(BattleGlobe.CAMP_PLAYER, i);
            BattleData playerHeroData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(BattleGlobe.CAMP_ENEMY, i);

            if (!enemyHeroData.IsEmpty && enemyHeroData.actorBattle != actorBattle)
            {
                enemyHeroData.IsEmpty = true;
            }
            if (!playerHeroData.IsEmpty)
            {
                playerHeroData.IsEmpty = true;              
            }
        }
        // The machine of either camp is kept only if it is the focus actor, which happens when
        // lastIndex was 5.
        BattleData enemyMachineData = BattleGlobe.GetInstance().GetCampMachineBattleData(BattleGlobe.CAMP_PLAYER);
        BattleData playerMachineData = BattleGlobe.GetInstance().GetCampMachineBattleData(BattleGlobe.CAMP_ENEMY);

        if (!enemyMachineData.IsEmpty && enemyMachineData.actorBattle != actorBattle)
        {
            enemyMachineData.IsEmpty = true;
        }
        if (!playerMachineData.IsEmpty && playerMachineData.actorBattle != actorBattle)
        {
            playerMachineData.IsEmpty = true;
        }
        
        UIManager.Close<UIBattle>();//关闭战斗界面
        // The delegate runs after the camera reaches the actor and captures actorBattle and
        // battleResult. A win plays animation 14 on that actor before UIBattleWin opens.
        BattleCameraController.GetInstance().MoveCamera(actorBattle, delegate()
            {
                if (battleResult == EnumBattleResult.WIN)
                {
                    actorBattle.PlayActorAnimation(14, 1f);
                    UIManager.Open<UIBattleWin>();
                }
                else
                {
                    UIManager.Open<UIBattleLose>();
                }
            });

        // Runs immediately, not after the camera callback, so listeners are already removed when
        // the result screen opens.
        Release();
    }
    #region 工具

    /// <summary>
    /// These three accessors look up their target on every use rather than caching it.
    /// </summary>
    protected Http mHttp
    {
        get 
        {
            return Global.Http;
        }
    }

    protected UIBattle battleUI
    {
        get 
        {
            return UIManager.Get<UIBattle>();
        }
    }

    protected BattleGlobe globe
    {
        get 
        {
            return BattleGlobe.GetInstance();
        }
    }

    #endregion
    //在池子中加载玩家
    public virtual void LoadPlayer(EnumActorPosType posType) 
    {        
        // The player side always loads wave 0.
        LoadRealBattleData(posType, BattleGlobe.CAMP_PLAYER, 0);
        LoadRealBattleUI(BattleGlobe.CAMP_PLAYER);
    }
    //在池子中加载敌人
    public virtual void LoadEnemy(EnumActorPosType posType)
    {        
        // The enemy wave is globe.duplicateProgress, so a multi-wave dungeon advances by changing
        // that value before calling this again.
        LoadRealBattleData(posType, BattleGlobe.CAMP_ENEMY, globe.duplicateProgress);
        LoadRealBattleUI(BattleGlobe.CAMP_ENEMY);
    }


    public virtual void LoadSweepEnemy(EnumActorPosType posType)
    {
        // Same as LoadEnemy, but the wave index comes from the sweep progress.
        LoadRealBattleData(posType, BattleGlobe.CAMP_ENEMY, BattleRecordProcessSweep.GetInstance().SweepProgress);
        LoadRealBattleUI(BattleGlobe.CAMP_ENEMY);
    }
    


    public void LoadBattle(string sceneName, System.Action load)
    {
       // The load delegate is where subclasses build and publish the dungeon, so nothing can be
       // loaded before it runs.
       UILoading.LoadBattle(sceneName, battleProcessType, action, load);
    }

    //创建左方战斗信息
    protected void CreatAttacker(ArrayList data)
    {
        // One machine entry per wave. Each wave entry is a Hashtable with a "heros" list and an
        // optional "mb" table; a wave without "mb" leaves its machine slot null, which
        // LoadRealBattleData skips.
        dungeon.playerMachineBattleDatas = new BattleData[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            Hashtable s = (Hashtable)data[i];
            ArrayList heros = (ArrayList)s["heros"];
            BattleData[] battleDatas = new BattleData[5];
            // At most 5 heroes fit; a null hero leaves that slot null and keeps the other heroes
            // at their indexes.
            for (int j = 0; j < heros.Count; j++)
            {
                Hashtable hero = (Hashtable)heros[j];
                if (hero != null)
                {

                    Hero heroInfo = new Hero(hero);
                    battleDatas[j] = CreatHeroBattleData(heroInfo, BattleGlobe.CAMP_PLAYER, j,Global.Player.Level);
                }
            }
            dungeon.playerBattleDatas.Add(battleDatas);

            Hashtable machine = (Hashtable)s["mb"];
            if (machine != null)
            {
                Transformer mtransForm = new Transformer((Hashtable)s["mb"]);
                dungeon.playerMachineBattleDatas[i] = CreatMachine(mtransForm, BattleGlobe.CAMP_PLAYER, Global.Player.Level); //初始化机械
            }
        }
    }
    //创建左方战斗信息
    protected void CreatAttacker(Hero[] heros, Transformer machine)
    {       
        // Builds a single wave. A hero array longer than 5 would overflow the fixed slots, and
        // null heroes leave gaps.
        BattleData[] battleDatas = new BattleData[5];
        for (int i = 0; i < heros.Length; i++)
        {
            Hero hero = heros[i];
            if (hero != null)
            {
                battleDatas[i] = CreatHeroBattleData(hero, BattleGlobe.CAMP_PLAYER, i, Global.Player.Level);
            }
        }
        dungeon.playerBattleDatas.Add(battleDatas);

        // Always one machine slot, left null when the player has no machine.
        dungeon.playerMachineBattleDatas = new BattleData[1];
        if (machine != null)
        {
            dungeon.playerMachineBattleDatas[0] = CreatMachine(machine, BattleGlobe.CAMP_PLAYER, Global.Player.Level);//初始化机械
        }
    }

    //初始化机械信息
    protected BattleData CreatMachine(Transformer heroTransformer, int camp , int playerLevel = 0) 
    {
        // Every machine takes index 5, the slot after heroes 0 to 4. Its level is the star count,
        // and enemy machines pass playerLevel 0.
        BattleData data = new BattleData(camp, 5);        
        data.iAttValue = heroTransformer.Attack;       
        data.battleDataType = EnumBattleDataType.MACHINE;
        data.heroId = heroTransformer.EntryId;
        data.level = (int32)heroTransformer.Star;
        data.playerLevel = (int32)playerLevel;
        data.machineMaxDeformCount = (int32)heroTransformer.GetStarMaxTransformCount(heroTransformer.Star);
        return data;
    }
    //把英雄转化为战斗模型
    protected BattleData CreatHeroBattleData(Hero heroInfo,int camp,int index, int playerLevel = 0)
    {
        // Copies the hero's base values, ratios and odds into the battle model; the odds become
        // floats.
        BattleData data = new BattleData(camp, index);

        Hero g = heroInfo;       

        data.hpMaxValue = g.HpValue;
        data.iAttValue = g.AttackValue;
        data.iDefValue = g.DefenseValue;
        data.iSpeedValue = g.SpeedValue;
        data.iBrokenValue = g.BrokenValue;


        data.hpMaxRadio = g.HpRatio;
        data.iAttRadio = g.AttackRatio;
        data.iDefRadio = g.DefenseRatio;
        data.iSpeedRadio = g.SpeedRatio;
        data.iBrokenRadio = g.BrokenRatio;

        data.iHitValue = g.HitValue;
        data.iDodgeValue = g.EvadeValue;
        data.iCritValue = g.CritValue;
        data.iCritDefValue = g.CritDefenseValue;
        data.iWithstandValue = g.ParryValue;
        data.iAccurateValue = g.PierceValue;

        data.iHitRadio = g.HitRatio;
        data.iDodgeRadio = g.EvadeRatio;
        data.iCritRadio = g.CritRatio;
        data.iCritDefRadio = g.CritDefenseRatio;
        data.iWithstandRadio = g.ParryRatio;
        data.iAccurateRadio = g.PierceRatio;

        data.iHitCoefficient = (float)g.HitOdds;
        data.iDodgeCoefficient = (float)g.EvadeOdds;
        data.iCritCoefficient = (float)g.CritOdds;
        data.iCritDefCoefficient = (float)g.CritDefenseOdds;
        data.iWithstandCoefficient = (float)g.ParryOdds;
        data.iAccurateCoefficient = (float)g.PierceOdds;

        data.iDamageAttRate = g.DamageRatio;       
        data.iDamageDefRate = g.HurtRatio;        
        data.battleDataType = EnumBattleDataType.HERO;
        data.heroId = g.HeroId;
        data.level = (int32)g.Level;
        data.playerLevel = (int32)playerLevel;
        data.defenderType = g.DefenceType;
        // Starts the unit at hpMax, read only after all stat fields above are assigned.
        data.hp = (int32)data.hpMax;

        return data;
    }

    //把怪物转化为战斗模型
    protected BattleData CreatMonsterBattleData(Monster monster, int camp, int index)
    {
        // Unlike heroes, monsters set no ratio or odds fields and no playerLevel. Instead they
        // carry separate physical and magical damage rates and a levelPress value.
        BattleData data = new BattleData(camp, index);

        Monster g = monster;
        data.hpMaxValue = g.HpMax;
        data.iAttValue = g.Attack;
        data.iDefValue = g.Defense;
        data.iSpeedValue = g.Speed;
        data.iBrokenValue = g.Broken;

        data.iHitValue = g.Hit;
        data.iDodgeValue = g.Evade;
        data.iCritValue = g.Crit;
        data.iCritDefValue = g.CritDefense;
        data.iWithstandValue = g.Parry;
        data.iAccurateValue = g.Pierce;

        data.iDamageAttRate = (float)g.DamageRadio;
        data.iPhyDamageAttRate =(float) g.PhyDamageRadio;
        data.iMagDamageAttRate = (float)g.MagDamageRadio;
        data.iDamageDefRate = (float)g.HurtRadio;
        data.iPhyDamageDefRate = (float)g.PhyHurtRadio;
        data.iMagDamageDefRate = (float)g.MagHurtRadio;
        
        data.battleDataType = EnumBattleDataType.MONSTER;
        data.heroId = g.MonsterId;
        data.level = (int32)g.Level;
        data.defenderType = g.DefenceType;

        data.levelPress = (float)g.LevelPress;
        data.hp = (int32)data.hpMax;
        return data;
    }


    //加载真实 战斗UI
    protected void LoadRealBattleUI( int actorCamp)
    {        
        // Runs for every non-empty slot of the camp. Skill and fit-skill icons and the player's
        // sub-blood bars are loaded only in realtime mode, so replays get actor UI alone.
        BattleData[] battleDatas = globe.GetRealityCampHeroBattleDatas(actorCamp);
        for (int i = 0; i < battleDatas.Length; i++)
        {

            if (!battleDatas[i].IsEmpty)
            {
                BattleData d = battleDatas[i];
                if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
                {
                    if (d.skillid > 0)
                    {
                        d.skill.LoadSkill(actorCamp, i, SkillIconType.SKILL);
						battleUI.LoadSkillIcon(d.skillid, actorCamp, i, SkillIconType.SKILL);
                    }
					// A fit skill loads only if AttackActionQueue reports that this camp can cast
					// it.
					if (d.fitSkillid > 0 && AttackActionQueue.GetInstance().FitSkillCanCase(actorCamp,d.fitSkillid))
                    {
                        d.fitSkill.LoadSkill(actorCamp, i, SkillIconType.FIT_SKILL);
						battleUI.LoadSkillIcon(d.fitSkillid, actorCamp, i, SkillIconType.FIT_SKILL);
                    }
					if (actorCamp == BattleGlobe.CAMP_PLAYER)
					{
						battleUI.LoadPlayerSubBoold(i,d.heroId);
					}
                }
                battleUI.LoadActorUI(actorCamp, i);

			}
        }

        BattleData machine = globe.GetCampMachineBattleData(actorCamp);
        // Machine UI appears only when the camp's machine slot holds data.
        if (!machine.IsEmpty)
        {
			battleUI.LoadMachineUI(actorCamp);
		}

    }
	
	//加载真实 战斗数据
	protected void LoadRealBattleData(EnumActorPosType posType, int actorCamp, int pos)
	{
		// pos picks the wave from globe.dungeon and must be within the wave lists, or the indexing
		// throws.
		BattleData[] battleDatas = null;
        BattleData machineData = null;
		if (actorCamp == BattleGlobe.CAMP_PLAYER)
		{
			battleDatas = (BattleData[])globe.dungeon.playerBattleDatas[pos];
            machineData = globe.dungeon.playerMachineBattleDatas[pos];
		}
		else
		{
			battleDatas = (BattleData[])globe.dungeon.enemyBattleDatas[pos];
            machineData = globe.dungeon.enemyMachineBattleDatas[pos];
		}

        
        if (battleDatas != null)
        {
            for (int i = 0; i < battleDatas.Length; i++)
            {
                if (battleDatas[i] != null)
                {
                    BattleData data = battleDatas[i];

                    // Each non-null slot is placed at the transform BattleGlobe holds for its camp
                    // and id.
                    LoadActorBattle(posType, data, globe.GetCampAbsoluteTransform(data.camp, data.id));
                }
            }
            // Runs only when the wave has a hero array; a null wave leaves BattleGlobe's camp data
            // unchanged.
            globe.SetBattleDatas(actorCamp, battleDatas);
        }


        if (machineData != null)
        {           
            ActorBattle machineActorBattle = globe.GetCampMachineActorBattle(machineData.camp);
            // Resets the camp's machine level to 0 before its model is loaded.
            machineActorBattle.SetMachinLevel(0);
            LoadActorBattle(posType, machineData, globe.GetCampAbsoluteMachineTransform(machineData.camp));

            globe.SetMachineData(actorCamp, machineData);
        }
	}
	
	//加载模型资源
    protected ActorBattle LoadActorBattle(EnumActorPosType posType, BattleData battleData, Transform actorPos)
	{
		// Reuses the ActorBattle already attached to the data and swaps in its model. With PLACE
		// the model keeps its current position; only NEED_RUN moves it to an offset start.
		ActorBattle actorBattle = battleData.actorBattle;
		actorBattle.ChangeModel(battleData.GetHeroMovementId(), false);
		
		actorBattle.Model.transform.localScale = new Vector3(battleData.GetModeScale(), battleData.GetModeScale(), battleData.GetModeScale());
        
		if (posType == EnumActorPosType.NEED_RUN)
		{
			actorBattle.Model.transform.position = getActorPos(posType, battleData.camp, actorPos);
		}
        // Camp 0 is the camp BattleEnemy gives its monsters. A boss there gets a ring effect under
        // its "foot" child, and nothing happens if that child is missing.
        if (battleData.camp == 0 && battleData.IsBoss)
        {
            Transform t = actorBattle.Model.transform.Find("foot");
            if (t != null)
            {
                GameObject asset = Assets.Load("Effect/BossGuanghuan", typeof(GameObject), Global.AssetBundleEffect) as GameObject;
                GameObject obj = Function.InstantiateChindrenPerfab(asset, t);
                Function.SetParticlePlay(obj.transform);
            }
        }
        
		return actorBattle;
	}

	/// <summary>
	/// NEED_RUN shifts the start by half of mapMoveDistance, with the player side to +x and the
	/// other camp to -x. Example: t.x 2 and distance 10 give 7 for the player and -3 for the enemy.
	/// </summary>
	private Vector3 getActorPos(EnumActorPosType posType, int camp, Transform t)
	{
		switch (posType)
		{
			case EnumActorPosType.PLACE:
				return t.position;
			case EnumActorPosType.NEED_RUN:
				if (camp == BattleGlobe.CAMP_PLAYER)
				{
					return new Vector3(t.position.x + globe.mapScript.mapMoveDistance / 2, t.position.y, t.position.z);
				}
				else
				{
					return new Vector3(t.position.x - globe.mapScript.mapMoveDistance / 2, t.position.y, t.position.z);
				}
		}
		// Reached only for pos types other than PLACE and NEED_RUN.
		return t.position;
	}
	
	
}
