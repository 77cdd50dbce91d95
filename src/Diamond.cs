/// <summary>
/// Pairs a DiamondType with an optional mission or seven-day reward.
/// </summary>
public class Diamond
{
    public DiamondType type;

    public Task mission;
    public SevenDayReward reward;

    public Diamond(DiamondType type)
    {
        this.type = type;
    }

}
