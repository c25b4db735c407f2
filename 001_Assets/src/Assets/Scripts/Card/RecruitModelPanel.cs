/*
 * Summon-result popup. onShow takes the DNA goods id, reads the hero config id from the goods'
 * synthesis list, and shows that hero's name, stars and quality frame. Any click on the panel
 * destroys it.
 */
using System;
using Assets.Scripts.UI;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 召唤成功弹窗：由武将DNA合成出的武将(名字、星级、品质)，点击关闭
    /// </summary>
    public class RecruitModelPanel : View
    {
        public class InParam
        {
            public FromWhichPanel fromPanel;
            public int goodsId;     //DNA物品ID, lstSynthetic[1]为武将配置ID
        }

        private InParam mInParam;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            // Any click on the root closes the panel.
            UIEventListener.Get(gameObject).onClick = go => ViewManager.Ins.Destroy<RecruitModelPanel>();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            mInParam = param as InParam;
            if (mInParam == null)
                return;
            var goods = CfgGenericity<GoodsCfg>.Get(mInParam.goodsId);
            // Needs at least two entries because index 1 holds the hero id. Any failed step
            // returns and leaves the previous display.
            if (goods == null || goods.lstSynthetic == null || goods.lstSynthetic.Count < 2)
                return;
            var hero = CfgGenericity<HeroCfg>.Get(goods.lstSynthetic[1]);
            if (hero == null)
                return;
            SetLabelText(transform.Find("Name").gameObject, hero.Name);
            AddComponentIfNotExist<StarSet>(transform.Find("Stars").gameObject).SetNum(hero.StarLevel);
            // The frame sprite is picked by appending the hero's quality to HeadFrame.
            SetUISpriteName(transform.Find("Frame").gameObject, HeadFrameAtlas, HeadFrame + hero.Quality);
        }
    }
}
