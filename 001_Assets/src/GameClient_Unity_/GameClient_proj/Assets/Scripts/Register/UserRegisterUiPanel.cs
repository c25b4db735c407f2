using System;
using Assets.Scripts.Login;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using UnityEngine;
using SCreateAccount = GameServer.Proto.Protocol.SCreateAccount;

namespace Assets.Scripts.Register
{
    /// <summary>
    /// 注册 / 绑定老账号 / 切换账号界面（登录界面的“注册”、账号标签打开，参数 ShowIndex）
    /// </summary>
    public class UserRegisterUiPanel : View
    {
        private ShowIndex mShowIndex;
        private UIInput mInputAccount;
        private UIInput mInputPwd;

        protected override void onInit()
        {
            mInputAccount = transform.Find("Input_Account").GetComponent<UIInput>();
            mInputPwd = transform.Find("Input_Pwd").GetComponent<UIInput>();
            UIEventListener.Get(transform.Find("Btn_OK").gameObject).onClick = OnClickOk;
            UIEventListener.Get(transform.Find("Btn_Close").gameObject).onClick = OnClickClose;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            mShowIndex = param is ShowIndex ? (ShowIndex)param : ShowIndex.Login2;
            mInputAccount.value = LoginMgr.StoredAccount;
            mInputPwd.value = string.Empty;
            LoginMgr.Instance.OnSCreateAccount += OnSCreateAccount;
        }

        protected override void onHide(Type childView = null)
        {
            LoginMgr.Instance.OnSCreateAccount -= OnSCreateAccount;
        }

        private void OnClickOk(GameObject go)
        {
            string account = mInputAccount.value.Trim();
            string pwd = mInputPwd.value.Trim();
            if (account.Length == 0 || pwd.Length == 0)
            {
                AlertBox.Show("请输入账号和密码");
                return;
            }
            switch (mShowIndex)
            {
                case ShowIndex.RegisterWithOldAccount:
                case ShowIndex.RegisterWithoutOldAccount:
                    LoginMgr.Instance.SendRegisterMsg(account, pwd);
                    break;
                default:
                    LoginMgr.Instance.LoginWithOldAccount(account, pwd);
                    Hide();
                    break;
            }
        }

        private void OnSCreateAccount(SCreateAccount msg)
        {
            if (msg.IsScuess)
            {
                AlertBox.Show("注册成功");
                OnClickClose(null);
            }
            else
            {
                AlertBox.Show("注册失败，账号已存在");
            }
        }

        private void OnClickClose(GameObject go)
        {
            Hide();
            ViewManager.Ins.ShowView<LoginPanel>();
        }
    }
}
