/*
 * Parses the x/z coordinate pairs that follow the id into RushData entries. Each pair is read by
 * RushData.String2Item through the shared idx cursor.
 */
using System;
using System.IO;
using GameServer.Proto.Commom;
using System.Collections.Generic;
using cfg;

namespace cfg
{
	public class RushStrategy : CfgBase
	{
		public const string Path = "RushStrategyCfg.CSV";

		public readonly List<RushData> RushDatas = new List<RushData>();

		public override void String2Item(string[] strArray, ref int idx)
		{
			CfgId = PublicFun.ToInt32(strArray[idx++]);

			// For example, 7 columns give (7-1)/2 = 3 pairs, and a trailing odd column is ignored.
			var count = (strArray.Length - 1)/2;

			for (int i = 0; i < count; i++)
			{
				var rushData = new RushData();

				rushData.String2Item(strArray, ref idx);

				// A pair is dropped when both x and z are at most float.Epsilon, which covers 0,0
				// as well as pairs where both values are negative.
				if (rushData.z > float.Epsilon || rushData.x > float.Epsilon)
				{
					RushDatas.Add(rushData);
				}
			}
		}
	}


	public class RushData
	{
		public float x;
		public float z;

		public void String2Item(string[] strArray, ref int idx)
		{
			x = Convert.ToSingle(strArray[idx++]);
			z = Convert.ToSingle(strArray[idx++]);

		}


	}

}
