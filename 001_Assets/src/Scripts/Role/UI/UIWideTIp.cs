/*
 * A wide tip window whose title and content are looked up in InterfaceDescCfg by the integer id
 * passed to onShow. The close button and the background both destroy the window through
 * ViewManager.
 */
using UnityEngine;
using cfg;
using Assets.Scripts.UI;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// 宽提示，显示可扩展的文本内容
    /// </summary>
    public class UIWideTip : View
    {
        private GameObject _mRoot;
        private GameObject _mCloseBtn;
        private GameObject _mBg;

        private GameObject _mTitle;
        private GameObject _mDescription;

        #region override fuctions
        protected override void Awake()
        {
            base.Awake();
            _mRoot = gameObject;

            _mCloseBtn = _mRoot.transform.Find("QB/btn_Close").gameObject;
            UIEventListener.Get(_mCloseBtn).onClick = OnClickClose;

            _mBg = _mRoot.transform.Find("QB/Bg").gameObject;
            // The background handler is added with +=, while the close button's handler replaces
            // any existing one. Only the button plays the click sound.
            UIEventListener.Get(_mBg).onClick += OnClickCloseBg;

            _mTitle = _mRoot.transform.Find("QB/txt_Title").gameObject;
            _mDescription = _mRoot.transform.Find("QB/scrollText_JieShao/txt_JieShao").gameObject;

            ViewManager.GetInstance().addView(this);
            HideTeXiao(this.gameObject);
        }

        protected override void onDestroy()
        {

        }

        private void OnClickClose(GameObject kGo)
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<UIWideTip>();
        }

        void OnClickCloseBg(GameObject go)
        {
            ViewManager.GetInstance().Destroy<UIWideTip>();
        }


        protected override void onHide(System.Type childView = null)
        {

        }

        protected override void onInit()
        {

        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            if (param != null)
            {
                // The param must be a boxed int that is a valid InterfaceDescCfg id.
                int id = (int)param;
                InterfaceDescCfg cfg = CfgGenericity<InterfaceDescCfg>.Get(id);

                SetLabelText(_mTitle, cfg.Title);
                // Literal backslash-n sequences in the configured text become real line breaks.
                SetLabelText(_mDescription, cfg.Content.Replace("\\n","\n"));
            }

            // Each show deepens the close button's collider by one unit along z, and the growth
            // adds up on repeated shows of the same instance.
            BoxCollider collider = _mCloseBtn.GetComponent<BoxCollider>();
            collider.size = new Vector3(collider.size.x, collider.size.y, collider.size.z + 1);
        }

        #endregion
    }
}
