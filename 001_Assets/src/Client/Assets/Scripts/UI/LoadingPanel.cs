/*
 * Shows a loading slider. onInit caches the slider once, onShow resets it to zero, and every frame
 * while IsShow is set it copies LoadMgr's group load progress into it.
 */
using System;
using Assets.Scripts.Load;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// 切场景的加载界面，进度取自 LoadMgr 的组加载进度（UI/LoadingPanel）
    /// </summary>
    public class LoadingPanel : View
    {
        private UISlider _slider;

        protected override void onInit()
        {
            _slider = transform.Find("Progress").GetComponent<UISlider>();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            _slider.value = 0f;
        }

        private void Update()
        {
            if (IsShow)
            {
                _slider.value = LoadMgr.Instance.GetGroupLoadProgress();
            }
        }
    }
}
