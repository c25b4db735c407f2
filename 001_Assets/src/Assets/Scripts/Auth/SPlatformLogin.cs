namespace Assets.Scripts.Auth
{
    /// <summary> 渠道登录验证结果（AuthMgr.OnSPlatformLogin） </summary>
    public class SPlatformLogin
    {
        public int code;            //0 成功
        public string userId;
        public string session;
        public string data;         //渠道数据，交给 PlatformMgr
    }
}
