/*
 * Parses a scenario row with five leading columns: the id, a condition, one parameter, and the
 * background atlas and sprite names. Dialog lines follow, four columns each: text, hero type id,
 * left-side flag and player flag.
 */
using System;
using System.IO;
using GameServer.Proto.Commom;
using System.Collections.Generic;

namespace cfg
{

	public class ScenarioCfg : CfgBase
	{
		public int condition;
		public int flag;
		public string BgAtlas;
		public string BgSprite;

		public List<ScenarioDialog> dialogs = new List<ScenarioDialog>();

		public List<int> param = new List<int>();

		public const string Path = "ScenarioCfg.CSV";

		public override void String2Item(string[] strArray, ref int idx)
		{
			CfgId = Convert.ToInt32(strArray[idx++]);
			condition = Convert.ToInt32(strArray[idx++]);
			// flag is set to 4 for every row and is not read from the row.
			flag = Convert.ToInt32(4);
			// The loop runs once, so exactly one parameter column is read, and a value of 0 is not
			// stored.
			for (int i = 0; i < 1; i++)
			{
				int tSkillId = Convert.ToInt32(strArray[idx++]);
				if (0 != tSkillId)
				{
					param.Add(tSkillId);
				}
			}
			BgAtlas = Convert.ToString(strArray[idx++]);
			BgSprite = Convert.ToString(strArray[idx++]);
			// Five leading columns precede the dialogs, so 13 columns give (13-5)/4 = 2 dialogs.
			var count = (strArray.Length - 5)/4;
			for (var index = 0; index < count; index++)
			{
				var data = new ScenarioDialog();
				data.string2Item(strArray, ref idx);
				// A dialog's four columns are consumed even when its hero type id is 0, which
				// keeps the later dialogs aligned.
				if (0 != data.heroTypeId)
				{//如果英雄类型id为0不相应
					dialogs.Add(data);
				}
			}


		}
	}


	public class ScenarioDialog
	{
		public string dialog;
		public int heroTypeId;
		public bool onTheLeft;
		public bool isPlayer;

		public void string2Item(string[] strArray, ref int idx)
		{
			dialog = Convert.ToString(strArray[idx++]);
			heroTypeId = Convert.ToInt32(strArray[idx++]);
			// Only the value 1 counts as true; 0 or any other integer gives false.
			onTheLeft = Convert.ToInt32(strArray[idx++])==1;
			isPlayer = Convert.ToInt32(strArray[idx++]) == 1;

		}


	}


}
