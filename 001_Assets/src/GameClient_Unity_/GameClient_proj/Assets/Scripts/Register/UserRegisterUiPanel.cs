/*
 * Account panel with three pages: register, log in with an existing account, and change password,
 * switched by ShowPage from a ShowIndex. onInit caches the inputs and binds the buttons once.
 * onShow subscribes to LoginMgr's create-account, modify-password and external-login replies and
 * picks the page, and onHide or onDestroy unsubscribes them. Button handlers validate with
 * CheckInput and pass the request to LoginMgr, and the reply handlers report the result and close
 * the panel on success.
 */
using System;
using Assets.Scripts.Audio;
using Assets.Scripts.Login;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using UnityEngine;
using CModifyPwd = Assets.Scripts.NetMsg.LoginExt.CModifyPwd;
using SCreateAccount = GameServer.Proto.Protocol.SCreateAccount;
using SModifyPwd = GameServer.Proto.Protocol.SModifyPwd;
using SLoginExtern = GameServer.Proto.Protocol.LoginExt.SLoginExtern;

namespace Assets.Scripts.Register
{
    /// <summary>
    /// 账号界面（登录界面的 注册 / 账号 标签打开）：注册、老账号登录（切换账号）、修改密码
    /// </summary>
    public class UserRegisterUiPanel : View
    {
        private ShowIndex _index;
        /// <summary>
        /// New password as it was sent, kept so the success reply can store it even if the input
        /// has changed meanwhile.
        /// </summary>
        private string _newPwd;

        private GameObject _register;
        private UIInput _regAccount;
        private UIInput _regPwd;
        private UIInput _regPwdAgain;
        private GameObject _regOldAccountBtn;

        private GameObject _login;
        private UIInput _lgAccount;
        private UIInput _lgPwd;
        private GameObject _lgRegisterBtn;

        private GameObject _modify;
        private UIInput _mdOldPwd;
        private UIInput _mdNewPwd;
        private UIInput _mdNewPwdAgain;

        protected override void onInit()
        {
            _register = transform.FindChild("Register").gameObject;
            _regAccount = transform.FindChild("Register/txt_Account").GetComponent<UIInput>();
            _regPwd = transform.FindChild("Register/txt_Pwd").GetComponent<UIInput>();
            _regPwdAgain = transform.FindChild("Register/txt_PwdAgain").GetComponent<UIInput>();
            _regOldAccountBtn = transform.FindChild("Register/ibtn_OldAccount").gameObject;
            UIEventListener.Get(transform.FindChild("Register/ibtn_ZhuCe").gameObject).onClick = OnClick_Register;
            // The register page leads to Login2, whose own register button leads to
            // RegisterWithoutOldAccount, where the old-account button is hidden.
            UIEventListener.Get(_regOldAccountBtn).onClick = go => ShowPage(ShowIndex.Login2);

            _login = transform.FindChild("Login").gameObject;
            _lgAccount = transform.FindChild("Login/txt_Account").GetComponent<UIInput>();
            _lgPwd = transform.FindChild("Login/txt_Pwd").GetComponent<UIInput>();
            _lgRegisterBtn = transform.FindChild("Login/ibtn_ZhuCe").gameObject;
            UIEventListener.Get(transform.FindChild("Login/ibtn_DengLu").gameObject).onClick = OnClick_Login;
            UIEventListener.Get(_lgRegisterBtn).onClick = go => ShowPage(ShowIndex.RegisterWithoutOldAccount);

            _modify = transform.FindChild("ModifyPwd").gameObject;
            _mdOldPwd = transform.FindChild("ModifyPwd/txt_OldPwd").GetComponent<UIInput>();
            _mdNewPwd = transform.FindChild("ModifyPwd/txt_NewPwd").GetComponent<UIInput>();
            _mdNewPwdAgain = transform.FindChild("ModifyPwd/txt_NewPwdAgain").GetComponent<UIInput>();
            UIEventListener.Get(transform.FindChild("ModifyPwd/ibtn_QueDing").gameObject).onClick = OnClick_ModifyPwd;

            UIEventListener.Get(transform.FindChild("ibtn_Close").gameObject).onClick = OnClick_Close;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            LoginMgr.Instance.OnSCreateAccount += OnSCreateAccount;
            LoginMgr.Instance.OnSModifyPwd += OnSModifyPwd;
            LoginMgr.Instance.OnSLoginExtern += OnSLoginExtern;
            // Each call adds one subscription per event, and only RemoveDelegate takes them away,
            // so every show must be followed by a hide or a destroy. A param that is not a
            // ShowIndex, including null, opens RegisterWithoutOldAccount.
            ShowPage(param is ShowIndex ? (ShowIndex)param : ShowIndex.RegisterWithoutOldAccount);
        }

