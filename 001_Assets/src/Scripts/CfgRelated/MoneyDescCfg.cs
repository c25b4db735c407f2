/*
 * Parses one CSV row into an entry that pairs a RolePropertysType with a display name and a
 * description. The id, type, name and description columns are read in that order.
 */
using UnityEngine;
using System;
using cfg;
using GameServer.Proto.Commom;

namespace cfg
{
    public class MoneyDescCfg : CfgBase
    {
        #region cfg wrapper
        public const string Path = "MoneyDescCfg.CSV";
        #endregion

        /// <summary>
        /// 获取类型
        /// </summary>
        public RolePropertysType Type { get; set; }

        /// <summary>
        /// 中文名
        /// </summary>
        public string ChineseName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc { get; set; }      

        #region 实现父类接口
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = System.Convert.ToInt32(strArray[idx++]);

            // The integer is cast without a check, so a number with no named RolePropertysType
            // member is stored as it is.
            Type = (RolePropertysType)System.Convert.ToInt32(strArray[idx++]);

            ChineseName = System.Convert.ToString(strArray[idx++]);

            Desc = System.Convert.ToString(strArray[idx++]);
        }

        #endregion
    }

}
