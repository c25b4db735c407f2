/*
 * Keeps one static id map and row list per row type T, filled by Load from CSV text and read by
 * the static getters. The store is shared by every instance and caller, so a Load on any instance
 * replaces the table for all of them.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace cfg
{
    /// <summary>
    /// 配置表存储：CSV文本，一行一条，格子以','分隔；空行和以'#'开头的行（表头、注释）跳过
    /// </summary>
    public class CfgGenericity<T> where T : CfgBase, new()
    {
        private static readonly Dictionary<int, T> mAll = new Dictionary<int, T>();
        private static readonly List<T> mAllList = new List<T>();

        public static List<T> AllList { get { return mAllList; } }

        public static Dictionary<int, T> All { get { return mAll; } }

        public static T Get(int id)
        {
            T item;
            mAll.TryGetValue(id, out item);
            return item;
        }

        public static Dictionary<int, T> GetAll()
        {
            return mAll;
        }

        public static List<T> GetAllList()
        {
            return mAllList;
        }

        /// <summary>
        /// Accepts a string or UTF-8 bytes. Anything else, including null, returns without touching
        /// the current table.
        /// </summary>
        public void Load(string path, object data, object ctx)
        {
            string text = data as string ?? (data is byte[] ? Encoding.UTF8.GetString((byte[])data) : null);
            if (text == null)
            {
                return;
            }
            mAll.Clear();
            mAllList.Clear();
            foreach (string raw in text.Split('\n'))
            {
                // Strips the CR of CRLF endings and a leading byte order mark, so the first cell
                // of the first row parses.
                string line = raw.TrimEnd('\r').TrimStart('\uFEFF');
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                T item = new T();
                int idx = 0;
                // Splits on every comma with no quoting, so a cell can't contain a comma.
                item.String2Item(line.Split(','), ref idx);
                // A duplicate CfgId replaces the earlier map entry while both rows stay in
                // AllList, so the two views can differ in count.
                mAll[item.CfgId] = item;
                mAllList.Add(item);
            }
        }
    }
}
