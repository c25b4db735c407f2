/*
 * Shows a modal message popup with an optional title sprite, and either up to four lines of text
 * or one item with its icon, quality frame and coloured name. Callers use the static Show or
 * ShowConfirm. These store the callbacks and confirm flag in static fields, then either open the
 * view through ViewManager or, if the single instance is already showing, refill it in place
 * through onShow. onShow copies the MessageBoxContext, and FillMessageBox chooses the text or item
 * branch. A click runs the stored callback, then HideAnim animates, hides and destroys the view,
 * and onHide's Reset clears the static state.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using UnityEngine;
using cfg;
using Assets.Scripts;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Resource;

namespace Assets.Scripts.MsgAlert
{
    public class MessageBox : View
    {
        /// <summary>
        /// Number of numbered lines txt_msg1 to txt_msg4 under txt_msg; Awake, Reset and
        /// FillMessageBox all loop this many times, so the prefab needs that many children.
        /// </summary>
        private const int TextListMaxCount = 4;

        private GameObject _btnBack;
        private GameObject _btnConfirm;
        private GameObject _btnOk;
        /// <summary>
        /// The callbacks and confirm flag are static because the static Show methods set them
        /// before an instance may exist; Reset sets them back to null and false.
        /// </summary>
        protected static VoidDelegate _cancelFunc;
        private static bool _confirm;
        /// <summary>
        /// Caller object stored by Show; ShowConfirm leaves it as it was and Reset does not clear
        /// it.
        /// </summary>
        public static object Context;
        /// <summary>
        /// Set in onInit; Reset and the static Show methods reach the live view through it.
        /// </summary>
        private static MessageBox _ins;
        private GameObject _mMainWindow;
        protected static VoidDelegate _okFunc;
        private static MessageBoxContext _mMessageBoxContext;//ReSharper disable InconsistentNaming

        private GameObject _mBiaoTi;

        private GameObject _textRoot;
        private List<GameObject> _mTextList = new List<GameObject>();
        private GameObject _mText2ndEx;
        private GameObject _mSprite2ndEx;
        private GameObject _mWuPinHuoDeKuang;
        private GameObject _mWuPinHuoDeBiaoTi;
        private GameObject _mWuPinHuoDeTuBiao;
        private GameObject _mWuPinHuoDeMingCheng;//ReSharper restore InconsistentNaming
        /// <summary>
        /// Set by OnClickOk so that further clicks during the hide animation are ignored; onShow
        /// clears it.
        /// </summary>
        private bool _mHiding;

        protected override void Awake()
        {
            base.Awake();
            // Every Find path must exist in the prefab, otherwise .gameObject throws on the null
            // result.
            _mMainWindow = transform.Find("m_main_window").gameObject;
            _btnBack = transform.Find("m_main_window/btn_back").gameObject;
            _btnConfirm = transform.Find("m_main_window/btn_confirm").gameObject;
            _btnOk = transform.Find("m_main_window/btn_ok").gameObject;
            _mBiaoTi = transform.Find("m_main_window/BiaoTiMing").gameObject;
            _mBiaoTi.SetActive(false);
            _textRoot = transform.Find("m_main_window/txt_msg").gameObject;
            _textRoot.SetActive(false);
            // Builds names txt_msg1 to txt_msg4 (i = 0 gives txt_msg1), so _mTextList[i] holds the
            // line for content entry i.
            for (var i = 0; i < TextListMaxCount; i++)
            {
                var txtmsg = "m_main_window/txt_msg/txt_msg";
                txtmsg += i + 1;
                _mTextList.Add(transform.Find(txtmsg).gameObject);
                _mTextList[i].SetActive(false);
            }
            _mText2ndEx = transform.Find("m_main_window/txt_msg/txt_msg2Ex").gameObject;
            _mSprite2ndEx = transform.Find("m_main_window/txt_msg/txt_msg2Ex/HuoBiTuBiao").gameObject;
            _mText2ndEx.SetActive(false);
            _mWuPinHuoDeKuang = transform.Find("m_main_window/WuPinKuang").gameObject;
            _mWuPinHuoDeBiaoTi = transform.Find("m_main_window/WuPinKuang/txt_alert").gameObject;
            _mWuPinHuoDeTuBiao = transform.Find("m_main_window/WuPinKuang/WuPin").gameObject;
            _mWuPinHuoDeMingCheng = transform.Find("m_main_window/WuPinKuang/Name").gameObject;
            _mWuPinHuoDeKuang.SetActive(false);
            ViewManager.GetInstance().addView(this);
        }

        private IEnumerator HideAnim()
        {
            // Scale is set to one first so the hide animation always starts from full size.
            _mMainWindow.transform.localScale = Vector3.one;
            yield return StartCoroutine(Public.Utils.HidePopupWindow(_mMainWindow));
            // Hide and Destroy run only after the hide animation coroutine has finished.
            Hide();
            ViewManager.GetInstance().Destroy<MessageBox>();
        }

        private void OnClickBack()
        {
            AudioMgr.Instance.PlayClickButton();
            // The cancel callback runs before the window starts hiding.
            if (_cancelFunc != null)
                _cancelFunc();
            StartCoroutine(HideAnim());
        }

        private void OnClickOk()
        {
            // A second click while hiding returns here, so _okFunc runs once per shown box.
            if (_mHiding)
                return;
            _mHiding = true;
            AudioMgr.Instance.PlayClickButton();
            if (_okFunc != null)
                _okFunc();
            // Checked again because _okFunc may call Show; while this box is still showing, Show
            // calls onShow, which sets _mHiding back to false, so the box stays open with the new
            // content instead of hiding.
            if (_mHiding)
                StartCoroutine(HideAnim());
        }

        protected override void onDestroy()
        {
        }

        protected override void onHide(System.Type childView = null)
        {
            // Clears the static callbacks, flag and context and hides the optional parts, so the
            // next Show starts blank.
            Reset();
            StopAllCoroutines();
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
            // Reset and the static Show methods depend on this, so onInit must run before they are
            // used.
            _ins = this;
            var delegates = new List<EventDelegate>();
            var el = new EventDelegate(OnClickBack);
            delegates.Add(el);
            PublicFunExt.AttachButtonAnimation(_btnBack, delegates);

            var delegates1 = new List<EventDelegate>();
            var el1 = new EventDelegate(OnClickOk);
            delegates1.Add(el1);
            PublicFunExt.AttachButtonAnimation(_btnOk, delegates1);

            // The confirm button also calls OnClickOk; only which buttons are visible differs
            // between the two modes.
            var delegates2 = new List<EventDelegate>();
            var el2 = new EventDelegate(OnClickOk);
            delegates2.Add(el2);
            PublicFunExt.AttachButtonAnimation(_btnConfirm, delegates2);
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            _mHiding = false;
            // A null param only logs an error and leaves the earlier content and buttons
            // unchanged.
            if (param != null)
            {
                _mMessageBoxContext = (MessageBoxContext)param;
                FillMessageBox();
                // With _confirm false the back and ok buttons show; ShowConfirm sets it true, so
                // only the confirm button shows.
                _btnBack.SetActive(!_confirm);
                _btnOk.SetActive(!_confirm);
                _btnConfirm.SetActive(_confirm);
            }
            else
                GameDebug.LogError("--->MessageBox.onShow ERROR! param null.");
        }

        /// <summary>
        /// Static but works through _ins, so it needs a live instance.
        /// </summary>
        private static void Reset()
        {
            _okFunc = null;
            _cancelFunc = null;
            _confirm = false;
            _mMessageBoxContext = null;
            _ins._mBiaoTi.SetActive(false);
            _ins._textRoot.SetActive(false);
            for (var i = 0; i < TextListMaxCount; i++)
            {
                _ins._mTextList[i].SetActive(false);
            }
            _ins._mText2ndEx.SetActive(false);
            _ins._mWuPinHuoDeKuang.SetActive(false);
        }

        /// <summary>
        /// The fields are set before the view opens so that onShow and the click handlers see this
        /// call's callbacks; if a box is already showing, its content and callbacks are replaced
        /// rather than a second box being opened.
        /// </summary>
        public static void Show(MessageBoxContext messageBoxContext, VoidDelegate onOk = null, VoidDelegate onCancel = null, object context = null)
        {
            _okFunc = onOk;
            _cancelFunc = onCancel;
            _confirm = false;
            Context = context;
            if (null == _ins || false == _ins.IsShow)
                ViewManager.GetInstance().ShowModalView<MessageBox>(450, messageBoxContext);
            else
                _ins.onShow(messageBoxContext);
        }

        /// <summary>
        /// Same flow as Show but on LAYER_ALERT, with no cancel callback and with Context left
        /// untouched.
        /// </summary>
        public static void ShowConfirm(MessageBoxContext messageBoxContext, VoidDelegate onOk = null)
        {
            _okFunc = onOk;
            _cancelFunc = null;
            _confirm = true;
            if (null == _ins || false == _ins.IsShow)
                ViewManager.GetInstance().ShowModalView<MessageBox>(LAYER_ALERT,messageBoxContext);
            else
                _ins.onShow(messageBoxContext);
        }

        /// <summary>
        /// 根据传进来的参数类做提示框的显示方式
        /// </summary>
        private void FillMessageBox()
        {
            // Everything is hidden first so that lines from an earlier, longer message do not
            // remain when the box is refilled in place.
            _mBiaoTi.SetActive(false);
            for (var i = 0; i < TextListMaxCount; i++)
            {
                _mTextList[i].SetActive(false);
            }
            _mText2ndEx.SetActive(false);
            if (_mMessageBoxContext.IsHaveBiaoTi)//如果有标题
            {
                _mBiaoTi.SetActive(true);
                SetUISpriteName(_mBiaoTi, _mMessageBoxContext.BiaoTiAtlas, _mMessageBoxContext.BiaoTiSprite, false, false);
                var mBiaoUisprite = _mBiaoTi.GetComponent<UISprite>();
                // A zero width, height or position keeps the prefab's value; for example,
                // TitleWidth 0 and TitleHeight 60 keep the width and set the height to 60.
                mBiaoUisprite.height = _mMessageBoxContext.TitleHeight == 0 ? mBiaoUisprite.height : _mMessageBoxContext.TitleHeight;
                mBiaoUisprite.width = _mMessageBoxContext.TitleWidth == 0 ? mBiaoUisprite.width : _mMessageBoxContext.TitleWidth;
                _mBiaoTi.transform.localPosition = _mMessageBoxContext.TitlePos == Vector3.zero ? _mBiaoTi.transform.localPosition : _mMessageBoxContext.TitlePos;
            }
            // The item frame and the text block are never shown together.
            if (_mMessageBoxContext.IsShowWuPin)//如果显示物品
            {
                _textRoot.SetActive(false);
                _mWuPinHuoDeKuang.SetActive(true);
                ShowWuPin();
            }
            else//显示文本
            {

                _textRoot.SetActive(true);
                _mWuPinHuoDeKuang.SetActive(false);//设置物品的对象是否隐藏
                ShowText();
            }
        }



        void ShowText()
        {
            // Entry i goes to txt_msg(i+1); lines past list.Count stay hidden from FillMessageBox.
            var list = _mMessageBoxContext.MessageBoxContentList;
            for (var i = 0; i < list.Count; i++)
            {
                // Passed by ref, so the string stored in the context entry itself can be
                // rewritten.
                SetTextStrColor(ref list[i].TextStr, StringsConst.COLOUR_DEFALT);
                _mTextList[i].SetActive(false);
                // The second entry goes to txt_msg2Ex with the HuoBiTuBiao icon when both its
                // Atlas and Sprite are set; otherwise it uses plain txt_msg2.
                if (i == 1)//1代表文本内容第二行，以一种特别的显示方式显示
                {
                    if (list[i].Atlas != null && list[i].Sprite != null)
                    {
                        _mText2ndEx.SetActive(true);
                        _mTextList[i].SetActive(false);
                        SetLabelText(_mText2ndEx, list[i].TextStr);
                        SetUISpriteName(_mSprite2ndEx, list[i].Atlas, list[i].Sprite, false, false);
                    }
                    else
                    {
                        _mText2ndEx.SetActive(false);
                        _mTextList[i].SetActive(true);
                        SetLabelText(_mTextList[i], list[i].TextStr);
                    }
                }
                else
                {
                    _mTextList[i].SetActive(true);
                    SetLabelText(_mTextList[i], list[i].TextStr);
                }

            }
        }

        void ShowWuPin()
        {
            // These defaults stay in use when no case fills them, including IMG_EQUIP: empty names
            // and quality 1.
            var itemCfgName = string.Empty;
            var itemQuality = 1;
            var itemTuBiaoAtlas = string.Empty;
            var itemTuBiaoSprite = string.Empty;
            var itemKuangAtlas = string.Empty;
            var itemKuangSprite = string.Empty;
            switch (_mMessageBoxContext.ItemContext.ItemType)
            {
                case HuiZhangGoodsType.IMG_CARD://将领
                    var heroCfg = CardsCfg.Get(_mMessageBoxContext.ItemContext.ItemCfgId);
                    itemCfgName = heroCfg.Name;
                    itemQuality = heroCfg.Quality;
                    itemTuBiaoAtlas = CfgGenericity<HeroModelCfg>.Get(heroCfg.ModelId).headAtlas;
                    itemTuBiaoSprite = CfgGenericity<HeroModelCfg>.Get(heroCfg.ModelId).headSprite;
                    itemKuangAtlas = "Head";
                    // The frame name adds the quality; for example, quality 3 gives
                    // WuJiangTouXiangKuang3 in the Head atlas.
                    itemKuangSprite = "WuJiangTouXiangKuang" + itemQuality;
                    break;
                case HuiZhangGoodsType.IMG_WEAPON://装备
                    var zhuangBeiItem = CfgGenericity<EquipmentCfg>.Get(_mMessageBoxContext.ItemContext.ItemCfgId);
                    itemCfgName = zhuangBeiItem.Name;
                    itemQuality = zhuangBeiItem.Quality;
                    itemTuBiaoAtlas = zhuangBeiItem.Icon;
                    itemTuBiaoSprite = zhuangBeiItem.IconName;
                    itemKuangAtlas = HeadFrameAtlas;
                    // Equipment frames use ZhuangBei plus the quality, e.g. ZhuangBei2, from
                    // HeadFrameAtlas.
                    itemKuangSprite = "ZhuangBei" + itemQuality;
                    break;
                case HuiZhangGoodsType.IMG_EQUIP://道具
                    break;
            }

            SetUISpriteName(_mWuPinHuoDeTuBiao, itemTuBiaoAtlas, itemTuBiaoSprite, false, false);
            // The frame sprite is set on the WuPinKuang container itself, and the icon on its
            // WuPin child.
            SetUISpriteName(_mWuPinHuoDeKuang, itemKuangAtlas, itemKuangSprite, false, false);
            // The name's colour follows the quality.
            Common.ShowTextAsPinZhi(_mWuPinHuoDeMingCheng.GetComponent<UILabel>(), itemCfgName, itemQuality);
        }
    }
}
