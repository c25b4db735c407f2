/*
 * Displays a fixed network error message. onInit turns off scene hiding and wires the OK button,
 * which destroys the tip through ViewManager rather than hiding it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// 网络错误提示（服务器列表下载失败、连接服务器失败）（UI/NetErrorTips）
    /// </summary>
    public class NetErrorTips : View
    {
        protected override void onInit()
        {
            mHideSceneOnShow = false;
            UIEventListener.Get(transform.Find("Btn_OK").gameObject).onClick = OnClickOk;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            SetLabelText(transform.Find("Label").gameObject, "网络异常，请检查网络后重试");
        }

        private void OnClickOk(GameObject go)
        {
            ViewManager.Ins.Destroy<NetErrorTips>();
        }
    }
}
