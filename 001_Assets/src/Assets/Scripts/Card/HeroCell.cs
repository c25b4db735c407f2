/*
 * One hero slot in the hero list. Init fills the slot from HeroCfg and, when the hero is owned,
 * from the HeroMgr record. A click snapshots every cell's context into HeroMgr so the detail view
 * can page through them. It then closes the list and opens HeroInfoPanel on this hero.
 */
using Assets.Scripts.UI;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 武将列表中的一个武将：头像、品质框、名字、等级、星级、红点；点击打开武将详情
    /// </summary>
    public class HeroCell : MonoBehaviour
    {
        private HeroCellContext _mContext;

        void Awake()
        {
            UIEventListener.Get(gameObject).onClick = OnClickHero;
        }

        public void Init(HeroCellContext context)
        {
            _mContext = context;
            var cfg = CfgGenericity<HeroCfg>.Get(context.HeroCfgId);
            // Context is still kept, so clicks work even when the config is missing and the labels
            // are left as they were.
            if (cfg == null)
                return;
            // HeroId 0 skips the lookup, and the level label is then blank.
            var hero = context.HeroId != 0 ? HeroMgr.Instance.GetHero(context.HeroId) : null;
            View.SetLabelText(transform.Find("Name").gameObject, cfg.Name);
            View.SetLabelText(transform.Find("Level").gameObject, hero != null ? hero.Level.ToString() : string.Empty);
            // The frame sprite name is HeadFrame with the quality number appended.
            View.SetUISpriteName(transform.Find("Frame").gameObject, View.HeadFrameAtlas, View.HeadFrame + cfg.Quality);
            if (cfg.HeroModelCfg != null)
                View.SetUISpriteName(transform.Find("Icon").gameObject, cfg.HeroModelCfg.headAtlas, cfg.HeroModelCfg.headSprite);
            View.AddComponentIfNotExist<StarSet>(transform.Find("Stars").gameObject).SetNum(cfg.StarLevel);
            transform.Find("RedDot").gameObject.SetActive(context.isShowRedDot);
        }

        private void OnClickHero(GameObject go)
        {
            if (_mContext == null)
                return;
            // 详情界面的左右按钮按列表里显示的顺序翻看武将
            var contexts = new System.Collections.Generic.List<HeroCellContext>();
            // Collects contexts in hierarchy order; GetComponentsInChildren skips inactive cells
            // by default.
            foreach (HeroCell cell in ViewManager.Ins.GetView<HerosPanel>().GetComponentsInChildren<HeroCell>())
                if (cell._mContext != null)
                    contexts.Add(cell._mContext);
            HeroMgr.Instance.ListHerosContext = contexts;
            // Index of this cell within that order; -1 if it was not collected.
            HeroMgr.Instance.CurSelHeroInUI = contexts.IndexOf(_mContext);
            // 列表界面关掉，详情关闭时重新打开（HeroInfoPanel.OnClickClose）
            ViewManager.Ins.Destroy<HerosPanel>();
            var inParam = new HeroInfoPanel.InParam { fromWhich = FromWhichPanel.HeroCell, context = _mContext };
            ViewManager.Ins.ShowView<HeroInfoPanel>(-1, inParam);
        }
    }
}
