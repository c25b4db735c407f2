/*
 * Parses a role's starting data from one row. The row holds the id, the win and loss LiangShi
 * amounts, five equipment slots, then any number of property cells written as "type*value".
 */
using System;
using System.IO;
using GameServer.Proto.Commom;
using System.Collections.Generic;

namespace cfg
{
	public class RoleInitData : CfgBase
	{
		public const string Path = "RoleInitDataCfg.CSV";
		public int WinLiangShi { get; private set; }
		public int LoseLiangShi { get; private set; }
		public readonly Dictionary<GameServer.Proto.Commom.RolePropertysType, int> Properties = new Dictionary<GameServer.Proto.Commom.RolePropertysType, int>();
		public readonly List<int> Equipments = new List<int>();

		public override void String2Item(string[] strArray, ref int idx)
		{
			CfgId = Convert.ToInt32(strArray[idx++]);
			WinLiangShi = Convert.ToInt32(strArray[idx++]);
			LoseLiangShi = Convert.ToInt32(strArray[idx++]);

			/** 读取初始装备（可能为空）*/
			for (int i = 0; i < 5; i++)
			{
				// All five equipment columns must exist in the row; a value of 0 marks an empty
				// slot and is not added.
				var equipmentCfgId = Convert.ToInt32(strArray[idx++]);
				if(equipmentCfgId == 0){//未配置
					continue;
				}
				Equipments.Add(equipmentCfgId);
			}

			/** 读取初始属性（部分属性可能未配置）*/
			while (idx < strArray.Length)
			{
				string StringValue = Convert.ToString(strArray[idx++]);
				if(string.IsNullOrEmpty(StringValue))
				{//属性值可能为空
					continue;
				}
				// A cell such as "3*100" sets property type 3 to 100. Cells without exactly one
				// '*' are skipped, a repeated type keeps its last value, and non-numeric parts
				// throw.
				string[] pairValue = StringValue.Split(new char[] { '*' });
				if (pairValue.Length != 2)
				{				
					continue;
				}
				this.Properties[(RolePropertysType)Convert.ToInt32(pairValue[0])] = Convert.ToInt32(pairValue[1]);
			}
		}
	}
}
