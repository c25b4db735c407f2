/*
 * Shows UpdateMgr.Instance.DownloadProgress, read as a 0-to-1 fraction, as a slider and a rounded
 * percentage. It refreshes once on show and then every frame while visible.
 */
using System;
using Assets.Scripts.UI;

namespace Assets.Scripts.Login
{
    /// <summary>
    /// 安装包/补丁下载进度（UpdateMgr.DownloadProgress）（UI/DownloadProgressBar）
    /// </summary>
    public class DownloadProgressBar : View
    {
        private UISlider _slider;
        private UILabel _percent;

        protected override void onInit()
        {
            mHideSceneOnShow = false;
            _slider = transform.Find("Progress").GetComponent<UISlider>();
            _percent = transform.Find("Percent").GetComponent<UILabel>();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            Refresh();
        }

        private void Update()
        {
            if (IsShow)
            {
                Refresh();
            }
        }

        private void Refresh()
        {
            float p = UpdateMgr.Instance.DownloadProgress;
            _slider.value = p;
            // Rounded to a whole percent: 0.456 shows as "46%".
            _percent.text = (p * 100f).ToString("0") + "%";
        }
    }
}
