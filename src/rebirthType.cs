/// <summary>
/// Kind of a rebirth skill effect, stored in SkillData.effectRebirthType: REVIVE brings a dead
/// fighter back, RESUSCITATION only heals a living one.
/// </summary>
public enum rebirthType
{
	REVIVE = 1,
	RESUSCITATION = 2,
}
