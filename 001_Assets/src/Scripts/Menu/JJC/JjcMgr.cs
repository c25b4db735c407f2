/*
 * Keeps the client's copy of arena (JJC) state and is the one route for arena requests and
 * replies. Init hooks private handlers onto the static MsgEx<T>.handler events. Each reply then
 * overwrites its part of _data, or a separate field, and is re-raised on a typed event that views
 * subscribe to. The request methods wrap a protocol object in its matching NetMsg message and send
 * it through OnlineMgr.Ins, so results come back later through those handlers rather than as
 * return values. A separate one-second countdown timer lives in the Refresh region.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.NetMsg.JJc;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using GameServer.Proto;
using GameServer.Proto.Protocol.JJC;
using UnityEngine;
using SJjcInfo = GameServer.Proto.Protocol.JJC.SJjcInfo;
using SJjcInfoBase = GameServer.Proto.Protocol.JJC.SJjcInfoBase;
using SJjcInfoLogs = GameServer.Proto.Protocol.JJC.SJjcInfoLogs;
using SJjcInfoOpponents = GameServer.Proto.Protocol.JJC.SJjcInfoOpponents;
using SJjcOpponentIntro = GameServer.Proto.Protocol.JJC.SJjcOpponentIntro;
using SRanking = GameServer.Proto.Protocol.JJC.SRanking;
using SJjcPurchaseChances = GameServer.Proto.Protocol.JJC.SJjcPurchaseChances;
using CJjcInfo = GameServer.Proto.Protocol.JJC.CJjcInfo;
using CJjcOpponentIntro = GameServer.Proto.Protocol.JJC.CJjcOpponentIntro;
using CRanking = GameServer.Proto.Protocol.JJC.CRanking;
using CJjcPurchaseChances = GameServer.Proto.Protocol.JJC.CJjcPurchaseChances;
using CJjcInfoBase = GameServer.Proto.Protocol.JJC.CJjcInfoBase;
using CJjcInfoLogs = GameServer.Proto.Protocol.JJC.CJjcInfoLogs;
using CJjcInfoOpponents = GameServer.Proto.Protocol.JJC.CJjcInfoOpponents;

namespace Assets.Scripts.JJC
{
    public class JjcMgr:Singleton<JjcMgr>
    {
        //持有的数据
        private SJjcInfo _data = new SJjcInfo
        {
            BaseData = new SJjcInfoBase(),
            Opponents = new SJjcInfoOpponents(),
            Logs = new SJjcInfoLogs()
        };
        //JJC信息更改的事件
        public event Action<SJjcInfo> SJjcInfoChangeEvent;
        //竞技场基本信息更改的事件
        public event Action<SJjcInfoBase> SJjcInfoBaseChangeEvent;
        //竞技场战斗日志更改的事件
        public event Action<SJjcInfoLogs> SJjcInfoLogsChangeEvent;
        //JJC对手信息更改的事件
        public event Action<SJjcInfoOpponents> SJjcInfoOpponentsChangeEvent;
        //JJC对手详细信更改的事件
        public event Action<SJjcOpponentIntro> SJjcOpponentIntroChangeEvent;
        //JJC排行榜信息更改的事件
        public event Action<SRanking> SRankingChangeEvent;
        //JJC购买战斗次数返回事件
        public event Action<SJjcPurchaseChances> SJjcPurchaseChancesChangeEvent;

        public void Init()
        {
            // Handlers are added with +=, so calling Init a second time without removing them
            // would run every handler twice per message.
            MsgEx<SJjcInfo>.handler += OnSJjcInfo;
            MsgEx<SJjcInfoBase>.handler += OnSjjcInfoBase;
            MsgEx<SJjcInfoLogs>.handler += OnSJjcInfoLogs;
            MsgEx<SJjcInfoOpponents>.handler += OnSJjcInfoOpponents;
            MsgEx<SJjcOpponentIntro>.handler += OnSJjcOpponentIntro;
            MsgEx<SRanking>.handler += OnSRanking;
            MsgEx<SJjcPurchaseChances>.handler += OnSJjcPurchaseChances;
            RefreshOpps = false;

            // -1 means no refresh timer is running; StartRefreshCountTimer only creates a timer
            // while the id is -1.
            _mRefreshTimerId = -1;
            RefreshTimeInterval = 0;
        }

        /// <summary>
        /// Merges a full info reply into the held data rather than replacing it wholesale. A null
        /// BaseData keeps the previous base data. A missing log or opponent list clears only the
        /// inner list on the current object, leaving its other fields as they were.
        /// </summary>
        private void OnSJjcInfo(SJjcInfo data)
        {
            if (data.BaseData!=null)
            {
                _data.BaseData = data.BaseData;
            }

            if (data.Logs!=null && data.Logs.BattleLogs!=null)
            {
                _data.Logs = data.Logs;
            }
            else
            {
                _data.Logs.BattleLogs = new List<SBattleLog>();
            }
            if (data.Opponents!=null && data.Opponents.Opponents!=null)
            {
                _data.Opponents = data.Opponents;
            }
            else
            {
                _data.Opponents.Opponents = new List<SOpponent>();
            }
            if (SJjcInfoChangeEvent != null)
            {
                // Listeners get the shared _data object rather than the incoming message, so they
                // see the merged result.
                SJjcInfoChangeEvent(_data);
            }
        }

        public void OnSjjcInfoBase(SJjcInfoBase data)
        {
            // Unlike OnSJjcInfo, this assigns unconditionally, so InfoBase returns whatever object
            // the message carried.
            _data.BaseData = data;
            if (SJjcInfoBaseChangeEvent != null)
            {
                SJjcInfoBaseChangeEvent(data);
            }
        }

        private void OnSJjcInfoLogs(SJjcInfoLogs data)
        {
            _data.Logs = data;
            if (SJjcInfoLogsChangeEvent != null)
            {
                SJjcInfoLogsChangeEvent(data);
            }
        }

        private void OnSJjcInfoOpponents(SJjcInfoOpponents data)
        {
            _data.Opponents = data;
            if (SJjcInfoOpponentsChangeEvent != null)
            {
                SJjcInfoOpponentsChangeEvent(data);
            }
        }

        private SJjcOpponentIntro _opponentIntro;
        private void OnSJjcOpponentIntro(SJjcOpponentIntro data)
        {
            _opponentIntro = data;
            if (SJjcOpponentIntroChangeEvent != null)
            {
                SJjcOpponentIntroChangeEvent(data);
            }
        }

        private SRanking _ranking;
        private void OnSRanking(SRanking data)
        {
            _ranking = data;
            if (SRankingChangeEvent != null)
            {
                SRankingChangeEvent(data);
            }
        }

        /// <summary>
        /// The purchase result is only forwarded to listeners; nothing here stores it.
        /// </summary>
        private void OnSJjcPurchaseChances(SJjcPurchaseChances data)
        {
            if (SJjcPurchaseChancesChangeEvent != null)
            {
                SJjcPurchaseChancesChangeEvent(data);
            }
        }

        public SJjcInfo Info
        {
            get { return _data; }
        }

        public SJjcInfoBase InfoBase
        {
            get { return _data.BaseData; }
        }

        public SJjcInfoOpponents InfoOpponents
        {
            get { return _data.Opponents; }
        }

        public SJjcInfoLogs InfoLogs
        {
            get { return _data.Logs; }
        }

        public SJjcOpponentIntro OpponentIntro
        {
            get { return _opponentIntro; }
        }

        public SRanking Ranking
        {
            get { return _ranking; }
        }

        /// <summary>
        /// Each request method follows the same pattern: reject null, copy the protocol object into
        /// a transport message with SetData, then send. The reply arrives asynchronously through
        /// the matching handler registered in Init.
        /// </summary>
        public void GetSJjcInfo(CJjcInfo request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Assets.Scripts.NetMsg.JJc.CJjcInfo message = new Assets.Scripts.NetMsg.JJc.CJjcInfo();
            message.SetData(request);
            OnlineMgr.Ins.Send(message);
        }

        public void JjcOpponentIntro(CJjcOpponentIntro request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Assets.Scripts.NetMsg.JJc.CJjcOpponentIntro message = new Assets.Scripts.NetMsg.JJc.CJjcOpponentIntro();
            message.SetData(request);
            OnlineMgr.Ins.Send(message);
        }

        public void GetRanking(CRanking request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Assets.Scripts.NetMsg.JJc.CRanking message = new Assets.Scripts.NetMsg.JJc.CRanking();
            message.SetData(request);
            OnlineMgr.Ins.Send(message);
        }

        public void PurchaseChances(CJjcPurchaseChances request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Assets.Scripts.NetMsg.JJc.CJjcPurchaseChances message = new Assets.Scripts.NetMsg.JJc.CJjcPurchaseChances();
            message.SetData(request);
            OnlineMgr.Ins.Send(message);
        }

        public void GetJjcInfoBase(CJjcInfoBase request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Assets.Scripts.NetMsg.JJc.CJjcInfoBase message = new Assets.Scripts.NetMsg.JJc.CJjcInfoBase();
            message.SetData(request);
            OnlineMgr.Ins.Send(message);
        }

        public void GetJjcInfoLogs(CJjcInfoLogs request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Assets.Scripts.NetMsg.JJc.CJjcInfoLogs message = new Assets.Scripts.NetMsg.JJc.CJjcInfoLogs();
            message.SetData(request);
            OnlineMgr.Ins.Send(message);
        }


        public void GetJjcInfoOpponents(CJjcInfoOpponents request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }
            Assets.Scripts.NetMsg.JJc.CJjcInfoOpponents message = new Assets.Scripts.NetMsg.JJc.CJjcInfoOpponents();
            message.SetData(request);
            OnlineMgr.Ins.Send(message);
        }

        private const int BASE_YUAN_BAO = 50;
        /// <summary>
        /// Reads Chances from the base data currently held, so the answer reflects the last base or
        /// full info reply received.
        /// </summary>
        public bool CheckTelvarelJiChangCost()
        {
            return _data.BaseData.Chances > 0;
        }

        /// <summary>
        /// Cost doubles with each purchase, starting from BASE_YUAN_BAO. For example, time 1 gives
        /// 50 * 2^0 = 50, time 3 gives 50 * 2^2 = 200, and time 0 gives 50 * 0.5 = 25.
        /// </summary>
        public int CalcNeedYuanBao(int time)
        {
            time = time - 1;
            return (int)(BASE_YUAN_BAO * Math.Pow(2, time));
        }


        #region Refresh
        public bool RefreshOpps { get; set; }
        private int _mRefreshTimerId;
        /// <summary>
        /// Seconds left on the refresh countdown, lowered by one on each timer tick.
        /// </summary>
        public int RefreshTimeInterval = 0;
        /// <summary>
        /// Resets RefreshTimeInterval to 0 when it starts. A caller that wants a countdown must set
        /// the interval after calling this, otherwise the first tick sees 0 and stops the timer.
        /// For example, start, then set 30, and the timer stops after 30 ticks.
        /// </summary>
        public void StartRefreshCountTimer()
        {
            if (_mRefreshTimerId == -1)
            {
                _mRefreshTimerId = TimeUtil.RepeatCall(0, 1f, RefreshCountTimer);
                RefreshTimeInterval = 0;
            }
        }

        public void StopRefreshCountTimer()
        {
            TimeUtil.CancelCall(_mRefreshTimerId);
            // Putting the id back to -1 lets a later StartRefreshCountTimer create a new timer.
            _mRefreshTimerId = -1;
        }

        /// <summary>
        /// Called once per second by TimeUtil. It stops the timer either when the count reaches
        /// zero on this tick or when it was already zero.
        /// </summary>
        public void RefreshCountTimer(params object[] args)
        {
            if (RefreshTimeInterval>0)
            {
                RefreshTimeInterval--;
                if (RefreshTimeInterval<=0)
                {
                    StopRefreshCountTimer();
                }
            }
            else
            {
                StopRefreshCountTimer();
            }
        }


        /// <summary>
        /// Only stops the timer; the message handlers added in Init stay attached.
        /// </summary>
        public void Release()
        {
            StopRefreshCountTimer();
        }
        #endregion
    }
}
