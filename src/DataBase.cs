/*
 * Static access to the game's tables plus precomputed skill-effect timings. LoadDataBase must run
 * first: it calls DB.Load and Global.InitConfig, decodes the two editor JSON assets, and fills
 * SkillEffectMap, which both GetSkillEffectTimeStep overloads read. Row lookups either go by key
 * through DB.getTab or scan the row list from GetTabList, matching columns as strings. Keys are
 * strings, so the int overloads turn the number into text before looking it up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class DataBase
{
    public DataBase() { }

    /// <summary>
    /// Decoded contents of Csv/EditorFilm.txt, set by LoadDataBase and not read anywhere else here.
    /// </summary>
    static public Hashtable FilmDB;
    /// <summary>
    /// Maps each skill-effect name to a Hashtable that has hurtTime, buffTime and maxTime, plus
    /// finishTime when the effect has a Finish command.
    /// </summary>
    static Dictionary<string, Hashtable> SkillEffectMap;
    
    public static Hashtable SkillEffectDB = null;

    //加载数据库
    static public void LoadDataBase()
    {
        //db
        DB.Load();
        // config
        Global.InitConfig();

        // Each key of this JSON object names a skill effect and maps to an ArrayList of command
        // Hashtables.
        SkillEffectDB = (Hashtable)JsonSerializer.Decode((Assets.Load("Csv/EditorSkill.txt", typeof(UnityEngine.TextAsset), Global.AssetBundleCsv) as UnityEngine.TextAsset).text);

        FilmDB = (Hashtable)JsonSerializer.Decode((Assets.Load("Csv/EditorFilm.txt", typeof(UnityEngine.TextAsset), Global.AssetBundleCsv) as UnityEngine.TextAsset).text);
        
        SkillEffectMap = new Dictionary<string, Hashtable>();
        foreach (string key in SkillEffectDB.Keys)
        {
            SkillEffectMap[key] = new Hashtable();

            ArrayList effects = (ArrayList)SkillEffectDB[key];
            // Zero acts as "not set yet" for all three timings, so an effect with no matching
            // commands reports 0.
            float hurtTime = 0, buffTime = 0, maxTime = 0;
            foreach (Hashtable effect in effects)
            {
                string commandType = (string)effect["commandType"];
                float startTime = (float)Convert.ToDouble(effect["startTime"]);
                float roundIndex = (float)Convert.ToDouble(effect["roundIndex"]);
                float durationTime = (float)Convert.ToDouble(effect["durationTime"]);
                
                // maxTime ends as the largest startTime plus durationTime. For example, with Hurt
                // 0.5+1.0, Hurt 0.3+0.2 and Finish 2.0+0, maxTime becomes 2.0.
                if (maxTime == 0 || startTime + durationTime > maxTime)
                {
                    maxTime = startTime + durationTime;
                }
                
                // When there are several Finish commands the last one wins; in the example,
                // finishTime is 2.0.
                if(commandType == "Finish")
                {
                    SkillEffectMap[key]["finishTime"] = startTime;
                }
                else if (commandType == "Hurt" && roundIndex == 0)
                {
                    if (hurtTime == 0) hurtTime = startTime;
                    else if (startTime < hurtTime) hurtTime = startTime;
                }
                else if (commandType == "Buff" && roundIndex == 0)
                {
                    if (buffTime == 0) buffTime = startTime;
                    else if (startTime < buffTime) buffTime = startTime;
                }
            }

            SkillEffectMap[key]["hurtTime"] = hurtTime;
            SkillEffectMap[key]["buffTime"] = buffTime;
            SkillEffectMap[key]["maxTime"] = maxTime;
        }
    }

    public static float GetSkillEffectTimeStep(int skillId, string key)
    {
        // Column 9 of the Skill row names the entry in SkillEffectMap.
        string[] columns = SelectWhere("Skill", skillId);
        string keyName = columns[9];

        if (SkillEffectMap.ContainsKey(keyName) && SkillEffectMap[keyName].ContainsKey(key))
        {
            return (float)SkillEffectMap[keyName][key];
        }
        // Returns 0 when the effect or the timing key is absent, which is the same value as an
        // unset timing.
        return 0;
    }

    public static float GetSkillEffectTimeStep(string keyName, string key)
    {
        if (SkillEffectMap.ContainsKey(keyName) && SkillEffectMap[keyName].ContainsKey(key))
        {
            return (float)SkillEffectMap[keyName][key];
        }
        return 0;
    }

    static public List<string[]> GetTabList( string tableName )
    {
        // If this gives null, a list is built from the values of DB.getTab and handed to
        // DB.AppArrayList. If that table is empty, the null result is returned.
        List<string[]> result = DB.getTabArrayList(tableName);

        if (result == null)
        {
            Dictionary<string, string[]> map = DB.getTab(tableName);
            if (map.Count > 0)
            {
                result = new List<string[]>();

                foreach (string[] value in map.Values)
                {
                    result.Add(value);
                }

                DB.AppArrayList( tableName , result );
            }
        }
        return result;
    }


    static public List<string[]> GetTabList(string tableName, int index, string key)
    {
        return GetTabList(tableName, new int[] { index }, new string[] { key });
    }

    /// <summary>
    /// 指定的此表的某行的所有列数据
    /// </summary>
    static public List<string[]> GetTabList(string tableName, int[] index, string[] key)
    {
        // index and key are parallel arrays, and a row is kept only when every listed column
        // equals its key. With empty arrays every row is kept.
        List<string[]> tab = GetTabList( tableName );
        List<string[]> result = new List<string[]>();

        for (int i = 0; i < tab.Count; i++)
        {
            string[] line = tab[i];

            bool isEqual = true;
            for (int j = 0; j < index.Length; j++)
            {
                if (line[index[j]] != key[j])
                {
                    isEqual = false;
                    break;
                }
            }

            if (isEqual)
            {
                result.Add(line);
            }
        }
        return result;
    }

    /// <summary>
    /// 从指定的表中获取所有的指定的列数据
    /// </summary>
    static public string[] SelectWhereCol(string tableName, int indexs)
    {
        // Returns one column from every row, in the order GetTabList gives them.
        List<string[]> tab = GetTabList( tableName );

        string[] result = new string[tab.Count];

        for (int i = 0; i < tab.Count; i++)
        {
            result[i] = tab[i][indexs];
        }

        return result;
    }

    /// <summary>
    /// 指定表中的某行且此行的所有指定列的值符合指定数组里的值
    /// </summary>
    /// <returns>String[]</returns>
    static public string[] SelectWhere(string tableName, int[] indexs, string[] keys)
    {
        List<string[]> tab = GetTabList( tableName );

        // Returns the first row where all listed columns match, or null when none does. With an
        // empty indexs array the first row matches.
        for (int i = 0; i < tab.Count; i++)
        {
            int rightNumber = 0;
            string[] line = tab[i];

            for (int j = 0; j < indexs.Length; j++)
            {
                if (line[indexs[j]].Equals(keys[j]))
                {
                    rightNumber++;
                }
            }

            if (rightNumber == indexs.Length)
            {
                return line;
            }
        }
        return null;
    }

    /// <summary>
    /// 指定表中的某行指定列数据
    /// </summary>
    /// <returns>string</returns>
    static public string SelectWhere(string tableName, int index, int key)
    {
        // Looks the row up by its key, then takes column index from it, giving null when there is
        // no row.
        string[] result = SelectWhere(tableName, key);

        if (result != null)
        {
            return result[index];
        }
        return null;
    }

    static public int SelectWhereInt(string tableName, int index, int key)
    {
        // When no row exists this returns 0; otherwise it parses the column text as an int.
        string[] result = SelectWhere(tableName, key);

        if (result != null)
        {
            return int.Parse( result[index] );
        }
        return 0;
    }

    static public string[] SelectWhere(string tableName, int key)
    {
        // Turns the number into text, because table keys are strings.
        return SelectWhere(tableName, key + string.Empty);
    }

    static public string[] SelectWhere(string tableName, string key)
    {
        Dictionary<string, string[]> arrList = DB.getTab(tableName);
        // In the Hero table, keys of 100000 or more are divided down to their leading part; for
        // example "300005" becomes 3 and is looked up as "3".
        if (tableName == "Hero")
        {
            int intKey = int.Parse(key);
            if (intKey >= 100000)
            {
                intKey = intKey / 100000;
                key = intKey + string.Empty;
            }
        }

        string[] value;
        if (arrList.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }

    static public bool ContainsKey(string tableName, int key)
    {
        return ContainsKey(tableName, key + string.Empty);
    }

    static public bool ContainsKey(string tableName, string key)
    {
        Dictionary<string, string[]> arrList = DB.getTab(tableName);
        return arrList.ContainsKey(key);
    }

    /// <summary>
    /// True when at least one row matches every listed column value, using the same matching as
    /// GetTabList.
    /// </summary>
    static public bool ContansKey(string tableName, int[] indexs,string[] keys)
    {
        return GetTabList( tableName , indexs , keys ).Count > 0;
    }
}
