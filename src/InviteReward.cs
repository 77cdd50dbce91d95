/*
 * Copies an invite reward record from a server hashtable into public fields; every key is cast
 * directly, so a missing or differently typed value throws during construction.
 */
using System.Collections;

public class InviteReward
{
    public int id;
    public int userId;
    public int sendServerId;
    public int sendUserId;
    public int status;
    public int sendTime;
    public int getTime;
    public int coin;
    public string sendName;

    public InviteReward( Hashtable data )
    {
        this.id = (int)data[ "id" ];
        this.userId = (int)data[ "userId" ];
        this.sendServerId = (int)data[ "sendServerId" ];
        this.sendUserId = (int)data[ "sendUserId" ];
        this.status = (int)data[ "status" ];
        this.sendTime = (int)data[ "sendTime" ];
        this.getTime = (int)data[ "getTime" ];
        this.coin = (int)data[ "coin" ];
        this.sendName = (string)data[ "sendName" ];
    }
}
