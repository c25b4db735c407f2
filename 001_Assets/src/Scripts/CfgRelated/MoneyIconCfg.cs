/*
 * Parses one CSV row into a money icon entry: a type name plus the atlas and sprite names used to
 * show it, read in that order after the id.
 */
using UnityEngine;
using System;
using cfg;

namespace cfg
{
    public class MoneyIconCfg : CfgBase
    {
        #region cfg wrapper
        public const string Path = "MoneyIconCfg.CSV";
        #endregion
        /// <summary>
        /// The three names start empty and are replaced by the raw cells, so a blank cell leaves an
        /// empty string.
        /// </summary>
        string _mMoneyTypeName = string.Empty;
        string _mMoneyAtlasName = string.Empty;
        string _mMoneySpriteName = string.Empty;
        

        public MoneyIconCfg()
        {
        }
        public string Name
        {
            get { return _mMoneyTypeName; }
        }
        public string MoneyAtlasName
        {
            get { return _mMoneyAtlasName; }
        }
        public string MoneySpriteName
        {
            get { return _mMoneySpriteName; }
        }
        #region 实现父类接口
        public override void String2Item(string[] strArray, ref int idx)
        {
            CfgId = System.Convert.ToInt32(strArray[idx++]);

            _mMoneyTypeName = strArray[idx++];

            _mMoneyAtlasName = strArray[idx++];
            _mMoneySpriteName = strArray[idx++];
        }

        #endregion
    }

}
