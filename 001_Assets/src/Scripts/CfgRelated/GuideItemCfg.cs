/*
 * Parses one CSV row into a guide item. A row holds its group id, description, a start event with
 * its argument, a finish event with its argument, up to five behaviours and a counted list of
 * conditions. String2Item reads those columns in that order, and ConvertBehaviorArg turns each
 * behaviour's argument cell into a list of strings. The static Get looks an item up by id through
 * CfgGenericity<GuideItemCfg>.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Guide;
using UnityEngine.Events;
using GameServer.Proto;
using Assets.Scripts.UI;

namespace cfg
{
    /// <summary>
    /// 指引表  ID  描述  事件1  参数1  事件2  参数2  事件3  参数3  编程需要的参数接口   条件1 参数1 条件2 参数2 条件3 参数3 条件4 参数4 条件5 参数5  条件6 参数6 条件7 参数7 条件8 参数8
    /// </summary>
    public class GuideItemCfg : CfgBase
    {
        #region cfg wrapper
        public const string Path = "GuideItemCfg.CSV";

        public static GuideItemCfg Get(int id)
        {
            return CfgGenericity<GuideItemCfg>.Get(id);
        }
        #endregion

        int _mGroupId = -1;
        string _mDesc = string.Empty;
        /// <summary>
        /// The -1 values and "-1" strings remain until a row has been parsed.
        /// </summary>
        int _mEvent1Index = -1;
        string _mEvent1Arg = "-1";
        int _mFinishEventIndex = -1;
        string _mFinishEventArg = "-1";
        

        /// <summary>
        /// Holds only the behaviour slots whose type cell was filled, in slot order.
        /// </summary>
        List<GuideBehaStru> _mBehavior = new List<GuideBehaStru>();


        int _mConditionCount = -1;

        List<GuideItemCondition> _mConditionList = new List<GuideItemCondition>();

        public GuideItemCfg()
        {
        }

        /// <summary>
        /// 所属的组
        /// </summary>
        public int GroupId
        {
            get { return _mGroupId; }
        }
        public string Desc
        {
            get { return _mDesc; }
        }


        public int Event1Index
        {
            get { return _mEvent1Index; }
        }

        public string Event1Arg
        {
            get { return _mEvent1Arg; }
        }

        public int FinishEventIndex
        {
            get { return _mFinishEventIndex; }
        }
        public string FinishEventArg
        {
            get { return _mFinishEventArg; }
        }

        public List<GuideBehaStru> Behavior
        {
            get { return _mBehavior; }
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

            _mGroupId = System.Convert.ToInt32(strArray[idx++]);
            _mDesc = strArray[idx++];
            _mEvent1Index = System.Convert.ToInt32(strArray[idx++]);
            _mEvent1Arg = strArray[idx++];
            _mFinishEventIndex = System.Convert.ToInt32(strArray[idx++]);
            _mFinishEventArg = strArray[idx++];
            // Each of the five behaviour slots always takes two columns, type then argument. An
            // empty or "0" type also skips its argument column, so the condition count is always
            // found ten columns after the finish event argument.
            for (int i = 0; i < 5; i++)
            {
                string strType = strArray[idx++];
                if (string.IsNullOrEmpty(strType) == true || strType == "0")
                {
                    idx++;
                    continue;
                }
                GuideBehaStru hehavior = new GuideBehaStru();
                hehavior.guideItemID = CfgId;
                // Index is the slot number, not the position in the list. If only slots 0 and 3
                // are filled, the list holds two entries with Index 0 and 3.
                hehavior.Index = i;
                hehavior.Type = (eGuideBehavior)System.Convert.ToInt32(strType);
                hehavior.Args = ConvertBehaviorArg(strArray[idx++]);
                Behavior.Add(hehavior);
            }
            // As in the group table, a count of 3 reads six more columns, type and argument in
            // turn.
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
                // Advances idx to the row length, ignoring anything after the conditions.
                idx++;
            }
        }
        #endregion

        /// <summary>
        /// 将配置文件里面的参数解析成字符串列表返回出去
        /// </summary>
        List<string> ConvertBehaviorArg(string input)
        {
            List<string> output = new List<string>();
            if(string.IsNullOrEmpty(input))
            {
                return output;
            }
            // Spaces are removed before splitting, so "a | b" gives ["a", "b"]. An empty piece,
            // such as the middle of "a||b", is kept as an empty string.
            input = input.Replace(" ", string.Empty);

            string[] items = input.Split('|');
            for (int i = 0; i < items.Length; i++)
            {
                output.Add(items[i]);
            }
            return output;
        }
    }

}
