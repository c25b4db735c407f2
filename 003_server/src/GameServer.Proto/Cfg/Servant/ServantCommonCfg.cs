/*
 * Parses a row whose first column is the id and whose remaining columns give one opening level per
 * EnumServantType value, taken in ascending order of the enum's underlying values.
 */
using System;
using System.IO;
using GameServer.Proto.Commom;
using System.Collections.Generic;
using cfg;

namespace GameServer.Proto.Cfg.Servant
{
	public class ServantCommonCfg : CfgBase
	{
        public const string Path = "ServantCommonCfg.CSV";

        public readonly Dictionary<EnumServantType, int> OpenLvs = new Dictionary<EnumServantType, int>();

		public override void String2Item(string[] strArray, ref int idx)
		{
			CfgId = Convert.ToInt32(strArray[idx++]);
            foreach(var servantType in Enum.GetValues(typeof(EnumServantType)))
            {
                // A short row stops early and leaves the later servant types with no entry in
                // OpenLvs instead of a zero.
                if (idx >= strArray.Length)
                {
                    break;
                }
                OpenLvs[(EnumServantType)servantType] = Convert.ToInt32(strArray[idx++]);
            }
            
		}

	}


}
