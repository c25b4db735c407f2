/*
 * Popup that closes either through its close button, which plays a click sound first, or through a
 * click on the background object, which closes without sound. Awake finds the child objects, hooks
 * the background's onClick and registers the view, and onDestroy unhooks that same handler.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.BuZhen
{
    public class BuZhenBangZhu : View
    {
        //關閉
        private GameObject _mClose;
        //背景關閉
        private GameObject _mBg;
        //标题镶边
        private GameObject _mShuoMing;

        protected override void Awake()
        {
            base.Awake();
            _mShuoMing = transform.Find("BuZhenBangZhu").gameObject;
            _mBg = transform.Find("BanTouMingBeiTelvarel").gameObject;
            var listener = UIEventListener.Get(_mBg);
            listener.onClick += OnClickCloseBg;
            _mClose = transform.Find("GuanBi").gameObject;
            List<EventDelegate> evenDelegateList = new List<EventDelegate>();
            evenDelegateList.Add(new EventDelegate(OnClickClose));
            PublicFunExt.AttachButtonAnimation(_mClose, evenDelegateList);
            ViewManager.GetInstance().addView(this);
        }

        protected override void onDestroy()
        {
            var listener = UIEventListener.Get(_mBg);
            // Removing the handler matches the += in Awake, so the background's listener keeps no
            // delegate pointing at the destroyed view.
            listener.onClick -= OnClickCloseBg;
        }

        /// <summary>
        /// 關閉按鈕
        /// </summary>
        private void OnClickClose()
        {
            AudioMgr.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<BuZhenBangZhu>();
        }

        /// <summary>
        /// 背景圖片點擊
        /// </summary>
        /// <param name="kGo"></param>
        private void OnClickCloseBg(GameObject kGo)
        {
            ViewManager.GetInstance().Destroy<BuZhenBangZhu>();
        }

        protected override void onHide(System.Type childView = null)
        {

        }

        protected override void onInit()
        {
        }

        /// <summary>
        /// Each call deepens the close button's collider by 2 and the text's collider by 1 along z;
        /// the sizes are never reset, so showing the view twice adds 4 and 2 in total.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            var closeColider = _mClose.GetComponent<BoxCollider>();
            closeColider.size = new Vector3(closeColider.size.x, closeColider.size.y, closeColider.size.z + 2);
            var shuoMingColider = _mShuoMing.GetComponent<BoxCollider>();
            shuoMingColider.size = new Vector3(shuoMingColider.size.x, shuoMingColider.size.y, shuoMingColider.size.z + 1);
        }
    }
}
