/*
 * Pop-up view that displays one obtained item, either a card or equipment, described by an
 * exchange context: a frame, an icon, the name coloured by quality and, for cards, a star sprite.
 * Awake caches the child objects and registers the view with ViewManager. onInit puts the view on
 * the alert layer, stores the static instance and hooks the background, the BeiTelvarel object and
 * the OK button, each of which hides the view. The static Show either has ViewManager open the
 * view with the context or, when the stored instance is already showing, refills it in place
 * through onShow.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using cfg;

using Assets.Scripts.UI;
using GameServer.Proto;


namespace Assets.Scripts.JJC
{
    // 获得勋章对话框
    public class HuiZhangDuiHuanHuoDeKuang : Assets.Scripts.UI.View
    {
        /// <summary>
        /// Set in onInit. Show uses it to refill a view that is already visible instead of asking
        /// ViewManager to open it again.
        /// </summary>
        private static HuiZhangDuiHuanHuoDeKuang _ins;

        public HuiZhangDuiHuanHuoDeKuang() { }

        GameObject _mBg;
        GameObject _beiTelvarel;   // 背景
        GameObject _okBtn;

        GameObject _wuPinKuang; // 物品框
        GameObject _wuPinItem;  // 物品icon
        UILabel _wuPinName;     // 物品名字
        GameObject _mXingJi;    // 武将星级

        protected override void Awake()
        {
            base.Awake();

            _beiTelvarel = transform.Find("BeiTelvarel").gameObject;
            _mBg = transform.Find("m_alert/m_bg").gameObject;
            _okBtn = transform.Find("m_alert/btn_ok").gameObject;

            _wuPinKuang = transform.Find("m_alert/WuPinKuang").gameObject;
            _wuPinItem = transform.Find("m_alert/WuPinKuang/WuPin").gameObject;
            _wuPinName = transform.Find("m_alert/WuPinKuang/Name").gameObject.GetComponent<UILabel>();
            _mXingJi = transform.Find("m_alert/WuPinKuang/XingJi").gameObject;
            // The star sprite starts hidden; FillWuPin turns it on only for cards.
            _mXingJi.SetActive(false);

            ViewManager.GetInstance().addView(this);
        }

        /************************************************************************/
        /*  UI交互                                                              */
        /************************************************************************/
        private void OnClick(GameObject go)
        {
            Hide();
        }

        private void OnClickOk()
        {
            Hide();
        }


        protected override void onDestroy()
        {
        }

        protected override void onHide(Type childView = null)
        {
        }

        /// <summary>
        /// Runs Awake first so that the child references exist before the listeners below are
        /// attached to them.
        /// </summary>
        protected override void onInit()
        {
            Awake();

            layer = LAYER_ALERT;
            mHideSceneOnShow = false;

            _ins = this;

            // Clicking the background or the BeiTelvarel object closes the dialog, the same as the
            // OK button does.
            UIEventListener.Get(_mBg).onClick += OnClick;
            UIEventListener.Get(_beiTelvarel).onClick += OnClick;

            List<EventDelegate> temp = new List<EventDelegate>();
            temp.Add(new EventDelegate(OnClickOk));
            _okBtn.AttachButtonAnimation(temp);
        }

        /// <summary>
        /// A null param leaves the current contents unchanged. Any other param must be a
        /// JjcHuiZhangExchangeContext, or the cast throws.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            if (param != null)
            {
                JjcHuiZhangExchangeContext context = (JjcHuiZhangExchangeContext)param;
                FillWuPin(context);

                var collider = _okBtn.GetComponent<BoxCollider>(); // 置于mask之上
                collider.size = new Vector3(collider.size.x, collider.size.y, collider.size.z + 2f);
            }

        }

        /// <summary>
        /// Hides the star, picks the sprite names, name text and quality for the goods type, then
        /// applies the star, icon and frame sprites and the name. For any type other than card or
        /// equipment, the star stays hidden and the initial values are applied unchanged.
        /// </summary>
        void FillWuPin(JjcHuiZhangExchangeContext context)
        {
            _mXingJi.SetActive(false);
            string name = string.Empty;
            int quality = 1;
            string itemAtlasName = string.Empty;
            string itemSpriteName = string.Empty;
            string frameAtlasName = string.Empty;
            string frameSpritName = string.Empty;
            string xingAtlasName = string.Empty;
            string xingSpritName = string.Empty;

            switch (context.GoodsType)
            {
                case HuiZhangGoodsType.HUIZHANG_CARD:
                    _mXingJi.SetActive(true);
                    cfg.CardCfg jiangKaCfg = CardsCfg.Get(context.CfgId);
                    name = jiangKaCfg.Name;
                    quality = jiangKaCfg.Quality;
                    itemAtlasName = CfgGenericity<HeroModelCfg>.Get(jiangKaCfg.ModelId).headAtlas;// 武将头像
                    itemSpriteName = CfgGenericity<HeroModelCfg>.Get(jiangKaCfg.ModelId).headSprite; // 武将头像
                    frameAtlasName = HeadFrameAtlas;
                    // Card frames use HeadFrame plus quality, while equipment frames use ZhuangBei
                    // plus quality; both come from HeadFrameAtlas. For example, equipment of
                    // quality 4 gives ZhuangBei4.
                    frameSpritName = HeadFrame + quality.ToString();
                    xingAtlasName = "Head";
                    // The star sprite comes from the Head atlas. For example, star level 3 gives
                    // 3Xing.
                    xingSpritName = jiangKaCfg.StarLevel.ToString() + "Xing";
                    break;
                case HuiZhangGoodsType.HUIZHANG_EQUIPMENT :
                    EquipmentCfg zhuangbeiCfg = CfgGenericity<EquipmentCfg>.Get(context.CfgId);
                    name = zhuangbeiCfg.Name;
                    quality = zhuangbeiCfg.Quality;
                    itemAtlasName = zhuangbeiCfg.Icon;
                    itemSpriteName = zhuangbeiCfg.IconName;
                    frameAtlasName = HeadFrameAtlas;
                    frameSpritName = "ZhuangBei" + quality.ToString();
                    break;
                case HuiZhangGoodsType.HUIZHANG_TOKEN:
                    break;
                default:
                    break;
            };
            // 星级
            View.SetUISpriteName(_mXingJi, xingAtlasName, xingSpritName, false, false);
            // 物品
            View.SetUISpriteName(_wuPinItem, itemAtlasName, itemSpriteName, false, false);

            // 框
            View.SetUISpriteName(_wuPinKuang, frameAtlasName, frameSpritName, false, false);
            
            // Quality stays at 1 when the goods type sets none, so the name is coloured as quality
            // 1.
            Common.ShowTextAsPinZhi(_wuPinName, name, quality);

        }

        /// <summary>
        /// Does nothing for a null context. If no instance exists yet or the stored one is hidden,
        /// ViewManager shows the view on the alert layer with the context. Otherwise the live
        /// instance is refilled directly through onShow.
        /// </summary>
        public static void Show(JjcHuiZhangExchangeContext context)
        {
            if (context != null)
            {
                if (_ins == null || !_ins.IsShow)
                {
                    ViewManager.GetInstance().ShowView<HuiZhangDuiHuanHuoDeKuang>(LAYER_ALERT, context, false);
                }
                else
                {
                    _ins.onShow(context);
                }
            }

        }
        
    }
}
