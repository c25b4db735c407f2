/*
 * Fills the Content label with NoticeMgr's notice text each time the panel is shown. On close it
 * destroys itself and then invokes UpdateMgr's GongGaoPanelClose callback, if one is set.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Login
{
    /// <summary>
    /// 系统公告（NoticeMgr 下载的文本），关闭时通知 UpdateMgr.GongGaoPanelClose（UI/GongGaoPanel）
    /// </summary>
    public class GongGaoPanel : View
    {
        protected override void onInit()
        {
            mHideSceneOnShow = false;
            UIEventListener.Get(transform.Find("Btn_Close").gameObject).onClick = OnClickClose;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            SetLabelText(transform.Find("Content").gameObject, NoticeMgr.Instance.Notice);
        }

        private void OnClickClose(GameObject go)
        {
            // The panel is destroyed before the close callback runs.
            ViewManager.Ins.Destroy<GongGaoPanel>();
            if (UpdateMgr.Instance.GongGaoPanelClose != null)
            {
                UpdateMgr.Instance.GongGaoPanelClose();
            }
        }
    }
}
