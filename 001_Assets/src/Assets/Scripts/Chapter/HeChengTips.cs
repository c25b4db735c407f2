/*
 * Closes a simple tip view when its BeiTelvarel child is clicked. Awake subscribes the close
 * handler on that child's UIEventListener and onDestroy removes it again. The handler plays the
 * click sound and asks ViewManager to destroy the view rather than hide it.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class HeChengTips : View
    {
        private GameObject _mBg = null;
        protected override void Awake()
        {
            base.Awake();
            _mBg = transform.Find("BeiTelvarel").gameObject;
            UIEventListener tmpListener = UIEventListener.Get(_mBg);
            tmpListener.onClick += OnClickClose;
            ViewManager.GetInstance().addView(this);
        }

        protected override void onDestroy()
        {
            UIEventListener tmpListener = UIEventListener.Get(_mBg);
            // Removes exactly the handler that Awake added to the same listener.
            tmpListener.onClick -= OnClickClose;
        }

        void OnClickClose(GameObject kGo)
        {
            AudioMgr.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<HeChengTips>();
        }
        protected override void onHide(System.Type childView = null)
        {
        }

        protected override void onInit()
        {
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
        }
    }
}
