/// <summary>
/// Fills the core name, skill and transform text for a given star level; the overload with no level
/// fills all three with dashes.
/// </summary>
public class UITransformerEvolutionInfo : BaseTransformerEvolutionInfo
{
    public void InitBaseInfo(int starLv)
    {
        mTxtCore.text = Transformer.UpgradeName(starLv);
        mTxtSkill.text = Transformer.EvolutionSkillDesc(starLv);
        mTxtTransform.text = Transformer.EvolutionTransformDesc(starLv);
    }

    public void InitBaseInfo()
    {
        mTxtCore.text = "---";
        mTxtSkill.text = "---";
        mTxtTransform.text = "---";
    }
}
