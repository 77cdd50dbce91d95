/*
 * Keeps a process-wide store of values grouped first by a type parameter, used only as a
 * namespace, then by string key. Set creates a group on first use and overwrites existing keys.
 * The typed getters fall back to a default when the key is missing or holds null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 运行时配置
/// </summary>
public static class RuntimeConfig
{
    static Dictionary<Type, Dictionary<string, object>> dict = new Dictionary<Type, Dictionary<string, object>>();

    public static void Set<T>(string key, object val)
    {
        Dictionary<string, object> subDict;
        if (!dict.TryGetValue(typeof(T), out subDict))
        {
            subDict = new Dictionary<string, object>();
            dict[typeof(T)] = subDict;
        }
        subDict[key] = val;
    }

    /// <summary>
    /// Returns null for a missing group or key, so callers cannot tell a missing key from a stored
    /// null.
    /// </summary>
    static object Get<T>(string key)
    {
        Dictionary<string, object> subDict;
        if (dict.TryGetValue(typeof(T), out subDict))
        {
            if(subDict.ContainsKey(key))
            {
                return subDict[key];
            }
        }

        return null;
    }

    public static void Clear()
    {
        dict.Clear();
    }

    /// <summary>
    /// Drops the whole group for T; a later Set call creates it again.
    /// </summary>
    public static void Clear<T>()
    {
        dict.Remove(typeof(T));
    }

    public static void Remove<T>(string key)
    {
        Dictionary<string, object> subDict;
        if (dict.TryGetValue(typeof(T), out subDict))
        {
            subDict.Remove(key);
        }
    }

    public static bool Exist<T>(string key)
    {
        Dictionary<string, object> subDict;
        if (dict.TryGetValue(typeof(T), out subDict))
        {
            return subDict.ContainsKey(key);
        }

        return false;
    }

    public static object GetObject<T>(string key, object defaultValue = null)
    {
        object val = Get<T>(key);
        return (null == val ? defaultValue : val);
    }

    /// <summary>
    /// Conversion goes through Convert, so a stored value of an incompatible type throws rather
    /// than returning the default; for example, a stored "abc" makes GetInt throw a
    /// FormatException.
    /// </summary>
    public static string GetString<T>(string key, string defaultValue = "")
    {
        object val = Get<T>(key);
        return (null == val ? defaultValue : System.Convert.ToString(val));
    }

    public static int GetInt<T>(string key, int defaultValue = 0)
    {
        object val = Get<T>(key);
        return (null == val ? defaultValue : System.Convert.ToInt32(val));
    }

    public static bool GetBoolean<T>(string key, bool defaultValue = false)
    {
        object val = Get<T>(key);
        return (null == val ? defaultValue : System.Convert.ToBoolean(val));
    }

    public static float GetFloat<T>(string key, float defaultValue = 0f)
    {
        object val = Get<T>(key);
        return (null == val ? defaultValue : System.Convert.ToSingle(val));
    }

}
