/*
 * Parses one string-table row into an id and its text, using an empty text when the row ends after
 * the id.
 */
using System;

namespace cfg
{
	/// <summary>
	/// 字符串表：id,content[,desc]
	/// </summary>
	public class Strings : CfgBase
	{
		public const string Path = "StringsCfg.CSV";
		public string content;

		public override void String2Item(string[] strArray, ref int idx)
		{
			CfgId = Convert.ToInt32(strArray[idx++]);
			content = idx < strArray.Length ? strArray[idx++] : string.Empty;
		}
	}
}
