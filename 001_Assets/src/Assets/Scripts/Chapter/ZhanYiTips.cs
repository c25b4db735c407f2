/*
 * Shows a modal explanation panel. It registers with ViewManager in Awake. Clicking the background
 * or the close button destroys it, and only the button plays the click sound. Each show deepens
 * the close button's collider by 2 and the text's collider by 1 along z.
 */
namespace Assets.Scripts.Chapter
{
    using Assets.Scripts;
    using Assets.Scripts.Audio;
    using Assets.Scripts.UI;
    using System;
    using UnityEngine;

    public class ZhanYiTips : View
    {
        private GameObject _mShuoMing;
        private GameObject _mBg;
        private GameObject _mClose;
        
        protected override void Awake()
        {
            base.Awake();
            this._mShuoMing = base.transform.Find("ZhanYiShuoMing").gameObject;
            this._mBg = base.transform.Find("BeiTelvarel").gameObject;
            UIEventListener listener = UIEventListener.Get(this._mBg);
            // Delegate.Combine adds to any handlers already on the background rather than
            // replacing them; onDestroy removes the same one.
            listener.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(this.OnClickCloseBg));
            this._mClose = base.transform.Find("GuanBi").gameObject;
            this._mClose.AttachButtonAnimation(new System.Collections.Generic.List<EventDelegate> { new EventDelegate(new EventDelegate.Callback(this.OnClickClose)) });
            ViewManager.GetInstance().addView(this);
        }

        protected override void onDestroy()
        {
            UIEventListener listener = UIEventListener.Get(this._mBg);
            listener.onClick = (UIEventListener.VoidDelegate) Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(this.OnClickCloseBg));
        }

        private void OnClickCloseBg(GameObject kGo)
        {
            ViewManager.GetInstance().Destroy<ZhanYiTips>();
        }

        private void OnClickClose()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<ZhanYiTips>();
        }

        protected override void onHide(Type childView = null)
        {
        }

        protected override void onInit()
        {
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            BoxCollider component = this._mClose.GetComponent<BoxCollider>();
            // The depth is added to the current size, so every further onShow on the same instance
            // makes the collider deeper again.
            component.size = new Vector3(component.size.x, component.size.y, component.size.z + 2f);
            BoxCollider shuoMingCollider = this._mShuoMing.GetComponent<BoxCollider>();
            shuoMingCollider.size = new Vector3(shuoMingCollider.size.x, shuoMingCollider.size.y, shuoMingCollider.size.z + 1f);
        }
    }
}
