/*
 * Displays a details popup for one goods config ID: its frame, icon, star row, flag text,
 * owned-versus-needed count, and a scrolling list of places to obtain it. onShow receives the
 * goods ID as its param and looks up GoodsCfg. For DNA or Suipian goods it stores lstSynthetic[1]
 * as the target ID, then calls ShowItem, ShowItemNum and ShowItemGetPaths in that order. The path
 * list is drawn in a UIScrollPanel configured in FindObjs and mixes stage paths, common shop types
 * and munition shop entries. The close button destroys the view through ViewManager, and onDestroy
 * unhooks that handler.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.UI;
using Assets.Scripts.Equipment;
using System.Linq;
using GameServer.Proto.Public;
using Assets.Scripts.Public;
using cfg;

namespace Assets.Scripts.Card
{
    public class ItemGetPanel : View
    {
        /// <summary>
        /// For DNA goods this is read as a hero config ID, and for Suipian goods as an equipment
        /// config ID. For other types it keeps whatever value it held before.
        /// </summary>
        private int _mTargetCfgId;
        /// <summary>
        /// Goods config ID passed to onShow; each Show method fetches its GoodsCfg again from this
        /// ID.
        /// </summary>
        private int _mItemCfgId;

        private GameObject _mRoot;

        private GameObject _mClose;

        private GameObject _mDnaFrame;
        private GameObject _mDnaStar;
        private GameObject _mDnaIcon;
        private GameObject _mFlag;

        private GameObject _mHeroDnaName;
        private GameObject _mDnaNum;

        private UIScrollPanel _mUiScrollPanel;
        private GetPathCell _mDnaGetPathCell; //记录模板

        private GameObject scp_PathCells;

        protected override void Awake()
        {
            base.Awake();

            ViewManager.GetInstance().addView(this);

            // Lookups run before AddDelegate because the close button it wires is found in
            // FindObjs.
            this.FindObjs();
            this.AddDelegate();

            gameObject.AddComponent<UIMask>();
        }

        protected override void Start()
        {
            base.Start();
        }

        private void FindObjs()
        {
            this._mRoot = gameObject;
            this._mClose = transform.Find("CloseBtn").gameObject;

            this._mDnaFrame = transform.Find("DNA/DnaItem/DnaFrame").gameObject;
            this._mDnaIcon = transform.Find("DNA/DnaItem/DnaIcon").gameObject;
            this._mDnaStar = transform.Find("DNA/DnaItem/StarIcon").gameObject;
            this._mFlag = transform.Find("DNA/DnaItem/DnaFlag/FlagText").gameObject;

            this._mDnaNum = transform.Find("DNA/DnaNum/Value").gameObject;
            this._mHeroDnaName = transform.Find("DNA/HeroDnaName").gameObject;

            scp_PathCells = transform.Find("GetPath/scp_PathCells").gameObject;
            this._mUiScrollPanel = View.AddComponentIfNotExist<UIScrollPanel>(scp_PathCells);
            // The test cell is turned off and the panel cleared before sizing, so only cells added
            // in ShowItemGetPaths appear.
            this._mUiScrollPanel.addTestCell = false;
            this._mUiScrollPanel.Clear();
            //单元格大小
            this._mUiScrollPanel.SetCellSize(336, 80);
            //单元格之间的间隙
            this._mUiScrollPanel.SetGap(5);
            // ShowItemGetPaths reads a GetPathCell component from every cell that MakeCell
            // returns.
            this._mDnaGetPathCell = View.AddComponentIfNotExist<GetPathCell>(transform.Find("GetPath/scp_PathCells/panel/m_cell").gameObject);
        }

        private void AddDelegate()
        {
            UIEventListener.Get(this._mClose).onClick = OnClickClose;
        }

        private void RemoveDelegate()
        {
            UIEventListener.Get(this._mClose).onClick = null;
        }

        protected override void onDestroy()
        {
            this.RemoveDelegate();
        }

        protected override void onInit()
        {

        }

        /// <summary>
        /// A null param does nothing and leaves the previous display in place. A non-null param
        /// must be a boxed int; an unknown ID logs an error and returns before anything is drawn.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            if (param != null)
            {
                _mItemCfgId = (int)param;

                GoodsCfg goodCfg = CfgGenericity<GoodsCfg>.Get(_mItemCfgId);
                if (goodCfg == null)
                {
                    Debug.LogError("Good CfgID is UnVaild. CfgID:" + _mItemCfgId);
                    return;
                }

                GameServer.Proto.Public.EnumGoodTypeMain goodType = (EnumGoodTypeMain)goodCfg.MainType;
                if (goodType == EnumGoodTypeMain.Dna)
                {
                    // Index 1 of lstSynthetic is taken as the target ID for both DNA and Suipian
                    // goods.
                    _mTargetCfgId = goodCfg.lstSynthetic[1];
                }
                else if (goodType == EnumGoodTypeMain.Suipian)
                {
                    _mTargetCfgId = goodCfg.lstSynthetic[1];
                }

                // ShowFlagText, called from ShowItem, sets _mTargetCfgId again to the same value,
                // and ShowItemNum reads it afterwards.
                ShowItem();
                ShowItemNum(goodType);
                ShowItemGetPaths();
            }
        }

        private void OnClickClose(GameObject go)
        {
            // Closing destroys this view through ViewManager instead of hiding it.
            ViewManager.GetInstance().Destroy<ItemGetPanel>();
        }

        private void ShowItem()
        {
            GoodsCfg configCurItem = CfgGenericity<GoodsCfg>.Get(_mItemCfgId);

            // The frame sprite name is HeadFrame followed by the quality number; for example,
            // quality 3 gives HeadFrame plus "3".
            string icon_atlas = View.HeadFrameAtlas;
            string icon_name = View.HeadFrame + configCurItem.Quality;
            View.SetUISpriteName(this._mDnaFrame, icon_atlas, icon_name, false);

            string itemAtlas = configCurItem.atlas;
            string itemName = configCurItem.Image;
            View.SetUISpriteName(this._mDnaIcon, itemAtlas, itemName, false);

            GameServer.Proto.Public.EnumGoodTypeMain goodType = (EnumGoodTypeMain)configCurItem.MainType;
            if (goodType == EnumGoodTypeMain.Dna)
            {
                // For DNA goods the star count comes from the hero config at lstSynthetic[1].
                int heroCfgId = configCurItem.lstSynthetic[1];
                HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(heroCfgId);
                int star = heroCfg.StarLevel;
                this._mDnaStar.AddComponent<StarSet>().SetNum(star);
                this._mDnaStar.gameObject.SetActive(true);
            }
            else if (goodType == EnumGoodTypeMain.Suipian)
            {
                // Suipian goods hide the stars; other types leave the star object as it was.
                this._mDnaStar.gameObject.SetActive(false);
            }
            ShowFlagText();


            string itemName2 = configCurItem.Name;
            View.SetLabelText(this._mHeroDnaName, itemName2);
        }

        /// <summary>
        /// Sets the flag label to a fixed text for DNA or Suipian goods and to an empty string for
        /// any other type, deriving _mTargetCfgId the same way onShow does.
        /// </summary>
        private void ShowFlagText()
        {
            string text = string.Empty;
            GoodsCfg goodCfg = CfgGenericity<GoodsCfg>.Get(_mItemCfgId);
            GameServer.Proto.Public.EnumGoodTypeMain goodType = (EnumGoodTypeMain)goodCfg.MainType;
            if (goodType == EnumGoodTypeMain.Dna)
            {
                _mTargetCfgId = goodCfg.lstSynthetic[1];
                text = "DNA";
            }
            else if (goodType == EnumGoodTypeMain.Suipian)
            {
                _mTargetCfgId = goodCfg.lstSynthetic[1];
                text = "碎";
            }

            View.SetLabelText(_mFlag, text);
        }

        /// <summary>
        /// Builds the "have/need" label from a different source per type: DNA through HeroMgr,
        /// Suipian through the backpack and the equipment config, and any other type through the
        /// backpack and lstSynthetic[2]. If HeroMgr returns no pair for DNA goods, both numbers
        /// stay 0.
        /// </summary>
        private void ShowItemNum(GameServer.Proto.Public.EnumGoodTypeMain goodType)
        {
            int curQuality = 0;
            int haveNum = 0;
            int needNum = 0;
            if (goodType == EnumGoodTypeMain.Dna)
            {
                HeroMgr.EnumHeroType typeHero = HeroMgr.Instance.GetHeroTypeByHeroCfgId(_mTargetCfgId);
                HeroMgr.CurNumNeedNumPair cur_need = null;
                // Invalid or ShouJi hero types use the plain DNA count pair; other hero types use
                // the pair for the next quality.
                if (typeHero == HeroMgr.EnumHeroType.Invalid || typeHero == HeroMgr.EnumHeroType.ShouJi)
                {
                    cur_need = HeroMgr.Instance.GetDnaCurNumNeedNumPair(_mTargetCfgId);
                }
                else
                {
                    cur_need = HeroMgr.Instance.GetNextQualityHeroDnaCurNumNeedNumPair(_mTargetCfgId);
                }
                if (cur_need != null)
                {
                    HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(_mTargetCfgId);
                    haveNum = cur_need.CurNum;
                    // Only CurNum is taken from the pair; the needed count comes from the hero
                    // config through GetNextAdvaceHeroNum.
                    needNum = Common.GetNextAdvaceHeroNum(heroCfg);
                    curQuality = heroCfg.Quality;
                }
            }
            else if (goodType == EnumGoodTypeMain.Suipian)
            {
                EquipmentCfg equipCfg = CfgGenericity<EquipmentCfg>.Get(_mTargetCfgId);

                bool contains = BackpackMgr.Instance.Items.ContainsKey(_mItemCfgId);
                // The owned count is 0 when the goods ID is not in the backpack.
                haveNum = contains ? BackpackMgr.Instance.Items[_mItemCfgId].Count : 0;
                needNum = Common.GetNextAdvaceEquipmentNum(equipCfg);
                curQuality = CfgGenericity<GoodsCfg>.Get(_mItemCfgId).Quality;
            }
            else
            {
                GoodsCfg goodCfg = CfgGenericity<GoodsCfg>.Get(_mItemCfgId);
                bool contains = BackpackMgr.Instance.Items.ContainsKey(_mItemCfgId);
                haveNum = contains ? BackpackMgr.Instance.Items[_mItemCfgId].Count : 0;
                needNum = goodCfg.lstSynthetic[2];
                curQuality = CfgGenericity<GoodsCfg>.Get(_mItemCfgId).Quality;
            }


            string curNumStr = string.Empty + haveNum;
            string needNumStr = string.Empty + needNum;

            View.SetLabelText(_mDnaNum, curNumStr + "/" + needNumStr);

            // At quality 7 the count text written above is replaced by a fixed message.
            if (curQuality == 7) // 已达最大品质
            {
                curNumStr = Utils.ColorToStringColor(Color.white, curNumStr);
                View.SetLabelText(_mDnaNum, "已达最大品质");
            }
        }

        /// <summary>
        /// Rebuilds the get-path list in three groups, in this order: stage paths, then common shop
        /// types, then munition shop entries. It scrolls back to the first cell only if at least
        /// one cell was added.
        /// </summary>
        private void ShowItemGetPaths()
        {
            this._mUiScrollPanel.Clear();
            
            List<int> paths = StageCfg.GetItemPaths(this._mItemCfgId);
            // 获取章节信息
            List<int> chapterIds = new List<int>();
            for (int i = 0; i < paths.Count; i ++ )
            {
                // IDs of 20000 or more are looked up as StageCfg and collapsed by chapterId, so
                // two such IDs sharing a chapter yield a single cell for the first one. Smaller
                // IDs always get their own cell.
                if (paths[i] >= 20000)
                {
                    StageCfg tmp = CfgGenericity<StageCfg>.Get(paths[i]);
                    if (chapterIds.Contains( tmp.chapterId))
                    {
                        continue;
                    }
                    else
                    {
                        chapterIds.Add(tmp.chapterId);
                    }
                }
                //创建一个克隆对象
                GameObject pathCell = this._mUiScrollPanel.MakeCell();
                //加入滚动面板
                this._mUiScrollPanel.AddCell(pathCell);

                GetPathCell script = pathCell.GetComponent<GetPathCell>();
                script.Init(paths[i]);
            }

            List<EnumShopType> shopIds = GetCommonShopIds(this._mItemCfgId);
            for (int i = 0; i < shopIds.Count; i++)
            {
                //创建一个克隆对象
                GameObject pathCell = this._mUiScrollPanel.MakeCell();
                //加入滚动面板
                this._mUiScrollPanel.AddCell(pathCell);

                GetPathCell script = pathCell.GetComponent<GetPathCell>();
                script.InitCommonShop(shopIds[i]);
            }

            List<int> munitionIds = GetMunitionShopIds(this._mItemCfgId);
            for (int i = 0; i < munitionIds.Count; i++)
            {
                //创建一个克隆对象
                GameObject pathCell = this._mUiScrollPanel.MakeCell();
                //加入滚动面板
                this._mUiScrollPanel.AddCell(pathCell);

                GetPathCell script = pathCell.GetComponent<GetPathCell>();
                script.InitMunitionShop(munitionIds[i]);
            }

            // A non-empty paths list always adds at least its first cell, so this check matches
            // whether any cell exists.
            if (paths.Count != 0 || shopIds.Count != 0 || munitionIds.Count != 0)
            {
                this._mUiScrollPanel.ReRange();
                this._mUiScrollPanel.MoveTo(0);
            }
        }

        /// <summary>
        /// 得到某个物品在那些军火商里购买
        /// </summary>
        private List<int> GetMunitionShopIds(int itemCfgId)
        {
            // Returns at most one ID, the CfgId of the first munition entry whose item matches,
            // because later matches are skipped once the list holds an entry.
            List<int> tempIds = new List<int>();
            List<ShopMunitionsGoodCfg> munitionCfgList = CfgGenericity<ShopMunitionsGoodCfg>.AllList;
            foreach (ShopMunitionsGoodCfg sm in munitionCfgList)
            {
                if (sm.Item.CfgId == itemCfgId)
                {
                    if (tempIds.Count > 0)
                    {
                        continue;
                    }

                    tempIds.Add(sm.CfgId);
                }
            }

            return tempIds;
        }

        /// <summary>
        /// 得到某个物品在那些Common商店里购买
        /// </summary>
        private List<EnumShopType> GetCommonShopIds(int itemCfgId)
        {
            // Collects each distinct shop type that sells the goods, in config order, skipping
            // repeated types.
            List<EnumShopType> tempIds = new List<EnumShopType>();
            List<ShopCommonCfg> munitionCfgList = CfgGenericity<ShopCommonCfg>.AllList;
            foreach (ShopCommonCfg sm in munitionCfgList)
            {
                if (sm.GoodID == itemCfgId)
                {
                    if (tempIds.Contains(sm.ShopType))
                    {
                        continue;
                    }

                    tempIds.Add(sm.ShopType);
                }
            }

            return tempIds;
        }
    }

}
