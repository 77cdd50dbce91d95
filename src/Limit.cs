/*
 * Holds one limit record from the server. The hashtable constructor casts limitId, typeId,
 * limitNum and userId directly, so these must be present, while subId and id are optional.
 */
using System.Collections;

public class Limit
{
    public LimitType typeId;
    public BuyLimit buyLimit;
    public int limitId;
    public int limitNum;
    public int userId;
    public int subId;

    public int Id;

    public Limit()
    {
    }

    public Limit( Hashtable data )
    {
        limitId = (int)data[ "limitId" ];
        typeId = (LimitType)(int)data[ "typeId" ];
        limitNum = (int)data[ "limitNum" ];
        userId = (int)data[ "userId" ];

        // subId is read only when present; otherwise it keeps its default of 0.
        if( data[ "subId" ] != null )
        {
            subId = (int)data[ "subId" ];
        }

        HashUtil.TryGetValue( data, "id", ref Id );
    }
    /// <summary>
    /// 返回是否是新格式的限量推送
    /// </summary>
    public static bool IsNewLimitData( Hashtable t )
    {
        // All three keys must exist; any one missing makes it false.
        return t.ContainsKey( "typeId" ) && t.ContainsKey( "limitId" ) && t.ContainsKey( "userId" );
    }
}
