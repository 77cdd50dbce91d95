/*
 * Builds one grab target from a server Hashtable by casting fixed keys; UIOre creates one for each
 * listed enemy.
 */
using System;
using System.Collections;

public class OreData
{
    public int chipid;
    public int icon;
    public int id;
    public int level;
    public string name;
    public float odds;
    public EnumEnemyType type;

    public OreData(Hashtable data)
    {
        chipid = (int)data["chipId"];
        icon = (int)data["icon"];
        id = (int)data["id"];
        level = (int)data["level"];
        name = (string)data["name"];
        // Convert.ToSingle accepts any boxed number, so 35 stored here becomes 0.35f.
        odds = Convert.ToSingle(data["odds"]) / 100f;
        type = (EnumEnemyType)(int)data["type"];
    }
}
