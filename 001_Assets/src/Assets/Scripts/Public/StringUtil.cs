/*
 * Thin forwards to Utils: string-table lookup as an extension on an int id, and NGUI colour-tagged
 * text.
 */
using Assets.Scripts.Public;
using UnityEngine;

/// <summary>
/// 字符串工具（字符串表、带颜色的日志）
/// </summary>
public static class StringUtil
{
    public static string GetString(this int id, params object[] args)
    {
        // For example, 50002.GetString() looks up row 50002 of the Strings table.
        return Utils.GetString(id, args);
    }

    public static string GetColorLog(string str, Color color)
    {
        return Utils.GetColorLog(str, color);
    }
}
