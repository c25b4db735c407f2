/*
 * Shows an alert-layer notice saying that a player was added as a friend, or is already a friend,
 * depending on an AddFriendContext. The static Show ignores a null context. When no instance is
 * visible, it opens the view through ViewManager; otherwise it passes the new context straight to
 * the visible instance's onShow. onShow builds the message from a localized format string with the
 * name in green and writes it to the alert label. Tapping the backdrop, the background or the OK
 * button hides the view and destroys it.
 */
namespace Assets.Scripts.Friend
{
    using Assets.Scripts.Public;
    using Assets.Scripts.Resource;
    using Assets.Scripts.UI;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class TianJiaHaoYouTips : View
    {
        private GameObject _beiTelvarel;
        /// <summary>
        /// Set in onInit; lets Show reuse an instance that is already visible instead of opening
        /// another.
        /// </summary>
        private static TianJiaHaoYouTips _ins;
        private GameObject _mAlert;
        private GameObject _mBg;
        private Vector3 _mScale;
        private GameObject _okBtn;
        private int _timerId = 0;
        private GameObject _txtAlert;

        protected override void Awake()
        {
            base.Awake();
            this._beiTelvarel = base.transform.Find("BeiTelvarel").gameObject;
            this._mAlert = base.transform.Find("m_alert").gameObject;
            this._mBg = base.transform.Find("m_alert/m_bg").gameObject;
            this._txtAlert = base.transform.Find("m_alert/txt_alert").gameObject;
            this._okBtn = base.transform.Find("m_alert/btn_ok").gameObject;
            ViewManager.GetInstance().addView(this);
        }

        private void OnClick(GameObject go)
        {
            this.Hide();
            ViewManager.GetInstance().Destroy<TianJiaHaoYouTips>();
        }

        private void OnClickOk()
        {
            this.Hide();
            ViewManager.GetInstance().Destroy<TianJiaHaoYouTips>();
        }

        protected override void onDestroy()
        {
        }

        protected override void onHide(Type childView = null)
        {
        }

        protected override void onInit()
        {
            this.Awake();
            this.layer = View.LAYER_ALERT;
            this.mHideSceneOnShow = false;
            _ins = this;
            // The background and backdrop handlers are combined with any existing onClick
            // delegates, and both close the notice.
            UIEventListener.Get(this._mBg).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this._mBg).onClick, new UIEventListener.VoidDelegate(this.OnClick));
            UIEventListener.Get(this._beiTelvarel).onClick = (UIEventListener.VoidDelegate)Delegate.Combine(UIEventListener.Get(this._beiTelvarel).onClick, new UIEventListener.VoidDelegate(this.OnClick));
            List<EventDelegate> list = new List<EventDelegate>();
            list.Add(new EventDelegate(new EventDelegate.Callback(this.OnClickOk)));
            this._okBtn.AttachButtonAnimation(list);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // A null param leaves the previous text and collider untouched.
            if (param != null)
            {
                AddFriendContext context = (AddFriendContext) param;
                string str = context.FriendName;
                string p = Utils.GetString(StringsConst.COLOUR_GREEN);

                int num = StringsConst.ADD_SOMEONE_AS_FRIEND;

                // IsAdded switches to the already-friends message; otherwise the add-as-friend
                // message is used.
                if (context.IsAdded)
                {
                    num = StringsConst.IS_ADDED_AS_FRIEND;
                }
                // The color tag from COLOUR_GREEN is prepended and [-] closes it, so only the name
                // is green. The combined string fills the placeholder in the chosen format string.
                string friendName = Utils.GetString(num, p + str + "[-]");
                
                this.FillFriendName(friendName);

                BoxCollider component = this._okBtn.GetComponent<BoxCollider>();
                // Each non-null show deepens the OK collider by 2 on z, so a z of 1 becomes 3 and
                // then 5.
                component.size = new Vector3(component.size.x, component.size.y, component.size.z + 2f);
            }
        }

        private void FillFriendName(string friendName)
        {
            View.SetLabelText(this._txtAlert, friendName);
        }

        private void OnTimeOut(params object[] args)
        {
            this.Hide();
            ViewManager.GetInstance().Destroy<TianJiaHaoYouTips>();
        }

        /// <summary>
        /// The alert starts at 0.3 scale and tweens over 0.2 seconds to _mScale.
        /// </summary>
        private void PlayAnimation()
        {
            this._mAlert.transform.localScale = new Vector3(0.3f, 0.3f);
            TweenScale.Begin(this._mAlert, 0.2f, this._mScale);
        }

        /// <summary>
        /// A null context is ignored, and no view is opened or updated.
        /// </summary>
        public static void Show(AddFriendContext context)
        {
            if (context != null)
            {
                if ((_ins == null) || !_ins.IsShow)
                {
                    ViewManager.GetInstance().ShowView<TianJiaHaoYouTips>(View.LAYER_ALERT, context, false);
                }
                else
                {
                    _ins.onShow(context);
                }
            }
        }
    }
}
