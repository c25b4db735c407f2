/*
 * Desktop login flow with no channel SDK behind it. Init only forwards to U8SDKInterface, and
 * Login marks the session logged in and raises loginResult synchronously. Handlers must be
 * attached before Login is called. The account name is read from PlayerPrefs, and the server
 * handshake is delegated to LoginMgr.
 */
using System;
using Assets.Scripts.Account.U8SDK;
using Assets.Scripts.Login;
using UnityEngine;

public enum SumbitGameRoleState
{
    ROLE_ENTER_GAME = 1,
    ROLE_CRETAE = 2,
    ROLE_LEVEL_UP = 3,
}

/// <summary>
/// 渠道 SDK 登录封装。桌面版：SDK 初始化即成功，登录使用本地账号（PlayerPrefs KxrAccount）
/// </summary>
public class BaseSdkHelper
{
    private const string AccountFlag = "KxrAccount";

    private static BaseSdkHelper _instance;

    private bool _isLogin;

    public event Action<bool> loginResult;

    /// <summary>
    /// Lazily creates the one shared instance on first call.
    /// </summary>
    public static BaseSdkHelper GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BaseSdkHelper();
        }
        return _instance;
    }

    public void Init()
    {
        U8SDKInterface.Instance.Init();
    }

    public void Login()
    {
        _isLogin = true;
        // With no subscribers the login flag is still set; nobody is notified.
        if (loginResult != null)
        {
            loginResult(true);
        }
    }

    public bool IsLogin()
    {
        return _isLogin;
    }

    /// <summary> 游戏自己的账号系统（注册/绑定）是否开放 </summary>
    public bool IsCpAccountOpen()
    {
        return true;
    }

    public string GetAccount()
    {
        return PlayerPrefs.GetString(AccountFlag);
    }

    public void SendLoginSuccess2GameServer()
    {
        LoginMgr.Instance.Login();
    }

    /// <summary> 向渠道上报角色数据，桌面版无渠道 </summary>
    public void SubmitGameRole(int state)
    {
    }

    public void ExitSdk()
    {
        // In the Unity editor Application.Quit has no effect.
        Application.Quit();
    }
}
