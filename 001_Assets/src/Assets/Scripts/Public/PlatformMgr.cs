/*
 * Keeps channel-platform state only: whether the toolbar is shown and the last platform data
 * string received. Init and Exit both leave IsToolbarShown false. The login and back-key entry
 * points have empty bodies.
 */
namespace Assets.Scripts.Public
{
    /// <summary>
    /// 渠道平台（工具条、返回键、平台数据）。桌面版没有渠道平台：只记录状态
    /// </summary>
    public class PlatformMgr : Singleton<PlatformMgr>
    {
        public bool IsTest { get; set; }

        public bool IsToolbarShown { get; private set; }

        public string PlatformData { get; private set; }

        public void Init()
        {
            IsToolbarShown = false;
        }

        public void ShowLoginPanel()
        {
        }

        public void ShowPlatformToolbar()
        {
            IsToolbarShown = true;
        }

        public void HidePlatformToolbar()
        {
            IsToolbarShown = false;
        }

        // 返回键由 Main.Update 处理（BaseSdkHelper.ExitSdk）
        public void ClickBack()
        {
        }

        public void OnPlatformData(string data)
        {
            // Overwrites any earlier value with the string exactly as given.
            PlatformData = data;
        }

        public void Exit()
        {
            HidePlatformToolbar();
        }
    }
}
