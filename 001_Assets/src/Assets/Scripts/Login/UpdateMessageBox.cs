/*
 * Modal confirm box. Show packs the context and the two callbacks into an object array, and onShow
 * unpacks them by position and joins every content entry's text into one label. Either button
 * destroys the view and then runs its callback, if any.
 */
using System;
using System.Text;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Login
{
    /// <summary>
    /// 更新确认框：新安装包 / 补丁，确定或取消（UI/UpdateMessageBox）
    /// </summary>
    public class UpdateMessageBox : View
    {
        private MessageBoxContext _context;
        private Action _onOk;
        private Action _onCancel;

        public static void Show(MessageBoxContext context, Action onOk, Action onCancel)
        {
            // The array order must match the indexes read in onShow: context, ok, cancel.
            ViewManager.Ins.ShowModalView<UpdateMessageBox>(LAYER_ALERT, new object[] { context, onOk, onCancel });
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
            UIEventListener.Get(transform.Find("Btn_Confirm").gameObject).onClick = go => Close(_onOk);
            UIEventListener.Get(transform.Find("Btn_Cancel").gameObject).onClick = go => Close(_onCancel);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // param must be the three-element array built by Show; any other value makes these
            // casts fail.
            object[] args = (object[])param;
            _context = (MessageBoxContext)args[0];
            _onOk = (Action)args[1];
            _onCancel = (Action)args[2];
            StringBuilder sb = new StringBuilder();
            // A null content list leaves the label empty.
            if (_context.MessageBoxContentList != null)
            {
                foreach (MessageBoxContext.MessageBoxContent c in _context.MessageBoxContentList)
                {
                    sb.Append(c.TextStr);
                }
            }
            SetLabelText(transform.Find("Label").gameObject, sb.ToString());
        }

        private void Close(Action action)
        {
            ViewManager.Ins.Destroy<UpdateMessageBox>();
            if (action != null)
            {
                action();
            }
        }
    }
}
