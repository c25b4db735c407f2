/*
 * Drives one slot of a scroll of items: InitData binds the slot's children, FillZhanYi shows one
 * ZhanYiPro record, and SetSelected toggles the highlight. InitData has to run first, because the
 * other two methods use the references and the tween snapshot it creates. Each time a selected
 * state is applied, the scale tween on the building child is rebuilt in a coroutine from settings
 * copied at startup, runs for the recorded duration, and is then removed.
 */
#region using

using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using UnityEngine;
using cfg;

#endregion

namespace Assets.Scripts.Chapter
{
    public class ZhanYiCell : MonoBehaviour
    {
        /// <summary>
        /// Denominator of the progress label; an Index of 3 shows as "3/15".
        /// </summary>
        private const int ZhanYiGuanQiasInAGroup = 15;

        #region fields

        
        public GameObject XingXingXiao;

        
        public GameObject XuanZhong;

        
        public GameObject ZhanYiGuanQiaShu;


        
        public GameObject ZhanYiJianZhu;
       

        
        public GameObject ZhanYiMing;

        
        public GameObject JiangLiWuPinShuoMing;
       
        
        public GameObject ZhanYiMingDi;

        /// <summary>
        /// Last record passed to FillZhanYi; GetZhanYiStageId reads its CfgId.
        /// </summary>
        private ZhanYiPro _zhanYiPro;
        /// <summary>
        /// Scale of the building captured in InitData before any tween runs; SetSelected restores
        /// it so each highlight starts from the same size.
        /// </summary>
        private Vector3 _mOriginalScale;
        /// <summary>
        /// Handle of the running tween coroutine, kept so that a later SetSelected can stop it.
        /// </summary>
        private Coroutine _scaleTweenCoroutine;

        /// <summary>
        /// Copy of the prefab's TweenScale settings, needed because InitData destroys that
        /// component and the coroutine rebuilds it from this copy.
        /// </summary>
        public class TweenScaleArgs
        {
            #region fields

            public bool Enabled;
            public Vector3 From;
            public Vector3 To;
            public float Delay;
            public float Duration;
            public UITweener.Style TweenStyle;
            public AnimationCurve AnimationCurves;

            #endregion
        }

        public TweenScaleArgs JianZhuTweenScaleArgs;

        #endregion

        private string _atlasStr = string.Empty;

        #region Method

        private void Awake()
        {

        }

        /// <summary>
        /// The index is zero-based while child names are one-based: index 0 finds XingXingXiao1,
        /// ZhanYiJianZhu1/XuanZhong1 and so on.
        /// </summary>
        public void InitData(int index)
        {
            // Atlas name read once here and reused by FillZhanYi.
            _atlasStr = Utils.GetString(StringsConst.ATLAS_ZHAN_YI);

            XingXingXiao = transform.Find("XingXingXiao"+(index+1)).gameObject;


            XuanZhong = transform.Find("ZhanYiJianZhu" + (index + 1)+"/XuanZhong"+(index+1)).gameObject;


            ZhanYiGuanQiaShu = transform.Find("txt_ZhanYiGuanQiaShu" + (index + 1)).gameObject;

            
            ZhanYiJianZhu= transform.Find("ZhanYiJianZhu" + (index + 1)).gameObject;

            _mOriginalScale = ZhanYiJianZhu.transform.localScale;
            // The component is disabled before the copy, so the captured Enabled is false; the
            // coroutine later turns the rebuilt tween on explicitly.
            ZhanYiJianZhu.GetComponent<TweenScale>().enabled = false;
            var tempTweenScaleComponent = ZhanYiJianZhu.GetComponent<TweenScale>();
            JianZhuTweenScaleArgs = new TweenScaleArgs();
            JianZhuTweenScaleArgs.Enabled = tempTweenScaleComponent.enabled;
            JianZhuTweenScaleArgs.From = tempTweenScaleComponent.from;
            JianZhuTweenScaleArgs.To = tempTweenScaleComponent.to;
            JianZhuTweenScaleArgs.Delay = tempTweenScaleComponent.delay;
            JianZhuTweenScaleArgs.Duration = tempTweenScaleComponent.duration;
            JianZhuTweenScaleArgs.TweenStyle = tempTweenScaleComponent.style;
            JianZhuTweenScaleArgs.AnimationCurves = tempTweenScaleComponent.animationCurve;
            // Removed so the tween cannot play on its own; its settings now live only in
            // JianZhuTweenScaleArgs.
            Destroy(ZhanYiJianZhu.GetComponent<TweenScale>());

            
            ZhanYiMing= transform.Find("ZhanYiMing" + (index + 1)).gameObject;

            
            JiangLiWuPinShuoMing = transform.Find("JiangLiWuPinShuoMing" + (index + 1)).gameObject;

            
            ZhanYiMingDi= transform.Find("ZhanYiMingDi" + (index + 1)).gameObject;

            // Starts the slot deselected, with the highlight hidden.
            SetSelected(false);

        }

