

/// <summary>
/// Holds one queued attack: the acting hero's camp and slot index, skill id and speed copied from a
/// BattleData, plus the battle time it was saved and its release type. DefenderType looks up the
/// hero's current battle data on every read.
/// </summary>
public class AttackAction
{
	//顺序队列
	public int camp;
	public int index;
	public int skillId;
	//攻击技能id
	public float speed;
	//速度,用来排序.
	public float saveTime = 0f;//保存玩家准备技能时间.
	public SkillIconType type;
	//技能释放类型 1 普通攻击 2 技能 0 无 ( 无 是点击过程中未选择 )
	public bool isPlayerClicked = false;

	//实际攻击技能和动作读表,cd时间,仍然读表,并且真实被技能阻止概率也读表,程序控制的有click->save->exct的过程,放置显示问题,只有一个技能加入,竞技场战报中没有此过程
	public AttackAction ()
	{
		
	}

	public AttackAction (BattleData battleData)
	{
		this.camp = battleData.camp;
		this.index = battleData.id;
		this.skillId = battleData.attackid;
		this.speed = battleData.iSpeed;
	}

	public EnumBattleHurtType DefenderType {
		get {
			BattleData battleData = BattleGlobe.GetInstance ().GetRealityCampHeroBattleData (camp, index);
			return (EnumBattleHurtType)battleData.defenderType;
		}
	}
}
