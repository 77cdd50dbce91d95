/*
 * Overloads that read a key from a Hashtable and convert the entry to the target type. They write
 * through ref only when the key is present and return whether it was, so an absent key leaves the
 * caller's value, which can serve as a default, untouched.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 哈希表使用的方便些
/// </summary>
public static class HashUtil{

    /// <summary>
    /// Convert.ToInt32 accepts boxed numbers or numeric strings; a non-numeric or out-of-range
    /// entry throws instead of returning false, and a null entry yields 0.
    /// </summary>
    public static bool TryGetValue(Hashtable table, string key, ref int value)
    {
        if(table.ContainsKey(key))
        {
            value = System.Convert.ToInt32(table[key]);
            return true;
        }
        return false;
    }

    public static bool TryGetValue(Hashtable table, string key, ref ObscuredInt value)
    {
        if (table.ContainsKey(key))
        {
            value = System.Convert.ToInt32(table[key]);
            return true;
        }
        return false;
    }

    public static bool TryGetValue(Hashtable table, string key, ref float value)
    {
        if (table.ContainsKey(key))
        {
            value = System.Convert.ToSingle(table[key]);
            return true;
        }
        return false;
    }

    public static bool TryGetValue(Hashtable table, string key, ref ObscuredFloat value)
    {
        if (table.ContainsKey(key))
        {
            value = System.Convert.ToSingle(table[key]);
            return true;
        }
        return false;
    }

    public static bool TryGetValue(Hashtable table, string key, ref ObscuredBool value)
    {
        if (table.ContainsKey(key))
        {
            value = System.Convert.ToBoolean(table[key]);
            return true;
        }
        return false;
    }

    public static bool TryGetValue(Hashtable table, string key, ref bool value)
    {
        if (table.ContainsKey(key))
        {
            value = System.Convert.ToBoolean(table[key]);
            return true;
        }
        return false;
    }

    public static bool TryGetValue(Hashtable table, string key, ref string value)
    {
        if (table.ContainsKey(key))
        {
            value = System.Convert.ToString(table[key]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Also reports the difference from the previous value: with value 10 and a stored 15, change
    /// becomes 5 and value becomes 15. When the key is missing, change is left as it was.
    /// </summary>
    public static bool TryGetValue(Hashtable table, string key, ref int value, ref int change)
    {
        if (table.ContainsKey(key))
        {
            var newValue = System.Convert.ToInt32(table[key]);
            change = newValue - value;
            value = newValue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same delta rule as the int overload: value 1.5 and a stored 2 give change 0.5.
    /// </summary>
    public static bool TryGetValue(Hashtable table, string key, ref float value, ref float change)
    {
        if (table.ContainsKey(key))
        {
            var newValue = System.Convert.ToSingle(table[key]);
            change = newValue - value;
            value = newValue;
            return true;
        }
        return false;
    }
}
