namespace Assets.Scripts.Register
{
    /// <summary>
    /// Login1 and Login2 continue implicitly as 3 and 4 after ModifyPwd = 2.
    /// </summary>
    public enum ShowIndex
    {
        /// <summary>
        /// 绑定老账号的 注册界面
        /// </summary>
        RegisterWithOldAccount = 0,

        /// <summary>
        /// 没有老账号的 注册界面
        /// </summary>
        RegisterWithoutOldAccount = 1,

        /// <summary>
        /// 输入旧密码更改密码界面
        /// </summary>
        ModifyPwd = 2,

        /// <summary>
        /// 登陆界面1
        /// </summary>
        Login1,

        /// <summary>
        /// 登陆界面2
        /// </summary>
        Login2,
    }
}
