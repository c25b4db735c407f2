using System;

namespace Assets.Scripts.Load
{
    /// <summary>
    /// 启动时的公共资源加载
    /// </summary>
    public static class Load
    {
        /// <summary> 公共依赖资源：全部在 Resources 下随包发布，无需单独加载依赖包，直接回调成功 </summary>
        public static void LoadReference(Action<bool> onFinished)
        {
            if (onFinished != null)
            {
                onFinished(true);
            }
        }
    }
}
