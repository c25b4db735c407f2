/*
 * Shows a pop-up on the alert layer for a single equipment entry. The static Show either opens the
 * view through ViewManager or, if an instance is already visible, fills it again in place. onInit
 * caches the child objects, stores the instance in _ins, and hooks the background, the BeiTelvarel
 * object and the OK button so that each one hides the view. onShow casts its parameter to
 * SuiPianHeChengContext, and FillWuPin reads the EquipmentCfg for its CfgId to set the icon, the
 * quality frame and the coloured name.
 */
using UnityEngine;
using Assets.Scripts.UI;
using System.Collections.Generic;

namespace Assets.Scripts.Chapter
{
    public class HeChengHuoDeKuang : View
    {
        /// <summary>
        /// Set in onInit. Show uses it to decide between opening a new view and refreshing the one
        /// already on screen.
        /// </summary>
        private static HeChengHuoDeKuang _ins;

        private GameObject _mBg;

        private GameObject _beiTelvarel;

        private GameObject _okBtn;

        private GameObject _wuPinKuang;
        private GameObject _wuPinItem;
        private UILabel _wuPinName;
        protected override void Awake()
        {
            base.Awake();
            _beiTelvarel = transform.Find("BeiTelvarel").gameObject;
            _mBg = transform.Find("m_alert/m_bg").gameObject;
            _okBtn = transform.Find("m_alert/btn_ok").gameObject;
            _wuPinKuang = transform.Find("m_alert/WuPinKuang").gameObject;
            _wuPinItem = transform.Find("m_alert/WuPinKuang/WuPin").gameObject;
            _wuPinName = transform.Find("m_alert/WuPinKuang/Name").gameObject.GetComponent<UILabel>();
            ViewManager.GetInstance().addView(this);
        }

        void OnClick(GameObject go)
        {
            Hide();
        }

        void OnClickOk()
        {
            Hide();
        }
        protected override void onDestroy()
        {
        }

        protected override void onHide(System.Type childView = null)
        {
        }

        protected override void onInit()
        {
            // Awake runs here so that the child references used below exist before the click
            // handlers are attached.
            Awake();
            layer = LAYER_ALERT;
            mHideSceneOnShow = false;
            _ins = this;
            UIEventListener.Get(_mBg).onClick += OnClick;
            UIEventListener.Get(_beiTelvarel).onClick += OnClick;
            var tmpOkCallBack = new List<EventDelegate>();
            tmpOkCallBack.Add( new EventDelegate(OnClickOk));
            PublicFunExt.AttachButtonAnimation(_okBtn, tmpOkCallBack);
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            if (param != null)
            {
                SuiPianHeChengContext mContext = (SuiPianHeChengContext)param;
                FillWuPin(mContext);
                // Each show with a non-null parameter grows the OK button collider depth by 2, and
                // repeated shows keep adding: a depth of 0 becomes 2, then 4.
                var tmpBoxColider = _okBtn.GetComponent<BoxCollider>();
                tmpBoxColider.size = new UnityEngine.Vector3(tmpBoxColider.size.x, tmpBoxColider.size.y, tmpBoxColider.size.z + 2);
            }
        }

        void FillWuPin(SuiPianHeChengContext context)
        {
            string tmpName = string.Empty;
            int tmpLevel = 1;
            string tmpIconName = string.Empty;
            string tmpAtalsName = string.Empty;
            string tmpKuangAtalas = string.Empty;
            string tmpKungSpriteName = string.Empty;
            cfg.EquipmentCfg tmpEquCfg = cfg.CfgGenericity<cfg.EquipmentCfg>.Get(context.CfgId);
            tmpName = tmpEquCfg.Name;
            tmpLevel = tmpEquCfg.Quality;
            tmpIconName = tmpEquCfg.Icon;
            tmpAtalsName = tmpEquCfg.IconName;
            tmpKuangAtalas = HeadFrameAtlas;
            // The frame sprite name is the prefix plus the quality, so quality 3 selects
            // ZhuangBei3.
            tmpKungSpriteName = "ZhuangBei" + tmpLevel;
            SetUISpriteName(_wuPinItem,tmpIconName,tmpAtalsName,false,false);
            SetUISpriteName(_wuPinKuang,tmpKuangAtalas,tmpKungSpriteName,false,false);
            Common.ShowTextAsPinZhi(_wuPinName,tmpName,tmpLevel);
        }
        public static void Show(SuiPianHeChengContext context)
        {
            // A null context is ignored. Otherwise a missing or hidden instance is opened on the
            // alert layer, and a visible one is refilled directly through onShow.
            if(context != null)
            {
                if(_ins == null || !_ins.IsShow)
                {
                    ViewManager.GetInstance().ShowView<HeChengHuoDeKuang>(View.LAYER_ALERT, context, false);
                }
                else
                {
                    _ins.onShow(context);
                }
            }
        }
    }
}
