/*
 * Holds one map box record copied field by field from a server hashtable, with every key required.
 */
using System.Collections;

public class MapBox
{
    public int id;
    public int sendId;
    public int acceptId;
    public int acceptTime;
    public string code;

    public MapBox( Hashtable data )
    {
        id = (int)data[ "id" ];
        sendId = (int)data[ "sendId" ];
        acceptId = (int)data[ "acceptId" ];
        acceptTime = (int)data[ "acceptTime" ];
        code = (string)data[ "code" ];
    }
}
