/*
 * Fills %1, %2 and further placeholders with the supplied values.
 */
using System;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

/// <summary>
/// 字符串操作类
/// </summary>
public static class StringUtil
{
    /// <summary>
    /// 替换字符串%1、%2、%3等占位符为指定的值
    /// </summary>
    public static string Substitution(string str, params object[] values)
    {
        // Runs from the highest index first so that replacing %1 cannot clobber the start of %10.
        for(int i= values.Length-1; i>=0; i--)
        {
            str = str.Replace("%"+(i+1), values[i].ToString());
        }
        return str;
    }
}
