/*
 * Dialog shown when reconnecting fails, offering to retry or quit. onInit binds the two buttons
 * once, and onShow sets the fixed failure text each time the dialog appears. Retry destroys the
 * dialog before OnlineMgr.Reconnect runs, so the dialog is already gone during the new attempt.
 * Quit calls Main.Ins.OnApplicationQuit directly.
 */
using System;
using Assets.Scripts.NetMsg.Online;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// 重连失败提示：重连 / 退出（UI/ReconnectFailTips）
    /// </summary>
    public class ReconnectFailTips : View
    {
        protected override void onInit()
        {
            mHideSceneOnShow = false;
            UIEventListener.Get(transform.Find("Btn_Reconnect").gameObject).onClick = OnClickReconnect;
            UIEventListener.Get(transform.Find("Btn_Quit").gameObject).onClick = OnClickQuit;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            SetLabelText(transform.Find("Label").gameObject, "网络连接失败，请重新连接");
        }

        private void OnClickReconnect(GameObject go)
        {
            ViewManager.Ins.Destroy<ReconnectFailTips>();
            OnlineMgr.Ins.Reconnect();
        }

        private void OnClickQuit(GameObject go)
        {
            Main.Ins.OnApplicationQuit();
        }
    }
}
