/*
 * Groups a seven-day activity reward package: an id, a description and the reward list it
 * receives, kept by reference.
 */
using System.Collections.Generic;

/// <summary>
/// 限时七天活动奖励包类
/// </summary>
public class SevenDayReward
{
	public int id;
	public string desc;
	public List<Reward> rewards;

	public SevenDayReward(int id, string desc, List<Reward> rewards)
	{
		this.id = id;
		this.desc = desc;
		this.rewards = rewards;
	}
}
