/*
 * Holds a mission event definition read from a server hashtable. Every key is read through
 * HashUtil.TryGetValue rather than a direct cast, so none is required, and the key names match the
 * field names one to one.
 */
using System.Collections;

public class MissionEvent
{
    public int id;
    public int startTime;
    public int endTime;
    public int countType;
    public int vipLevelLimit;
    public int prizeNum;
    public string desc;
    public int prizeItemId;
    public int battleId;
    public int pendTime;
    public int pstartTime;
    public string optCode;
    public int levelLimit;
    public int count;
    public int aftTaskId;
    public int ext;
    public int type;
    public int preTaskId;
    public string name;
    public int prizeType;

    public MissionEvent( Hashtable table )
    {
        // A null table yields an event with all fields at their defaults: zero for numbers and
        // null for strings.
        if( table == null )
        {
            return;
        }

        HashUtil.TryGetValue( table, "id", ref id );
        HashUtil.TryGetValue( table, "startTime", ref startTime );
        HashUtil.TryGetValue( table, "endTime", ref endTime );
        HashUtil.TryGetValue( table, "countType", ref countType );
        HashUtil.TryGetValue( table, "vipLevelLimit", ref vipLevelLimit );
        HashUtil.TryGetValue( table, "prizeNum", ref prizeNum );
        HashUtil.TryGetValue( table, "desc", ref desc );
        HashUtil.TryGetValue( table, "prizeItemId", ref prizeItemId );
        HashUtil.TryGetValue( table, "battleId", ref battleId );
        HashUtil.TryGetValue( table, "pendTime", ref pendTime );
        HashUtil.TryGetValue( table, "pstartTime", ref pstartTime );
        HashUtil.TryGetValue( table, "optCode", ref optCode );
        HashUtil.TryGetValue( table, "levelLimit", ref levelLimit );
        HashUtil.TryGetValue( table, "count", ref count );
        HashUtil.TryGetValue( table, "aftTaskId", ref aftTaskId );
        HashUtil.TryGetValue( table, "ext", ref ext );
        HashUtil.TryGetValue( table, "type", ref type );
        HashUtil.TryGetValue( table, "name", ref name );
        HashUtil.TryGetValue( table, "preTaskId", ref preTaskId );
        HashUtil.TryGetValue( table, "prizeType", ref prizeType );
    }
}
