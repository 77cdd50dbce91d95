/// <summary>
/// Skill icon kind, with SKILL as zero and FIT_SKILL as 1.
/// </summary>
public enum SkillIconType
{
    SKILL = 0,
    FIT_SKILL = 1,
}
