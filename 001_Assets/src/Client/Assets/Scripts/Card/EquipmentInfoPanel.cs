/*
 * Shows a detail panel for one equipment item. The left side describes the goods item named by the
 * config's AdvanceGoodId: how many are owned against how many the next advance needs, and a
 * scrolling list of places to get it. The right side shows the equipment's frame, icon, name,
 * description, attribute, exclusive hero and privilege. Awake registers the view with ViewManager
 * and caches widgets by fixed paths, and onShow takes an EquipmentCellContext, copies the ids it
 * needs, then runs the Show methods in order. The arrow buttons step through the context's list
 * and call onShow again, and the close button destroys the panel through ViewManager.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Public;
using UnityEngine;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// Argument for onShow. The panel keeps this object and writes curSelEquipIndex and Equipment
    /// back into it when the arrows are used, so the caller's instance changes too; Equipment
    /// should be listEquipment[curSelEquipIndex] for the arrows to step from the item on screen.
    /// </summary>
    public class EquipmentCellContext
    {
        public Equipment.Equipment Equipment;
        public FromWhichPanel ParentWin;
        public int curSelEquipIndex;
        public System.Collections.Generic.List<Equipment.Equipment> listEquipment;
    }

    public class EquipmentInfoPanel : View
    {
        private EquipmentCellContext _mEquipmentCellContext;

        private Equipment.Equipment _mEquipment;
        private int _mHeroCfgId;

        private int _mPieceCfgId;

        private GameObject _mRoot;
        private GameObject _mClose;

        private GameObject _mPieceFrame;
        private GameObject _mPieceIcon;
        private GameObject _mFlag;
        private GameObject _mPieceName;
        private GameObject _mPieceNum;

        /// <summary>
        /// Cell size and gap are applied to the scroll panel once, in FindObjs during Awake;
        /// changing them later has no effect on it.
        /// </summary>
        public int _ScrollCellGap = 8;
        public float _ScrollCellWidth = 388;
        public float _ScrollCellHeight = 74;
        private UIScrollPanel _mUiScrollPanel;
        private GetPathCell _mPieceGetPathCell;
        private GameObject scp_PathCells;

        private GameObject _mEquipName;
        private GameObject _mEquipFrame;
        private GameObject _mEuipIcon;
        private GameObject _mAttributeIcon;
        private GameObject _mAttributeVlaue;
        private GameObject _mEquipDesc;

        private GameObject _mZhuanShuHero;
        private GameObject _mHeroFrame;
        private GameObject _mHeroIcon;
        private GameObject _mHeroStar;
        private GameObject _mHeroLevel;
        private GameObject _mHeroName;
        private GameObject _mZhuanShuTeXing;
        private GameObject _mZhuanShuTeXingName;
        private GameObject _mZhuanShuTeXingDec;
        private GameObject _mNoZhuanShuHero;
        private GameObject _mNoZhuanShuHeroText;

        protected override void Awake()
        {
            base.Awake();
            // The view registers itself before FindObjs, so ViewManager holds it even if a missing
            // child path throws afterwards.
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();
        }

        protected override void Start()
        {
            base.Start();
        }

        void FindObjs()
        {
            _mRoot = gameObject;
            _mClose = transform.Find("CloseBtn").gameObject;

            _mPieceFrame = transform.Find("Left/Piece/PieceItem/PieceFrame").gameObject;
            _mPieceIcon = transform.Find("Left/Piece/PieceItem/PieceIcon").gameObject;
            _mFlag = transform.Find("Left/Piece/PieceItem/PieceFlag/FlagText").gameObject;
            _mPieceNum = transform.Find("Left/Piece/PieceNum/Value").gameObject;
            _mPieceName = transform.Find("Left/Piece/PieceName").gameObject;

            scp_PathCells = transform.Find("Left/GetPath/scp_PathCells").gameObject;
            _mUiScrollPanel = AddComponentIfNotExist<UIScrollPanel>(transform.Find("Left/GetPath/scp_PathCells").gameObject);
            _mUiScrollPanel.addTestCell = false;
            // The panel is cleared and sized once here; ShowPieceGetPaths clears it again on every
            // show before adding cells.
            _mUiScrollPanel.Clear();
            _mUiScrollPanel.SetCellSize(_ScrollCellWidth, _ScrollCellHeight);
            _mUiScrollPanel.SetGap(_ScrollCellGap);
            _mPieceGetPathCell = AddComponentIfNotExist<GetPathCell>(transform.Find("Left/GetPath/scp_PathCells/panel/m_cell").gameObject);


            _mEquipName = transform.Find("Right/Equipment/Name").gameObject;
            _mEquipFrame = transform.Find("Right/Equipment/Frame").gameObject;
            _mEuipIcon = transform.Find("Right/Equipment/Icon").gameObject;
            _mEquipDesc = transform.Find("Right/Equipment/Desc").gameObject;
            _mAttributeIcon = transform.Find("Right/Equipment/Attribute/Sprite").gameObject;
            _mAttributeVlaue = transform.Find("Right/Equipment/Attribute/Bg/Value").gameObject;

            _mZhuanShuHero = transform.Find("Right/EquipZhuanShu/ZhuanShuHero").gameObject;
            _mHeroFrame = transform.Find("Right/EquipZhuanShu/ZhuanShuHero/HeroFrame").gameObject;
            _mHeroIcon = transform.Find("Right/EquipZhuanShu/ZhuanShuHero/HeroIcon").gameObject;
            _mHeroStar = transform.Find("Right/EquipZhuanShu/ZhuanShuHero/StarIcon").gameObject;
            _mHeroLevel = transform.Find("Right/EquipZhuanShu/ZhuanShuHero/LevelFrame/Level").gameObject;
            _mHeroName = transform.Find("Right/EquipZhuanShu/ZhuanShuHero/HeroName").gameObject;
            AddComponentIfNotExist<StarSet>(_mHeroStar);
            _mZhuanShuTeXing = transform.Find("Right/EquipZhuanShu/ZhuanShuTeXing").gameObject;
            _mZhuanShuTeXingName = transform.Find("Right/EquipZhuanShu/ZhuanShuTeXing/Name").gameObject;
            _mZhuanShuTeXingDec = transform.Find("Right/EquipZhuanShu/ZhuanShuTeXing/Desc").gameObject;

            _mNoZhuanShuHero = transform.Find("Right/EquipZhuanShu/NoZhuanShuHero").gameObject;
            _mNoZhuanShuHeroText = transform.Find("Right/EquipZhuanShu/NoZhuanShuHero/Label").gameObject;

            // The level frame is hidden once, so the level text written in ShowEquipment stays out
            // of view.
            transform.Find("Right/EquipZhuanShu/ZhuanShuHero/LevelFrame").gameObject.SetActive(false);
            // Arrow handlers are set once here and are not removed in RemoveDelegate; both assume
            // onShow has already stored a context.
            UIEventListener.Get(transform.Find("LeftBtn").gameObject).onClick = OnClickLeftBtn;
            UIEventListener.Get(transform.Find("RightBtn").gameObject).onClick = OnClickRightBtn;
        }

        /// <summary>
        /// Steps forward with wrap-around: with 3 items, index 2 becomes 3, which equals Count and
        /// resets to 0. The next item is written into the context and the whole panel is redrawn.
        /// </summary>
        private void OnClickRightBtn(GameObject go)
        {
            this._mEquipmentCellContext.curSelEquipIndex += 1;
            if (this._mEquipmentCellContext.curSelEquipIndex == this._mEquipmentCellContext.listEquipment.Count)
            {
                this._mEquipmentCellContext.curSelEquipIndex = 0;
            }
            this._mEquipmentCellContext.Equipment = this._mEquipmentCellContext.listEquipment[this._mEquipmentCellContext.curSelEquipIndex];
            this.onShow(this._mEquipmentCellContext);
        }

        /// <summary>
        /// Steps back with wrap-around: index 0 becomes -1 and is replaced by Count - 1, for
        /// example 2 with 3 items. An empty list would leave Count - 1 as -1, and the indexing
        /// throws.
        /// </summary>
        private void OnClickLeftBtn(GameObject go)
        {
            this._mEquipmentCellContext.curSelEquipIndex -= 1;
            if (this._mEquipmentCellContext.curSelEquipIndex == -1)
            {
                this._mEquipmentCellContext.curSelEquipIndex = this._mEquipmentCellContext.listEquipment.Count - 1;
            }
            this._mEquipmentCellContext.Equipment = this._mEquipmentCellContext.listEquipment[this._mEquipmentCellContext.curSelEquipIndex];
            this.onShow(this._mEquipmentCellContext);
        }

        void AddDelegate()
        {
        }

        /// <summary>
        /// Clears the close handler set in onShow and the hero frame handler set only when an
        /// exclusive hero was shown.
        /// </summary>
        void RemoveDelegate()
        {
            UIEventListener.Get(_mClose).onClick = null;
            if (UIEventListener.Get(_mHeroFrame).onClick != null)
            {
                UIEventListener.Get(_mHeroFrame).onClick = null;
            }
        }

        protected override void onDestroy()
        {
            RemoveDelegate();   
        }

        protected override void onInit()
        {
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // A null param leaves every widget and the stored context as they were.
            if (param != null)
            {
                _mEquipmentCellContext = (EquipmentCellContext)param;
                _mEquipment = _mEquipmentCellContext.Equipment;
                _mPieceCfgId = _mEquipment.EquipmentCfg.AdvanceGoodId;
                _mHeroCfgId = 0;
                // Zero here means no exclusive hero; ShowEquipment branches on it.
                _mHeroCfgId = _mEquipment.EquipmentCfg.PrivilegeHeroId;

                // Both ids above are set before these calls, since ShowPiece, ShowPieceNum and
                // ShowPieceGetPaths read _mPieceCfgId and ShowEquipment reads _mHeroCfgId.
                ShowPiece();
                ShowPieceNum();
                ShowPieceGetPaths();
                ShowEquipment();

                UIEventListener.Get(_mClose).onClick = OnClickClose;
                // Only when opened from HeroInfoPanel and that view still exists is its UIPanel
                // marked dirty.
                if (_mEquipmentCellContext.ParentWin == FromWhichPanel.HeroInfoPanel && ViewManager.GetInstance().GetView<HeroInfoPanel>() != null)
                {
                    ViewManager.GetInstance().GetView<HeroInfoPanel>().gameObject.GetComponent<UIPanel>().SetDirty();
                }
            }
        }

        void OnClickClose(GameObject go)
        {
            ViewManager.GetInstance().Destroy<EquipmentInfoPanel>();
        }

        void ShowPiece()
        {
            GoodsCfg pieceCfg = CfgGenericity<GoodsCfg>.Get(_mPieceCfgId);
            string atlasName = HeadFrameAtlas;
            // The frame uses the goods quality, so quality 4 selects ZhuangBei4 in HeadFrameAtlas,
            // while the icon comes from the goods' own atlas and image.
            string spriteNameFrom = "ZhuangBei" + pieceCfg.Quality;
            string atlasNameFrom = pieceCfg.atlas;
            string spriteNameFromSprite = pieceCfg.Image;
            SetUISpriteName(_mPieceFrame, atlasName, spriteNameFrom);
            SetUISpriteName(_mPieceIcon, atlasNameFrom, spriteNameFromSprite);
            SetLabelText(_mFlag, "碎");
            var name = pieceCfg.Name;
            SetLabelText(_mPieceName, name);
        }

        void ShowPieceNum()
        {
            int num = 0;
            // Pieces not in the backpack count as 0.
            if (BackpackMgr.Instance.Items.ContainsKey(_mPieceCfgId))
            {
                num = BackpackMgr.Instance.Items[_mPieceCfgId].Count;
            }
            GoodsCfg goodcfg = CfgGenericity<GoodsCfg>.Get(_mPieceCfgId);
            //真实装备Id
            int realEquipId = goodcfg.lstSynthetic[1];
            EquipmentCfg realEquipCfg = CfgGenericity<EquipmentCfg>.Get(realEquipId);

            int nextEquipNum = Common.GetNextAdvaceEquipmentNum(realEquipCfg);
            // With 12 pieces and 30 needed the label reads 12/30; a result of 0 switches to a
            // fixed text instead of a count.
            if (nextEquipNum != 0)
            {
                _mPieceNum.GetComponent<UILabel>().text = string.Format("{0}/{1}", num, nextEquipNum);
            }
            else
            {
                _mPieceNum.GetComponent<UILabel>().text = "已达最高品质";
            }
        }

        void ShowPieceGetPaths()
        {
            _mUiScrollPanel.Clear();
            // GetItemPaths supplies stage ids for the piece; l2 records chapters already given a
            // cell.
            List<int> l = StageCfg.GetItemPaths(_mPieceCfgId);
            List<int> l2 = new List<int>();
            for (int i = 0; i < l.Count; i++)
            {
                // Paths at or above 20000 are deduplicated by chapter: if 20001 and 20005 share
                // chapterId 5, only 20001 gets a cell. Lower ids each get a cell, repeats
                // included.
                if (l[i] >= 20000) //活动
                {
                    var stageCfg = CfgGenericity<StageCfg>.Get(l[i]);
                    if (!l2.Contains(stageCfg.chapterId))
                        l2.Add(stageCfg.chapterId);
                    else //同项活动只显示一条
                        continue;
                }
                GameObject sc = _mUiScrollPanel.MakeCell();
                _mUiScrollPanel.AddCell(sc);
                GetPathCell gp = sc.GetComponent<GetPathCell>();
                gp.Init(l[i]);
            }
            //普通商店
            List<EnumShopType> l4 = GetCommonShopIds(_mPieceCfgId);
            for (int i = 0; i < l4.Count; i++)
            {
                GameObject sc = _mUiScrollPanel.MakeCell();
                _mUiScrollPanel.AddCell(sc);
                GetPathCell gp = sc.GetComponent<GetPathCell>();
                gp.InitCommonShop(l4[i]);
            }
            //beizhan商店
            List<int> l3 = GetMunitionShopIds(_mPieceCfgId);
            for (int i = 0; i < l3.Count; i++)
            {
                GameObject sc = _mUiScrollPanel.MakeCell();
                _mUiScrollPanel.AddCell(sc);
                GetPathCell gp = sc.GetComponent<GetPathCell>();
                gp.InitMunitionShop(l3[i]);
            }

            // When no source of any kind was found the cleared panel is left as is, without
            // ReRange or scrolling.
            if (l.Count != 0 || l3.Count != 0 || l4.Count != 0)
            {
                _mUiScrollPanel.ReRange();
                _mUiScrollPanel.MoveTo(0);
            }
        }

        /// <summary>
        /// Returns at most one id: the CfgId of the first munitions config, in AllList order, whose
        /// Item matches itemCfgId.
        /// </summary>
        private List<int> GetMunitionShopIds(int itemCfgId)
        {
            List<int> l = new List<int>();
            List<ShopMunitionsGoodCfg> cfgList = CfgGenericity<ShopMunitionsGoodCfg>.AllList;
            foreach (ShopMunitionsGoodCfg cfg in cfgList)
            {
                if (cfg.Item.CfgId == itemCfgId) // 物品的方式获取 道具
                {
                    if (l.Count > 0) //同一个道具最多显示一个
                        continue;
                    l.Add(cfg.CfgId);
                }
            }
            return l;
        }

        /// <summary>
        /// Collects each distinct ShopType that sells itemCfgId, in the order first seen in
        /// AllList.
        /// </summary>
        private List<EnumShopType> GetCommonShopIds(int itemCfgId)
        {
            List<EnumShopType> l = new List<EnumShopType>();

            List<ShopCommonCfg> cfgList = CfgGenericity<ShopCommonCfg>.AllList;
            foreach (ShopCommonCfg cfg in cfgList)
            {
                if (cfg.GoodID == itemCfgId)
                {
                    if (l.Contains(cfg.ShopType))
                        continue;
                    l.Add(cfg.ShopType);
                }
            }
            return l;
        }

        void ShowEquipment()
        {
            EquipmentCfg equipmentCfg = _mEquipment.EquipmentCfg;
            string atlasName = HeadFrameAtlas;
            string spriteNameFrom = "ZhuangBei" + equipmentCfg.Quality;
            // Icon is used as the atlas name and IconName as the sprite within it.
            string atlasNameFrom = equipmentCfg.Icon;
            string spriteNameFromSprite = equipmentCfg.IconName;
            SetUISpriteName(_mEquipFrame, atlasName, spriteNameFrom);
            SetUISpriteName(_mEuipIcon, atlasNameFrom, spriteNameFromSprite);
            var name = equipmentCfg.Name;
            // The name is coloured by equipment quality through Common.ShowTextAsPinZhi, the same
            // call used below for the hero name.
            Common.ShowTextAsPinZhi(_mEquipName.GetComponent<UILabel>(), name, equipmentCfg.Quality);
            SetLabelText(_mEquipDesc, equipmentCfg.Desc);

            string attrAtlas = "HeroAtlas";
            // ProType values outside the three cases keep the attack sprite.
            string attrSprite = "attack";
            switch ((EquipmentType)equipmentCfg.ProType)
            {
                case EquipmentType.Attack:
                    attrSprite = "attack";
                    break;
                case EquipmentType.Defense:
                    attrSprite = "defense";
                    break;
                case EquipmentType.HP:
                    attrSprite = "HpIcon";
                    break;
            }
            SetUISpriteName(_mAttributeIcon, attrAtlas, attrSprite);
            SetLabelText(_mAttributeVlaue, equipmentCfg.AddProVal.ToString());

            // Hero and no-hero groups are toggled as an exclusive pair.
            if (_mHeroCfgId == 0)
            {
                //没有专属武将时
                _mZhuanShuHero.SetActive(false);
                _mNoZhuanShuHero.SetActive(true);
                SetLabelText(_mNoZhuanShuHeroText, "该装备无专属英雄");
            }
            else
            {
                _mZhuanShuHero.SetActive(true);
                _mNoZhuanShuHero.SetActive(false);
                HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(_mHeroCfgId);
                HeroModelCfg heroModelCfg = CfgGenericity<HeroModelCfg>.Get(heroCfg.ModelId);
                string heroFrameAtlas = HeadFrameAtlas;
                // Frame sprite is HeadFrame followed by the hero's quality, so quality 2 appends
                // 2.
                string heroFrameSprite = HeadFrame + heroCfg.Quality;
                string heroAtlas = heroModelCfg.headAtlas;
                string heroSprite = heroModelCfg.headSprite;
                _mHeroStar.GetComponent<StarSet>().SetNum(heroCfg.StarLevel);
                SetUISpriteName(_mHeroFrame, heroFrameAtlas, heroFrameSprite);
                SetUISpriteName(_mHeroIcon, heroAtlas, heroSprite);
                var heroName = heroCfg.Name;
                Common.ShowTextAsPinZhi(_mHeroName.GetComponent<UILabel>(), heroName, heroCfg.Quality);
                SetLabelText(_mHeroLevel, heroCfg.InitLevel.ToString());
                // The hero frame click handler is set only on this branch; RemoveDelegate clears
                // it on destroy.
                UIEventListener.Get(_mHeroFrame).onClick = OnClickHero;
            }

            // Any non-zero Privilege shows the privilege group, with its name coloured by the
            // equipment quality and the description taken from PrivilegeSkill.
            if (equipmentCfg.Privilege == 0)
            {
                _mZhuanShuTeXing.SetActive(false);
            }
            else
            {
                _mZhuanShuTeXing.SetActive(true);
                EquipmentCfg tempEquipmentCfg = _mEquipment.EquipmentCfg;
                Common.ShowTextAsPinZhi(_mZhuanShuTeXingName.GetComponent<UILabel>(), equipmentCfg.PrivilegeAttributeName, tempEquipmentCfg.Quality);
                SetLabelText(_mZhuanShuTeXingDec, equipmentCfg.PrivilegeSkill.Desc);
            }
        }

        void OnClickHero(GameObject go)
        {

        }


    }
}
