/*
 * Shows the player's equipment in two grids, items worn by heroes and items not worn, and a detail
 * window for the item picked. Each refresh runs the same three steps: empty both lists, rebuild
 * them from the equipment and formation managers, then redraw the grids from the lists. Clicking a
 * grid cell reads the equipment id back from the cell's name and fills the detail window, which
 * also records the selected item for the upgrade and advance buttons. Server replies for upgrade,
 * advance, sell and craft each trigger a full refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Equipment;
using GameServer.Proto.Protocol;
using Assets.Scripts.BuZhen;
using Assets.Scripts.UI;

namespace Assets.Scripts.Backpack
{
    /// <summary>
    /// Panel for the backpack's equipment tab, built on the shared backpack view with its show,
    /// hide and event hooks.
    /// </summary>
    public class BackpackEquipPanel : BackpackView
    {
        GameObject Root;
        GameObject _mainTable;
        GameObject _collectedGrid;
        GameObject _colloectingGrid;

        GameObject _equipedHeroNameTag;
        GameObject _sellNameTag;
        GameObject _btnSell;
        GameObject _btnUpgrade;
        GameObject _btnAdvance;

        GameObject _detailWin;
        GameObject _desWin;
        GameObject _equipName_des;
        GameObject _txt_PropValue_des;
        GameObject _propIcon_des;
        GameObject _txt_DetailDes_des;
        GameObject _privilegeHero_des;
        GameObject _txt_PrivilegeName_des;
        GameObject _txt_PrivilegeDes_des;
        GameObject _privilegeHeroInfo_des;
        GameObject _NoPrivilege_des;

        /// <summary>
        /// Rebuilt on every refresh: worn items collected hero by hero, and every other owned item;
        /// both are sorted by the backpack manager before drawing.
        /// </summary>
        private List<Equipment.Equipment> _equipedList = new List<Equipment.Equipment>();
        private List<Equipment.Equipment> _unequipList = new List<Equipment.Equipment>();

        //拥有共鸣英雄的武器列表Dic<equipId，HeroId>
        private Dictionary<long, long> equipedHeroDic = new Dictionary<long, long>();

        Equipment.Equipment _equipSelected;//当前选择的装备


        /// <summary>
        /// Finds every widget by its path under "Obj" once, then draws the grids immediately so the
        /// panel has content before its first show.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);

            Root = this.transform.Find("Obj").gameObject;
            _mainTable = Root.FindChildGameObject("Table");
            _collectedGrid = Root.FindChildGameObject("Table/EquipedWin/Grid");
            _colloectingGrid = Root.FindChildGameObject("Table/UnEquipedWin/Grid");

            _detailWin = Root.FindChildGameObject("DetialWin");
            _equipedHeroNameTag = _detailWin.FindChildGameObject("EquipedHero");
            _sellNameTag = _detailWin.FindChildGameObject("SellPrice");
            _btnSell = _sellNameTag.FindChildGameObject("btn_Sell");
            _btnUpgrade = Root.FindChildGameObject("btn_Upgrade");
            _btnAdvance = Root.FindChildGameObject("btn_Advance");
            //adv
            _desWin = _detailWin.FindChildGameObject("subd_DesWin");
            _equipName_des = _detailWin.FindChildGameObject("txt_EquipName");
            _txt_PropValue_des = _detailWin.FindChildGameObject("txt_PropValue");
            _propIcon_des = _detailWin.FindChildGameObject("PropIcon ");
            _txt_DetailDes_des = _detailWin.FindChildGameObject("txt_DetailDes");
            _privilegeHeroInfo_des = _detailWin.FindChildGameObject("sudb_PrivilegeDes");
            _privilegeHero_des = _detailWin.FindChildGameObject("PrivilegeHero");
            _txt_PrivilegeName_des = _detailWin.FindChildGameObject("txt_PrivilegeName");
            _txt_PrivilegeDes_des = _detailWin.FindChildGameObject("txt_PrivilegeDes");
            _NoPrivilege_des = _detailWin.FindChildGameObject("NoPrivilegeHero");


            ClearAllCatalogList();
            LoadEquipCatalogList();
            UpdateMainTable();
            AddButtonEvent();
        }

        /// <summary>
        /// Only unsubscribes here; subscribing is done in EvenRegister.
        /// </summary>
        protected override void onDestroy()
        {
            EventRemove();
        }

        protected override void onInit()
        {

        }

        /// <summary>
        /// Redraws from fresh data on every show, since items may have changed while the panel was
        /// hidden, then selects the first item by default.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            ClearAllCatalogList();//材料页签合成的装备
            LoadEquipCatalogList();
            UpdateMainTable();
            ShowDefaultItemDetial();
        }

        /// <summary>
        /// Hiding the detail window here means the next show starts with no stale item until
        /// ShowDefaultItemDetial picks one.
        /// </summary>
        protected override void onHide(Type childView = null)
        {
            base.onHide(childView);
            _detailWin.SetActive(false);
        }

        protected override void EvenRegister()
        {
            // Upgrade and advance replies arrive as typed messages, while craft and sell replies
            // arrive as untyped objects that the handlers cast.
            EquipmentMgr.Instance.OnSEquipUpgradeEvent += new Action<SEquipUpgrade>(OnSEquipUpgradeRespond);
            EquipmentMgr.Instance.OnSEquipAdvanceEvent += new Action<SEquipAdvance>(OnSEquipAdvanceRespond);
            BackpackMgr.Instance.OnCraftRespondEvens += new Public.Utils.ObjectDelegate(OnCraftRespond);
            EquipmentMgr.Instance.SEquipSellHandler += new Public.Utils.ObjectDelegate(OnSellEquipRespond);

        }

        protected override void EventRemove()
        {
            // Removing a freshly built delegate works because delegates compare equal when they
            // wrap the same method on the same instance.
            EquipmentMgr.Instance.OnSEquipUpgradeEvent -= new Action<SEquipUpgrade>(OnSEquipUpgradeRespond);
            EquipmentMgr.Instance.OnSEquipAdvanceEvent -= new Action<SEquipAdvance>(OnSEquipAdvanceRespond);
            BackpackMgr.Instance.OnCraftRespondEvens -= new Public.Utils.ObjectDelegate(OnCraftRespond);
            EquipmentMgr.Instance.SEquipSellHandler -= new Public.Utils.ObjectDelegate(OnSellEquipRespond);
        }

        #region 按钮构造
        /// <summary>
        /// Only upgrade and advance are wired here; the sell button is rewired in ShowDetailWin
        /// every time an item is shown, because it needs that item.
        /// </summary>
        private void AddButtonEvent()
        {
            List<EventDelegate> btnClickEvent;

            //强化
            btnClickEvent = new List<EventDelegate>();
            btnClickEvent.Add(new EventDelegate(OnClickUpgradeEquip));
            _btnUpgrade.AttachButtonAnimation(btnClickEvent);

            //进阶
            btnClickEvent = new List<EventDelegate>();
            btnClickEvent.Add(new EventDelegate(OnClickAdvanceEquip));
            _btnAdvance.AttachButtonAnimation(btnClickEvent);

        }
        #endregion
        #region 数据获取与装饰
        /// <summary>
        /// Appends to both lists without clearing them, so ClearAllCatalogList must run first or
        /// items appear twice; the hero lookup table, by contrast, is cleared here.
        /// </summary>
        private void LoadEquipCatalogList()
        {
            if (EquipmentMgr.Instance.Equipments == null)
            {
                Debug.Log("无装备");
                return;
            }
            equipedHeroDic.Clear();
            //取出已穿戴武器
            var HeroList = HeroMgr.Instance.GetAllList();
            foreach (var hero in HeroList)
            {
                // Every hero is checked, not only the ones in the formation; each equipment id
                // must belong to at most one hero, because Dictionary.Add throws on a duplicate
                // key.
                var equipList = BuZhen.FormationMgr.Instance.GetEquipByWuJiangId(hero.Id);
                foreach (var item in equipList)
                {
                    _equipedList.Add(item);
                    equipedHeroDic.Add(item.Id, hero.Id);
                }
            }
            //取出未穿戴武器
            foreach (var item in EquipmentMgr.Instance.Equipments)
            {
                //不在已穿戴列表里
                if (!_equipedList.Contains(item))
                {
                    // Anything not already in the worn list counts as unworn, matched with the
                    // list's own equality check.
                    _unequipList.Add(item);
                }
            }
            //品质降序排序
            BackpackMgr.SortList(_equipedList);
            BackpackMgr.SortList(_unequipList);
        }

        /// <summary>
        /// The parent window of an empty grid is hidden, so an empty section takes no space once
        /// the table is repositioned.
        /// </summary>
        private void UpdateMainTable()
        {
            _collectedGrid.transform.parent.gameObject.SetActive(_equipedList.Count != 0);
            _colloectingGrid.transform.parent.gameObject.SetActive(_unequipList.Count != 0);
            ShowEquipCatalog(_collectedGrid, _equipedList);
            ShowEquipCatalog(_colloectingGrid, _unequipList);
            RePositoinTableCor(_mainTable.GetComponent<UITable>());
        }

        /// <summary>
        /// Reuses the grid's existing cells and clones cell 0 as a template for extra ones, so the
        /// grid must keep at least one child. Example: 5 items in a grid of 3 cells reuse cells 0
        /// to 2 and clone two more; 2 items in that grid hide cell 2.
        /// </summary>
        private void ShowEquipCatalog(GameObject mGrid, List<Equipment.Equipment> mList)
        {
            for (int i = mList.Count; i < mGrid.transform.childCount; i++)
            {
                mGrid.transform.GetChild(i).gameObject.SetActive(false);
            }

            for (int i = 0; i < mList.Count; i++)
            {
                GameObject element = null;
                if (i < mGrid.transform.childCount)
                {
                    element = mGrid.transform.GetChild(i).gameObject;
                    LoadEquipElement(element, mList[i]);
                }
                else
                {
                    // The clone is reparented, then given local position, rotation and scale by
                    // hand, because changing its parent leaves its transform values as they were.
                    element = GameObject.Instantiate(mGrid.transform.GetChild(0).gameObject) as GameObject;
                    element.transform.parent = mGrid.transform;
                    element.transform.localPosition = new Vector3(0, 0, -1f);
                    element.transform.localEulerAngles = Vector3.zero;
                    element.transform.localScale = Vector3.one;
                    LoadEquipElement(element, mList[i]);
                }

                //注册事件
                bool isCollected = (mGrid == _collectedGrid);
                if (isCollected)
                {
                    // Which handler is used depends on the grid, so that the detail window knows
                    // whether to show the wearer tag or the sell tag.
                    UIEventListener.Get(element).onClick = OnElementCollectedClick;
                }
                else
                {
                    UIEventListener.Get(element).onClick = OnElementCollectingClick;
                }

            }
            // Repositioning after the loop lays out the cells that are still shown and skips the
            // hidden ones.
            mGrid.GetComponent<UIGrid>().Reposition();
        }

        
        /// <summary>
        /// Selects the first worn item if there is one, else the first unworn item; with both lists
        /// empty the detail window simply stays hidden.
        /// </summary>
        private void ShowDefaultItemDetial()
        {
            _detailWin.SetActive(false);
                if (_equipedList != null && _equipedList.Count != 0)
                {
                    // Setting the toggle highlights the first cell, which after sorting holds the
                    // item shown in the window.
                    _collectedGrid.transform.GetChild(0).GetComponent<UIToggle>().value = true;
                    ShowDetailWin(_equipedList[0].Id, false);
                }
                else if (_unequipList != null && _unequipList.Count != 0)
                {
                    _colloectingGrid.transform.GetChild(0).GetComponent<UIToggle>().value = true;
                    ShowDetailWin(_unequipList[0].Id, false, false);
                }
        }

        #endregion

        #region 响应
        private void OnElementCollectedClick(GameObject btn)
        {
            // Cell names are set to equipment ids in LoadEquipElement, so parsing the name gives
            // the id back.
            long equipId = long.Parse(btn.name);
            ShowDetailWin(equipId, isColloected: true);
        }

        private void OnElementCollectingClick(GameObject btn)
        {
            long equipId = long.Parse(btn.name);
            ShowDetailWin(equipId, isColloected: false);
        }

        private void OnClickSellEquip()
        {
        }

        /// <summary>
        /// Relies on _equipSelected having been set by ShowDetailWin; the list passed along is
        /// whichever list holds that item, matched by id.
        /// </summary>
        private void OnClickUpgradeEquip()
        {
            bool isUpgrade = true;
            var list = (_equipedList.Find(t => t.Id == _equipSelected.Id) != null) ? _equipedList : _unequipList;
            // Order matters to the receiving panel: mode flag, chosen item, its list, then a
            // fourth empty slot that the advance call leaves out.
            object[] param = new object[]{
                isUpgrade,
				_equipSelected,
				list,
				null
			};
            ViewManager.Ins.ShowView<EquipEnhancePanel>(-30, param);
        }

        private void OnClickAdvanceEquip()
        {
            bool isUpgrade = false;
            var list = (_equipedList.Find(t => t.Id == _equipSelected.Id) != null) ? _equipedList : _unequipList;
            object[] param = new object[]{
                isUpgrade,
				_equipSelected,
				list
			};
            ViewManager.Ins.ShowView<EquipEnhancePanel>(-30, param);
        }
        #endregion

        #region 协议回调
        /// <summary>
        /// Passing true as isUpdateDisplay leaves the wearer and sell tags as they were, so the
        /// upgraded item stays shown in the same mode.
        /// </summary>
        private void OnSEquipUpgradeRespond(SEquipUpgrade msg)
        {
            ClearAllCatalogList();
            LoadEquipCatalogList();
            UpdateMainTable();
            ShowDetailWin(msg.EquipId, true);
        }

        private void OnSEquipAdvanceRespond(SEquipAdvance msg)
        {
            ClearAllCatalogList();
            LoadEquipCatalogList();
            UpdateMainTable();
            ShowDetailWin(msg.EquipId, true);

            // Advancing uses up materials, so listeners on the material view are told to redraw as
            // well; the null check skips this when nobody listens.
            if (OnUpdateMaterialElements != null)
            {
                OnUpdateMaterialElements();
            }
        }

        private void OnSellEquipRespond(object obj)
        {
            // The payload is an array of the recycle reply and the config ids of the sold items,
            // in that order.
            object[] data = (object[])obj;
            SEquipRecycle msg = (SEquipRecycle)data[0];
            List<int> idList = (List<int>)data[1];
            //整理数据
            if (msg.Result)
            {
                // The reward is added up locally from config prices. Example: ids whose
                // RecycleAmount is 100 and 250 give 350 crystals.
                int totalPrice = 0;
                foreach (var item in idList)
                {
                    totalPrice += cfg.CfgGenericity<cfg.EquipmentCfg>.Get(item).RecycleAmount;
                }
                MsgAlert.AlertBox.Show(string.Format("您获得了{0}水晶", totalPrice), 54, 54, 54, 255);

                ClearAllCatalogList();
                LoadEquipCatalogList();
                UpdateMainTable();
                // The sold item no longer exists, so the window is hidden rather than pointed at a
                // stale id.
                _detailWin.SetActive(false);
            }

        }

        private void OnCraftRespond(object arg)
        {
            // A crafted item can be new equipment, so both grids are rebuilt and the now stale
            // detail window is hidden.
            var msg = (SGoodSynthetic)arg;
            string goodName = cfg.CfgGenericity<cfg.GoodsCfg>.Get(msg.GoodID).Name;

            ClearAllCatalogList();
            LoadEquipCatalogList();
            UpdateMainTable();
            _detailWin.SetActive(false);
        }


        #endregion

        /// <summary>
        /// Renaming to the id is what lets the click handlers find the item; the detail icon passes
        /// false so it keeps the name "EquipIcon" that ShowDetailWin looks it up by.
        /// </summary>
        private void LoadEquipElement(GameObject equipElement, Equipment.Equipment mItem, bool reName2Id = true)
        {
            equipElement.SetActive(true);
            if (reName2Id)
            {
                equipElement.name = mItem.Id.ToString();
            }

            var equipCfg = mItem.EquipmentCfg;
            UISprite qulityKuang = equipElement.FindChildGameObject("Kuang").GetComponent<UISprite>();
            UISprite qulityIcon = equipElement.FindChildGameObject("Icon").GetComponent<UISprite>();
            UILabel equipLevel = equipElement.FindChildGameObject("Level").GetComponent<UILabel>();

            //设置品质图片
            equipLevel.text = mItem.Level.ToString();
            // The frame comes from the item's quality and the icon from its atlas and sprite name
            // in config.
            View.SetItemQualityFrme(qulityKuang, equipCfg.Quality);
            View.SetUiSpriteName(qulityIcon, equipCfg.Icon, equipCfg.IconName);
        }

        private void ClearAllCatalogList()
        {
            _equipedList.Clear();
            _unequipList.Clear();
        }

        /// <summary>
        /// The item is looked up by id in the full equipment list, so the id must exist there; the
        /// item found becomes the current selection used by the upgrade and advance buttons.
        /// </summary>
        private void ShowDetailWin(long equipId, bool isUpdateDisplay = false, bool isColloected = true)
        {
            _detailWin.SetActive(true);
            if (!isUpdateDisplay)
            {
                // Worn items show who wears them; unworn items show a sell price instead.
                _equipedHeroNameTag.SetActive(isColloected);
                _sellNameTag.SetActive(!isColloected);
            }
            var mdata = EquipmentMgr.Instance.Equipments.Find(s => s.Id == equipId);
            _equipSelected = mdata;
            long heroId = 0;
            int equipLevelId = GameServer.Proto.Cfg.Equip.EquipUpgradeCfgNew.GetConfigID(mdata.EquipmentCfg.GroupID, mdata.Level);
            GameServer.Proto.Cfg.Equip.EquipUpgradeCfgNew equpLevelCfg = cfg.CfgGenericity<GameServer.Proto.Cfg.Equip.EquipUpgradeCfgNew>.Get(equipLevelId);
            GameObject equipIcon = _detailWin.FindChildGameObject("EquipIcon");

            //装备
            LoadEquipElement(equipIcon, mdata, false);

            #region 共鸣武将扩展
            // Filled only for ids recorded while loading the worn list; for other items the hero
            // widgets keep whatever they showed last.
            if (equipedHeroDic.ContainsKey(equipId))
            {
                var hero = HeroMgr.Instance.GetHero(equipedHeroDic[equipId]);
                UILabel heroName = _equipedHeroNameTag.FindChildGameObject("txt_Name").GetComponent<UILabel>();
                UISprite equipedHeroQuality = _equipedHeroNameTag.FindChildGameObject("EquipHEROIcon").GetComponent<UISprite>();
                UISprite equipedHeroIcon = _equipedHeroNameTag.FindChildGameObject("HeroIcon").GetComponent<UISprite>();
                UIGrid equipedHeroStars = _equipedHeroNameTag.FindChildGameObject("StarsGrid").GetComponent<UIGrid>();
                UILabel equipedHeroLevel = _equipedHeroNameTag.FindChildGameObject("Level").GetComponent<UILabel>();

                heroName.text = hero.Name;
                View.SetHeroQualityFrme(equipedHeroQuality, hero.Cfg.Quality);
                View.SetUiSpriteName(equipedHeroIcon, hero.Cfg.HeroModelCfg.headAtlas, hero.Cfg.HeroModelCfg.headSprite);
                equipedHeroLevel.text = hero.Level.ToString();
                ShowStars(equipedHeroStars, hero.Cfg.StarLevel);
            }
            #endregion

            #region 介绍
            _equipName_des.GetComponent<UILabel>().text =
                Common.GetColorStringAsPinZhi((int)mdata.Quality, mdata.EquipmentCfg.Name);
            //Icon

            GameDebug.Log("BackpackEquipPanel----->ShowDetailWin EquipmentCfg.ProType: " + mdata.EquipmentCfg.ProType);
            // The property type picks an icon config, and the value shown is the item's property
            // at its current level.
            var proCfg = cfg.CfgGenericity<cfg.PropertyDesCfg>.Get(mdata.EquipmentCfg.ProType);

            UISprite _propIconSprite = _propIcon_des.GetComponent<UISprite>();
            View.SetUiSpriteName(_propIconSprite, proCfg.AvatarName, proCfg.IconName);
            
            _txt_PropValue_des.GetComponent<UILabel>().text = Equipment.Equipment.PropAtLevel(mdata).ToString();
            _txt_DetailDes_des.GetComponent<UILabel>().text = string.Format("[38a3c3]具体描述 [-][c4dadf]{0}[-]", mdata.EquipmentCfg.Desc);

            UISprite _privilegeHeroIcon = PublicFunExt.FindChild(_privilegeHero_des.transform, "HeroIcon").GetComponent<UISprite>();
            UILabel _privilegeHeroName = PublicFunExt.FindChild(_privilegeHero_des.transform, "txt_HeroName").GetComponent<UILabel>();
            Transform stargrid = PublicFunExt.FindChild(_privilegeHero_des.transform, "StarsGrid");

            // A privilege skill in config means the item has a linked hero, whose card is shown;
            // without one a placeholder replaces it.
            if (mdata.EquipmentCfg.PrivilegeSkill != null)
            {
                _privilegeHeroInfo_des.SetActive(true);
                _NoPrivilege_des.SetActive(false);

                var mheroCfg = mdata.EquipmentCfg.PrivilegeHero;
                _privilegeHeroIcon.spriteName = mheroCfg.HeroModelCfg.headSprite;
                _privilegeHeroName.text = mheroCfg.Name;
                BackpackMgr.ShowHeroStars(mheroCfg.StarLevel, _privilegeHero_des.FindChildGameObject("StarsGrid"));

                _txt_PrivilegeName_des.GetComponent<UILabel>().text = Common.GetColorStringAsPinZhi((int)mdata.Quality, mdata.EquipmentCfg.PrivilegeAttributeName);
                _txt_PrivilegeDes_des.GetComponent<UILabel>().text = mdata.EquipmentCfg.PrivilegeSkill.Desc;

                //注册武将事件
                UIEventListener.Get(_privilegeHeroIcon.transform.parent.gameObject).onClick = delegate(GameObject btn)
                {

                    // Fields are looked up from the hero config id, so the info panel can open
                    // whether or not the player owns the hero.
                    Card.HeroCellContext heroContext = new Card.HeroCellContext()
                    {
                        HeroId= HeroMgr.Instance.GetHeroIdByHeroCfgId(mheroCfg.CfgId),
                        HeroCfgId = mheroCfg.CfgId,
                        HeroType = HeroMgr.Instance.GetHeroTypeByHeroCfgId(mheroCfg.CfgId)
                    };
                    Card.HeroInfoPanel.InParam inParam = new Card.HeroInfoPanel.InParam()
                    {
                        fromWhich = FromWhichPanel.BackpackEquipPanel,
                        context = heroContext,

                    };
                    ViewManager.Ins.ShowView<Card.HeroInfoPanel>(101, inParam);
                };
            }
            else
            {
                _privilegeHeroInfo_des.SetActive(false);
                _NoPrivilege_des.SetActive(true);
            }
            #endregion
            #region 出售
            UILabel _recyclePrice = _detailWin.FindChildGameObject("SellPrice/txt_Price").GetComponent<UILabel>();
            UISprite _recycleIcon = _detailWin.FindChildGameObject("SellPrice/CrystalIcon").GetComponent<UISprite>();

            // The price and the currency icon both come from this item's recycle settings.
            int recyclePrice = mdata.EquipmentCfg.RecycleAmount;
            _recyclePrice.text = recyclePrice.ToString();
            var cryCfgId = mdata.EquipmentCfg.RecycleType;
            string spriteName = cfg.CfgGenericity<cfg.MoneyIconCfg>.Get(cryCfgId).MoneySpriteName;
            _recycleIcon.spriteName = spriteName;

            //扩展
            #region  扩展[OCT,25,2016]
            foreach (Troop troops in FormationMgr.Instance.Formation.Troops)
            {
                List<Equipment.Equipment> wujiangList = new List<Equipment.Equipment>(FormationMgr.Instance.GetEquipByWuJiangId(troops.HeroId));
                foreach (var item in wujiangList)
                {
                    if (item.CfgId == equipId)
                    {
                        heroId = troops.HeroId;
                        break;
                    }
                }
            }

            //--------------------显示出战英雄----------------
            if (heroId != 0)
            {
                var hero = HeroMgr.Instance.GetHero(heroId);
                UILabel equipedHeroName = _detailWin.FindChildGameObject("EquipedHero/HeroName/txt_Name").GetComponent<UILabel>();
                Common.ShowTextAsPinZhi(equipedHeroName, hero.Name, hero.Cfg.Quality);
                UISprite equipedHeroQuality = _detailWin.FindChildGameObject("EquipedHero/EquipHEROIcon").GetComponent<UISprite>();
                equipedHeroQuality.spriteName = View.GetHeroQualityFrame(hero.Cfg.Quality);
                _detailWin.FindChildGameObject("EquipedHero/EquipHEROIcon/HeroIcon").GetComponent<UISprite>().spriteName = hero.Cfg.HeroModelCfg.headSprite;

                GameObject stars = _detailWin.FindChildGameObject("EquipedHero/EquipHEROIcon/StarsGrid");
                // Assumes exactly five star children; a hero with star level 3 shows stars 0 to 2
                // and hides 3 and 4.
                for (int i = 0; i < 5; i++)
                {
                    stars.transform.GetChild(i).gameObject.SetActive(i < hero.Cfg.StarLevel);
                }
            }
            #endregion



            // Describes a single unit at its recycle price for the sell panel, captured by the
            // click handler below.
            Assets.Scripts.Equipment.ItemSell sellInfo = new ItemSell
            {
                CfgId = mdata.CfgId,
                Id = mdata.Id,
                IconSpriteName = mdata.EquipmentCfg.IconName,
                Name = mdata.EquipmentCfg.Name,
                Desc = mdata.EquipmentCfg.Desc,
                ItemQuality = mdata.EquipmentCfg.Quality,
                Count = 1,
                PricePerUnit = mdata.EquipmentCfg.RecycleAmount
            };
            // The sell button is shown only for items with a recycle price above zero.
            _btnSell.SetActive(mdata.EquipmentCfg.RecycleAmount > 0);

            List<EventDelegate> btnClickEvent = new List<EventDelegate>();
            btnClickEvent.Add(new EventDelegate(() =>
            {
                ViewManager.Ins.ShowView<BackpackSellPanel>(50, param: sellInfo, modal: true);
            }));
            _btnSell.AttachButtonAnimation(btnClickEvent);
            #endregion
        }

        /// <summary>
        /// Shows the first starlevel children and hides the rest; for a star level of 0 all are
        /// hidden, then the grid is repositioned to pack the visible stars.
        /// </summary>
        private void ShowStars(UIGrid mgrid, int starlevel)
        {
            for (int i = 0; i < mgrid.transform.childCount; i++)
            {
                mgrid.transform.GetChild(i).gameObject.SetActive(i < starlevel);
            }
            mgrid.Reposition();
        }
    }

}
