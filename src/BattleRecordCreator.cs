/*
 * Builds each kind of battle record, from dungeon start and end to team moves, buff ticks and
 * attacks, saves it through ReplyManager.SaveSingleBattleRecord and then passes it to
 * BattleGlobe.BattleRecordPlay. The record being built sits in a shared field that the private
 * helpers read. For attacks, CreateBattleRecordAttack loads the skill row and switches BattleGlobe
 * to virtual data. FactoryBattleRecordSkillData then runs aim, hurt, buff and effect recording for
 * each interaction round. Target pickers test five slots per camp through isActorCanAim, and
 * damage applied during hit, crit, block and damage rolls lowers the virtual hero data, so later
 * aims see the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
//战报服务器处理
public class BattleRecordCreator : IBattleInstance {

    #region 常量定义
    /// <summary>
    /// 复活
    /// </summary>
    public const int SKILL_REBIRTH = 1;
    /// <summary>
    /// 解除自身异常1个
    /// </summary>
    public const int SKILL_SINGLE_PURIFY = 2;
    /// <summary>
    /// 解除自身异常2个
    /// </summary>
    public const int SKILL_GROUP_PURIFY = 3;
    /// <summary>
    /// 吸血
    /// </summary>
    public const int SKILL_VAMPIRE = 4;
    /// <summary>
    /// 治疗
    /// </summary>
    public const int SKILL_CURING = 5;
    #endregion


    #region 属性定义


    #endregion
    #region 成员变量定义

    /// <summary>
    /// Shared instance, created lazily by GetInstance and cleared by Release.
    /// </summary>
    private static BattleRecordCreator instance;
    /// <summary>
    /// Row of the Skill table for the current attack's skill, loaded in CreateBattleRecordAttack.
    /// The private recording methods read it by column and parse the text with int.Parse, so a
    /// non-numeric entry in a parsed column throws FormatException.
    /// </summary>
    private string[] skillTable;
    /// <summary>
    /// 战报类的引用
    /// </summary>
    private BattleRecord battleRecord;
    #endregion


    #region 构造函数

    /// <summary>
    /// The constructor is public, so callers can build instances directly; only the one made by
    /// GetInstance is kept in the static field.
    /// </summary>
    public BattleRecordCreator() {
    }

    #endregion
    #region 公共方法
    /// <summary>
    /// Creates the instance on the first call and returns that same object until Release clears the
    /// field.
    /// </summary>
    public static BattleRecordCreator GetInstance() {
        if (instance == null) {
            instance = new BattleRecordCreator();
        }
        return instance;
    }

    /// <summary>
    /// Drops only the static reference; the next GetInstance call builds a fresh object whose
    /// skillTable and battleRecord are unset.
    /// </summary>
    public void Release() {
        instance = null;
    }
    /// <summary>
    /// 创建战斗开始战报
    /// </summary>
    public void CreateBattleRecordDungeonInfo() {
        // Every Create method starts by replacing battleRecord with a new object, so fields set
        // for one record never carry into the next.
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.DUNGEON_INFO;
        // The dungeon random index is reset here, at the start record, before any attack later in
        // the battle draws aim randoms through GetOnceBattleAimRandom.
        BattleGlobe.GetInstance().dungeon.ResetRandomIndex();
        // Each Create method saves the record before playing it. The one exception is the
        // failed-confusion branch of CreateBattleRecordAttack, which only plays.
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord);
    }
    /// <summary>
    /// 创建战斗结束战报
    /// </summary>
    public void CreateBattleRecordDungeonEnd(EnumBattleResult battleResult) {
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.DUNGEON_END;
        this.battleRecord.battleResult = battleResult;
        // The end record takes the dungeon's current organize type and randomStartIndex as they
        // stand when the battle ends.
        this.battleRecord.battleRecordOrganizeType = BattleGlobe.GetInstance().dungeon.currBattleRecordOrganizeType;
        this.battleRecord.randomStartIndex = BattleGlobe.GetInstance().dungeon.randomStartIndex;
        // Counts live heroes of camp 1 over slots 0-4; a slot counts only when it is non-empty and
        // not dead. For example, five slots with one empty and one dead give selfLiveHeroCount 3.
        int total = 0;
        for (int i = 0; i < 5; ++i) {
            BattleData battleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(1, i);
            if (!battleData.IsEmpty && !battleData.isActorDeath) {
                total++;
            }
        }
        this.battleRecord.selfLiveHeroCount = total;
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        // In realtime processing the whole record set is saved as well, after
        // SaveSingleBattleRecord has stored this final record.
        if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME) {
            ReplyManager.GetInstance().SaveAllBattleRecord();
        }
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord);        
    }
    /// <summary>
    /// 创建战斗队伍直接登场战报
    /// </summary>
    public void CreateBattleRecordTeamDirectAppear() {
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.TEAM_DIRECT_APPEAR;
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord); 
    }    
    /// <summary>
    /// 创建战斗队伍移动战报
    /// </summary>
    public void CreateBattleRecordTeamMove() {
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.TEAM_MOVE;
        // Enemy appearance defaults to true and is switched off only for a film-only event.
        // teamMoveSelfCampStateReset is set only on the film-battle-after branch.
        this.battleRecord.teamMoveEnemyAppear = true;
        // duplicateProgress serves as a count, and eventid - 1 is the index of the event just
        // passed. At 0 no event lookup happens and the defaults stay.
        int eventid = BattleGlobe.GetInstance().duplicateProgress;
        if (eventid > 0) {
            Dungeon dungeon = BattleGlobe.GetInstance().dungeon;
            if (dungeon.EventIsFilmOnly(eventid - 1)) {
                this.battleRecord.teamMoveEnemyAppear = false;
            } else if (dungeon.EventIsFilmBattleAfter(eventid - 1)) {
                // Looks up column 3 of the Event table for the event's film id. The self camp
                // state is reset only when that column reads exactly the string "4".
                int filmid = dungeon.GetEventFilmId(BattleGlobe.GetInstance().duplicateProgress - 1);
                string returnState = DataBase.SelectWhere("Event", 3, filmid);
                this.battleRecord.teamMoveSelfCampStateReset = (returnState == "4");
            }
        }
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord); 
    }
    /// <summary>
    /// 创建战斗怪物扫荡战报
    /// </summary>
    public void CreateBattleRecordSweep() {
        // Sweep, super strike and team direct appear records carry only their type.
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.MONSTER_SWEEP;
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord); 
    }    
    /// <summary>
    /// 创建战斗必杀战报
    /// </summary>
    public void CreateBattleRecordSuperStrike() {
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.SUPER_STRIKE;
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord);
    }
    /// <summary>
    /// 创建战斗队伍回合切换战报
    /// </summary>
    public void CreateBattleRecordTeamTurnNext(int camp) {
        // Stores the caller's camp in teamTurnNextCamp; no other field is set.
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.TEAM_TURN_NEXT;
        this.battleRecord.teamTurnNextCamp = camp;
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord); 
    }
    /// <summary>
    /// 创建机甲变形战报
    /// </summary>
    public void CreateBattleRecordMechineDeform(int camp, int deformLevel) {
        // Reuses self_camp for the deforming camp and stores the deform level; no slot index is
        // recorded.
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.MECHINE_DEFORM;
        this.battleRecord.self_camp = camp;
        this.battleRecord.machineDeformLevel = deformLevel;
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord);
    }
    /// <summary>
    /// 创建副将buff触发战报
    /// </summary>
    public void CreateBattleRecordBuffDot() {
        this.battleRecord = new BattleRecord();
        this.battleRecord.battleRecordType = EnumBattleRecordType.BUFF_DOT;
        // Heal data from every scanned hero of both camps goes into one flat list. Damage data is
        // grouped per hero into BuffDotData entries that carry the hero's camp and id.
        List<BuffHotData> buffHotData = new List<BuffHotData>();
        List<BuffDotData> buffDotData = new List<BuffDotData>();
        // Both arrays are indexed 0-4 below, so each must hold at least five entries.
        BattleData[] battleDatas1 = BattleGlobe.GetInstance().GetRealityCampHeroBattleDatas(1);
        BattleData[] battleDatas0 = BattleGlobe.GetInstance().GetRealityCampHeroBattleDatas(0);
        // Both camps are scanned slot by slot. Buff 45 is collected as heal over time and buff 46
        // as damage over time. Only the last heal buff on a hero keeps its object in buffHot, and
        // it is added after the loop only when it is not already in the list.
        for (int battleIndex = 0; battleIndex < 5; battleIndex++) {
            // A hero is scanned only when its slot is filled, it is alive and isOwnerDotBuff is
            // set. Its buffList is copied to an array before the scan.
            if (!battleDatas1[battleIndex].IsEmpty && !battleDatas1[battleIndex].isActorDeath && battleDatas1[battleIndex].isOwnerDotBuff) {
                Buff[] buffArray = battleDatas1[battleIndex].buffList.ToArray();
                BuffHotData buffHot = null;
                List<BuffDotAimData> buffDotAims = new List<BuffDotAimData>();
                for (int buffIndex = 0; buffIndex < buffArray.Length; buffIndex++) {
                    if (buffArray[buffIndex] is BuffDot) {
                        if (buffArray[buffIndex].buffId == 45) {
                            buffHot = new BuffHotData();
                            buffHotData.Add((buffArray[buffIndex] as BuffDot).CalcHotData(buffHot));
                        } else if (buffArray[buffIndex].buffId == 46) {
                            BuffDotAimData buffDotAim = new BuffDotAimData();
                            buffDotAims.Add((buffArray[buffIndex] as BuffDot).CalcDotData(buffDotAim));
                        }
                    }
                }
                if (buffHot != null && !buffHotData.Contains(buffHot)) {
                    buffHotData.Add(buffHot);
                }
                // A BuffDotData entry is added only when the hero had at least one buff 46, so a
                // hero with heal buffs alone produces no entry here.
                if (buffDotAims.Count > 0) {
                    BuffDotData buffDot = new BuffDotData();
                    buffDot.aimCamp = battleDatas1[battleIndex].camp;
                    buffDot.aimIndex = battleDatas1[battleIndex].id;
                    buffDot.buffDotAimData = buffDotAims.ToArray();
                    buffDotData.Add(buffDot);
                }
            }
            // Camp 0 is handled the same way inside the same slot iteration, so the lists
            // interleave camps: slot 0 of camp 1, slot 0 of camp 0, slot 1 of camp 1, and so on.
            if (!battleDatas0[battleIndex].IsEmpty && !battleDatas0[battleIndex].isActorDeath && battleDatas0[battleIndex].isOwnerDotBuff) {
                Buff[] buffArray = battleDatas0[battleIndex].buffList.ToArray();
                BuffHotData buffHot = null;
                List<BuffDotAimData> buffDotAims = new List<BuffDotAimData>();
                for (int buffIndex = 0; buffIndex < buffArray.Length; buffIndex++) {
                    if (buffArray[buffIndex] is BuffDot) {
                        if (buffArray[buffIndex].buffId == 45) {
                            buffHot = new BuffHotData();
                            buffHotData.Add((buffArray[buffIndex] as BuffDot).CalcHotData(buffHot));
                        } else if (buffArray[buffIndex].buffId == 46) {
                            BuffDotAimData buffDotAim = new BuffDotAimData();
                            buffDotAims.Add((buffArray[buffIndex] as BuffDot).CalcDotData(buffDotAim));
                        }
                    }
                }
                if (buffHot != null && !buffHotData.Contains(buffHot)) {
                    buffHotData.Add(buffHot);
                }
                if (buffDotAims.Count > 0) {
                    BuffDotData buffDot = new BuffDotData();
                    buffDot.aimCamp = battleDatas0[battleIndex].camp;
                    buffDot.aimIndex = battleDatas0[battleIndex].id;
                    buffDot.buffDotAimData = buffDotAims.ToArray();
                    buffDotData.Add(buffDot);
                }
            }
        }
        // Empty lists become zero-length arrays, so both arrays on the record are always set.
        this.battleRecord.buffHotDataList = buffHotData.ToArray();
        this.battleRecord.buffDotDataList = buffDotData.ToArray();
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord);
    }
    /// <summary>
    /// 创建战斗攻击战报
    /// </summary>
    public void CreateBattleRecordAttack(int attackCamp, int attackIndex, int skillId, bool roundChange = false) {
        // Attacker camp, index, skill id and round change are stored before battleAttackType is
        // read from the record below and before any target is picked from them.
        this.battleRecord = new BattleRecord();
        this.battleRecord.self_index = attackIndex;
        this.battleRecord.self_camp = attackCamp;
        this.battleRecord.skill_id = skillId;
        this.battleRecord.roundChange = roundChange;
        // Machine skills produce MECHINE_ATTACK records and every other attack type produces
        // HERO_ATTACK. CreatUniversal and RecordHurtInfo branch on this record type to choose the
        // attacker data and the stealth handling.
        if (battleRecord.battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
        {
            this.battleRecord.battleRecordType = EnumBattleRecordType.MECHINE_ATTACK;
        }
        else {
            this.battleRecord.battleRecordType = EnumBattleRecordType.HERO_ATTACK;
        }
        // Loads the Skill table row once per attack; every later column read in this class uses
        // this copy.
        this.skillTable = DataBase.SelectWhere("Skill", skillId);
        //是否是必须被触发的技能，当英雄中了混乱后，攻击英雄会时不时的将此技能变为普通攻击
        if (this.battleRecord.battleAttackType == EnumBattleAttackType.SKILL ||
            this.battleRecord.battleAttackType == EnumBattleAttackType.FIT_SKILL) {
            // For a SKILL or FIT_SKILL attack by a confused hero, a failed
            // Function.IntRandom(5000f) roll marks the skill as not released. That record is
            // played at once with no targets or skill data, and it is not passed to
            // SaveSingleBattleRecord.
            BattleData attacker = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(attackCamp, attackIndex);
            if (attacker.isOwnerControlBuffConfusion && !Function.IntRandom(5000f)) {
                this.battleRecord.isSkillReleaseSuccess = false;
                BattleGlobe.GetInstance().BattleRecordPlay(this.battleRecord);
                return;
            }
        }
        this.battleRecord.isSkillReleaseSuccess = true;
        // InitVirtualDatas runs before RunTimeType switches to VIRTUAL, and the steps are undone
        // in reverse order below. All target picking, damage and buff recording between them
        // therefore runs in virtual mode, and the damage applied there lands on the virtual hero
        // data.
        BattleGlobe.GetInstance().InitVirtualDatas();
        BattleGlobe.RunTimeType = EnumRunTimeType.VIRTUAL;
        if (this.battleRecord.battleAttackType == EnumBattleAttackType.FIT_SKILL) {
            // helpIndexs must be filled first, because getHelpAssistIndexs filters that array.
            // CreatUniversal also reads its length for the fit skill damage bonus.
            this.battleRecord.helpIndexs = getHelpIndexs();
            this.battleRecord.helpAssistIndexs = getHelpAssistIndexs();
        }
        else if (this.battleRecord.battleAttackType == EnumBattleAttackType.SKILL){
            // For a plain SKILL with a talk list, speakIndex is a uniform pick in [0,
            // talk.Length); with three lines it is 0, 1 or 2. Without a talk list, speakIndex is
            // left unset.
            BattleData attacker = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(attackCamp, attackIndex);
            int heroId = attacker.heroId;
            string[] talk = attacker.GetSkillTalkList;
            if(talk != null && talk.Length >= 1){
                this.battleRecord.speakIndex = UnityEngine.Random.Range(0, talk.Length);
            }
        }
        // All skill data is computed here in virtual mode. ClearVirtualDatas and the REALITY
        // switch come before saving, so the record is saved and played with the runtime mode
        // already restored.
        FactoryBattleRecordSkillData();
        BattleGlobe.GetInstance().ClearVirtualDatas();
        BattleGlobe.RunTimeType = EnumRunTimeType.REALITY;
        ReplyManager.GetInstance().SaveSingleBattleRecord(battleRecord);
        BattleGlobe.GetInstance().BattleRecordPlay(battleRecord);
    }
    #endregion
    #region 私有方法
    /// <summary>
    /// 生产战斗技能战报数据
    /// </summary>
    private void FactoryBattleRecordSkillData() {
        // The first round is built in full and sets the timing fields. Then, up to the column 24
        // count, further rounds each pick their aims again, so random pickers can hit different
        // slots in each round. For example, column 24 = 3 gives up to three SkillData entries, and
        // fewer if a later round finds no aim.
        List<SkillData> skillDatas = new List<SkillData>();//一次技能攻击的数据集合
        SkillData skillData = new SkillData();//攻击的一个基本数据结构
        RecordAimInfo(skillData);//一、被打目标数据记录，也是计算buff和技能伤害等一切，目标数据机制是整个战报的核心部分。
        // If the first round has no aim, the method ends before skillData is assigned on the
        // record, so no rounds, buffTime or finishTime are recorded.
        if (skillData.aimData.Length == 0) {
            return;
        }
        // Column 18 is parsed here, but it only decides whether RecordHurtInfo runs in rounds
        // after the first; the first round goes by battleHurtType instead.
        int skillHurtType = int.Parse(this.skillTable[18]);
        float skillFinishTime = DataBase.GetSkillEffectTimeStep(this.battleRecord.skill_id, "finishTime");
        // Damaging skills time their buffs from hurtTime and non-damaging ones from buffTime. In
        // both cases the virtual timeline is extended by that step first, and buffTime is then the
        // battle duration read after the extension plus the step.
        if (this.battleRecord.battleHurtType != EnumBattleHurtType.NONE) {//表示技能受伤，那么就会有技能效果
            float hurtTime = DataBase.GetSkillEffectTimeStep(this.battleRecord.skill_id, "hurtTime");//技能动作素材时间        
            //调整技能时间长度
            BattleGlobe.GetInstance().VirtualDataTimeExtend(hurtTime);
            // A normal attack continues only with exactly one aim. Otherwise the method returns
            // here, after the time extension but before any hurt, buff or timing data is recorded.
            if (this.battleRecord.battleAttackType == EnumBattleAttackType.NORMAL && skillData.aimData.Length != 1) {
                return;
            }
            // Machine skills leave AttackerIsOwnBuff unset. For every other attack it is true
            // exactly when the attacker's buffList has an entry.
            if (this.battleRecord.battleAttackType != EnumBattleAttackType.MACHINE_SKILL)
            {
                if (BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(this.battleRecord.self_camp, this.battleRecord.self_index).buffList.Count == 0) {
                    this.battleRecord.AttackerIsOwnBuff = false;
                }
                else {
                    this.battleRecord.AttackerIsOwnBuff = true;
                }
            }
            // Hurt info is recorded before RecordBuffInfo, because RecordBuffInfo skips the aims
            // that CreatUniversal marked AVOID.
            RecordHurtInfo(skillData);
            this.battleRecord.buffTime = BattleGlobe.GetInstance().BattleDurationTime + hurtTime;
            //处理反伤技能终止时间
            for (int i = 0; i < skillData.aimData.Length; i++) {
                AimData aimData = skillData.aimData[i];
                if(aimData.isTriggerBuffReturnDamage){
                    skillFinishTime += DataBase.GetSkillEffectTimeStep("Buff_" + aimData.buffReturnDamageDisplayId, "maxTime");
                    break;
                }
            }
        }
        else {
            float buffTime = DataBase.GetSkillEffectTimeStep(this.battleRecord.skill_id, "buffTime");//技能时间
            //调整技能时间长度
            BattleGlobe.GetInstance().VirtualDataTimeExtend(buffTime);
            if (this.battleRecord.battleAttackType != EnumBattleAttackType.MACHINE_SKILL)
            {
                if (BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(this.battleRecord.self_camp, this.battleRecord.self_index).buffList.Count == 0) {
                    this.battleRecord.AttackerIsOwnBuff = false;
                }
                else {
                    this.battleRecord.AttackerIsOwnBuff = true;
                }
            }
            this.battleRecord.buffTime = BattleGlobe.GetInstance().BattleDurationTime + buffTime;
        }
        // finishTime is the battle duration after VirtualDataTimeExtend plus the finish step, so
        // it shares its base with buffTime.
        this.battleRecord.finishTime = BattleGlobe.GetInstance().BattleDurationTime + skillFinishTime; ;
        //二、被打目标Buff数据记录，会将buff数据挂载到AimData上即主数据机制上，ai根据主数据的战报对buff机进行不同操作。
        RecordBuffInfo(skillData);
        //三、特殊效果数据记录，重扔一、二战报记录时一定是尽量对每个目标的处理特性做记录。
        RecordEffectInfo(skillData);
        // The first round is added only after buff and effect recording, which may add trigger
        // data to the same skillData.
        skillDatas.Add(skillData);
        int skillAimNum = int.Parse(this.skillTable[24]);//一次技能交互的对象条数
        // Later rounds repeat aim, buff and effect recording, and hurt recording when column 18
        // allows it. They leave the timing fields alone and reuse the buffTime set by the first
        // round. The loop stops at the first round that finds no aim.
        for (int i = 1; i < skillAimNum; i++) {
            skillData = new SkillData();
            RecordAimInfo(skillData);
            if(skillData.aimData.Length==0){
                break;
            }
            // For later rounds, hurt info depends on column 18 being non-zero rather than on
            // battleHurtType.
            if (skillHurtType != 0) {
                RecordHurtInfo(skillData);
            }
            RecordBuffInfo(skillData);
            RecordEffectInfo(skillData);
            skillDatas.Add(skillData);
        }
        // The record's skillData is set only on this normal exit.
        this.battleRecord.skillData = skillDatas.ToArray();
    }
    /// <summary>
    /// 记录被攻击者数据
    /// </summary>
    /// <param name="skillData">Skill data.</param>
    private void RecordAimInfo(SkillData skillData) {
        //基础规则：物理，魔法，，回复技能会无差别攻击任何一个人，无任何伤害方面的限制。
        if (this.battleRecord.battleAttackType == EnumBattleAttackType.NORMAL) {
            // A confused hero's normal attack takes one aim from
            // GetBuffConfusionSelectAttackAimBattleData, which can be in either camp, and skips
            // the column 21 and 22 selection. If that pick is null or empty, the method returns
            // without setting aimData.
            BattleData attacker = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(this.battleRecord.self_camp, this.battleRecord.self_index);
            if (attacker.isOwnerControlBuffConfusion) {
                BattleData realAttacker = GetBuffConfusionSelectAttackAimBattleData(this.battleRecord.self_camp, this.battleRecord.self_index, this.battleRecord.battleHurtType);
                if (realAttacker == null || realAttacker.IsEmpty) {
                    return;
                }
                skillData.aim_camp = realAttacker.camp;
                AimData[] aimDatas = new AimData[1];
                aimDatas[0] = new  AimData();
                aimDatas[0].aim_index = realAttacker.id;
                // Each aim draws its own aimRandoms from the dungeon. CreatUniversal uses entries
                // 0, 1 and 2 for the hit, crit and block checks.
                aimDatas[0].aimRandoms = BattleGlobe.GetInstance().dungeon.GetOnceBattleAimRandom();
                if (realAttacker.buffList.Count == 0) {
                    aimDatas[0].AimIsOwnBuff = false;
                } else {
                    aimDatas[0].AimIsOwnBuff = true;
                }

                skillData.aimData = aimDatas;
                return;
            }
        }        
        // Column 21 is the aim type, used both for the camp and for the selection. Column 22 is
        // its parameter, which the pickers use as a count, a buff-target count or a front rate,
        // depending on the type.
        skillData.aim_camp = GetBattleAimCamp(this.battleRecord.self_camp, int.Parse(this.skillTable[21]));
        int[] selectedAimIndexs = GetBattleSelectAim(this.battleRecord.skill_id, skillData.aim_camp,this.battleRecord.self_camp, this.battleRecord.self_index, int.Parse(this.skillTable[21]),
            int.Parse(this.skillTable[22]), this.battleRecord.battleHurtType);
        // One AimData is made per selected slot, in the order the picker returned them. An empty
        // selection yields a zero-length array, which FactoryBattleRecordSkillData treats as no
        // target.
        AimData[] aimDatas2 = new AimData[selectedAimIndexs.Length];
        for (int i = 0; i < selectedAimIndexs.Length; i++) {
            AimData aimData = new AimData();
            aimData.aim_index = selectedAimIndexs[i];
            aimData.aimRandoms = BattleGlobe.GetInstance().dungeon.GetOnceBattleAimRandom();
            BattleData bd = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
            if (bd.buffList.Count == 0) {
                aimData.AimIsOwnBuff = false;
            }
            else {
                aimData.AimIsOwnBuff = true;
            }
            aimDatas2[i] = aimData;
        }
        skillData.aimData = aimDatas2;
    }
    /// <summary>
    /// 记录buff数据
    /// </summary>
    /// <param name="skillData">Skill data.</param>
    private void RecordBuffInfo(SkillData skillData) {   
        // For damaging skills, only aims whose status is not AVOID can receive buffs. For hurt
        // type NONE every aim is considered, because CreatUniversal never runs for that type and
        // so sets no status.
        AimData[] aims = skillData.aimData;
        if (this.battleRecord.battleHurtType != EnumBattleHurtType.NONE) {//筛选被攻击到的目标
            List<AimData> aimList = new List<AimData>();
            foreach (AimData aimData in skillData.aimData) {
                if (aimData.aim_status != (int)EnumBattleHurtStatus.AVOID) {
                    aimList.Add(aimData);
                }
            }
            aims = aimList.ToArray();
        }
        // An aim can take buffs when the attacker's camp matches the aim camp and the target
        // accepts buffs, or when the camps differ and the target accepts debuffs. The slot indices
        // of those aims, not the AimData, go to BuffManager together with the record's buffTime.
        List<int> canbeBuffLists = new List<int>();
        foreach (AimData aimData in aims) {
            BattleData beaten = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
            if (this.battleRecord.self_camp == skillData.aim_camp && (beaten.IsCanBeBuffAim) ||
                this.battleRecord.self_camp != skillData.aim_camp && (beaten.IsCanBeDebuffAim)) {
                canbeBuffLists.Add(aimData.aim_index);
            }
        }
        skillData.buffDatas = BuffManager.GetInstance().CreateBuffDatas(this.battleRecord.skill_id, this.battleRecord.self_camp, this.battleRecord.self_index, this.battleRecord.battleHurtType, skillData.aim_camp, canbeBuffLists.ToArray(), this.battleRecord.buffTime);
    } 
    /// <summary>
    /// 记录伤害数据
    /// </summary>
    /// <param name="skillData">Skill data.</param>
    private void RecordHurtInfo(SkillData skillData) {
        if (this.battleRecord.battleHurtType != EnumBattleHurtType.NONE) {//表示技能受伤，那么就会有技能效果
            // For hero attacks other than normal attacks, the first BuffStealth on the virtual
            // attacker is found. Its value is switched off for the damage pass and back on
            // afterwards. Normal and machine attacks leave it as it is.
            BuffStealth buffStealth = null;
            if ((this.battleRecord.battleRecordType == EnumBattleRecordType.HERO_ATTACK) &&
                (this.battleRecord.battleAttackType != EnumBattleAttackType.NORMAL)) {
                BattleData attacker = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(this.battleRecord.self_camp, this.battleRecord.self_index);
                if (attacker.isOwnerControlBuffStealth) {
                    foreach (Buff buff in attacker.buffList) {
                        if (buff is BuffStealth) {
                            buffStealth = buff as BuffStealth;
                            break;
                        }
                    }
                }
            }
            if(buffStealth!= null){
                buffStealth.ValueDisable();
            }
            // CreatUniversal returns the skill data, which CheckBuffSelf may have replaced; the
            // vampire step below reads this returned object.
            skillData = CreatUniversal(skillData);
            if (buffStealth != null) {
                buffStealth.ValueEnable();
            }
        }
        string[] skillEffectTypes = skillTable[19].Split(';');
        // Column 19 is a ';' list, as in RecordEffectInfo. Vampire triggers in this path when an
        // entry equals 4, using the matching ';' entry of column 20.
        for (int i = 0; i < skillEffectTypes.Length; i++) {
            int skillEffectType = int.Parse(skillEffectTypes[i]);
            if (skillEffectType == SKILL_VAMPIRE) {
                RecordVampireInfo(skillData, skillTable[20].Split(';')[i].Split(':'));
            }
        }
    }
    /// <summary>
    /// 记录特效数据
    /// </summary>
    /// <param name="skillData">Skill data.</param>
    private void RecordEffectInfo(SkillData skillData) {
        // Columns 19 and 20 are parallel ';' lists: entry i of column 20, split on ':', holds the
        // parameters for effect type i. For example, column 19 "1;5" runs rebirth with the first
        // ':' group and curing with the second. Types other than the four handled here, VAMPIRE
        // included, are ignored.
        string[] skillEffectTypes = skillTable[19].Split(';');
        string[] skillEffectParameters = skillTable[20].Split(';');
        for (int i = 0; i < skillEffectTypes.Length; i++) {
            int skillEffectType = int.Parse(skillEffectTypes[i]);
            switch (skillEffectType) {
                case SKILL_REBIRTH:
                    RecordRebirthInfo(skillData, skillEffectParameters[i].Split(':'));
                    break;
                case SKILL_SINGLE_PURIFY:
                    RecordSinglePurifyInfo(skillData, skillEffectParameters[i].Split(':'));
                    break;
                case SKILL_GROUP_PURIFY:
                    RecordGroupPurifyInfo(skillData, skillEffectParameters[i].Split(':'));
                    break;
                case SKILL_CURING:
                    RecordCuringInfo(skillData, skillEffectParameters[i].Split(':'));
                    break;
            }
        }    
    }
    /// <summary>
    /// 记录描述伤害的数据集合
    /// </summary>
    /// <param name="skillData">Skill data.</param>
    private SkillData CreatUniversal(SkillData skillData) {
        // The attacker is the camp's machine data for MECHINE_ATTACK records and the virtual hero
        // otherwise. Targets are always read from the virtual hero data of the aim camp.
        AimData[] aimDatas = skillData.aimData;
        BattleData attacker = null;
        if (this.battleRecord.battleRecordType == EnumBattleRecordType.MECHINE_ATTACK)
        {
            attacker = BattleGlobe.GetInstance().GetCampMachineBattleData(this.battleRecord.self_camp);
        }
        else {
            attacker = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(this.battleRecord.self_camp, this.battleRecord.self_index);
        }
        for (int i = 0; i < aimDatas.Length; i++) {
            AimData aimData = aimDatas[i];
            BattleData beaten = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
            // The base damage ratio comes from column 23 and is read again for each aim, so the
            // fit skill bonus added below does not build up from one aim to the next.
            int baseAimHpValue = int.Parse(this.skillTable[23]);
            // Machine skills skip hit, crit and block entirely: both statuses are NORMAL and
            // damage is computed with neither flag set.
            if (this.battleRecord.battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
            {
                aimData.aim_status = (int)EnumBattleHurtStatus.NORMAL;
                aimData.self_status = (int)EnumBattleHurtStatus.NORMAL;
                aimData.AttackHp = CalcDamage(attacker, beaten, this.battleRecord.battleHurtType, false, false, baseAimHpValue);
                BattleData realBeaten = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
                // Effective damage is computed from the target's hp before BeDamage lowers it by
                // the absolute value of AttackHp, so later aims and rounds see the reduced virtual
                // hp.
                aimData.CalcEffectiveAttackHp((int)realBeaten.hp);
                realBeaten.BeDamage(EnumDamageType.NORMAL, Mathf.Abs(aimData.AttackHp));
            }
            else {
                // isHit ends true only when the target can dodge and CalcHit fails against
                // aimRandoms[0], with the column 17 value added to the hit rate. A true value
                // marks the aim AVOID. Targets that cannot dodge always take the damage branch.
                bool isHit = beaten.IsCanDodge;
                if (isHit) {
                    isHit = !CalcHit(attacker, beaten, float.Parse(DataBase.SelectWhere("Skill", 17, this.battleRecord.skill_id)), (int)aimData.aimRandoms[0]);
                }
                if (isHit) {
                    aimData.aim_status = (int)EnumBattleHurtStatus.AVOID;
                    //移除――这种情况下自己会触发闪避时有添加buff数据集合，br在play时会自己调取生成。
                    if (!skillData.isTriggerBuffStealth) {
                        // CheckBuffSelf runs on both the dodge and the damage branch unless
                        // skillData already records a stealth trigger. It can replace skillData,
                        // so later aims use the returned object.
                        if (this.battleRecord.battleAttackType != EnumBattleAttackType.MACHINE_SKILL)
                        {
                            skillData = BuffManager.GetInstance().CheckBuffSelf(this.battleRecord, skillData);
                        }
                    }
                } else {
                    aimData.aim_status = (int)EnumBattleHurtStatus.NORMAL;
                    aimData.self_status = (int)EnumBattleHurtStatus.NORMAL;
                    // When column 13 is set, a fit skill gains the column 15 value for each helper
                    // beyond the column 14 count. For example, column 14 = 2, four helpers and
                    // column 15 = 500 raise the ratio by 1000.
                    if (this.battleRecord.battleAttackType == EnumBattleAttackType.FIT_SKILL) {
                        string fit_skill_row = skillTable[13];
                        int show_fit_hero_num = int.Parse(skillTable[14]);
                        if (fit_skill_row != "0" && fit_skill_row != string.Empty && this.battleRecord.helpIndexs.Length > show_fit_hero_num) {
                            baseAimHpValue += int.Parse(skillTable[15]) * (this.battleRecord.helpIndexs.Length - show_fit_hero_num);
                        }
                    }
                    // Crit and block are each rolled against the aim's own random value, and both
                    // can hold at once. Crit is recorded on self_status and block on aim_status.
                    bool isCrit = CalcCrit(attacker, beaten, (int)aimData.aimRandoms[1]);
                    bool isBlock = CalcBlock(attacker, beaten, (int)aimData.aimRandoms[2]);
                    if (isCrit) {
                        aimData.self_status = (int)EnumBattleHurtStatus.CRIT;
                    }
                    if (isBlock) {
                        aimData.aim_status = (int)EnumBattleHurtStatus.BLOCK;
                    }
                    aimData.AttackHp = CalcDamage(attacker, beaten, this.battleRecord.battleHurtType, isCrit, isBlock, baseAimHpValue);
                    //移除――这种情况下自己会触发受击时有添加buff数据集合，br在play时会自己调取生成。
                    if (!skillData.isTriggerBuffStealth) {
                        if (this.battleRecord.battleAttackType != EnumBattleAttackType.MACHINE_SKILL)
                        {
                            skillData = BuffManager.GetInstance().CheckBuffSelf(this.battleRecord, skillData);
                        }
                    }
                    if (this.battleRecord.battleAttackType != EnumBattleAttackType.MACHINE_SKILL)
                    {
                        // For non-machine attacks, shield handling runs after the damage is known
                        // and before it is applied to the virtual target.
                        BuffManager.GetInstance().CheckBuffShield(this.battleRecord, skillData, aimData);
                    }
                    BattleData realBeaten = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
                    aimData.CalcEffectiveAttackHp((int)realBeaten.hp);
                    realBeaten.BeDamage(EnumDamageType.NORMAL, Mathf.Abs(aimData.AttackHp));
                }
            }
            // The modified aim is written back into the array at its index.
            skillData.aimData[i] = aimData;
        }
        return skillData;
    }
	/// <summary>
	/// 记录复活数据
	/// </summary>
	/// <param name="paramters">Paramters.</param>
	private void RecordRebirthInfo(SkillData skillData, string[] paramters) {
		// Parameters from column 20: [0] is the trigger rate, [1] and [2] are the attack share and
		// flat amount when the first aim is dead, and [3] and [4] are used when it is alive. Only
		// aimData[0] is used. Once the roll passes, the trigger flag is set whichever branch
		// follows.
		float triggerRate = float.Parse(paramters[0]);
		if (!Function.IntRandom(triggerRate)) {
			return;
		}
		AimData aimData = skillData.aimData[0];
		BattleData attacker = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(this.battleRecord.self_camp, this.battleRecord.self_index);
		BattleData beaten = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
        skillData.isTriggerEffectRebirth = true;
        skillData.effectRebirthIndex = aimData.aim_index;
        if (beaten.isActorDeath) {
            skillData.effectRebirthType = (int)rebirthType.REVIVE;
            // The amount is the attacker's iAtt scaled by ConvertToPercentage of the share, plus
            // the flat amount. It then passes through CalcCure for the cure rates and is rounded.
            skillData.effectRebirthHp = Function.RoundToInt(CalcCure(attacker, beaten, attacker.iAtt * Function.ConvertToPercentage(float.Parse(paramters[1])) + float.Parse(paramters[2])));
        }
        else {
            skillData.effectRebirthType = (int)rebirthType.RESUSCITATION;
            skillData.effectRebirthHp = Function.RoundToInt(CalcCure(attacker, beaten, attacker.iAtt * Function.ConvertToPercentage(float.Parse(paramters[3])) + float.Parse(paramters[4])));
        }
	}
	/// <summary>
	/// 记录解除单个debuff数据
	/// </summary>
	/// <param name="paramters">Paramters.</param>
	private void RecordSinglePurifyInfo(SkillData skillData, string[] paramters) {
		// Needs the rate roll to pass and exactly one aim. Up to parameter [1] buffs whose
		// effectPurifyGroupId equals parameter [2] are listed, in buff list order; with triggerNum
		// 1 and two matching buffs, only the first is listed. The trigger flag is set even when
		// nothing matched, leaving an empty id array.
		float triggerRate = float.Parse (paramters [0]);
        if (!Function.IntRandom(triggerRate)) {
            return;
        }
        if (skillData.aimData.Length != 1) {
            return;
        }
        int triggerNum = int.Parse(paramters [1]);
        int buffTargetType = int.Parse(paramters [2]);
        BattleData target = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(skillData.aim_camp, skillData.aimData [0].aim_index);
        List<string> buffOnlyIds = new List<string>();
        Buff[] buffArray = target.buffList.ToArray();
        for (int i = 0; i < buffArray.Length; i++) {
            if (buffArray [i].effectPurifyGroupId == buffTargetType && buffOnlyIds.Count < triggerNum) {
                buffOnlyIds.Add(buffArray [i].onlyId);
            }
        }
        skillData.isTriggerEffectSinglePurify = true;
        skillData.effectSinglePurifyIds = buffOnlyIds.ToArray();
	}
	/// <summary>
	/// 记录解除群体debuff
	/// </summary>
	/// <param name="paramters">Paramters.</param>
	private void RecordGroupPurifyInfo(SkillData skillData, string[] paramters) {
		// Scans every entry returned for the aim camp, not only the aims, and builds "id:onlyId"
		// strings from each BattleData's id. The first triggerNum strings are kept, in slot and
		// buff order. For example, triggerNum 2 with two matches on slot 1 and one on slot 3 keeps
		// only slot 1's two.
		float triggerRate = float.Parse (paramters [0]);
        if (!Function.IntRandom(triggerRate)) {
            return;
        }
        int triggerNum = int.Parse(paramters [1]);
        int buffTargetType = int.Parse(paramters [2]);
        BattleData[] allbeaten = BattleGlobe.GetInstance().GetVirtualCampHeroBattleDatas(skillData.aim_camp);
        List<string> tempstring = new List<string>();
        foreach (BattleData beaten in allbeaten) {
            Buff[] buffArray = beaten.buffList.ToArray();
            for (int i = 0; i < buffArray.Length; i++) {
                if (buffArray [i].effectPurifyGroupId == buffTargetType) {
                    tempstring.Add(string.Concat(beaten.id, ":", buffArray [i].onlyId));
                }
            }
        }
        List<string> buffOnlyIds = new List<string>();
        foreach (string ss in tempstring) {
            if (buffOnlyIds.Count < triggerNum) {
                buffOnlyIds.Add(ss);
            } else {
                break;
            }
        }
        skillData.isTriggerEffectGroupPurify = true;
        skillData.effectGroupPurifyIds = buffOnlyIds.ToArray();
	}
	/// <summary>
	/// 记录吸血数据
	/// </summary>
	/// <param name="paramters">Paramters.</param>
	private void RecordVampireInfo(SkillData skillData, string[] paramters) {
		// Adds up EffectiveAttackHp times ConvertToPercentage of parameter [0] over every aim not
		// marked AVOID. The crit flag is set when any aim has self_status CRIT. Nothing is
		// recorded when every aim dodged, and the sum is rounded once at the end, not per aim.
		float effectValue = 0f;
		bool isTriggerEffect = false;
		bool isWithCritEffect = false;
		AimData[] aimDatas = skillData.aimData;
		foreach (AimData aimData in aimDatas) {
			if (aimData.aim_status != (int)EnumBattleHurtStatus.AVOID) {
				isTriggerEffect = true;
				BattleData target = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
				effectValue = effectValue + aimData.EffectiveAttackHp * Function.ConvertToPercentage(float.Parse(paramters[0]));
			}
			if (aimData.self_status == (int)EnumBattleHurtStatus.CRIT) {
				isWithCritEffect = true;
			}
		}
		if (isTriggerEffect) {
            skillData.isTriggerEffectVampire = true;
            skillData.isEffectVampireCrit = isWithCritEffect;
            skillData.effectVapireHp = Function.RoundToInt(effectValue);
		}
	}
	/// <summary>
	///记录治疗数据
	/// </summary>
	/// <param name="paramters">Paramters.</param>
	private void RecordCuringInfo(SkillData skillData, string[] paramters) {
		// After one rate roll for the whole skill, each aim gets its own cure crit roll and
		// amount. The amount is the iAtt share from parameter [1] plus flat parameter [2],
		// adjusted by CalcCure and multiplied by 1.5 on crit, so a cure of 200 becomes 300. Dead
		// aims are not excluded here.
		float triggerRate = float.Parse(paramters[0]);
        if (!Function.IntRandom(triggerRate)) {
            return;
        }
        BattleData attacker = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(this.battleRecord.self_camp, this.battleRecord.self_index);
        skillData.isTriggerEffectCuring = true;
        AimData[] aimDatas = skillData.aimData;
        skillData.effectCuringHp = new int[aimDatas.Length];
        skillData.effectCuringCrit = new bool[aimDatas.Length];
        for (int i = 0; i < aimDatas.Length; i++) {
            AimData aimData = aimDatas[i];
            BattleData beaten = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
            skillData.effectCuringCrit[i] = CalcCureCrit(attacker);
            skillData.effectCuringHp[i] = Function.RoundToInt(ReviseCritValue(skillData.effectCuringCrit[i],CalcCure(attacker, beaten, attacker.iAtt * Function.ConvertToPercentage(float.Parse(paramters[1])) + float.Parse(paramters[2])), EnumBattleHurtType.NONE));
        }
	}
    /// <summary>
    /// 获取连携技具体的连携英雄目标数组Id数组
    /// </summary>
    /// <returns>The help assist indexs.</returns>
    private int[] getHelpAssistIndexs() {
        // Keeps only the helpers whose reality data reports IsCanShowInFitSkill, in helpIndexs
        // order.
        List<int> validHelps = new List<int>();
        foreach (int helpIndex in this.battleRecord.helpIndexs) {
            BattleData attacker = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(this.battleRecord.self_camp, helpIndex);
            if (attacker.IsCanShowInFitSkill) {
                validHelps.Add(helpIndex);
            }
        }
        return validHelps.ToArray();
    }
    /// <summary>
    /// 获取连携技具体的连携英雄目标数组
    /// </summary>
    /// <returns>The help indexs.</returns>
    private int[] getHelpIndexs() {
        // Column 11 lists hero ids that may assist, capped at the column 12 count. When it is "0"
        // or empty, column 13 lists ids capped at four helpers. Each id maps to the first slot in
        // the attacker's camp holding that hero and able to assist, and ids with no such slot are
        // skipped. The early returns and the final return give the same list.
        string[] fitSkillTable = DataBase.SelectWhere("Skill", this.battleRecord.skill_id);
        string fitHeroPeerIds = fitSkillTable[11];
        string fitHeroFormationIds = fitSkillTable[13];
        int affectRandomNumPeer = int.Parse(fitSkillTable[12]);
        int affectFormationNumPeer = int.Parse(fitSkillTable[14]);
        List<int> canAssistFitSkillHeroIndexs = new List<int>();
        if (fitHeroPeerIds != "0" && fitHeroPeerIds != string.Empty) {
            string[] heroPeerIds = fitSkillTable[11].Split(';');
            foreach (string heroPeerId in heroPeerIds) {
                int canAssist = GetCanAssistFitSkillHeroIndex(this.battleRecord.self_camp, int.Parse(heroPeerId));
                if (canAssist != -1 && canAssistFitSkillHeroIndexs.Count < affectRandomNumPeer) {
                    canAssistFitSkillHeroIndexs.Add(canAssist);
                }
            }
            if (canAssistFitSkillHeroIndexs.Count < affectRandomNumPeer) {
                return canAssistFitSkillHeroIndexs.ToArray();
            }
        }else if (fitHeroFormationIds != "0" && fitHeroFormationIds != string.Empty) {
            string[] formationPeerIds = fitSkillTable[13].Split(';');
            foreach (string formationPeerId in formationPeerIds) {
                int canAssist = GetCanAssistFitSkillHeroIndex(this.battleRecord.self_camp, int.Parse(formationPeerId));
                if (canAssist != -1 && canAssistFitSkillHeroIndexs.Count < 4) {
                    canAssistFitSkillHeroIndexs.Add(canAssist);
                }
            }
            if (canAssistFitSkillHeroIndexs.Count < affectFormationNumPeer) {
                return canAssistFitSkillHeroIndexs.ToArray();
            }
        }
        return canAssistFitSkillHeroIndexs.ToArray();
    }
    /// <summary>
    /// 判断某个编号的英雄在此时此刻是否可以发动战技，不是单纯的判断英雄编号是否存在，主要用于战技发动的战报
    /// </summary>
    /// <returns>The can assist fit skill hero index.</returns>
    /// <param name="camp">Camp.</param>
    /// <param name="heroId">Hero identifier.</param>
    private int GetCanAssistFitSkillHeroIndex(int camp, int heroId) {
        // Searches reality data, not virtual data, and returns the slot id of the first match or
        // -1. If a hero id appears twice, only the first slot is found.
        BattleData[] heroBds = BattleGlobe.GetInstance().GetRealityCampHeroBattleDatas(camp);
        foreach (BattleData bd in heroBds) {
            if (!bd.IsEmpty && bd.heroId == heroId && bd.IsCanAssistFitSkill) {
                return bd.id;
            }
        }
        return -1;
    }
    /// <summary>
    /// 获取攻击对象target数组
    /// </summary>
    /// <returns>The battle aim indexs.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    /// <param name="attackType">Attack type.</param>
    /// <param name="attackIndex">Attack index.</param>
    public int[] GetBattleSelectAim(int skillId, int aimCamp, int attackCamp, int attackIndex, int attackType, int parameter, EnumBattleHurtType battleHurtType) {
        // Maps the aim type to a picker. Team rows and columns pass aimCamp, which
        // GetBattleAimCamp sets to the attacker's camp for those types, so those pickers anchor on
        // the attacker's own index. SELF_ADJUST and MACHINE_SINGLE_VARIABLE pass the parameter as
        // the front rate. Unknown types fall back to a single aim.
        switch (attackType) {
            case (int)AimType.SELF:// 技能对象：自己

                return new int[1] { attackIndex };
            case (int)AimType.SINGLE:// 技能对象：单体

                return getSelectAim(attackCamp, aimCamp, attackIndex, battleHurtType);
            case (int)AimType.TEAM_RANDOM_ALL:// 技能对象：己方全体

                return getAllAimActor(attackCamp, attackCamp, battleHurtType);
            case (int)AimType.ENEMY_RANDOM_ALL:// 技能对象：敌方全体

                return getAllAimActor(attackCamp, aimCamp, battleHurtType);
            case (int)AimType.ENEMY_ROWS:// 技能对象：敌方横排

                return getRowsActor(attackCamp, aimCamp, attackIndex, battleHurtType);
            case (int)AimType.ENEMY_COLUMNS:// 技能对象：敌方纵列]

                return getColumnsActor(attackCamp, aimCamp, attackIndex, battleHurtType);
            case (int)AimType.TEAM_ROWS:// 技能对象：己方横排

                return getRowsActor(attackCamp, aimCamp, attackIndex, battleHurtType);
            case (int)AimType.TEAM_COLUMNS:// 技能对象：己方纵列

                return getColumnsActor(attackCamp, aimCamp, attackIndex, battleHurtType);
            case (int)AimType.TEAM_ASSIGN_RANDOM:// 技能对象：己方（前|后）随机多人

                return getRandomActor(attackCamp, attackCamp, parameter, battleHurtType);
            case (int)AimType.ENEMY_ASSIGN_RANDOM:// 技能对象：敌方（前|后）随机多人

                return getRandomActor(attackCamp, aimCamp, parameter, battleHurtType);
            case (int)AimType.TEAM_HP_LOWEST:// 技能对象：己方生命警报（已损伤生命比例最高）

                return getHpLowestActor(attackCamp, attackCamp, battleHurtType);
            case (int)AimType.TEAM_STATE_DEATH:// 技能对象：„己方死亡者一个（除自己,人物只会救活）

                return getDeathActor(attackCamp, attackCamp, battleHurtType);
            case (int)AimType.ENEMY_HP_LOWEST:// 技能对象：敌方残血警报（已损伤生命比例最高）

                return getHpLowestActor(attackCamp, aimCamp, battleHurtType);
            case (int)AimType.TEAM_EXCLUDE_BUFF:// 技能对象：己方指定（系）buff随机多人

                return getExcludeBuffActor(attackCamp, skillId, attackCamp, parameter, battleHurtType);
            case (int)AimType.ENEMY_EXCLUDE_BUFF:// 技能对象：敌方指定（系）buff随机多人

                return getExcludeBuffActor(attackCamp, skillId, aimCamp, parameter, battleHurtType);
            case (int)AimType.MACHINE_SINGLE:// 技能对象：敌方机甲单人

                return getMachineSingleActor(attackCamp, aimCamp, battleHurtType);
            case (int)AimType.MACHINE_GROUP:// 技能对象：敌方机甲全体

                return getMachineGroupActor(attackCamp, aimCamp, battleHurtType);
            case (int)AimType.SELF_ADJUST:// 技能对象：按自己前后位置相反

                return getSelectAim(attackCamp, aimCamp, attackIndex, battleHurtType, parameter);
            case (int)AimType.ENEMY_FIRST_LINE:// 技能对象：优先敌方前排

                return getPriorityRowActor(attackCamp, aimCamp, attackIndex, battleHurtType, true);
            case (int)AimType.ENEMY_LATER_LINE:// 技能对象：优先敌方后排

                return getPriorityRowActor(attackCamp, aimCamp, attackIndex, battleHurtType, false);
            case (int)AimType.MACHINE_SINGLE_VARIABLE:// 技能对象：可变机甲单体

                return getMachineSingleActor(attackCamp, aimCamp, battleHurtType, parameter);
            default:
                break;
        }
        //默认返回，去除编译器报错
        return getSelectAim(attackCamp, aimCamp, attackIndex, battleHurtType);
    }
    /// <summary>
    /// 根据Id区分技能对象所在阵营
    /// </summary>
    /// <returns>The battle aim camp.</returns>
    /// <param name="attackCamp">Camp.</param>
    /// <param name="type">Type.</param>
    public int GetBattleAimCamp(int attackCamp, int type){
        // Own-side aim types return attackCamp, and every other type, unknown ones included,
        // returns the opposite camp. GetBattleSelectAim depends on this when it passes aimCamp to
        // the team row and column pickers.
        if (type == (int)AimType.SELF) { return attackCamp; }
        if (type == (int)AimType.SINGLE) { return otherCamp(attackCamp); }
        if (type == (int)AimType.TEAM_RANDOM_ALL) { return attackCamp; }
        if (type == (int)AimType.ENEMY_RANDOM_ALL) { return otherCamp(attackCamp); }
        if (type == (int)AimType.ENEMY_ROWS) { return otherCamp(attackCamp); }
        if (type == (int)AimType.ENEMY_COLUMNS) { return otherCamp(attackCamp); }
        if (type == (int)AimType.TEAM_ROWS){ return attackCamp;}
        if (type == (int)AimType.TEAM_COLUMNS){ return attackCamp;}
        if (type == (int)AimType.TEAM_ASSIGN_RANDOM) { return attackCamp; }
        if (type == (int)AimType.ENEMY_ASSIGN_RANDOM) { return otherCamp(attackCamp); }
        if (type == (int)AimType.TEAM_HP_LOWEST) { return attackCamp; }
        if (type == (int)AimType.TEAM_STATE_DEATH) { return attackCamp; }
        if (type == (int)AimType.ENEMY_HP_LOWEST) { return otherCamp(attackCamp); }
        if (type == (int)AimType.TEAM_EXCLUDE_BUFF) { return attackCamp; }
        if (type == (int)AimType.ENEMY_EXCLUDE_BUFF) { return otherCamp(attackCamp); }
        if (type == (int)AimType.MACHINE_SINGLE) { return otherCamp(attackCamp); }
        if (type == (int)AimType.MACHINE_GROUP) { return otherCamp(attackCamp); }
        if (type == (int)AimType.SELF_ADJUST){ return otherCamp(attackCamp); }
        if (type == (int)AimType.ENEMY_FIRST_LINE){ return otherCamp(attackCamp); }
        if (type == (int)AimType.ENEMY_LATER_LINE){ return otherCamp(attackCamp); }
        if (type == (int)AimType.MACHINE_SINGLE_VARIABLE){ return otherCamp(attackCamp); }
        return otherCamp(attackCamp);
    }
    /// <summary>
    /// 获取混乱buff攻击自己阵营的目标给战报
    /// </summary>
    /// <returns>The buff confusion select attack aim battle data.</returns>
    /// <param name="attackCamp">Act camp.</param>
    /// <param name="attackIndex">Act index.</param>
    public BattleData GetBuffConfusionSelectAttackAimBattleData(int attackCamp, int attackIndex, EnumBattleHurtType attackBattleHurtType) {
        // If HalfRandom succeeds, picks uniformly among members of the attacker's own camp,
        // excluding the attacker, that pass isActorCanAim as same-camp targets. With no such
        // member, or if HalfRandom fails, it takes element 0 of the normal single-aim pick on the
        // enemy camp.
        List<BattleData> allHurtTypeCanAims = new List<BattleData>();
        if (Function.HalfRandom()) {
            for (int index = 0; index < 5; index++) {
                BattleData tempBattleData = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(attackCamp, index);
                if (!tempBattleData.IsEmpty) {
                    if (!(tempBattleData.camp == attackCamp && tempBattleData.id == attackIndex)) {
                        if (isActorCanAim(attackCamp, attackCamp, index, attackBattleHurtType)) {
                            allHurtTypeCanAims.Add(tempBattleData);
                        }
                    }
                }
            }
            if (allHurtTypeCanAims.Count == 0) {
                int random = getSelectAim(attackCamp, otherCamp(attackCamp), attackIndex, attackBattleHurtType)[0];
                return BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(otherCamp(attackCamp), random);
            }
            int index2 = UnityEngine.Random.Range(0, allHurtTypeCanAims.Count);
            return allHurtTypeCanAims[index2];
        } else {
            int random = getSelectAim(attackCamp, otherCamp(attackCamp), attackIndex, attackBattleHurtType)[0];
            return BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(otherCamp(attackCamp), random);
        }
    }

    /// <summary>
    /// Camp 1 maps to 0, and any other value, 0 included, maps to 1.
    /// </summary>
    private int otherCamp(int camp) {
        if (camp == 1) {
            return 0;
        }
        return 1;
    }
    #region 基本战斗目标选取方法，在此基础上再封装出ai中的选取方法
    /// <summary>
    /// 判断某个Camp某个Index的目标是否是可操作目标
    /// </summary>
    /// <returns><c>true</c>, if actor can aim was ised, <c>false</c> otherwise.</returns>
    /// <param name="index">Index.</param>
    private bool isActorCanAim(int attackCamp, int aimCamp, int index, EnumBattleHurtType battleHurtType) {
        // An empty slot is never an aim. Non-damaging skills check buff eligibility on the own
        // side and debuff eligibility on the other. Damaging skills check only IsCanBeHurtAim,
        // whatever the camp.
        BattleData battleData = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(aimCamp, index);
        if (!battleData.IsEmpty) {
            if (battleHurtType == EnumBattleHurtType.NONE) {
                if (attackCamp == aimCamp) {
                    return battleData.IsCanBeBuffAim;
                }
                return battleData.IsCanBeDebuffAim;
            } else {
                return battleData.IsCanBeHurtAim;
            }
        }
        return false;
    }
    /// <summary>
    /// 获取全体目标
    /// </summary>
    /// <returns>The all aim actor.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    /// <param name="battleHurtType">Battle hurt type.</param>
    private int[] getAllAimActor(int attackCamp, int aimCamp, EnumBattleHurtType battleHurtType) {
        // Returns every eligible slot from 0 to 4 in ascending order, or a zero-length array when
        // none qualify.
        List<int> results = new List<int>();
        for (int i = 0; i < 5; i++) {
            if (isActorCanAim(attackCamp, aimCamp, i, battleHurtType)) {
                results.Add(i);
            }
        }
        return results.ToArray();
    }
    /// <summary>
    /// 获取横排目标数组
    /// </summary>
    /// <returns>The rows actor.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    private int[] getRowsActor(int attackCamp, int aimCamp, int attackIndex, EnumBattleHurtType battleHurtType) {
        // The anchor is the attacker's own index for same-camp use, otherwise a single-aim pick on
        // the enemy side. Slots 0-1 form one row and slots 2-4 the other, so an anchor of 3 yields
        // the eligible slots among 2, 3 and 4.
        int index = 0;
        if (attackCamp == aimCamp) {
            index = attackIndex;
        } else {
            int[] result = getSelectAim(attackCamp, aimCamp, attackIndex, battleHurtType);
            if (result.Length == 0) {
                return new int[0] { };
            }
            index = result[0];
        }
        int min = 0;
        int max = 0;
        if (index >= 2) {
            min = 2;
            max = 5;
        } else {
            min = 0;
            max = 2;
        }
        List<int> results = new List<int>();
        for (int i = min; i < max; i++) {
            if (isActorCanAim(attackCamp, aimCamp, i, battleHurtType)) {
                results.Add(i);
            }
        }
        return results.ToArray();
    }
    private int[] getPriorityRowActor(int attackCamp, int aimCamp, int attackIndex, EnumBattleHurtType battleHurtType, bool priorityFont) {
        // Chooses the preferred row when both rows have eligible slots, otherwise whichever row
        // has any, and returns all eligible slots of that row. For example, priorityFont true with
        // slots 1 and 3 eligible gives [1]; with only slot 3 eligible it gives [3].
        bool isZeroBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 0, battleHurtType);
        bool isOneBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 1, battleHurtType);
        bool isTwoBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 2, battleHurtType);
        bool isThreeBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 3, battleHurtType);
        bool isFourBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 4, battleHurtType);
        if (!isZeroBattleDataCanAim && !isOneBattleDataCanAim && !isTwoBattleDataCanAim && !isThreeBattleDataCanAim && !isFourBattleDataCanAim) {
            return new int[0] { };
        }
        bool front = false;
        if (isZeroBattleDataCanAim || isOneBattleDataCanAim) {
            if (isTwoBattleDataCanAim || isThreeBattleDataCanAim || isFourBattleDataCanAim) {
                front = priorityFont;
            } else {
                front = true;
            }
        } else if (isTwoBattleDataCanAim || isThreeBattleDataCanAim || isFourBattleDataCanAim) {
            front = false;
        }
        List<int> temp = new List<int>();
        if (front) {
            if (isZeroBattleDataCanAim) {
                temp.Add(0);
            }
            if (isOneBattleDataCanAim) {
                temp.Add(1);
            }
        } else {
            if (isTwoBattleDataCanAim) {
                temp.Add(2);
            }
            if (isThreeBattleDataCanAim) {
                temp.Add(3);
            }
            if (isFourBattleDataCanAim) {
                temp.Add(4);
            }
        }
        return temp.ToArray();
    }
    /// <summary>
    /// 获取纵列目标数组
    /// </summary>
    /// <returns>The columns actor.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    private int[] getColumnsActor(int attackCamp, int aimCamp, int attackIndex, EnumBattleHurtType battleHurtType) {
        // Pairs the anchor with one slot of the other row: 0 with 2 or 3, 1 with 3 or 4, 2 with 0,
        // 3 with 0 or 1, 4 with 1. It picks uniformly when both partners are eligible. A same-camp
        // anchor is added without an eligibility check, so attacker index 4 with only slot 1
        // eligible gives [4, 1].
        int target = 0;
        if (attackCamp == aimCamp) {
            target = attackIndex;
        } else {
            int[] randomIndex = getSelectAim(attackCamp, aimCamp, attackIndex, battleHurtType);
            if (randomIndex.Length == 0) {
                return new int[0] { };
            }
            target = randomIndex[0];
        }
        bool zeroActorIsCanAim = isActorCanAim(attackCamp, aimCamp, 0, battleHurtType);
        bool oneActorIsCanAim = isActorCanAim(attackCamp, aimCamp, 1, battleHurtType);
        bool twoActorIsCanAim = isActorCanAim(attackCamp, aimCamp, 2, battleHurtType);
        bool threeActorIsCanAim = isActorCanAim(attackCamp, aimCamp, 3, battleHurtType);
        bool fourActorIsCanAim = isActorCanAim(attackCamp, aimCamp, 4, battleHurtType);
        List<int> results = new List<int>();
        results.Add(target);
        if (target == 0) {
            if (twoActorIsCanAim && threeActorIsCanAim) {
                results.Add(UnityEngine.Random.Range(2, 4));
            } else if (twoActorIsCanAim) {
                results.Add(2);
            } else if (threeActorIsCanAim) {
                results.Add(3);
            }
        } else if (target == 1) {
            if (threeActorIsCanAim && fourActorIsCanAim) {
                results.Add(UnityEngine.Random.Range(3, 5));
            } else if (threeActorIsCanAim) {
                results.Add(3);
            } else if (fourActorIsCanAim) {
                results.Add(4);
            }
        } else if (target == 2) {
            if (zeroActorIsCanAim) {
                results.Add(0);
            }
        } else if (target == 3) {
            if (zeroActorIsCanAim && oneActorIsCanAim) {
                results.Add(UnityEngine.Random.Range(0, 2));
            } else if (zeroActorIsCanAim) {
                results.Add(0);
            } else if (oneActorIsCanAim) {
                results.Add(1);
            }
        } else if (target == 4) {
            if (oneActorIsCanAim) {
                results.Add(1);
            }
        }
        return results.ToArray();
    }
    /// <summary>
    /// 随机区定数量的多个目标
    /// </summary>
    /// <returns>The random actor.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    /// <param name="aimCount">Aim count.</param>
    private int[] getRandomActor(int attackCamp, int aimCamp, int aimCount, EnumBattleHurtType battleHurtType) {
        // Draws without replacement from the eligible slots, capped at the number eligible. For
        // example, aimCount 3 with slots 0, 2 and 4 eligible returns all three in random order,
        // and an aimCount of 0 or less returns an empty array.
        List<int> sourceList = new List<int>();
        for (int i = 0; i < 5; i++) {
            if (isActorCanAim(attackCamp, aimCamp, i, battleHurtType)) {
                sourceList.Add(i);
            }
        }
        if (aimCount > sourceList.Count) {
            aimCount = sourceList.Count;
        }
        List<int> results = new List<int>();
        for (int i = 0; i < aimCount; i++) {
            int index = UnityEngine.Random.Range(0, sourceList.Count);
            results.Add(sourceList[index]);
            sourceList.RemoveAt(index);
        }
        return results.ToArray();
    }
    /// <summary>
    /// 获取生命最低残血目标
    /// </summary>
    /// <returns>The hp lowest actor.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    /// <param name="battleHurtType">Battle hurt type.</param>
    private int[] getHpLowestActor(int attackCamp, int aimCamp, EnumBattleHurtType battleHurtType) {
        // Picks the eligible slot with the smallest hpLossPercentage; the strict comparison keeps
        // the earlier slot on a tie. Returns one id or an empty array.
        BattleData loseHpPercentage = null;
        for (int i = 0; i < 5; i++) {
            if (isActorCanAim(attackCamp, aimCamp, i, battleHurtType)) {
                BattleData tempLosePercentage = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(aimCamp, i);
                if (loseHpPercentage == null || tempLosePercentage.hpLossPercentage < loseHpPercentage.hpLossPercentage) {
                    loseHpPercentage = tempLosePercentage;
                }
            }
        }
        if (loseHpPercentage == null) {
            return new int[0] { };
        } else {
            return new int[1] { loseHpPercentage.id };
        }
    }
    /// <summary>
    /// 获取死亡的目标，如果没有死亡的目标则按顺序判断是否能攻击到生命最低残血的人
    /// </summary>
    /// <returns>The death actor.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    /// <param name="battleHurtType">Battle hurt type.</param>
    private int[] getDeathActor(int attackCamp, int aimCamp, EnumBattleHurtType battleHurtType) {
        // Returns the first dead, non-empty slot without checking isActorCanAim. With no dead hero
        // it falls back to getHpLowestActor.
        BattleData deathBattleData = null;
        for (int i = 0; i < 5; i++) {
            BattleData battleData = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(aimCamp, i);
            if (!battleData.IsEmpty && battleData.isActorDeath) {
                deathBattleData = battleData;
                break;
            }
        }
        if (deathBattleData == null) {
            return getHpLowestActor(attackCamp, aimCamp, battleHurtType);
        } else {
            return new int[1] { deathBattleData.id };
        }
    }
    /// <summary>
    /// 排除指定buff的目标数组
    /// </summary>
    /// <returns>The exclude buff actor.</returns>
    /// <param name="skillId">Skill identifier.</param>
    /// <param name="aimCamp">Aim camp.</param>
    private int[] getExcludeBuffActor(int attackCamp, int skillId, int aimCamp, int num, EnumBattleHurtType battleHurtType) {
        // Column 29 of the skill gives the buff id. Eligible targets without that buff come first.
        // If there are fewer than num of them, all are kept in slot order and the rest is filled
        // at random from targets that have the buff; for example, num 3 with one target without
        // the buff and four with it gives that one plus two random holders.
        List<int> excludeBuffActorIndexs = new List<int>();
        List<int> yesBuffActorIndexs = new List<int>();
        int aimBuffId = int.Parse(DataBase.SelectWhere("Skill", 29, skillId));
        // Returns an empty array when the skill names no buff in column 29.
        if (aimBuffId == 0) {
            return new int[0] { };
        }
        for (int i = 0; i < 5; i++) {
            if (isActorCanAim(attackCamp, aimCamp, i, battleHurtType)) {
                BattleData battleData = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(aimCamp, i);
                Buff[] buffs = battleData.buffList.ToArray();
                bool isHaveBuffId = false;
                foreach (Buff buff in buffs) {
                    if (buff.buffId == aimBuffId) {
                        isHaveBuffId = true;
                        break;
                    }
                }
                if (!isHaveBuffId) {
                    excludeBuffActorIndexs.Add(battleData.id);
                } else {
                    yesBuffActorIndexs.Add(battleData.id);
                }
            }
        }
        if (excludeBuffActorIndexs.Count < num) {/**不够num人的情况下差值优先补充没有此buff的人，然后补充已有此buff的人**/
            int[] result1 = excludeBuffActorIndexs.ToArray();
            int[] result2 = GetRandomList(yesBuffActorIndexs, num - excludeBuffActorIndexs.Count);
            int[] result3 = new int[result1.Length + result2.Length];
            for (int l = 0; l < result1.Length; l++) {
                result3[l] = result1[l];
            }
            for (int l = 0; l < result2.Length; l++) {
                result3[result1.Length + l] = result2[l];
            }
            return result3;
        } else {
            return GetRandomList(excludeBuffActorIndexs, num);
        }
    }
    /// <summary>
    /// 随机列表里的目标
    /// </summary>
    /// <returns>The random list.</returns>
    /// <param name="randomList">Random list.</param>
    /// <param name="count">Count.</param>
    private int[] GetRandomList(List<int> randomList, int count) {
        // Returns the whole list in its current order when it has fewer than count entries.
        // Otherwise it draws count entries at random and removes each from the list passed in, so
        // the caller's list is changed.
        if (randomList.Count < count) {
            return randomList.ToArray();
        } else {
            List<int> results = new List<int>();
            for (int l = 0; l < count; l++) {
                int index = UnityEngine.Random.Range(0, randomList.Count);
                results.Add(randomList[index]);
                randomList.Remove(randomList[index]);
            }
            return results.ToArray();
        }
    }
    /// <summary>
    /// 获取机甲单体目标
    /// </summary>
    /// <returns>The machine single actor.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    /// <param name="fontRandom">Front random.</param>
    private int[] getMachineSingleActor(int attackCamp, int aimCamp, EnumBattleHurtType battleHurtType, float fontRandom = 10000f) {
        // Chooses the front row (0-1) or back row (2-4) as getPriorityRowActor does, but when both
        // rows are eligible it decides with a Function.IntRandom roll at fontRandom. It then
        // returns one uniform pick from that row's eligible slots; for example, a back row with
        // slots 2 and 4 eligible returns 2 or 4 at even odds.
        bool isZeroBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 0, battleHurtType);
        bool isOneBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 1, battleHurtType);
        bool isTwoBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 2, battleHurtType);
        bool isThreeBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 3, battleHurtType);
        bool isFourBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 4, battleHurtType);
        if (!isZeroBattleDataCanAim && !isOneBattleDataCanAim && !isTwoBattleDataCanAim && !isThreeBattleDataCanAim && !isFourBattleDataCanAim) {
            return new int[0] { };
        }
        bool front = false;
        if (isZeroBattleDataCanAim || isOneBattleDataCanAim) {
            if (isTwoBattleDataCanAim || isThreeBattleDataCanAim || isFourBattleDataCanAim) {
                front = Function.IntRandom(fontRandom);
            } else {
                front = true;
            }
        } else if (isTwoBattleDataCanAim || isThreeBattleDataCanAim || isFourBattleDataCanAim) {
            front = false;
        }
        if (front) {
            if (isZeroBattleDataCanAim && isOneBattleDataCanAim) {
                return new int[1] { UnityEngine.Random.Range(0, 2) };
            } else if (isZeroBattleDataCanAim) {
                return new int[1] { 0 };
            } else if (isOneBattleDataCanAim) {
                return new int[1] { 1 };
            } else {
                return new int[0] { };
            }
        } else {
            if (isTwoBattleDataCanAim && isThreeBattleDataCanAim && isFourBattleDataCanAim) {
                return new int[1] { UnityEngine.Random.Range(2, 5) };
            } else if (isTwoBattleDataCanAim && isThreeBattleDataCanAim) {
                return new int[1] { UnityEngine.Random.Range(2, 4) };
            } else if (isThreeBattleDataCanAim && isFourBattleDataCanAim) {
                return new int[1] { UnityEngine.Random.Range(3, 5) };
            } else if (isTwoBattleDataCanAim && isFourBattleDataCanAim) {
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    return new int[1] { 2 };
                } else {
                    return new int[1] { 4 };
                }
            } else if (isTwoBattleDataCanAim) {
                return new int[1] { 2 };
            } else if (isThreeBattleDataCanAim) {
                return new int[1] { 3 };
            } else if (isFourBattleDataCanAim) {
                return new int[1] { 4 };
            } else {
                return new int[0] { };
            }
        }
    }
    /// <summary>
    /// 获取机甲群体目标
    /// </summary>
    /// <returns>The machine group actor.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    /// <param name="battleHurtType">Battle hurt type.</param>
    private int[] getMachineGroupActor(int attackCamp, int aimCamp, EnumBattleHurtType battleHurtType) {
        // Gives the same result as getAllAimActor for the aim camp.
        return getAllAimActor(attackCamp, aimCamp, battleHurtType);
    }
    /// <summary>
    /// 处理可选择攻击目标的情况
    /// </summary>
    /// <returns>The select aim.</returns>
    /// <param name="aimCamp">Aim camp.</param>
    /// <param name="attackerIndex">Attacker index.</param>
    /// <param name="battleHurtType">Battle hurt type.</param>
    /// <param name="fontRandom">Defalue is 10000 front</param>
    private int[] getSelectAim(int attackCamp, int aimCamp, int attackerIndex, EnumBattleHurtType battleHurtType, float fontRandom = 10000f) {
        // Rolls front once per call with Function.IntRandom(fontRandom). Attackers at 0 or 2
        // prefer slots 0 and 2, then 1 and 3, then 4; attackers at 1 or 4 prefer 1 and 4, then 0
        // and 3, then 2. When both slots of a preferred pair are eligible, front picks the first
        // of the two. Any other index, such as 3, goes to the row-based branch further down.
        bool isZeroBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 0, battleHurtType);
        bool isOneBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 1, battleHurtType);
        bool isTwoBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 2, battleHurtType);
        bool isThreeBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 3, battleHurtType);
        bool isFourBattleDataCanAim = isActorCanAim(attackCamp, aimCamp, 4, battleHurtType);
        if (!isZeroBattleDataCanAim && !isOneBattleDataCanAim && !isTwoBattleDataCanAim && !isThreeBattleDataCanAim && !isFourBattleDataCanAim) {
            return new int[0] { };
        }
        bool front = Function.IntRandom(fontRandom);
        if (attackerIndex == 0 || attackerIndex == 2) {
            if (isZeroBattleDataCanAim && isTwoBattleDataCanAim) {
                if (front) {
                    return new int[1] { 0 };
                } else {
                    return new int[1] { 2 };
                }
            } else if (isZeroBattleDataCanAim) {
                return new int[1] { 0 };
            } else if (isTwoBattleDataCanAim) {
                return new int[1] { 2 };
            }
            if (isOneBattleDataCanAim && isThreeBattleDataCanAim) {
                if (front) {
                    return new int[1] { 1 };
                } else {
                    return new int[1] { 3 };
                }
            } else if (isOneBattleDataCanAim) {
                return new int[1] { 1 };
            } else if (isThreeBattleDataCanAim) {
                return new int[1] { 3 };
            }
            // Reached only when slot 4 is the sole eligible slot, since the check above guarantees
            // that some slot is eligible.
            return new int[1] { 4 };
        }
        if (attackerIndex == 1 || attackerIndex == 4) {
            if (isOneBattleDataCanAim && isFourBattleDataCanAim) {
                if (front) {
                    return new int[1] { 1 };
                } else {
                    return new int[1] { 4 };
                }
            } else if (isOneBattleDataCanAim) {
                return new int[1] { 1 };
            } else if (isFourBattleDataCanAim) {
                return new int[1] { 4 };
            }
            if (isZeroBattleDataCanAim && isThreeBattleDataCanAim) {
                if (front) {
                    return new int[1] { 0 };
                } else {
                    return new int[1] { 3 };
                }
            } else if (isZeroBattleDataCanAim) {
                return new int[1] { 0 };
            } else if (isThreeBattleDataCanAim) {
                return new int[1] { 3 };
            }
            // As above, this is reached only when slot 2 is the sole eligible slot.
            return new int[1] { 2 };
        }
        // For other attacker indices, when the front row has an eligible slot and slot 3 is
        // eligible, front decides between a front-row pick and slot 3; without slot 3 the front
        // row is used. With no eligible front-row slot the order is 3, then 2, then 4.
        if (isZeroBattleDataCanAim || isOneBattleDataCanAim) {
            if (isThreeBattleDataCanAim) {
                if (front) {
                    if (isZeroBattleDataCanAim && isOneBattleDataCanAim) {
                        return new int[1] { UnityEngine.Random.Range(0, 2) };
                    } else if (isZeroBattleDataCanAim) {
                        return new int[1] { 0 };
                    } else if (isOneBattleDataCanAim) {
                        return new int[1] { 1 };
                    } else {
                        return new int[0] { };
                    }
                } else {
                    return new int[1] { 3 };
                }
            } else {
                if (isZeroBattleDataCanAim && isOneBattleDataCanAim) {
                    return new int[1] { UnityEngine.Random.Range(0, 2) };
                } else if (isZeroBattleDataCanAim) {
                    return new int[1] { 0 };
                } else if (isOneBattleDataCanAim) {
                    return new int[1] { 1 };
                } else {
                    return new int[0] { };
                }
            }
        } else {
            if (isThreeBattleDataCanAim) {
                return new int[1] { 3 };
            } else {
                if (isTwoBattleDataCanAim) {
                    return new int[1] { 2 };
                } else if (isFourBattleDataCanAim) {
                    return new int[1] { 4 };
                } else {
                    return new int[0] { };
                }
            }
        }
    }
    #endregion
    // 计算治疗结果
    public float CalcCure(BattleData attacker, BattleData beatener, float baseCure) {
        // Scales the base by 10000 plus the healer's cure rate minus the target's cure resistance,
        // through ConvertToPercentage. For example, a cure rate of 2000 and a resistance of 500
        // give an argument of 11500.
        return baseCure * Function.ConvertToPercentage(10000f + (float)attacker.iCureAttRate - (float)beatener.iCureDefRate);
    }
    // 计算命中
    public bool CalcHit(BattleData attacker, BattleData beatener, float skillBaseHit, int random = -1) {
        // The rate is 9500 plus hit, minus dodge, plus the skill's base hit, clamped to
        // 2500-10000. With a supplied random, the attack hits when the rate exceeds it: hit 300,
        // dodge 1000 and skill 0 give 8800, so random 9000 misses and 8000 hits. With random -1 it
        // rolls Function.IntRandom instead.
        float hitPercentage = 9500f + attacker.iHitRate - beatener.iDodgeRate + skillBaseHit;
        hitPercentage = Mathf.Min(10000f, Mathf.Max(2500f, hitPercentage));
        if (random != -1) {
            if (hitPercentage > (float)random) {
                return true;
            }
            return false;
        }
        if (Function.IntRandom(hitPercentage)) {
            return true;
        }
        return false;
    }
    // 计算暴击
    public bool CalcCrit(BattleData attacker, BattleData beatener, int random = -1) {
        // The rate is 1000 plus crit minus crit defence, clamped to 0-7500. For example, 2000 and
        // 500 give 2500, so a random of 2400 crits. A supplied random is compared as in CalcHit.
        float critPercentage = 1000f + attacker.iCritRate - beatener.iCritDefRate;
        critPercentage = Mathf.Min(7500f, Mathf.Max(0f, critPercentage));
        if (random != -1) {
            if (critPercentage > (float)random) {
                return true;
            }
            return false;
        }
        if (Function.IntRandom(critPercentage)) {
            return true;
        }
        return false;
    }
    // 计算治疗暴击
    public bool CalcCureCrit(BattleData attacker) {
        // Only the healer's stats count: 1000 plus a third of iCritRate, clamped to 0-7500 and
        // always rolled with Function.IntRandom. For example, an iCritRate of 3000 gives 2000.
        float critPercentage = 1000f + attacker.iCritRate / 3f;
        critPercentage = Mathf.Min(7500f, Mathf.Max(0f, critPercentage));
        if (Function.IntRandom(critPercentage)) {
            return true;
        }
        return false;
    }
    // 计算格挡
    public bool CalcBlock(BattleData attacker, BattleData beatener, int random = -1) {
        // The rate is 1000 plus the target's withstand minus the attacker's accuracy, clamped to
        // 0-7500; withstand 1500 and accuracy 500 give 2000.
        float blockPercentage = 1000f + (beatener.iWithstandRate - attacker.iAccurateRate);
        blockPercentage = Mathf.Min(7500f, Mathf.Max(0f, blockPercentage));
        if (random != -1) {
            if (blockPercentage > (float)random) {
                return true;
            }
            return false;
        }
        if (Function.IntRandom(blockPercentage)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 修正伤害
    /// </summary>
    /// <returns>The revise value.</returns>
    /// <param name="isCrit">是否暴击</param>
    /// <param name="damageValue">Damage value.</param>
    /// <param name="attackType">Attack type.</param>
    public float ReviseCritValue(bool isCrit, float damageValue, EnumBattleHurtType attackType) {
        // Multiplies by 1.5 on crit, whatever the attackType. CalcDamage applies its own crit
        // ratio instead.
        if (isCrit) {
            {
                return damageValue = damageValue * 1.5f;
            }
        }
        return damageValue;
    }
    /// <summary>
    /// 修正格挡伤害
    /// </summary>
    /// <returns>The revise value.</returns>
    /// <param name="isBlock">是否格挡</param>
    /// <param name="damageValue">Damage value.</param>
    /// <param name="attackType">Attack type.</param>
    public float ReviseBlockValue(bool isBlock, float damageValue, EnumBattleHurtType attackType) {
        // Halves the value on block, whatever the attackType.
        if (isBlock) {
            {
                return damageValue = damageValue * 0.5f;
            }
        }
        return damageValue;
    }
    /// <returns>The damage.</returns>
    /// <param name="attacker">Attacker.</param>
    /// <param name="beatener">Beatener.</param>
    /// <param name="hurtType">Hurt type.</param>
    /// <param name="isCrit">是否触发暴击</param>
    /// <param name="isBlock">是否触发格挡</param>
    /// <param name="skillHurtDamageRadio">Skill hurt damage radio.</param>
    public int CalcDamage(BattleData attacker, BattleData beatener, EnumBattleHurtType hurtType, bool isCrit = false, bool isBlock = false, int skillHurtDamageRadio = 10000) {
        // 计算等级压制系数
        float levelPercentage = 10000f;
        // Level pressure applies only when the target's levelPress is non-zero. The attacker's
        // playerLevel minus the target's level is clamped to ±10, multiplied by levelPress, added
        // to 10000 and clamped to 5000-15000. For example, level 30 against 15 with levelPress 200
        // clamps the gap to 10 and gives 12000.
        if (beatener.levelPress != 0) {
            int levelDistance = attacker.playerLevel - beatener.level;
            levelDistance = Mathf.Min(10, Mathf.Max(-10, levelDistance));
            levelPercentage = 10000f + levelDistance * beatener.levelPress;
            levelPercentage = Mathf.Min(15000, Mathf.Max(5000, levelPercentage));
        }
        // 计算属性修正系数
        float coefficientRevise = 0;
        float defenderCiefficient = 0;
        // Physical hits gain 3000 against defenderType 2 and magic hits gain 3000 against type 1;
        // other defender types add nothing. For any other hurt type coefficientRevise stays 0, so
        // the computed damage is 0 and only the 10% floor below applies.
        if (hurtType == EnumBattleHurtType.PHYSICS) {
            if (beatener.defenderType == 1) {
                defenderCiefficient = 0;
            } else if (beatener.defenderType == 2) {
                defenderCiefficient = 3000;
            }
            coefficientRevise = 10000f + attacker.iDamageAttRate - beatener.iDamageDefRate + attacker.iPhyDamageAttRate - beatener.iPhyDamageDefRate + defenderCiefficient;
        } else if (hurtType == EnumBattleHurtType.MAGIC) {
            if (beatener.defenderType == 1) {
                defenderCiefficient = 3000;
            } else if (beatener.defenderType == 2) {
                defenderCiefficient = 0;
            }
            coefficientRevise = 10000f + attacker.iDamageAttRate - beatener.iDamageDefRate + attacker.iMagDamageAttRate - beatener.iMagDamageDefRate + defenderCiefficient;
        }
        // Clamped to 0-80000. For example, damage rate 500, defence rate 200 and physical rates
        // 300 and 100 against type 2 give 10000 + 500 - 200 + 300 - 100 + 3000 = 13500.
        coefficientRevise = Mathf.Min(80000, Mathf.Max(0, coefficientRevise));
        // final calc
        float actDefence = beatener.iDef - attacker.iBroken;
        // Armour break lowers the defence but not below 0, and the base damage is attack minus
        // that defence.
        actDefence = Mathf.Max(0, actDefence);
        float baseDamage = attacker.iAtt - actDefence;
        int critRadio = 10000;
        if (isCrit) {
            critRadio = 15000;
        }
        int blockRadio = 10000;
        if (isBlock) {
            blockRadio = 5000;
        }
        // All six factors go through ConvertToPercentage. Crit uses a 15000 ratio and block a 5000
        // ratio in place of 10000.
        float actDamage = baseDamage * Function.ConvertToPercentage(coefficientRevise) * Function.ConvertToPercentage(levelPercentage) * Function.ConvertToPercentage(skillHurtDamageRadio) * Function.ConvertToPercentage(critRadio) * Function.ConvertToPercentage(blockRadio);
        int damage = Function.RoundToInt(actDamage);
        // The damage is drawn between 93.75% and 106.25% of the rounded value, both ends included:
        // 160 becomes an integer from 150 to 170, because UnityEngine.Random.Range excludes its
        // int maximum and one is added. The result is then raised to at least the rounded 10% of
        // iAtt, so iAtt 1000 sets a floor of 100.
        damage = UnityEngine.Random.Range(Mathf.CeilToInt(damage * 0.9375f), Mathf.FloorToInt(damage * 1.0625f) + 1);
        // 战斗伤害为发起攻击者的基础属性10%以上，20180705
        damage = Mathf.Max(Function.RoundToInt(attacker.iAtt * 0.1f), damage);
        // Every call, virtual-mode ones included, appends a formatted line with all inputs and the
        // result to BattleGlobe's DebugBattleRecordList.
        BattleGlobe.GetInstance().DebugBattleRecordList.Add(string.Format(" [#damage{0} actDamage{1} baseDamage{2} coefficientRevise{3} levelPercentage{4} skillHurtDamageRadio{5} critRadio{6} blockRadio{7} attacker.iAtt{8} actDefence{9} defenderCiefficient{10} attCamp{11} attIndex{12} defCamp{13} defIndex{14} attacker.iDamageAttRate{15} beatener.iDamageDefRate{16} attacker.iPhyDamageAttRate{17} beatener.iPhyDamageDefRate{18} attacker.iMagDamageAttRate{19} beatener.iMagDamageDefRate{20} hurtType{21} beatener.defenderType{22} attacker.playerLevel{23} beatener.level{24}# attHp{25} defHp{26} attHeroId{27} defHeroId{28}]", damage, actDamage, baseDamage, coefficientRevise, levelPercentage, skillHurtDamageRadio, critRadio, blockRadio, attacker.iAtt, actDefence, defenderCiefficient, attacker.camp, attacker.id, beatener.camp, beatener.id, attacker.iDamageAttRate, beatener.iDamageDefRate, attacker.iPhyDamageAttRate, beatener.iPhyDamageDefRate, attacker.iMagDamageAttRate, beatener.iMagDamageDefRate, hurtType, beatener.defenderType, attacker.playerLevel, beatener.level, attacker.hp, beatener.hp, attacker.heroId, beatener.heroId));
        return damage;
    }
    #endregion
}
