/*
 * Describes one servant tie row read from ServantTieCfg.CSV; AllList exposes the rows loaded by
 * CfgGenericity.
 */
using System;
using System.Collections.Generic;
using cfg;

namespace GameServer.Proto.Cfg.Servant
{
    // 羁绊：副将组ServantGroupId跟随主将组MasterGroupId时加成Add
    public class ServantTieCfg : CfgBase
    {
        public const string Path = "ServantTieCfg.CSV";
        public int MasterGroupId;
        public int ServantGroupId;
        public string Name;
        public float Add;

        public static List<ServantTieCfg> AllList { get { return CfgGenericity<ServantTieCfg>.AllList; } }

        /// <summary>
        /// Reads five columns from idx onward and leaves idx past them, so the CSV columns must be
        /// id, master group, servant group, name and add, in that order.
        /// </summary>
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = PublicFun.ToInt32(strArray[idx++]);
            MasterGroupId = PublicFun.ToInt32(strArray[idx++]);
            ServantGroupId = PublicFun.ToInt32(strArray[idx++]);
            Name = PublicFun.ToString(strArray[idx++]);
            Add = PublicFun.ToFloat(strArray[idx++]);
        }
    }
}
