/*
 * Holds the current Battle in a static field and forwards loading, result and replay calls to it.
 * Creat<T> replaces that battle, releasing the previous one first. getType decides by dungeon type
 * whether each camp's actors are placed in position or start offset to run in. Record rebuilds a
 * battle of the recorded dungeon type for replay and picks its scene name. The forwarding methods
 * need Creat to have run first, because battleInfo starts null.
 */
using UnityEngine;
using System.Collections;

public class BattleInfoManager 
{
    public BattleInfoManager()
	{
		
	}

    /// <summary>
    /// Null until Creat runs and again after Release.
    /// </summary>
    private static Battle battleInfo = null;
    
    //释放实例
    public static void Release() 
    {
        // Throws when no battle exists; Creat checks for null before calling it.
        battleInfo.Release();
        battleInfo = null;
    }
    
	/// <summary>
	/// BattleGlobe's current dungeon, read by getType.
	/// </summary>
	private static Dungeon dungeon { get { return BattleGlobe.GetInstance().dungeon; } }
    
	public static void LoadPlayer()
	{
        battleInfo.LoadPlayer(getType(BattleGlobe.CAMP_PLAYER));
    }
    public static void LoadPlayer(EnumActorPosType type)
    {
        battleInfo.LoadPlayer(type);
    }
    public static void LoadEnemy() 
    {       
        battleInfo.LoadEnemy(getType(BattleGlobe.CAMP_ENEMY));      
    }
    public static void LoadSweepEnemy()
    {
        battleInfo.LoadSweepEnemy(getType(BattleGlobe.CAMP_ENEMY));
    }

    public static void LoadEnemy(EnumActorPosType type)
    {
        battleInfo.LoadEnemy(type);
    }

    public static void BattleResult(EnumBattleResult battleResult)
    {
        battleInfo.ShowBattleResult(battleResult);
    }

    public static void BattleLoadScene() 
    {        
        // Turns the Map renderers back on after BattleEnd hid them and moves the map to the
        // origin. Each call adds another Map component and stores it as mapScript.
        GameObject go = GameObject.Find("Map");
        Renderer[] mapRenderer = go.GetComponentsInChildren<Renderer>();//关闭场景背景的隐藏
        foreach (Renderer r in mapRenderer)
        {
            r.enabled = true;
        }
        go.transform.position = Vector3.zero;
        BattleGlobe.GetInstance().mapScript = go.AddComponent<Map>();              
        BattleGlobe.GetInstance().mapScript.LoadMap();
    }

    
    //检查验证结果
    public static bool CheckBattleVerifyErr(Hashtable info)
    {
        // Only the key's presence counts, not its value; a true result also shows the message.
        if (info.ContainsKey("verifyErr"))
        {
            UIManager.Message("身上有外挂，惩罚你退出战斗", 3000);
            return true;
        }
        return false;
    }
	
	public static void Record(System.Action load = null)
	{
		// Replays use the first saved record's dungeon info. An unlisted dungeon type leaves
		// battleInfo as it was, which may be null.
		Dungeon dungeon = ReplyManager.GetInstance().GetBattleRecordList()[0].dungeonInfo;
		switch(dungeon.dungeonType)
		{
		case EnumDungeonType.MONSTER:
			Creat<BattleEnemy>();
			break;
		case EnumDungeonType.ARENA:
			Creat<BattleArean>();
			break;
        case EnumDungeonType.ORE:
            Creat<BattleOre>();
            break;
        case EnumDungeonType.SKY:
            Creat<BattleSky>();
            break;
	    case EnumDungeonType.FIRENDBOSS:
            Creat<BattleFriendBoss>();
            break;
		case EnumDungeonType.ACTIVITY:
			Creat<BattleActivity>();
			break;
        case EnumDungeonType.WORLDBOSS:
            Creat<BattleWorldBoss>();
            break;
		}
		battleInfo.battleProcessType = EnumBattleProcessType.REPLY;
		if(dungeon.dungeonType ==  EnumDungeonType.ACTIVITY || dungeon.dungeonType == EnumDungeonType.MONSTER)
		{
			dungeon.sceneName = "Scene-" + DataBase.SelectWhere("Dungeon", 14, dungeon.id);
		}
		else if(dungeon.dungeonType == EnumDungeonType.ARENA)
		{
			dungeon.sceneName = "Scene-luandouxueyuan";
		}
		else if(dungeon.dungeonType == EnumDungeonType.ORE)
		{
			dungeon.sceneName = "Scene-suipianzhan";
		}
		else if(dungeon.dungeonType == EnumDungeonType.SKY)
		{
			// Random.Range with ints excludes the upper bound, so the suffix is 0 to 4.
			dungeon.sceneName = "Scene-tongtianta" + Random.Range(0 , 5);
		}
        else if (dungeon.dungeonType == EnumDungeonType.FIRENDBOSS)
        {
            dungeon.sceneName = "Scene-haoyouBOSS";
        }
        else if (dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
        {
            dungeon.sceneName = "Scene-siwangboss";
        }
		// The new battle's action stays null; only load is passed on.
		battleInfo.LoadBattle(dungeon.sceneName, load);
    }
    
    private static EnumActorPosType getType(int camp) 
    {
        // For these four types the player stands in place while the enemy runs in; all other types
        // place both camps.
        if (dungeon.dungeonType == EnumDungeonType.MONSTER || dungeon.dungeonType == EnumDungeonType.ACTIVITY || dungeon.dungeonType == EnumDungeonType.FIRENDBOSS || dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
        {
            if (camp == BattleGlobe.CAMP_PLAYER)
            {
                return EnumActorPosType.PLACE;
            }
            else
            {
                return EnumActorPosType.NEED_RUN;
            }
        }
        else if (dungeon.dungeonType == EnumDungeonType.ARENA || dungeon.dungeonType == EnumDungeonType.ORE || dungeon.dungeonType == EnumDungeonType.SKY)
        {
            return EnumActorPosType.PLACE;
        }
        else
        {
            return EnumActorPosType.PLACE;
        }
    }

    //创建战斗信息实例
    public static T Creat<T>() where T : Battle,new()
    {
        if (battleInfo != null)
            Release();
        // Creating a battle runs its constructor, which adds Http listeners. Releasing the old
        // battle first removes its listeners before the new one adds its own.
        battleInfo = (Battle)System.Activator.CreateInstance<T>();
        return (T)battleInfo;
    }

    public static T Get<T>() where T : Battle
    {
        // Returns null when no battle exists and throws InvalidCastException when the current
        // battle is of another type.
        return (T)battleInfo;
    }
}
