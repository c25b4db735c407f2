/*
 * Parses one CSV row into a guide group. The fixed columns are an id, description, type, the item
 * id that marks the group finished, a battle stage id, a check point and the next group id. A
 * variable-length list of type and argument conditions follows. String2Item reads the fixed
 * columns first, then a count that decides how many condition pairs follow, and finally moves idx
 * to the end of the row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Guide;
using UnityEngine.Events;
using GameServer.Proto;
using Assets.Scripts.UI;
using cfg;
using Assets.Scripts.Resource;



namespace Assets.Scripts.ClientCfg
{
    public class GuideGroupCfg : cfg.CfgBase
    {
        #region cfg wrapper
        public const string Path = "GuideGroupCfg.CSV";
        #endregion

        int _mType;
        int _mFinishThenDoGroupID;
        int _mCheckPoint;
        string _mDesc = string.Empty;
        /// <summary>
        /// These three fields stay -1 until a row has been parsed.
        /// </summary>
        int _mGroupFinishedItemId = -1;
        int _mBattleStageCfgId = -1;
        int _mConditionCount = -1;

        /// <summary>
        /// String2Item appends to this list without clearing it. ConditionList hands out this same
        /// list, so callers see the stored conditions and can change them.
        /// </summary>
        List<GuideItemCondition> _mConditionList = new List<GuideItemCondition>();


        public GuideGroupCfg()
        {

        }
        public int FinishThenDoGroupID
        {
            get{
                return _mFinishThenDoGroupID;
            }
        }

        public int CheckPoint
        {
            get {
                return _mCheckPoint;
            }
        }

        public List<GuideItemCondition> ConditionList
        {
            get { return _mConditionList; }
        }

        #region 实现父类接口

        public override void String2Item(string[] strArray, ref int idx)
        {
            int nMaxLen = strArray.Length;

            CfgId = System.Convert.ToInt32(strArray[idx++]);
            _mDesc = strArray[idx++];
            _mType = System.Convert.ToInt32(strArray[idx++]);
            _mGroupFinishedItemId = System.Convert.ToInt32(strArray[idx++]);
            _mBattleStageCfgId = System.Convert.ToInt32(strArray[idx++]);
            _mCheckPoint = System.Convert.ToInt32(strArray[idx++]);
            _mFinishThenDoGroupID = System.Convert.ToInt32(strArray[idx++]);

            // The count sets how many pairs follow. A count of 2 reads four more columns, type
            // then argument twice; 0 or a negative count reads none.
            _mConditionCount = System.Convert.ToInt32(strArray[idx++]);
            for (int i = 0; i < _mConditionCount; i++)
            {
                GuideItemCondition condition = new GuideItemCondition();
                condition.Type = System.Convert.ToInt32(strArray[idx++]);
                condition.Arg = System.Convert.ToInt32(strArray[idx++]);
                _mConditionList.Add(condition);
            }

            //后续填充
            while (idx < nMaxLen)
            {
                // Leaves idx equal to the row length, so any columns after the conditions are
                // ignored.
                idx++;
            }
        }

        public string Desc
        {
            get {
                return _mDesc;
            }
        }

        public int Type { get { return _mType; } }

        public int GroupFinishedItemId
        {
            get
            {
                return _mGroupFinishedItemId;
            }
        }

        public int BattleStageCfgId
        {
            get
            {
                return _mBattleStageCfgId;
            }
        }

        #endregion

    }

}