        protected override void onHide(Type childView = null)
        {
            RemoveDelegate();
        }

        protected override void onDestroy()
        {
            // Removing a handler that is not attached changes nothing, so onHide and onDestroy can
            // both call this in turn.
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            LoginMgr.Instance.OnSCreateAccount -= OnSCreateAccount;
            LoginMgr.Instance.OnSModifyPwd -= OnSModifyPwd;
            LoginMgr.Instance.OnSLoginExtern -= OnSLoginExtern;
        }

        private void ShowPage(ShowIndex index)
        {
            _index = index;
            // Both register variants show the register group and differ only in whether the
            // old-account button is visible, just as Login1 and Login2 differ only in the register
            // button.
            bool isRegister = index == ShowIndex.RegisterWithOldAccount || index == ShowIndex.RegisterWithoutOldAccount;
            bool isLogin = index == ShowIndex.Login1 || index == ShowIndex.Login2;
            _register.SetActive(isRegister);
            _regOldAccountBtn.SetActive(index == ShowIndex.RegisterWithOldAccount);
            _login.SetActive(isLogin);
            _lgRegisterBtn.SetActive(index == ShowIndex.Login2);
            _modify.SetActive(index == ShowIndex.ModifyPwd);
            if (isLogin)
            {
                // Each time a login page opens, the stored account is filled in and the password
                // is cleared.
                _lgAccount.value = LoginMgr.StoredAccount;
                _lgPwd.value = string.Empty;
            }
        }

        private static bool CheckInput(string account, string pwd, string pwdAgain)
        {
            // A null or empty account or password fails, and so does one containing the ' '
            // character. For example, "ab c" is rejected.
            if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(pwd) || account.Contains(" ") || pwd.Contains(" "))
            {
                AlertBox.Show("账号和密码不能为空，也不能含空格");
                return false;
            }
            // Passing null for pwdAgain skips the match check, which the login page relies on
            // because it has no repeat field.
            if (pwdAgain != null && pwd != pwdAgain)
            {
                AlertBox.Show("两次输入的密码不一致");
                return false;
            }
            return true;
        }

        private void OnClick_Register(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            if (CheckInput(_regAccount.value, _regPwd.value, _regPwdAgain.value))
            {
                // The repeat field is only checked and is not sent.
                LoginMgr.Instance.SendRegisterMsg(_regAccount.value, _regPwd.value);
            }
        }

        private void OnClick_Login(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            if (CheckInput(_lgAccount.value, _lgPwd.value, null))
            {
                LoginMgr.Instance.LoginWithOldAccount(_lgAccount.value, _lgPwd.value);
            }
        }

        private void OnClick_ModifyPwd(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // The stored account, not an input, is validated here along with the new password
            // pair. The old password is sent as typed, with no local checks.
            if (!CheckInput(LoginMgr.StoredAccount, _mdNewPwd.value, _mdNewPwdAgain.value))
            {
                return;
            }
            _newPwd = _mdNewPwd.value;
            CModifyPwd msg = new CModifyPwd();
            msg.SetData(new GameServer.Proto.Protocol.CModifyPwd
            {
                Account = LoginMgr.StoredAccount,
                OldPwd = _mdOldPwd.value,
                NewPwd = _newPwd
            });
            LoginMgr.Instance.SendModifyPwdMsg(msg);
        }

        private void OnClick_Close(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            Close();
        }

        private void Close()
        {
            ViewManager.Ins.Destroy<UserRegisterUiPanel>();
            // Returns to LoginPanel only when one exists; otherwise destroying this panel is the
            // whole effect.
            if (ViewManager.Ins.GetView<LoginPanel>() != null)
            {
                ViewManager.Ins.ShowView<LoginPanel>();
            }
        }

        private void OnSCreateAccount(SCreateAccount msg)
        {
            // IsScuess is the reply's own field name. On failure the panel stays open for another
            // try.
            if (!msg.IsScuess)
            {
                AlertBox.Show("注册失败，账号可能已存在");
                return;
            }
            AlertBox.Show("注册成功");
            Close();
        }

        private void OnSModifyPwd(SModifyPwd msg)
        {
            if (!msg.IsSuccess)
            {
                AlertBox.Show("修改密码失败");
                return;
            }
            // LoginMgr's stored password is updated only after the server confirms the change.
            LoginMgr.Instance.UpdatePwd(_newPwd);
            AlertBox.Show("修改密码成功");
            Close();
        }

        private void OnSLoginExtern(SLoginExtern msg)
        {
            // On success the panel is destroyed without reopening LoginPanel, unlike Close. A
            // failed login leaves the panel as it is.
            if (msg.IsSuccess)
            {
                ViewManager.Ins.Destroy<UserRegisterUiPanel>();
            }
        }
    }
}
