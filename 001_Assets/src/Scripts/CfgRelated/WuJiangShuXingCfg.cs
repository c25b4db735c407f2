/*
 * Parses one CSV row into an attribute entry holding a name and a description, read as raw cells
 * after the id.
 */
using UnityEngine;
using System;
using cfg;

namespace cfg
{
    public class WuJiangShuXingCfg : CfgBase
    {
        #region cfg wrapper
        public const string Path = "WuJiangShuXingCfg.CSV";
        #endregion
        string _mAttrName = string.Empty;
        string _mAttrDesc = string.Empty;
       

        public WuJiangShuXingCfg()
        {		
        }

        public string AttrName
        {
            get { return _mAttrName; }
        }
        public string AttrDesc
        {
            get { return _mAttrDesc; }
        }
        #region 实现父类接口
        public override void String2Item(string[] strArray, ref int idx)
        {
            // The id cell must hold an integer. A non-numeric id makes Convert.ToInt32 throw
            // before either string is read.
            CfgId = System.Convert.ToInt32(strArray[idx++]);
                
            _mAttrName = strArray[idx++];
            _mAttrDesc = strArray[idx++];
        }

        #endregion
    }

}
