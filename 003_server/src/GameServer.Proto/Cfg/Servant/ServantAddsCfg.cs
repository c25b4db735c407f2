/*
 * Turns one CSV row into a servant bonus record keyed by star level and quality. It holds three
 * fractional bonuses and one integer bonus. String2Item reads seven columns in a fixed order and
 * advances the shared idx cursor past each one, so the column order in the file must match the
 * assignment order below.
 */
using System;
using System.IO;
using GameServer.Proto.Commom;
using cfg;

namespace GameServer.Proto.Cfg.Servant
{
    /// <summary>
    /// 英雄属性加成配置表
    /// </summary>
	public class ServantAddsCfg : CfgBase
	{
		public const string Path = "ServantAddsCfg.CSV";

        /// <summary>
        /// 英雄星级
        /// </summary>
		public int StarLv { get; set; }

        /// <summary>
        /// 品质
        /// </summary>
        public int Quality { get; set; }

        /// <summary>
        /// 普通加成
        /// </summary>
        public float GeneralServantAdds { get; protected set; }

        /// <summary>
        /// 先锋加成
        /// </summary>
        public float PioneerServantAdds { get; protected set; }

        /// <summary>
        /// 谋士加成
        /// </summary>
        public float AdviserServantAdds { get; protected set; }

        /// <summary>
        /// 女仆
        /// </summary>
        public int MaidServantAdds { get; protected set; }

		public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = Convert.ToInt32(strArray[idx++]);
            StarLv = Convert.ToInt32(strArray[idx++]);
            Quality = Convert.ToInt32(strArray[idx++]);
            // These bonus columns are parsed as double and narrowed to float, so a value such as
            // 0.15 is accepted here.
            GeneralServantAdds = (float)Convert.ToDouble(strArray[idx++]);
            PioneerServantAdds = (float)Convert.ToDouble(strArray[idx++]);
            AdviserServantAdds = (float)Convert.ToDouble(strArray[idx++]);
            // The last column is parsed as an integer, so a fractional value in it makes
            // Convert.ToInt32 throw a FormatException.
            MaidServantAdds = Convert.ToInt32(strArray[idx++]);
        }
	}
}
