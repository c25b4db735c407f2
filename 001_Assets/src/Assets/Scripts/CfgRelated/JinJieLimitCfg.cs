/*
 * Holds one row of a CSV table whose only value is a minimum level. String2Item reads the row's
 * id, skips one column, then reads that level.
 */
using UnityEngine;
using System;
using cfg;

namespace cfg
{
    public class JinJieLimitCfg : CfgBase
    {
        #region cfg wrapper
        public const string Path = "JinJieLimitCfg.CSV";
        #endregion
        /// <summary>
        /// Stays 1000 until a row has been parsed into this entry.
        /// </summary>
        int _mMinLevel = 1000;

        #region 实现父类接口

        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = System.Convert.ToInt32(strArray[idx++]);
            idx++;//跳过第一列Key
            _mMinLevel = System.Convert.ToInt32(strArray[idx++]);
        }

        public int MinLevel
        {
            get { return _mMinLevel; }
        }
        #endregion
    }
}
