/*
 * Implements the JiYiSuo help tip view. Awake finds the close button and the backdrop, then
 * registers with the view manager. Clicking either one destroys the view, and only the button
 * plays the click sound.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.JiYiSuo
{
    public class JiYiSuoTips : View
    {
        private GameObject mClose = null;
        private GameObject mBg = null;

        protected override void Awake()
        {
            base.Awake();
            mClose = transform.Find("GuanBi").gameObject;
            var kEvents = new System.Collections.Generic.List<EventDelegate>();
            kEvents.Add(new EventDelegate(OnClickClose));
            // Gives the close button its press animation and routes the click to OnClickClose.
            mClose.AttachButtonAnimation( kEvents );

            mBg = transform.Find("BanTouMing").gameObject;
            var kListener = UIEventListener.Get(mBg);
            // Clicking the backdrop closes the tip without the click sound.
            kListener.onClick += OnClickCloseBg;

            ViewManager.GetInstance().addView(this);
            HideTeXiao(gameObject);
        }

        protected override void onDestroy()
        {
        }
        private void OnClickClose()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<JiYiSuoTips>();
        }

        private void OnClickCloseBg( GameObject kGo )
        {
            ViewManager.GetInstance().Destroy<JiYiSuoTips>();
        }
        protected override void onHide(System.Type childView = null)
        {
        }
        protected override void onInit()
        {
        }
        protected override void onShow(object param = null, System.Type childView = null)
        {
            var box = mClose.GetComponent<BoxCollider>();
            // Each show makes the close button's collider one unit deeper along z, and repeated
            // shows keep adding to it.
            box.size = new Vector3(box.size.x, box.size.y, box.size.z + 1);
        }
    }
}
