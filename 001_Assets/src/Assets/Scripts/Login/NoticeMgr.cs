/*
 * Downloads the notice text from a URL through LoadMgr as a URLText task and keeps it in Notice
 * for GongGaoPanel. On success it reports LoadPercent to UpdateMgr's GetGongGaoSuccess callback;
 * on failure it only logs, so that callback is not invoked.
 */
using Assets.Scripts.Load;

namespace Assets.Scripts.Login
{
    /// <summary>
    /// 系统公告：从公告地址下载文本，由 GongGaoPanel 显示
    /// </summary>
    public class NoticeMgr : Singleton<NoticeMgr>
    {
        // 公告下载完成在登录进度中占的百分比
        private const int LoadPercent = 10;

        public string Notice { get; private set; }

        // 公告可能在各模块初始化之前已经下载完成：不清掉
        public void Init()
        {
            // Sets an empty notice only when none has been stored, leaving text from an earlier
            // download in place.
            if (Notice == null)
            {
                Notice = string.Empty;
            }
        }

        public void ShowNoticePanel(string url)
        {
            // An empty URL skips the download, and no progress is reported.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            LoadMgr.Instance.Load(new LoadTask
            {
                resource = url,
                type = LoadTask.ResType.URLText,
                onLoaded = OnNoticeLoaded,
                onError = OnNoticeError
            });
        }

        private void OnNoticeLoaded(string path, object data, object context)
        {
            // A non-string result is stored as an empty notice.
            Notice = data as string ?? string.Empty;
            if (UpdateMgr.Instance.GetGongGaoSuccess != null)
            {
                UpdateMgr.Instance.GetGongGaoSuccess(LoadPercent);
            }
        }

        private void OnNoticeError(string path, string error, object context)
        {
            GameDebug.LogError("NoticeMgr: " + path + " " + error);
        }
    }
}
