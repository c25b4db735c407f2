/*
 * Shows a small hero tip from a CardTipsInfo. It uses the card's HeroInfo, or builds one from the
 * troop info when no card is set, then fills in the name, level, quality frame, head icon and star
 * count. Awake registers the view with ViewManager itself, and any left mouse press while the view
 * is updating destroys the tip through ViewManager.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Tips
{
    /// <summary>
    /// 武将详情小提示：头像、品质框、星级、名字、等级，点击别处关闭
    /// </summary>
    public class WuJiangTips : View
    {
        private CardTipsInfo _mTipsInfo;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            _mTipsInfo = param as CardTipsInfo;
            if (_mTipsInfo == null)
            {
                Debug.LogError("Error:WuJiangTips.onShow.param is null!");
                return;
            }
            // Card info takes priority; troop info is only wrapped in a new HeroInfo when CardInfo
            // is null.
            HeroInfo hero = _mTipsInfo.CardInfo ?? (_mTipsInfo.TroopInfo != null ? new HeroInfo(_mTipsInfo.TroopInfo) : null);
            if (hero == null || hero.Cfg == null)
                return;
            var cfg = hero.Cfg;
            SetLabelText(transform.Find("Name").gameObject, cfg.Name);
            SetLabelText(transform.Find("txt_DengJiShuZi").gameObject, hero.Level.ToString());
            // The frame sprite name is HeadFrame plus quality, so quality 3 gives "WuJiang3" in
            // KuangAtlas.
            SetUISpriteName(transform.Find("PinZhiKuang").gameObject, HeadFrameAtlas, HeadFrame + cfg.Quality);
            if (cfg.HeroModelCfg != null)
                SetUISpriteName(transform.Find("Icon").gameObject, cfg.HeroModelCfg.headAtlas, cfg.HeroModelCfg.headSprite);
            AddComponentIfNotExist<StarSet>(transform.Find("Stars").gameObject).SetNum(cfg.StarLevel);
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                ViewManager.Ins.Destroy<WuJiangTips>();
            }
        }
    }
}
