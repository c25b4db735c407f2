/*
 * Blocking mask view with no controls. onInit only clears mHideSceneOnShow and onShow does
 * nothing, so other code decides when it appears and when it goes.
 */
using System;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// 等待服务器回包/重连时的遮罩（UI/WaittingPanel）
    /// </summary>
    public class WaittingPanel : View
    {
        protected override void onInit()
        {
            mHideSceneOnShow = false;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
        }
    }
}
