/*
 * Parses a login reward row into a day index and a list of rewards. The row holds the id and the
 * index, then groups of three columns: reward type, reward config id and amount.
 */
using System;
using System.Collections.Generic;
using cfg;
using GameServer.Proto.Protocol;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Cfg
{
	public class SevenDaysLoginRewardsCfg: CfgBase
	{
		public const string Path = "SevenDaysLoginRewardsCfg.CSV";

        public int Index { get; private set; }

		public List<AwardItem> Rewards { get; private set; }

		public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = Convert.ToInt32(strArray[idx++]);

            Index = Convert.ToInt32(strArray[idx++]);

            // The count assumes the row holds only the two leading columns plus reward triples.
            // For example, 11 columns give (11-2)/3 = 3 rewards, and one or two leftover columns
            // are ignored.
            var count = (strArray.Length - 2) / 3;

            Rewards = new List<AwardItem>();

            for (var index = 0; index < count; index++)
            {                
                var rewardTypeCfgId = Convert.ToInt32(strArray[idx++]);
                var rewardCfgId = Convert.ToInt32(strArray[idx++]);
                var rewardNum = Convert.ToInt32(strArray[idx++]);

                // A type of 0 marks an empty slot, but its three columns were already consumed, so
                // later slots stay aligned.
                if(rewardTypeCfgId != 0){
                    Rewards.Add(new AwardItem{
                        AwardType = (EnumRewardType)rewardTypeCfgId,
                        CfgId = rewardCfgId,
                        AwardNum = rewardNum,
                    });
                }
            }

		}
	}
}
