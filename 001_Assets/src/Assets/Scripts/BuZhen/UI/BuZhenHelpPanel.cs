/*
 * Help panel whose scrollable text comes from the string table; onShow sets the text, resets the
 * scroll position and sizes the text background to fit.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.BuZhen
{
    public class BuZhenHelpPanel : View
    {
        //關閉按鈕
        private GameObject _mClose;
        //文本背景
        private GameObject _labelBg;
        //文本物件
        private GameObject _labelContent;
        //滑動RectTrans
        private UIScrollView _uiScrollView;

        protected override void Awake()
        {
            base.Awake();
            _mClose = transform.Find("Close").gameObject;
            List<EventDelegate> evenDelegateList = new List<EventDelegate>();
            evenDelegateList.Add(new EventDelegate(OnClickClose));
            PublicFunExt.AttachButtonAnimation(_mClose,evenDelegateList);
            _labelBg = transform.Find("Scroll View/Sprite").gameObject;
            _labelContent = transform.Find("Scroll View/Sprite/Label").gameObject;
            _uiScrollView = transform.Find("Scroll View").gameObject.GetComponent<UIScrollView>();
            ViewManager.GetInstance().addView(this);
        }
        protected override void onDestroy()
        {
        }

        /// <summary>
        /// 按下X關閉按鈕
        /// </summary>
        private void OnClickClose()
        {
            AudioMgr.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<BuZhenHelpPanel>();
        }

        protected override void onHide(System.Type childView = null)
        {
        }

        protected override void onInit()
        {
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            // Where line breaks belong, the string table text holds the two characters backslash
            // and n; replacing them with a newline character makes the label break there.
            string content = Utils.GetString(StringsConst.BU_ZHEN_HELP_CONTENT).Replace("\\n", "\n");
            SetLabelText(_labelContent, content);
            _labelContent.GetComponent<UILabel>().MakePixelPerfect();
            // A drag amount of (0, 0) moves the view back to its starting corner, so reopening the
            // panel shows the top of the text.
            _uiScrollView.SetDragAmount(0f, 0f, false);
            // The label is made pixel-perfect first, so its localSize is final before the
            // background sprite is sized to match it.
            _labelBg.GetComponent<UISprite>().SetDimensions((int)_labelContent.GetComponent<UILabel>().localSize.x,  (int)_labelContent.GetComponent<UILabel>().localSize.y);
            _labelBg.GetComponent<UISprite>().MakePixelPerfect();
        }
    }
}
