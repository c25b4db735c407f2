/*
 * Provides a modal dialog with a message and cancel and confirm buttons. CancelOrConfirm looks up
 * the child objects under QB by fixed paths, and the panel takes its button and text references
 * from it in Awake. Static Show keeps the message and both callbacks in static fields, then opens
 * the modal view through ViewManager or refreshes the one already showing. A click plays the
 * button sound and runs its callback. HideAnim then plays the close animation before hiding and
 * destroying the view, and onHide clears the static message and callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using Assets.Scripts.Public;

public class CancelOrConfirm
{
    public GameObject Root;
    public GameObject QB;
    public GameObject WaiKuang;
    public GameObject bkKuang;
    public GameObject btn_Confirm;
    public GameObject txt_Confirm;
    public GameObject btn_Cancel;
    public GameObject txt_Cancel;
    public GameObject txt_WenZiMiaoSu;
    
    /// <summary>
    /// Init must run before any field is read; a missing child path makes Transform.Find return
    /// null and the .gameObject access throw.
    /// </summary>
    public void Init(GameObject root)
    {
        Root = root;
        QB = Root.transform.Find("QB").gameObject;
        WaiKuang = Root.transform.Find("QB/WaiKuang").gameObject;
        bkKuang = Root.transform.Find("QB/WaiKuang/bkKuang").gameObject;
        btn_Confirm = Root.transform.Find("QB/btn_Confirm").gameObject;
        txt_Confirm = Root.transform.Find("QB/btn_Confirm/txt_Confirm").gameObject;
        btn_Cancel = Root.transform.Find("QB/btn_Cancel").gameObject;
        txt_Cancel = Root.transform.Find("QB/btn_Cancel/txt_Cancel").gameObject;
        txt_WenZiMiaoSu = Root.transform.Find("QB/txt_WenZiMiaoSu").gameObject;
    }
}

namespace Assets.Scripts.MsgAlert
{
    public class CancelOrConfirmPanel : View
    {
        private GameObject _mQb;
        
        private GameObject _mBtnCancel;
        private GameObject _mBtnConfirm;
        protected static Utils.VoidDelegate CancelFunc;
        /// <summary>
        /// Set by Show and left alone by Reset, so it keeps the value of the last Show.
        /// </summary>
        public static object Context;
        private static CancelOrConfirmPanel _ins;
        protected static Utils.VoidDelegate OkFunc;
        private GameObject _mMsgText;
        private CancelOrConfirm _mCancelOrConfirm;
        private static string _mRecentTip;
        /// <summary>
        /// Blocks repeated confirm clicks while the close animation runs; onShow sets it back to
        /// false.
        /// </summary>
        private bool _mHiding;

        protected override void Awake()
        {
            base.Awake();
            _mCancelOrConfirm = new CancelOrConfirm();
            _mCancelOrConfirm.Init(gameObject);
            _mQb = _mCancelOrConfirm.QB;

            _mBtnCancel = _mCancelOrConfirm.btn_Cancel;
            _mBtnConfirm = _mCancelOrConfirm.btn_Confirm;
            _mMsgText = _mCancelOrConfirm.txt_WenZiMiaoSu;
            this.gameObject.AddComponent<UIMask>();// 在创建Panel的时候直接添加就好了  要不这里就会  每点击一个按钮  再加一个mask组件
            ViewManager.GetInstance().addView(this);
        }

        IEnumerator HideAnim()
        {
            // Scale is reset to one so the close animation always starts from full size; Hide and
            // Destroy wait for it to finish.
            _mQb.transform.localScale = Vector3.one;
            yield return StartCoroutine(Utils.HidePopupWindow(_mQb));
            Hide();
            ViewManager.GetInstance().Destroy<CancelOrConfirmPanel>();
        }

        private void OnClickCancel(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            if (CancelFunc != null)
                CancelFunc();

            StartCoroutine(HideAnim());
        }

        private void OnClickConfirm(GameObject go)
        {
            if (_mHiding)
                return;
            _mHiding = true;
            AudioMgr.Instance.PlayClickButton();
            if (OkFunc != null)
                OkFunc();

            // If OkFunc calls Show while the panel is up, onShow clears _mHiding, so this check
            // skips the close and the new message stays on screen.
            if (_mHiding)
                StartCoroutine(HideAnim());
        }
        protected override void onDestroy()
        {
            UIEventListener.Get(_mBtnCancel).onClick = null;
            UIEventListener.Get(_mBtnConfirm).onClick = null;
        }

        protected override void onHide(Type childView = null)
        {
            Reset();
            this.StopAllCoroutines();
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
            _ins = this;
            // Assigning rather than adding keeps a single handler per button if onInit runs again.
            UIEventListener.Get(_mBtnCancel).onClick = OnClickCancel;
            UIEventListener.Get(_mBtnConfirm).onClick = OnClickConfirm;

            SetLabelText(_mMsgText, string.Empty);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            _mHiding = false;
            SetLabelText(_mMsgText, _mRecentTip);
            _mQb.transform.localScale = Vector3.one;
            StartCoroutine(Utils.ShowPopupWindow(_mQb));
        }

        private static void Reset()
        {
            _mRecentTip = string.Empty;
            OkFunc = null;
            CancelFunc = null;
        }

        //取消与确定弹框
        public static void Show(string msgText, Utils.VoidDelegate onOk = null, Utils.VoidDelegate onCancel = null, object context = null)
        {
            _mRecentTip = msgText;
            OkFunc = onOk;
            CancelFunc = onCancel;
            Context = context;
            // When the panel is already showing, the new message and callbacks replace the old
            // ones and onShow replays the open animation.
            if (_ins == null || !_ins.IsShow)
            {

                ViewManager.GetInstance().ShowModalView<CancelOrConfirmPanel>(LAYER_ALERT, null);
            }
            else
            {
                _ins.onShow();
            }
        }
    }
}
