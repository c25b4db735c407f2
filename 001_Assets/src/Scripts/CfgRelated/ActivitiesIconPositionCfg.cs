/*
 * Turns one CSV row into an entry describing an icon: a name, its row and its position within that
 * row, an active flag, a description, and the atlas and sprite to draw it from. String2Item fills
 * every property in that column order.
 */
using System;
using UnityEngine;

namespace cfg
{
    public class ActivitiesIconPositionCfg: CfgBase
    {
        #region cfg wrapper
        public const string Path = "ActivitiesIconPositionCfg.CSV";
        #endregion

        #region cfg properties
        /// <summary>pic name</summary>
        public string Name { get; private set; }
        
        /// <summary>the number of row</summary>
        public int Row { get; private set; }
        
        /// <summary>the index of item in row</summary>
        public int Index { get; private set; }

        /// <summary>
        /// 是否激活
        /// </summary>
        public bool IsActive { get; set; }

        public string Desc { get; set; }

        public string Atlas { get; private set; }

        public string Sprite { get; private set; }
        #endregion

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = System.Convert.ToInt32(strArray[idx++]);
            Name = System.Convert.ToString(strArray[idx++]);
            Row = System.Convert.ToInt32(strArray[idx++]);
            Index = System.Convert.ToInt32(strArray[idx++]);
            // Convert.ToBoolean accepts only "True" or "False", in any case. A cell holding 1 or 0
            // throws a FormatException and stops the row.
            IsActive = System.Convert.ToBoolean(strArray[idx++]);
            Desc = System.Convert.ToString(strArray[idx++]);
            Atlas = System.Convert.ToString(strArray[idx++]);
            Sprite = System.Convert.ToString(strArray[idx++]);
        }
    }
}
