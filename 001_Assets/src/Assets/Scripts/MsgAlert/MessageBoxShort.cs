/*
 * Shows a short tip popup with either one confirm button or a confirm and cancel pair. The static
 * Show overloads store the callbacks and an optional MessageBoxShortParam in static fields. They
 * then either open the view through ViewManager or, if the instance is already showing, refill it
 * through onShow with an object array of tip text and cancel flag. The void overload wraps its
 * plain callbacks in OkFunObject and OnFunObject. A click destroys the view first and then runs
 * the stored callback with okPara or noPara.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using UnityEngine;
using static Assets.Scripts.Public.Utils;
using System;

namespace Assets.Scripts.MsgAlert
{
    public class MessageBoxShort : View
    {
        private GameObject Root;
        private GameObject _btnConfirm_Single;
        private GameObject _txt_Tips;
        private GameObject _twoButtonCase;
        private GameObject _btnConfirm_two;
        private GameObject _btnCancel_two;

        /// <summary>
        /// Static because Show runs before an instance may exist; each Show call overwrites them,
        /// so only the latest caller's callbacks run.
        /// </summary>
        protected static ObjectDelegate _okFunc;
        protected static ObjectDelegate _noFunc;
        /// <summary>
        /// Plain callbacks kept for the void Show overload and called by OkFunObject and
        /// OnFunObject.
        /// </summary>
        protected static VoidDelegate _okFuncVoid;
        protected static VoidDelegate _noFuncVoid;
        protected static MessageBoxShortParam _inputArgs = null;

        private static MessageBoxShort _ins;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);

            Root = this.gameObject;
            _btnConfirm_Single = PublicFunExt.FindChildGameObject(Root, "buttonBk_btn_Confirm");
            _txt_Tips = PublicFunExt.FindChildGameObject(Root, "txt_Tips");
            _twoButtonCase = PublicFunExt.FindChildGameObject(Root, "ConfirmAndCancel");
            _btnConfirm_two = PublicFunExt.FindChildGameObject(Root, "btn_Confirm");
            _btnCancel_two = PublicFunExt.FindChildGameObject(Root, "btn_Cancel");
            AddButtonEvent();

            EventResgit();
        }

        protected override void onDestroy()
        {
            EventRemove();
        }

        protected override void onInit()
        {
            // Show reads _ins to decide whether to open a new view or refill the current one.
            _ins = this;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            if (param != null)
            {
                // Expects the array built by Show: index 0 is the tip string, and index 1 says
                // whether to show the cancel pair.
                object[] arg = (object[])param;
                string showStr = (string)arg[0];
                bool showCancel = (bool)arg[1];

                _txt_Tips.GetComponent<UILabel>().text = showStr;

                // true shows ConfirmAndCancel and hides the single confirm button; false does the
                // reverse.
                _btnConfirm_Single.SetActive(!showCancel);
                _twoButtonCase.SetActive(showCancel);
            }
            else
                GameDebug.LogError("--->MessageBoxShort.onShow ERROR! param null.");
        }
        protected override void onHide(Type childView = null)
        {
            this.EventRemove();

            base.onHide(childView);
        }

        private void EventResgit()
        {

        }

        private void EventRemove()
        {

        }

        private void AddButtonEvent()
        {
            UIEventListener.Get(_btnConfirm_Single).onClick = OnClickConfrim;
            UIEventListener.Get(_btnConfirm_two).onClick = OnClickConfrim;
            UIEventListener.Get(_btnCancel_two).onClick = onClickCancel;
        }

        // 静态调用方式
        public static void Show(string tip, VoidDelegate onOk = null, bool needCancel = false, VoidDelegate onCancel = null)
        {
            _okFuncVoid = onOk;
            _noFuncVoid = onCancel;
            _inputArgs = null;

            // _inputArgs is null here, so the wrappers receive null and call the stored void
            // delegates; OnFunObject is passed even without onCancel and then does nothing.
            Show(tip, OkFunObject, _inputArgs, needCancel, OnFunObject);
        }

        // 带inputArgs复杂回调类型
        public static void Show(string tip, ObjectDelegate onOk, MessageBoxShortParam inputArgs, bool needCancel = false, ObjectDelegate onCancel = null)
        {
            _okFunc = onOk;
            _noFunc = onCancel;
            _inputArgs = inputArgs;

            object[] args = new object[2];
            if (null == _ins || false == _ins.IsShow)
            {
                args[0] = tip;
                args[1] = needCancel;
                ViewManager.GetInstance().ShowModalView<MessageBoxShort>(5000, args);
            }
            else
            {
                args[0] = tip;
                args[1] = needCancel;

                _ins.onShow(args);
            }
        }

        /// <summary>
        /// 独立的MessageBoxShort界面，在所有地方操作完之后，都要调用重置！！
        /// ！！绝对不能删除
        /// </summary>
        public static void GoDestory()
        {
            // Lets code close the box without a click; Destroy is skipped when ViewManager returns
            // no view of this type.
            if (ViewManager.Ins.GetView<MessageBoxShort>() != null)
            {
                ViewManager.Ins.Destroy<MessageBoxShort>();
            }
        }

        static void OkFunObject(object obj = null)
        {
            if (_okFuncVoid != null)
                _okFuncVoid();
        }

        static void OnFunObject(object obj = null)
        {
            if (_noFuncVoid != null)
                _noFuncVoid();
        }

        private void OnClickConfrim(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // The view is destroyed before the callback runs; the callback gets okPara when a
            // MessageBoxShortParam was given, else null.
            ViewManager.Ins.Destroy<MessageBoxShort>();
            if (_okFunc != null)
            {
                if (_inputArgs != null)
                    _okFunc(_inputArgs.okPara);
                else
                    _okFunc(null);
            }

        }

        private void onClickCancel(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // Mirrors confirm but passes noPara.
            ViewManager.Ins.Destroy<MessageBoxShort>();
            if (_noFunc != null)
            {
                if (_inputArgs != null)
                    _noFunc(_inputArgs.noPara);
                else
                    _noFunc(null);
            }
        }
    }

    /// <summary>
    /// Optional per-button arguments handed to the ObjectDelegate callbacks: okPara on confirm,
    /// noPara on cancel.
    /// </summary>
    public class MessageBoxShortParam
    {
        public object okPara;
        public object noPara;
    }
}
