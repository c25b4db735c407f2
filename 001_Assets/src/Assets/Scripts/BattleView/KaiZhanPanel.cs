/*
 * View for the moment before battle. Awake finds the KaiZhan child, makes sure it has a
 * ParticleFrontScript, hides it and registers the panel with the ViewManager; onShow then
 * activates the child. The other overrides are empty, and Start does not call base.Start, so the
 * base View code for Start does not run.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    /// <summary>
    /// 战斗开始前
    /// </summary>
    public class KaiZhanPanel : Assets.Scripts.UI.View
    {
        private GameObject _kaiZhan;
        
        protected override void Awake()
        {
            base.Awake();
            _kaiZhan = this.transform.Find("KaiZhan").gameObject;
            View.AddComponentIfNotExist<ParticleFrontScript>(_kaiZhan);
            _kaiZhan.SetActive(false);
            // Registration happens in Awake, before the panel is first shown.
            ViewManager.GetInstance().addView(this);
        }
        protected override void onInit()
        {
           
        }
        /// <summary>
        /// 结束
        /// </summary>
        protected override void onDestroy()
        {
        }

        /// <summary>
        /// 启动
        /// </summary>
        protected override void Start()
        {
           
        }

        /// <summary>
        /// 每帧处理
        /// </summary>
        private void Update()
        {
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // Showing only activates the KaiZhan child; nothing in this class hides it again.
            _kaiZhan.SetActive(true);
        }
        
    }
}
