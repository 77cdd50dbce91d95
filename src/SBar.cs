/// <summary>
/// Plain data holder with three public integers: a type and two time values.
/// </summary>
public class SBar
{
	public int type;

	public int time;

	public int sTime;
}
