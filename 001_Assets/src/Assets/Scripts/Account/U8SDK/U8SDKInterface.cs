namespace Assets.Scripts.Account.U8SDK
{
    /// <summary>
    /// U8 聚合 SDK 接口。桌面版没有渠道 SDK：初始化直接成功
    /// </summary>
    public class U8SDKInterface
    {
        public static readonly U8SDKInterface Instance = new U8SDKInterface();

        public bool InitResult { get; private set; }

        public void Init()
        {
            InitResult = true;
        }
    }
}
