/*
 * Holds one dungeon's star count and attempts used, filled from a server hashtable, and derives
 * remaining attempts from the Dungeon table limit.
 */
using System.Collections;

public class BattleCheck
{
	public int id;
	public int start;
	public int time;
	public BattleCheck(int dungeonid)
	{
		id = dungeonid;	
	}
	
	public BattleCheck(Hashtable data)
	{
		id = (int)data["id"]; 	
		start = (int)data["star"]; 	
		time =  (int)data["times"]; 
	}
	
	public int maxTime
	{
		get
		{
			return DataBase.SelectWhereInt("Dungeon",10, id);	//挑战次数
		}
	}
	
	public bool IsFullStar
	{
			get
			{
				return start >= 3;
			}
	}
	
	public int lastTime
	{
		get
		{
			// Clamped at zero: a limit of 5 with 7 used gives 0.
			int res = maxTime - time;
			if(res < 0) res = 0;
			return res;
		}
	}
}
