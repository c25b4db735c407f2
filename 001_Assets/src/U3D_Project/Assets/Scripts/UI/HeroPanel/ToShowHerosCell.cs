/*
 * Fills one titled section of a hero list: a title label plus a grid of HeroCell clones built from
 * a ToShowHerosContext. FillHeros resolves child references, stores the context and branches on
 * its hero type. Each branch hides the section, sets the title and returns early if its id list is
 * empty; otherwise it sorts that list in place, clones the context's prefab per id, initialises
 * the clone's HeroCell, adds it to the grid and then shows the section again. Owned heroes are
 * handled by instance id, while summonable and collecting heroes are handled by config id. The
 * public size getters let a caller measure the section from its grid and title background.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using UnityEngine;

namespace Assets.Scripts.Card
{
    public class ToShowHerosCell : MonoBehaviour
    {
        #region 成员变量

        private GameObject _mRoot;
        private GameObject _mTitle;
        private GameObject _mTitleBg;
        private GameObject _mTitleText;

        private GameObject _mGridObj;
        private UIGrid _mGrid;

        private ToShowHerosContext _mToShowHerosContext;

        #endregion 成员变量

        #region Unity回调

        private void Awake()
        {
            FindObjs();
        }

        #endregion Unity回调

        #region 私有方法

        private void FindObjs()
        {
            // Expects children Title, Title/TitleBg, Title/txt_Title and Grid, the last carrying a
            // UIGrid.
            _mRoot = gameObject;
            _mTitle = _mRoot.transform.Find("Title").gameObject;
            _mTitleBg = _mRoot.transform.Find("Title/TitleBg").gameObject;
            _mTitleText = _mRoot.transform.Find("Title/txt_Title").gameObject;
            _mGridObj = _mRoot.transform.Find("Grid").gameObject;
            _mGrid = _mGridObj.GetComponent<UIGrid>();
        }

        #endregion 私有方法

        #region 功能方法

        public void FillHeros(ToShowHerosContext toShowHerosContext)
        {
            // Awake is called directly so the references exist even when Unity has not yet run
            // Awake, as happens while the object is inactive.
            Awake();
            // The context is kept, and SortHeros reorders its id lists in place, so the caller's
            // lists hold the sorted order afterwards.
            _mToShowHerosContext = toShowHerosContext;

            var heroType = _mToShowHerosContext.HeroType;

            string titleText = string.Empty;

            switch (heroType)
            {
                case HeroMgr.EnumHeroType.KeZhaoHuan:
                    titleText = "可召唤";
                    ShowKeZhaoHuanHeros(titleText);
                    break;

                case HeroMgr.EnumHeroType.ShangZhen:
                    titleText = "上阵";
                    ShowShangZhenHeros(titleText);
                    break;

                case HeroMgr.EnumHeroType.DaiJi:
                    titleText = "待机";
                    ShowDaiJiHeros(titleText);
                    break;

                case HeroMgr.EnumHeroType.ShouJi:
                    titleText = "收集中";
                    ShowShouJiHeros(titleText);
                    break;

                default:
                    break;
            }

        }

        private void ShowShangZhenHeros(string titleText)
        {
            // The section stays inactive while cells are added and is reactivated only at the end,
            // so with a null or empty id list it is left hidden.
            gameObject.SetActive(false);

            View.SetLabelText(_mTitleText, titleText);

            if (_mToShowHerosContext.HeroIds == null || _mToShowHerosContext.HeroIds.Count == 0)
                return;

            // Sorting happens before the loop and drops ids the hero manager cannot find, so
            // GetHero below only sees ids that resolved during the sort.
            SortHeros();

            foreach (var heroId in _mToShowHerosContext.HeroIds)
            {
                var heroInfo = HeroMgr.Instance.GetHero(heroId);

                HeroCellContext context = new HeroCellContext();
                context.HeroId = heroId;
                context.HeroType = HeroMgr.EnumHeroType.ShangZhen;
                context.HeroCfgId = heroInfo.CfgId;



                // Each iteration clones the prefab, adds it to the grid and repositions the grid,
                // so the layout is updated once per hero.
                GameObject OHero = Instantiate(_mToShowHerosContext.HeroPrefab) as GameObject;

                if (OHero != null)
                {
                    // The red dot follows whether the hero manager reports this hero can advance.
                    context.isShowRedDot= HeroMgr.Instance.IsHeroCanAdvance(heroInfo);
                    OHero.SetActive(true);
                    OHero.GetComponent<HeroCell>().Init(context);
                    _mGrid.AddChild(OHero.transform);
                    _mGrid.Reposition();
                }
            }
            gameObject.SetActive(true);
        }

        private void ShowDaiJiHeros(string titleText)
        {
            gameObject.SetActive(false);

            View.SetLabelText(_mTitleText, titleText);

            if (_mToShowHerosContext.HeroIds == null || _mToShowHerosContext.HeroIds.Count == 0)
                return;

            SortHeros();

            foreach (var heroId in _mToShowHerosContext.HeroIds)
            {
                var heroInfo = HeroMgr.Instance.GetHero(heroId);
                HeroCellContext context = new HeroCellContext();
                context.HeroId = heroId;
                context.HeroType = HeroMgr.EnumHeroType.DaiJi;
                context.HeroCfgId = heroInfo.CfgId;

                GameObject OHero = Instantiate(_mToShowHerosContext.HeroPrefab) as GameObject;

                if (OHero != null)
                {
                    context.isShowRedDot = HeroMgr.Instance.IsHeroCanAdvance(heroInfo);
                    OHero.SetActive(true);
                    OHero.GetComponent<HeroCell>().Init(context);
                    _mGrid.AddChild(OHero.transform);
                    _mGrid.Reposition();
                }
            }
            gameObject.SetActive(true);
        }

        private void ShowKeZhaoHuanHeros(string titleText)
        {
            gameObject.SetActive(false);
            View.SetLabelText(_mTitleText, titleText);

            if (_mToShowHerosContext.HeroCfgIds == null || _mToShowHerosContext.HeroCfgIds.Count == 0)
                return;

            SortHeros();

            foreach (int cfgId in _mToShowHerosContext.HeroCfgIds)
            {
                HeroCellContext context = new HeroCellContext();
                // Summonable entries have no owned hero, so the instance id is 0 and the red dot
                // is always shown.
                context.HeroId = 0;
                context.isShowRedDot = true;
                context.HeroType = HeroMgr.EnumHeroType.KeZhaoHuan;
                context.HeroCfgId = cfgId;

                GameObject OHero = Instantiate(_mToShowHerosContext.HeroPrefab) as GameObject;

                if (OHero != null)
                {
                    OHero.SetActive(true);
                    OHero.GetComponent<HeroCell>().Init(context);
                    _mGrid.AddChild(OHero.transform);
                    _mGrid.Reposition();
                }
            }
            gameObject.SetActive(true);
        }

        private void ShowShouJiHeros(string titleText)
        {
            gameObject.SetActive(false);
            View.SetLabelText(_mTitleText, titleText);

            if (_mToShowHerosContext.HeroCfgIds == null || _mToShowHerosContext.HeroCfgIds.Count == 0)
                return;

            SortHeros();

            foreach (int cfgId in _mToShowHerosContext.HeroCfgIds)
            {
                HeroCellContext context = new HeroCellContext();
                // Collecting entries also use instance id 0, and isShowRedDot keeps its default.
                context.HeroId = 0;
                context.HeroType = HeroMgr.EnumHeroType.ShouJi;
                context.HeroCfgId = cfgId;

                GameObject OHero = Instantiate(_mToShowHerosContext.HeroPrefab) as GameObject;

                if (OHero != null)
                {
                    OHero.SetActive(true);
                    OHero.GetComponent<HeroCell>().Init(context);
                    _mGrid.AddChild(OHero.transform);
                    _mGrid.Reposition();
                }
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 获取网格行数
        /// </summary>
        /// <returns></returns>
        public int GetGridRow()
        {
            int maxPerLine = _mGrid.maxPerLine;
            // The child count is divided as a float so the ceiling counts a partial last row: 7
            // cells with maxPerLine 3 give 3 rows. Every child of the grid transform is counted.
            int rows = Mathf.CeilToInt(_mGrid.transform.childCount / (float) maxPerLine);
            return rows;
        }

        /// <summary>
        /// 获取网格项的大小
        /// </summary>
        /// <returns></returns>
        public Vector2 GetGridItemSize()
        {
            // Returns the grid's configured cell width and height, not the measured size of any
            // cell.
            Vector2 itemSize = Vector2.zero;
            itemSize.x = _mGrid.cellWidth;
            itemSize.y = _mGrid.cellHeight;
            return itemSize;
        }

        /// <summary>
        /// 获取显示标题的大小
        /// </summary>
        /// <returns></returns>
        public Vector2 GetShowTitleSize()
        {
            Vector2 titleSize = Vector2.zero;
            // Uses the title background sprite's widget width and height.
            titleSize.x = _mTitleBg.GetComponent<UISprite>().width;
            titleSize.y = _mTitleBg.GetComponent<UISprite>().height;
            return titleSize;
        }

        private void SortHeros()
        {
            // Builds HeroInfo objects for the current type. Owned heroes are looked up by instance
            // id, and missing ones are logged and left out; summonable and collecting ones are
            // built fresh from their config ids.
            List<HeroInfo> herosInfo = new List<HeroInfo>();
            switch (_mToShowHerosContext.HeroType)
            {
                case HeroMgr.EnumHeroType.ShangZhen:
                case HeroMgr.EnumHeroType.DaiJi:
                    foreach (long heroId in _mToShowHerosContext.HeroIds)
                    {
                        HeroInfo info = HeroMgr.Instance.GetHero(heroId);
                        if (info != null)
                        {
                            herosInfo.Add(info);
                        }
                        else
                        {
                            GameDebug.LogError("--->HerosPanel.SortHeros Get HeroInfo Error, heroId: " + heroId);
                        }
                    }
                    break;
                case HeroMgr.EnumHeroType.KeZhaoHuan:
                case HeroMgr.EnumHeroType.ShouJi:
                    foreach (int cfgId in _mToShowHerosContext.HeroCfgIds)
                    {
                        HeroInfo info = new HeroInfo(cfgId);

                        herosInfo.Add(info);
                    }
                    break;
                default:
                    break;
            }

            // Gives the DNA still missing for a config id: the DNANum from its level-1 advance
            // config minus the current count, so 50 needed and 30 held gives 20.
            System.Func<HeroInfo, int> actionHeroInfo = s =>
            {
                HeroCfg cfg = Common.GetAdvanceCfg(s.CfgId, 1);
                int totalNum = cfg.DNANum;

                var dnaPair = HeroMgr.Instance.GetDnaCurNumNeedNumPair(s.CfgId);
                int num = totalNum - dnaPair.CurNum;
                return num;
            };

            IOrderedEnumerable<HeroInfo> sortedHerosInfo = null;

            switch (_mToShowHerosContext.HeroType)
            {
                case HeroMgr.EnumHeroType.KeZhaoHuan:
                case HeroMgr.EnumHeroType.ShangZhen:
                case HeroMgr.EnumHeroType.DaiJi:
                    // Highest score first, then higher star level, then higher quality.
                    sortedHerosInfo = herosInfo.OrderByDescending(z => z.getValue(ArmyPropertyType.Score))
                        .ThenByDescending(s => s.Cfg.StarLevel)
                        .ThenByDescending(p => p.Cfg.Quality);
                    break;
                case HeroMgr.EnumHeroType.ShouJi:
                    // Collecting heroes closest to completion come first, and ties fall back to
                    // the same score, star and quality order. LINQ ordering is stable, so full
                    // ties keep their input order.
                    sortedHerosInfo = herosInfo.OrderBy(s => actionHeroInfo(s))
                        .ThenByDescending(z => z.getValue(ArmyPropertyType.Score))
                        .ThenByDescending(s => s.Cfg.StarLevel)
                        .ThenByDescending(p => p.Cfg.Quality);
                    break;
            }

            switch (_mToShowHerosContext.HeroType)
            {
                case HeroMgr.EnumHeroType.ShangZhen:
                case HeroMgr.EnumHeroType.DaiJi:
                    // The query reads from herosInfo, a separate list, so clearing the context
                    // list before the lazy sort runs does not empty the result; the list is then
                    // refilled in sorted order.
                    _mToShowHerosContext.HeroIds.Clear();
                    foreach (var info in sortedHerosInfo)
                    {
                        _mToShowHerosContext.HeroIds.Add(info.Id);
                    }

                    break;
                case HeroMgr.EnumHeroType.KeZhaoHuan:
                case HeroMgr.EnumHeroType.ShouJi:
                    _mToShowHerosContext.HeroCfgIds.Clear();

                    foreach (var info in sortedHerosInfo)
                    {
                        _mToShowHerosContext.HeroCfgIds.Add(info.CfgId);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion 功能方法
    }
}