        public void FillZhanYi(ZhanYiPro zhanYiPro, bool isSelected)
        {
            _zhanYiPro = zhanYiPro;

            var cfg = CfgGenericity<ZhanYiCfg>.Get(zhanYiPro.CfgId);
            // The string key is offset by GroupId. GroupId 1 gives ZHAN_YI_ZHAN_CHU_WU_QI itself,
            // and GroupId 2 gives the key after it.
            var nameKeyId = (StringsConst.ZHAN_YI_ZHAN_CHU_WU_QI - 1) + _zhanYiPro.GroupId;
            var txtStr = Utils.GetString(nameKeyId);
            View.SetUISpriteName(JiangLiWuPinShuoMing, _atlasStr, txtStr);
            View.SetUISpriteName(ZhanYiJianZhu, cfg.JianZhuAtlas, cfg.JianZhuName);
            View.SetUISpriteName(ZhanYiMing, cfg.NameAtlas, cfg.NameSprite);
            View.SetLabelText(ZhanYiGuanQiaShu, zhanYiPro.Index + "/" + ZhanYiGuanQiasInAGroup);

            SetSelected(isSelected);
        }

        private void Destroy()
        {
        }

        /// <summary>
        /// Returns the CfgId of the record most recently passed to FillZhanYi.
        /// </summary>
        public int GetZhanYiStageId()
        {
            return _zhanYiPro.CfgId;
        }

        #endregion

        #region Public Methods

        // 设置选中状态
        public void SetSelected(bool selected)
        {
            // Stops an earlier highlight so that two coroutines never drive the same tween.
            if (_scaleTweenCoroutine != null)
            {
                StopCoroutine(_scaleTweenCoroutine);
                _scaleTweenCoroutine = null;
            }
            // Clears any tween left behind by a coroutine that was stopped before its cleanup ran.
            var runningTween = ZhanYiJianZhu.GetComponent<TweenScale>();
            if (runningTween != null)
            {
                runningTween.enabled = false;
                Destroy(runningTween);
            }
            // Resets the scale so that a deselected slot, or a restarted tween, begins from the
            // original size.
            ZhanYiJianZhu.transform.localScale = _mOriginalScale;
            if (selected)
            {
                _scaleTweenCoroutine = StartCoroutine(ScaleTweenCornroutine());
            }
            XuanZhong.SetActive(selected);
        }
#endregion
        #region Private Methods
        private IEnumerator ScaleTweenCornroutine()
        {
            // Resumes after the frame ends, by which time the TweenScale destruction requested in
            // SetSelected has been processed, so the next call gets a fresh component.
            yield return new WaitForEndOfFrame();
            var tmp = View.AddComponentIfNotExist<TweenScale>(ZhanYiJianZhu);
            tmp.enabled = JianZhuTweenScaleArgs.Enabled;
            tmp.from = JianZhuTweenScaleArgs.From;
            tmp.to = JianZhuTweenScaleArgs.To;
            tmp.delay = JianZhuTweenScaleArgs.Delay;
            tmp.style = JianZhuTweenScaleArgs.TweenStyle;
            // Duration is not copied to the component; the coroutine uses it below as its own wait
            // time instead.
            tmp.animationCurve = JianZhuTweenScaleArgs.AnimationCurves;
            
            ZhanYiJianZhu.GetComponent<TweenScale>().enabled = true;
            // After the recorded duration, the tween is removed and the scale is fixed at To, so a
            // selected slot stays at the end size.
            yield return new WaitForSeconds(JianZhuTweenScaleArgs.Duration);
            ZhanYiJianZhu.GetComponent<TweenScale>().enabled = false;
            Destroy(ZhanYiJianZhu.GetComponent<TweenScale>());
            ZhanYiJianZhu.transform.localScale = JianZhuTweenScaleArgs.To;

        }


         
#endregion
    }
}
