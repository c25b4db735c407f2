/*
 * Parses a passive skill row into the inherited SkillCfg fields and then resolves up to three buff
 * ids against the SkillBuffCfg table. That table must already be loaded before these rows are
 * parsed.
 */
using System;
using System.IO;
using GameServer.Proto;

namespace cfg
{
	public class PassiveSkillCfg : SkillCfg
	{
		public const string Path = "PassiveSkillCfg.CSV"; 
		public override void String2Item(string[] strArray, ref int idx)
		{
			CfgId = PublicFun.ToInt32(strArray[idx++]);
			SkillModifyFactor = float.Parse(strArray[idx++]);
			ActionEffect = (SkillActionEffect)PublicFun.ToInt32(strArray[idx++]);
			Desc = PublicFun.ToString(strArray[idx++]);
			Name = PublicFun.ToString(strArray[idx++]);
			SkillQuality = (SkillQuality)PublicFun.ToInt32(strArray[idx++]);
			// Flag is copied from the id rather than read from a column, so the row has no flag
			// column.
			Flag = CfgId;
			Level = PublicFun.ToInt32(strArray [idx++]);
			for (int i = 0; i < 3; i++)
			{
				int tSkillId = PublicFun.ToInt32(strArray[idx++]);
				// An id of 0 marks an unused slot, and unknown ids are logged and skipped, so
				// SkillBuffs can end up with fewer than three entries.
				if (0 != tSkillId)
				{
					SkillBuffCfg tBuffCfg = CfgGenericity<SkillBuffCfg>.Get(tSkillId);
					if (null != tBuffCfg)
					{
						SkillBuffs.Add(tBuffCfg);
					}
					else
					{
                        Console.WriteLine("PassiveSkillCfg skill base id error. current id = " + CfgId + ",  skill base id = " + tSkillId);
					}
				}
			}
		}

	}
}
