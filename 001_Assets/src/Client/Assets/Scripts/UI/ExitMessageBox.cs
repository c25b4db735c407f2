/*
 * Shows a modal message box built from a MessageBoxContext: an optional title sprite, then either
 * up to four text lines or an item frame with an icon and a name colored by quality. Show (back
 * and ok buttons) and ShowConfirm (one confirm button) store the callbacks and the _confirm flag
 * in static fields. They then open the view through ViewManager with the context as param, or
 * rerun onShow on the instance already showing. onShow casts the param, fills the widgets through
 * FillMessageBox and picks the buttons from _confirm. A click runs the stored callback, then
 * HideAnim closes and destroys the view, and onHide's Reset clears the static state and turns the
 * content widgets off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cfg;
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;

/// <summary>
/// 统一弹框
/// </summary>
namespace Assets.Scripts.MsgAlert
{
    public class ExitMessageBox : View
    {
        /// <summary>
        /// Number of txt_msg children found in Awake. ShowText indexes _mTextList by content
        /// position, so a context must carry at most this many lines.
        /// </summary>
        private const int TextListMaxCount = 4;

        private GameObject _btnBack;
        private GameObject _btnConfirm;
        private GameObject _btnOk;
        private static Utils.VoidDelegate _cancelFunc;
        private static bool _confirm;
        /// <summary>
        /// Set by Show only; ShowConfirm leaves the previous value in place.
        /// </summary>
        public static object Context;
        private static ExitMessageBox _ins;
        private GameObject _mMainWindow;
        private static Utils.VoidDelegate _okFunc;
        /// <summary>
        /// Context of the box on screen; FillMessageBox, ShowText and ShowWuPin all read it, and
        /// Reset sets it to null.
        /// </summary>
        private static MessageBoxContext _mMessageBoxContext;

        private GameObject _mBiaoTi;
        private GameObject _textRoot;
        /// <summary>
        /// One label per line slot, filled in Awake in path order.
        /// </summary>
        private List<GameObject> _mTextList=new List<GameObject>();
        private GameObject _mText2ndEx;
        private GameObject _mSprite2ndEx;


        private GameObject _mWuPinHuoDeKuang;
        private GameObject _mWuPinHuoDeBiaoTi;
        private GameObject _mWuPinHuoDeTuBiao;
        private GameObject _mWuPinHuoDeMingCheng;

        protected override void Awake()
        {
            base.Awake();
            _mMainWindow = transform.Find("m_main_window").gameObject;
            _btnBack = transform.Find("m_main_window/btn_back").gameObject;
            _btnConfirm = transform.Find("m_main_window/btn_confirm").gameObject;
            _btnOk = transform.Find("m_main_window/btn_ok").gameObject;
            _mBiaoTi = transform.Find("m_main_window/BiaoTiMing").gameObject;
            _mBiaoTi.SetActive(false);

            _textRoot = transform.Find("m_main_window/txt_msg").gameObject;
            _textRoot.SetActive(false);
            // Builds paths txt_msg1 to txt_msg4 under txt_msg, so index 0 holds txt_msg1.
            for (int i = 0; i < TextListMaxCount; i++)
            {
                string strPath = "m_main_window/txt_msg/txt_msg";
                strPath += i + 1;
                _mTextList.Add(transform.Find(strPath).gameObject);
                _mTextList[i].SetActive(false);
            }
            // Alternative widget for the second text line when that line comes with an icon
            // (HuoBiTuBiao).
            _mText2ndEx = transform.Find("m_main_window/txt_msg/txt_msg2Ex").gameObject;
            _mSprite2ndEx = transform.Find("m_main_window/txt_msg/txt_msg2Ex/HuoBiTuBiao").gameObject;
            _mText2ndEx.SetActive(false);

            _mWuPinHuoDeKuang=transform.Find("m_main_window/WuPinKuang").gameObject;
            _mWuPinHuoDeBiaoTi =transform.Find("m_main_window/WuPinKuang/txt_alert").gameObject;
            _mWuPinHuoDeTuBiao=transform.Find("m_main_window/WuPinKuang/WuPin").gameObject;
            _mWuPinHuoDeMingCheng=transform.Find("m_main_window/WuPinKuang/Name").gameObject;
            _mWuPinHuoDeKuang.SetActive(false);
            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// The window is reset to full scale so the close animation starts from there; Hide and
        /// Destroy run only after it ends.
        /// </summary>
        IEnumerator HideAnim()
        {
            _mMainWindow.transform.localScale = Vector3.one;
            yield return StartCoroutine(Utils.HidePopupWindow(_mMainWindow));
            Hide();
            ViewManager.GetInstance().Destroy<ExitMessageBox>();
        }

        private void OnClickBack()
        {
            AudioMgr.Instance.PlayClickButton();
            // The callback runs before the close animation starts, while the static callbacks are
            // still set; Reset clears them later in onHide.
            if (_cancelFunc != null)
                _cancelFunc();
            StartCoroutine(HideAnim());
        }

        private void OnClickOk()
        {
            AudioMgr.Instance.PlayClickButton();
            if (_okFunc != null)
                _okFunc();
            StartCoroutine(HideAnim());
        }

        protected override void onDestroy()
        {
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
            List<EventDelegate> slotList = new List<EventDelegate>();
            // Back runs the cancel path. Ok and confirm below both run OnClickOk, so the
            // confirm-only box shares the ok callback.
            slotList.Add(new EventDelegate(OnClickBack));
            PublicFunExt.AttachButtonAnimation(_btnBack, slotList);
            List<EventDelegate> slotListOk = new List<EventDelegate>();
            slotListOk.Add(new EventDelegate(OnClickOk));
            PublicFunExt.AttachButtonAnimation(_btnOk, slotListOk);
            List<EventDelegate> slotListConfirm = new List<EventDelegate>();
            slotListConfirm.Add(new EventDelegate(OnClickOk));
            PublicFunExt.AttachButtonAnimation(_btnConfirm, slotListConfirm);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            if (param != null)
            {
                _mMessageBoxContext = (MessageBoxContext)param;
                FillMessageBox();
                
                // _confirm true shows only btn_confirm; false shows btn_back and btn_ok.
                _btnBack.SetActive(!_confirm);
                _btnOk.SetActive(!_confirm);
                _btnConfirm.SetActive(_confirm);
                
            }
            else
            {
                // With a null param nothing is filled and the buttons are not changed.
                GameDebug.LogError("--->ExitMessageBox.onShow ERROR! param null.");
            }
        }

        private static void Reset()
        {
            _okFunc = null;
            _cancelFunc = null;
            _confirm = false;
            _mMessageBoxContext = null;

            // Reset is static but reaches the widgets through _ins; it runs from onHide, by which
            // time onInit has set _ins.
            _ins._mBiaoTi.SetActive(false);
            _ins._textRoot.SetActive(false);
            for (int i = 0; i < TextListMaxCount;i++ )
            {
                _ins._mTextList[i].SetActive(false);
            }
            _ins._mText2ndEx.SetActive(false);
            _ins._mWuPinHuoDeKuang.SetActive(false);
        }

        //取消、关闭
        public static void Show(MessageBoxContext messageBoxContext, Utils.VoidDelegate onOk = null, Utils.VoidDelegate onCancel = null,
            object context = null)
        {
            _okFunc = onOk;
            _cancelFunc = onCancel;
            _confirm = false;
            Context = context;
            if (_ins == null || !_ins.IsShow)
            {
                // Show opens on layer 450 while ShowConfirm uses LAYER_ALERT.
                ViewManager.GetInstance().ShowModalView<ExitMessageBox>(450, messageBoxContext);
            }
            else
            {
                // Reuse passes the new context straight to onShow, which refills the content and
                // buttons in place.
                _ins.onShow(messageBoxContext);
            }
        }

        public static void ShowConfirm(MessageBoxContext messageBoxContext, Utils.VoidDelegate onOk = null)
        {
            _okFunc = onOk;
            // Clears any cancel callback from an earlier Show so only the ok callback can run.
            _cancelFunc = null;
            _confirm = true;

            if (_ins == null || !_ins.IsShow)
            {
                ViewManager.GetInstance().ShowModalView<ExitMessageBox>(LAYER_ALERT, messageBoxContext);
            }
            else
            {
                _ins.onShow(messageBoxContext);
            }
        }

        //填充弹框  写  文本数据  图片数据(道具弹框)
        private void FillMessageBox()
        {
            _mBiaoTi.SetActive(false);
            if (_mMessageBoxContext.IsHaveBiaoTi)
            {
                _mBiaoTi.SetActive(true);
                SetUISpriteName(_mBiaoTi,_mMessageBoxContext.BiaoTiAtlas, _mMessageBoxContext.BiaoTiSprite);
                UISprite biaoTiSprite = _mBiaoTi.GetComponent<UISprite>();
                // Zero width, height or TitlePos means keep the prefab value: TitleHeight 0 leaves
                // the sprite height as is, and TitleHeight 60 sets it to 60.
                biaoTiSprite.height = _mMessageBoxContext.TitleHeight == 0 ? biaoTiSprite.height : _mMessageBoxContext.TitleHeight;
                biaoTiSprite.width = _mMessageBoxContext.TitleWidth == 0 ? biaoTiSprite.width : _mMessageBoxContext.TitleWidth;
                _mBiaoTi.transform.localPosition = _mMessageBoxContext.TitlePos == Vector3.zero
                    ? _mBiaoTi.transform.localPosition
                    : _mMessageBoxContext.TitlePos;
            }

            // IsShowWuPin picks one mode: the item frame hides the text root, and text mode hides
            // the item frame.
            if (_mMessageBoxContext.IsShowWuPin)
            {
                _textRoot.SetActive(false);
                _mWuPinHuoDeKuang.SetActive(true);
                ShowWuPin();
            }
            else
            {
                _textRoot.SetActive(true);
                _mWuPinHuoDeKuang.SetActive(false);
                ShowText();
            }
            


        }

        private void ShowText()
        {
            var messageBoxContentList = _mMessageBoxContext.MessageBoxContentList;
            // All lines and the icon line are switched off first so lines from an earlier, longer
            // message do not remain.
            for (int i = 0; i < TextListMaxCount; i++)
            {
                _mTextList[i].SetActive(false);
            }
            _mText2ndEx.SetActive(false);
            for (int i = 0; i < messageBoxContentList.Count; i++)
            {
                // TextStr is passed by ref, so SetTextStrColor can rewrite the stored string
                // itself with the default color before it is shown.
                SetTextStrColor(ref messageBoxContentList[i].TextStr, StringsConst.COLOUR_DEFALT);
                _mTextList[i].SetActive(false);
                // Only the second line (index 1) can carry an icon. With both Atlas and Sprite set
                // it goes to txt_msg2Ex and txt_msg2 stays hidden; otherwise it uses txt_msg2 like
                // the other lines.
                if (i == 1)
                {
                    if (messageBoxContentList[i].Atlas != null &&
                        messageBoxContentList[i].Sprite != null)
                    {
                        _mText2ndEx.SetActive(true);
                        _mTextList[i].SetActive(false);
                        SetLabelText(_mText2ndEx, messageBoxContentList[i].TextStr);
                        SetUISpriteName(_mSprite2ndEx, messageBoxContentList[i].Atlas, messageBoxContentList[i].Sprite);
                    }
                    else
                    {
                        _mText2ndEx.SetActive(false);
                        _mTextList[i].SetActive(true);
                        SetLabelText(_mTextList[i], messageBoxContentList[i].TextStr);
                    }
                }
                else
                {
                    _mTextList[i].SetActive(true);
                    SetLabelText(_mTextList[i], messageBoxContentList[i].TextStr);
                }
            }
        }

        private void ShowWuPin()
        {
            string strCardName = string.Empty;
            // These defaults apply to BAG_ITEM and unknown types: empty atlas and sprite names and
            // quality 1.
            int intQuality = 1;
            string atlasName = string.Empty;
            string spriteName = string.Empty;
            string frameAtlasName = string.Empty;
            string framSpriteName = string.Empty;
            switch (_mMessageBoxContext.ItemContext.ItemType)
            {
                case HuiZhangGoodsType.CARD:
                    CardCfg cardCfg = CardsCfg.Get(_mMessageBoxContext.ItemContext.ItemCfgId);
                    strCardName = cardCfg.Name;
                    intQuality = cardCfg.Quality;
                    atlasName = CfgGenericity<HeroModelCfg>.Get(cardCfg.ModelId).headAtlas;
                    spriteName = CfgGenericity<HeroModelCfg>.Get(cardCfg.ModelId).headSprite;
                    frameAtlasName = "Head";
                    // The frame sprite follows quality: quality 3 gives WuJiangTouXiangKuang3 for
                    // cards and ZhuangBei3 for equipment.
                    framSpriteName = "WuJiangTouXiangKuang"+ intQuality;
                    break;
                case HuiZhangGoodsType.Equip:
                    EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(_mMessageBoxContext.ItemContext.ItemCfgId);
                    strCardName = equipmentCfg.Name;
                    intQuality = equipmentCfg.Quality;
                    atlasName = equipmentCfg.Icon;
                    spriteName = equipmentCfg.IconName;
                    frameAtlasName = HeadFrameAtlas;
                    framSpriteName = "ZhuangBei" + intQuality;
                    break;
                case HuiZhangGoodsType.BAG_ITEM:
                    break;
                default:
                    break;
            }
            SetUISpriteName(_mWuPinHuoDeTuBiao, atlasName, spriteName);
            SetUISpriteName(_mWuPinHuoDeKuang, frameAtlasName, framSpriteName);
            // Icon, frame and name are set for every type, including the empty names of the
            // default case.
            Common.ShowTextAsPinZhi(_mWuPinHuoDeMingCheng.GetComponent<UILabel>(), strCardName, intQuality);
        }

    }
}
