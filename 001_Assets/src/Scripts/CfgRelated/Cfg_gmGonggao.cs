/*
 * Parses one CSV row into an announcement tied to a server: a text template, start and end times
 * kept as raw strings, a play count and an interval. GongGaoString builds the displayed text on
 * each read. It colours the server name and start time, inserts them into the template, and then
 * colours the whole result.
 */
using UnityEngine;
using Assets.Scripts.UI;
using System;
using cfg;
using Assets.Scripts.Resource;

namespace cfg
{
    public class GmGongGaoCfg : CfgBase
    {
        #region cfg wrapper
        public const string Path = "GmGongGaoCfg.CSV";
        #endregion
        private int _mServerId;
        private string _mServerName;
        private string _mGongGaoString;
        private string _mStartTime;
        private string _mEndTime;
        private int _mPlayTimes;
        private int _mPlayInterval;

    //#0	ID
    //#1	服务器ID
    //#2	服务器名称
    //#3	公告内容
    //#4	公告开始时间
    //#5	公告结束时间	
    //#6	通知次数
    //#7	通知间隔时间
        public override void String2Item(string[] strArray, ref int idx)
        {
            // Reads the eight columns in the order listed above, so the table must keep that
            // layout. A non-numeric cell in an integer column throws.
            CfgId = System.Convert.ToInt32(strArray[idx++]);
            _mServerId = System.Convert.ToInt32(strArray[idx++]);
            _mServerName = System.Convert.ToString(strArray[idx++]);
            _mGongGaoString = System.Convert.ToString(strArray[idx++]);
            _mStartTime = System.Convert.ToString(strArray[idx++]);
            _mEndTime = System.Convert.ToString(strArray[idx++]);
            _mPlayTimes = System.Convert.ToInt32(strArray[idx++]);
            _mPlayInterval = System.Convert.ToInt32(strArray[idx++]);
        }

        public int ServerId
        {
            get {
                return _mServerId;
            }
        }
        public string ServerName
        {
            get
            {
                return _mServerName;
            }
        }
        public string GongGaoString
        {
            get
            {
                // Only these local copies are coloured, so ServerName and StartTime still return
                // the plain stored strings.
                string serverName = _mServerName;
                string startTime = _mStartTime;
                View.SetTextStrColor(ref serverName, StringsConst.COLOUR_GREEN);
                View.SetTextStrColor(ref startTime, StringsConst.COLOUR_GREEN);

                // The template sees the coloured server name as {0} and the coloured start time as
                // {1}. A placeholder above {1} makes string.Format throw a FormatException.
                string ggString = string.Format(_mGongGaoString, 
                        serverName
                        ,startTime
                    );

                View.SetTextStrColor(ref ggString, StringsConst.COLOUR_RED);
                return ggString;
            }
        }
        public string StartTime
        {
            get
            {
                return _mStartTime;
            }
        }
        public string EndTime
        {
            get
            {
                return _mEndTime;
            }
        }
        public int PlayTimes
        {
            get
            {
                return _mPlayTimes;
            }
        }
        public int PlayInterval
        {
            get
            {
                return _mPlayInterval;
            }
        }
      
    }
}
