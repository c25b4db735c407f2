/*
 * Parses the list-valued cells of configuration rows, where a cell holds '|'-separated entries.
 * Ints and Awards both pass the cell through the shared Split, which turns null, empty and "0"
 * into no entries, and then convert each entry. Bool reads a single flag cell.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;

namespace cfg
{
    /// <summary>
    /// 格子内的列表：元素以'|'分隔，奖励项为"类型*配置ID*数量"
    /// </summary>
    public static class CfgRead
    {
        public static List<int> Ints(string cell)
        {
            List<int> list = new List<int>();
            foreach (string s in Split(cell))
            {
                list.Add(PublicFun.ToInt32(s));
            }
            return list;
        }

        /// <summary>
        /// Only "1", "true" and "True" give true; "TRUE", "yes" or an empty cell all give false.
        /// </summary>
        public static bool Bool(string cell)
        {
            return cell == "1" || cell == "true" || cell == "True";
        }

        public static List<AwardItem> Awards(string cell)
        {
            List<AwardItem> list = new List<AwardItem>();
            foreach (string s in Split(cell))
            {
                string[] p = s.Split('*');
                // Entries with fewer than three '*' parts are dropped silently and parts past the
                // third are ignored: "1*1001*5|2*3" yields one item.
                if (p.Length < 3)
                {
                    continue;
                }
                list.Add(new AwardItem { AwardType = (EnumRewardType)PublicFun.ToInt32(p[0]), CfgId = PublicFun.ToInt32(p[1]), AwardNum = PublicFun.ToInt32(p[2]) });
            }
            return list;
        }

        static string[] Split(string cell)
        {
            // Blank entries are removed, so "3|5||7" splits into three entries.
            return string.IsNullOrEmpty(cell) || cell == "0" ? new string[0] : cell.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
