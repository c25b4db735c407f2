using System.Collections;
using Assets.Scripts.NetMsg.Auth;
using Assets.Scripts.NetMsg.Entity;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.NetMsg.Share;
using Assets.Scripts.Net;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Public;
using UnityEngine;

namespace Assets.Scripts.Auth
{
    public sealed class AuthMgr
    {
        public static AuthMgr Ins = new AuthMgr();
        private string serverAddr;
        private string sessionKey;
        private string userId;

        private AuthMgr()
        {
        }

        public string Account { get; private set; }
        public string Pwd { get; private set; }
        public bool IsTemporary { get; private set; }

        public void CancelAuth()
        {
            userId = null;
            sessionKey = null;
        }

        private IEnumerator DoLoginRequest()
        {
            yield return new WaitForSeconds(2);
        }

        public void Init(Conf conf)
        {
        }

        private void OnSPlatformLogin(SPlatformLogin msg)
        {
            GameDebug.LogError("receive SPlatformLogin code=" + msg.code);
            if (msg.code == 0)
            {
                userId = msg.userId;
                sessionKey = msg.session;
                PlatformMgr.Instance.OnPlatformData(msg.data);
                if (Ins.AutoLoginOnAuthed || PlatformMgr.Instance.IsTest)
                    OnlineMgr.Ins.ConnectToServer();
            }
            else
            {
                userId = null;
                sessionKey = null;
            }
        }

        public void SetAuth(string userId, string sessionKey)
        {
            this.userId = userId;
            this.sessionKey = sessionKey;
        }

        public void Start()
        {
            Assets.Scripts.Public.Utils.StartConroutine(DoLoginRequest());
        }

        public bool AutoLoginOnAuthed { get; set; }

        public bool IsAuth
        {
            get { return !string.IsNullOrEmpty(sessionKey); }
        }

        public string SessionKey
        {
            get { return sessionKey; }
        }

        public string UserId
        {
            get { return userId; }
        }

        public void SetAccount(string account, string pwd, bool isTemporary = false)
        {
            Account = account;
            Pwd = pwd;
            IsTemporary = isTemporary;
        }
    }
}
