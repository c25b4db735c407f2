/*
 * Owns the Session to the game server and drives it from Update. Each frame it drains received
 * messages, dispatches them, ends the waiting panel on a reply or a timeout, detects a lost
 * connection and sends keepalives. Connecting picks the current server's host and port and then
 * hands over to LoginMgr for login. A lost connection closes the session, and Reconnect retries up
 * to MaxReconnect times before showing ReconnectFailTips; OnReConnectFinished resets the retry
 * count and sets Online. Close sets _closed, which makes Update skip loss detection and keepalives
 * until ConnectToServer clears it.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Login;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Server;
using Assets.Scripts.UI;
using UnityEngine;
using SCommonErrorData = GameServer.Proto.Protocol.SCommonError;
using SCreateRoleExtData = GameServer.Proto.Protocol.LoginExt.SCreateRoleExt;

namespace Assets.Scripts.NetMsg.Online
{
    /// <summary>
    /// 在线管理：连接、收发、等待回包、心跳、断线重连
    /// </summary>
    public class OnlineMgr : Singleton<OnlineMgr>
    {
        public enum EnumOnlineStatus
        {
            Offline,
            Connecting,
            Logining,
            Online,
            Reconnecting,
        }

        /// <summary>
        /// Each connect attempt blocks for up to this many milliseconds while the Session
        /// constructor waits.
        /// </summary>
        private const int ConnectTimeoutMs = 5000;
        private const float KeepAliveInterval = 10f;   // 心跳间隔（秒）
        /// <summary>
        /// Only applied while Online: with the last message at 100 s and now at 130.5 s, the
        /// connection counts as lost.
        /// </summary>
        private const float ReceiveTimeout = 30f;      // 超过此时间没收到任何消息视为断线
        /// <summary>
        /// Measured from the last Send that waits; after this long the panel is removed even
        /// without a reply.
        /// </summary>
        private const float WaitTimeout = 15f;         // 等待回包超时
        /// <summary>
        /// Attempts allowed per Reconnect call, counted in _reconnectCount, which is reset only
        /// after all attempts fail or in OnReConnectFinished.
        /// </summary>
        private const int MaxReconnect = 3;

        private Session _session;
        private readonly List<Message> _received = new List<Message>();
        /// <summary>
        /// Reply types that end the wait; when empty, any incoming message ends it.
        /// </summary>
        private readonly List<Type> _waitTypes = new List<Type>();
        private bool _waiting;
        private float _waitStart;
        private float _lastReceiveTime;
        private float _lastKeepAlive;
        private int _reconnectCount;
        private bool _closed;

        public EnumOnlineStatus OnlineStatus { get; set; }

        /// <summary> 本次登录新建的角色 </summary>
        public bool IsNewUser { get; private set; }

        public bool IsDebug { get; set; }

        public void Init()
        {
            OnlineStatus = EnumOnlineStatus.Offline;
            // Removing before adding keeps a single subscription if Init runs more than once.
            MsgEx<SCommonErrorData>.handler -= OnSCommonError;
            MsgEx<SCommonErrorData>.handler += OnSCommonError;
            MsgEx<SCreateRoleExtData>.handler -= OnSCreateRoleExt;
            MsgEx<SCreateRoleExtData>.handler += OnSCreateRoleExt;
        }

        public Session GetSession()
        {
            return _session;
        }

        /// <summary> 连接当前选中的服务器，成功后继续登录/注册流程 </summary>
        public void ConnectToServer()
        {
            _closed = false;
            // On failure the connect-failed event fires and NetErrorTips is shown; login only
            // starts after a successful connect.
            if (!Connect())
            {
                if (OnlineEvent.OnConnectFailed != null)
                {
                    OnlineEvent.OnConnectFailed();
                }
                ViewManager.Ins.ShowView<NetErrorTips>(View.LAYER_ALERT);
                return;
            }
            LoginMgr.Ins.LoginOrRegProcessAtPc();
        }

        private bool Connect()
        {
            int id = ServerMgr.Instance.GetCurrentServerId();
            // The current id must appear in the server list, or no connection is tried.
            ServerCfg cfg = ServerMgr.Instance.GetServerList().Find(t => t.Id == id);
            if (cfg == null)
            {
                GameDebug.LogError("OnlineMgr: no server " + id);
                return false;
            }
            OnlineStatus = EnumOnlineStatus.Connecting;
            try
            {
                _session = new Session(cfg.Host, cfg.Port, ConnectTimeoutMs);
            }
            catch (Exception e)
            {
                GameDebug.LogError("OnlineMgr: " + e.Message);
                _session = null;
                OnlineStatus = EnumOnlineStatus.Offline;
                return false;
            }
            // Both timers start at connect time, so the receive timeout and the first keepalive
            // count from here.
            _lastReceiveTime = _lastKeepAlive = Time.realtimeSinceStartup;
            return true;
        }

        public void Send(Message msg)
        {
            Send(msg, false, null);
        }

        public void Send(Message msg, bool wait)
        {
            Send(msg, wait, null);
        }

        /// <summary> 发送并显示等待界面，直到收到 replies 中任一类型的消息 </summary>
        public void Send(Message msg, params Type[] replies)
        {
            Send(msg, true, replies);
        }

        public void Send(Message msg, bool wait, params Type[] replies)
        {
            // A message sent with no open session is dropped with a log, and no wait starts.
            if (_session == null || _session.IsClosed)
            {
                GameDebug.LogError("OnlineMgr.Send: offline, drop " + msg.GetType().Name);
                return;
            }
            _session.Send(msg);
            if (wait)
            {
                // A new wait replaces any earlier one, including its reply types and start time.
                _waiting = true;
                _waitStart = Time.realtimeSinceStartup;
                _waitTypes.Clear();
                if (replies != null)
                {
                    _waitTypes.AddRange(replies);
                }
                ViewManager.Ins.ShowView<WaittingPanel>(View.LAYER_WAITTING);
            }
        }

        public void SetLastReceiveTime(float time)
        {
            _lastReceiveTime = time;
        }

        public void OnReConnectFinished()
        {
            _reconnectCount = 0;
            OnlineStatus = EnumOnlineStatus.Online;
            if (OnlineEvent.OnReloginFinished != null)
            {
                OnlineEvent.OnReloginFinished();
            }
        }

        public void Update()
        {
            if (_session == null)
            {
                return;
            }
            float now = Time.realtimeSinceStartup;
            // The list is reused each frame; Receive appends the complete messages that have
            // arrived.
            _received.Clear();
            _session.Receive(_received);
            for (int i = 0; i < _received.Count; i++)
            {
                OnReceive(_received[i], now);
            }

            if (_waiting && now - _waitStart > WaitTimeout)
            {
                StopWaiting();
            }

            // Dispatched handlers may have called Close, which nulls the session, so the session
            // is checked again here.
            if (_session == null || _closed)
            {
                return;
            }
            if (_session.IsClosed || (OnlineStatus == EnumOnlineStatus.Online && now - _lastReceiveTime > ReceiveTimeout))
            {
                OnConnectionLost();
                return;
            }
            // Keepalives go out only while Online, at most once per KeepAliveInterval.
            if (OnlineStatus == EnumOnlineStatus.Online && now - _lastKeepAlive > KeepAliveInterval)
            {
                _lastKeepAlive = now;
                KeepAlive ka = new KeepAlive();
                // Carries the seconds since startup, truncated to int.
                ka.Data.Time = (int)now;
                _session.Send(ka);
            }
        }

        private void OnReceive(Message msg, float now)
        {
            // Any message resets the receive timeout.
            _lastReceiveTime = now;
            // SCommonError and SErrorCode also end a wait, so a request the server rejects does
            // not leave the waiting panel up until the timeout.
            if (_waiting && (_waitTypes.Count == 0 || _waitTypes.Contains(msg.GetType()) || msg is SCommonError || msg is SErrorCode))
            {
                StopWaiting();
            }
            try
            {
                // A throwing handler is logged and the loop moves on to the next message; the
                // NetRepond event is skipped for the message that failed.
                msg.Dispatch();
                EventCenter.Instance.DispatchEvent(EventCenter.GetEventCode(eCodeType.NetRepond, msg.MsgId));
            }
            catch (Exception e)
            {
                Debug.LogError("OnlineMgr: handle " + msg.GetType().Name + " failed: " + e);
            }
        }

        private void StopWaiting()
        {
            _waiting = false;
            _waitTypes.Clear();
            ViewManager.Ins.Destroy<WaittingPanel>();
        }

        // 连接丢失：等待界面 + 重连，重连成功后重新登录（LoginMgr 收到第二次 SLoginExtern 时回调 OnReConnectFinished）
        private void OnConnectionLost()
        {
            GameDebug.LogWarning("OnlineMgr: connection lost");
            // The old session is closed and dropped before Reconnect creates a new one.
            _session.Close();
            _session = null;
            if (OnlineEvent.OnConnectionLost != null)
            {
                OnlineEvent.OnConnectionLost();
            }
            Reconnect();
        }

        /// <summary> 重连并重新登录；失败 MaxReconnect 次后显示 ReconnectFailTips </summary>
        public void Reconnect()
        {
            ViewManager.Ins.ShowView<WaittingPanel>(View.LAYER_WAITTING);
            // The attempts run back to back in this one call, each blocking up to
            // ConnectTimeoutMs. The count is not reset on success, so after a success on attempt
            // 2, a new loss before OnReConnectFinished leaves only one attempt.
            while (_reconnectCount < MaxReconnect)
            {
                _reconnectCount++;
                if (Connect())
                {
                    // Reconnecting is not Online, so the receive timeout and keepalives stay off
                    // until OnReConnectFinished.
                    OnlineStatus = EnumOnlineStatus.Reconnecting;
                    LoginMgr.Ins.LoginOrRegProcessAtPc();
                    return;
                }
            }
            // After MaxReconnect failures the counter is reset, so a later Reconnect call gets a
            // fresh set of attempts.
            _reconnectCount = 0;
            ViewManager.Ins.Destroy<WaittingPanel>();
            ViewManager.Ins.ShowView<ReconnectFailTips>(View.LAYER_ALERT);
        }

        /// <summary> 主动下线，不再重连 </summary>
        public void Close()
        {
            // Marks the close as intentional, so Update does not treat it as a lost connection.
            _closed = true;
            _waiting = false;
            if (_session != null)
            {
                _session.Close();
                _session = null;
            }
            OnlineStatus = EnumOnlineStatus.Offline;
            if (OnlineEvent.OnCloseSession != null)
            {
                OnlineEvent.OnCloseSession();
            }
        }

        private void OnSCommonError(SCommonErrorData msg)
        {
            GameDebug.LogError("SCommonError " + msg.ErrorCode + ": " + msg.ErrorInfo);
            // Empty error text is only logged, without an alert.
            if (!string.IsNullOrEmpty(msg.ErrorInfo))
            {
                AlertBox.Show(msg.ErrorInfo);
            }
        }

        private void OnSCreateRoleExt(SCreateRoleExtData msg)
        {
            if (msg.IsSuccess)
            {
                // Only ever set to true in this class.
                IsNewUser = true;
            }
        }
    }
}
