using Assets.Scripts.Auth;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.LoginExt;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Public.Timer;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using Assets.Scripts.Battle;
using GameServer.Proto.Protocol;
using UnityEngine;
using GameServer.Proto.Protocol.LoginExt;
using System;
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Login
{
    public class UpdateEvent
    {
        #region 更新文件的回调

        /// <summary> 需要重装客户端 </summary>
        public static VoidDelegate OnNeedInstallNewClient;
        public static VoidDelegate OnNeedUpdate;
        public static VoidDelegate OnServerListUpdateFinished;
        public static VoidDelegate OnUpdateFailed;
        public static VoidDelegate OnUpdateFinished;
        public static VoidDelegate OnUpdateReady;

        #endregion

        /// <summary> 客户端新版本下载完成 </summary>
        public static VoidDelegate OnNewApkDownloadFinished;
        /// <summary> 补丁文件下载完成 </summary>
        public static VoidDelegate OnPatchFileDownloadFinished;
    }

    public class LoginMgr : Singleton<LoginMgr>
    {
        public static bool CanLogin = false; 
        public event Action<SCreateAccount> OnSCreateAccount;
        public event Action<SModifyPwd> OnSModifyPwd; 
        public event Action<SLoginExtern> OnSLoginExtern;
        private const string AccountFlag = "KxrAccount";
        private const string PwdFlag = "KxrPwd";

        private const string TmpAccountFalg = "KxrTmpAccount";
        private const string TmpPwdFlag = "KxrTmpPwd";

        private const string UniqueCodeFlag = "UniqueCode";

        private string _regAccount;
        private string _regPwd;
        private bool _isReg;
        private bool _isLg;

        private string _tmpPwd = "8888";
        private string _tmpAccount;
        public bool IsHasLoginedGame { get; set; }

        private string _oldAccount;
        private string _oldPwd;

        public LoginMgr()
        {
            this.IsHasLoginedGame = false;
        }

        public void Init()
        {
            MsgEx<SCreateAccount>.handler += OnSCreateAccountRecv;
            MsgEx<SModifyPwd>.handler += OnSModifyPwdRecv;
            MsgEx<SLoginExtern>.handler += SReceiveLoginResult;
            MsgEx<SAuth>.handler += OnSAuth;
            RoleMgr.Instance.OnSCreateRoleExt += OnSCreateRoleExt;
        }

        public void LoginGameServer()
        {
            //登录到游戏服务器
            BaseSdkHelper.GetInstance().SendLoginSuccess2GameServer();
        }

        public void SendRegisterMsg(string account, string pwd)
        {
            _regAccount = account;
            _regPwd = pwd;
            _isReg = true;
            if (OnlineMgr.Ins.GetSession() == null)
            {
                OnlineMgr.Ins.ConnectToServer();
            }
            else
            {
                this.DoSendRegMsg();
            }
        }

        private void DoSendRegMsg()
        {
            var msg = new CCreateAccount()
            {
                Data = new global::GameServer.Proto.Protocol.CCreateAccount
                {
                    Account = _regAccount,
                    Pwd = _regPwd
                }
            };
            OnlineMgr.Ins.Send(msg);
        }

        private void OnSCreateAccountRecv(SCreateAccount msg)
        {
            if (msg.IsScuess)
            {//注册成功再保存一次
                this.SaveAccount(msg.Account, msg.Pwd);
                AuthMgr.Ins.SetAccount(msg.Account, msg.Pwd);
                CanLogin = true;
            }

            if (this.OnSCreateAccount != null)
            {
                this.OnSCreateAccount(msg);
            }
        }

        private void SaveAccount(string account, string pwd)
        {
            PlayerPrefs.SetString(AccountFlag, account);
            PlayerPrefs.SetString(PwdFlag, pwd);
            PlayerPrefs.Save();
        }

        public static string StoredPwd
        {
            get { return PlayerPrefs.GetString(PwdFlag); }
        }

        private static string TmpAccount
        {
            get { return PlayerPrefs.GetString(TmpAccountFalg); }
        }

        private static string TmpPwd
        {
            get { return PlayerPrefs.GetString(TmpPwdFlag); }
        }

        private static string GetUniqueCode()
        {
            if (PlayerPrefs.HasKey(UniqueCodeFlag))
            {
                return PlayerPrefs.GetString(UniqueCodeFlag);
            }

            string code = Guid.NewGuid().ToString();
            PlayerPrefs.SetString(UniqueCodeFlag, code);
            PlayerPrefs.Save();
            return code;
        }

        /// <summary>
        /// 记录临时账号
        /// </summary>
        private void StoreTmpAccount()
        {
            if (string.IsNullOrEmpty(_tmpAccount))
            {
                return;
            }
            PlayerPrefs.SetString(TmpAccountFalg, _tmpAccount);
            PlayerPrefs.SetString(TmpPwdFlag, _tmpPwd);
            PlayerPrefs.Save();
        }

        private void FastLoginWithoutRegister()
        {
            if (!string.IsNullOrEmpty(StoredAccount))
            {//有存储账号
                return;
            }

            var tmpAccount = GetUniqueCode();

            _tmpAccount = tmpAccount;

            _tmpPwd = "8888";

            AuthMgr.Ins.SetAccount(tmpAccount, "8888", true);
        }

        public static string StoredAccount
        {
            get
            {
                return BaseSdkHelper.GetInstance().GetAccount();
            }
        }

        public void UpdatePwd(string pwd)
        {
            PlayerPrefs.SetString(PwdFlag, pwd);
            PlayerPrefs.Save();
            AuthMgr.Ins.SetAccount(StoredAccount, pwd);
        }

        public void Login()
        {
            _isLg = true;
            AuthMgr.Ins.SetAccount(StoredAccount, StoredPwd);

            FastLoginWithoutRegister();

            if (OnlineMgr.Ins.GetSession() == null)
            {
                Debug.Log("LoginMgr: Login");
                OnlineMgr.Ins.ConnectToServer();
            }
            else
            {
                this.LoginAction();
            }
        }

        private void LoginAction()
        {
            var msg = new CLoginExtern()
            {
                Data =
                {
                    Account = AuthMgr.Ins.Account,
                    Pwd = AuthMgr.Ins.Pwd,
                    IsTemporary = AuthMgr.Ins.IsTemporary
                }
            };
            OnlineMgr.Ins.Send(msg);
            OnlineMgr.Ins.OnlineStatus = OnlineMgr.EnumOnlineStatus.Logining;

        }

        /// <summary>
        /// 使用老帐号登陆
        /// </summary>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        public void LoginWithOldAccount(string account, string pwd)
        {
            _isLg = true;
            _oldAccount = account;
            _oldPwd = pwd;
            AuthMgr.Ins.SetAccount(account, pwd);
            if (OnlineMgr.Ins.GetSession() == null)
            {
                OnlineMgr.Ins.ConnectToServer();
            }
            else
            {
                this.LoginAction();
            }
        }

        /// <summary>
        /// 发送修改 角色保护码 消息
        /// </summary>
        /// <param name="msg"></param>
        public void SendModifyPwdMsg(CModifyPwd msg)
        {
            _msg = msg;
            _isModifyPwd = true;
            if (OnlineMgr.Ins.GetSession() == null)
            {
                OnlineMgr.Ins.ConnectToServer();
            }
            else
            {
                OnlineMgr.Ins.Send(msg);
            }
        }

        private void DoSendModifyMsg()
        {
            OnlineMgr.Ins.Send(this._msg);
        }

        private CModifyPwd _msg;
        private bool _isModifyPwd;

        private void OnSModifyPwdRecv(SModifyPwd msg)
        {
            if (this.OnSModifyPwd != null)
            {
                this.OnSModifyPwd(msg);
            }
        }

        public void LoginOrRegProcessAtPc()
        {
            if (_isLg)
            {
                LoginAction();
            }
            if (_isReg)
            {
                DoSendRegMsg();
            }
            if (_isModifyPwd)
            {
                DoSendModifyMsg();
            }
        }

        private void SReceiveLoginResult(SLoginExtern msg)
        {
            GameDebug.Log("===>SLoginExtern: id:" + msg.Id + "\tIsSuccess:" + msg.IsSuccess);
            if (msg.IsSuccess)
            {
                OnlineMgr.Ins.OnlineStatus = OnlineMgr.EnumOnlineStatus.Online;
                OnlineMgr.Ins.SetLastReceiveTime(Time.realtimeSinceStartup);
                ViewManager.Ins.Destroy<LoginPanel>();
                ViewManager.Ins.Destroy<WaittingPanel>();
                OnlineMgr.Ins.GetSession().Head.SessionId = msg.Id.ToString();
                OnlineMgr.Ins.GetSession().Head.UserId = msg.Id;
                if (!LoginMgr.Ins.IsHasLoginedGame)
                {
                    LoginMgr.Ins.IsHasLoginedGame = true;
                    if (msg.Id != 0)
                    {
                        if (OnlineEvent.OnLoginFinished != null)
                        {
                            OnlineEvent.OnLoginFinished();
                        }
                    }
                    else
                    {
                        ViewManager.Ins.Destroy<LoginPanel>();
                        ViewManager.Ins.Destroy<WaittingPanel>();
                        Battle.Battle.Start7V7DemoBattle();
                    }
                }
                else
                {
                    ViewManager.Ins.Destroy<WaittingPanel>();
                    ViewManager.Ins.Destroy<ReconnectFailTips>();

                    OnlineMgr.Ins.OnReConnectFinished();

                }

                if (!string.IsNullOrEmpty(this._oldAccount) && !string.IsNullOrEmpty(this._oldPwd))
                {
                    SaveAccount(_oldAccount, _oldPwd);
                }


                StoreTmpAccount();
             
                if (this.OnSLoginExtern != null)
                {
                    this.OnSLoginExtern(msg);
                }
            }
            else
            {
                AlertBox.Show(msg.ErrorInfo);
                Debug.LogError("错误:已接收登录返回结果,但登录失败!");
            }
        }

        private void OnSAuth(SAuth msg)
        {
            SReceiveLoginResult(msg.LoginExtern);
        }

        private void OnSCreateRoleExt(SCreateRoleExt msg)
        {
            if (!msg.IsSuccess)
            {
                return;
            }
            OnlineMgr.Ins.GetSession().Head.SessionId = msg.UserId.ToString();
            OnlineMgr.Ins.GetSession().Head.UserId = msg.UserId;

            if (OnlineEvent.OnLoginFinished != null)
            {
                OnlineEvent.OnLoginFinished();
            }
        }
    }
}
