/*
 * Parses a five-column row: the id, then SelfGain, TargetGain, JunLingCost and JunLingAmount as
 * integers, read in that fixed order while advancing idx.
 */
using System;
using System.IO;
using GameServer.Proto.Commom;

namespace cfg
{
	public class FriendShipCfg : CfgBase
	{
		public int SelfGain { get; private set; }
		public int TargetGain { get; private set; }
		public int JunLingCost { get; private set; }
		public int JunLingAmount { get; private set; }

		public const string Path = "FriendShipCfg.CSV";

		public override void String2Item(string[] strArray, ref int idx)
		{
			CfgId = Convert.ToInt32(strArray[idx++]);
			SelfGain = Convert.ToInt32(strArray[idx++]);
			TargetGain = Convert.ToInt32(strArray[idx++]);
			JunLingCost = Convert.ToInt32(strArray[idx++]);
			JunLingAmount = Convert.ToInt32(strArray[idx++]);
		}
	}
}
