/*
 * A backpack panel that sorts the player's hero fragment goods into three lists (summonable, ready
 * to advance, still collecting) and shows each list in its own grid, with a detail window for the
 * selected entry. Awake caches child objects and builds the lists once; onShow picks a default
 * selection and fills the grids. Events from BackpackMgr and HeroMgr rebuild everything with the
 * same clear, load, update sequence. The three lists and the remembered selection (mSelectedCfgId,
 * mSelectedGrid) are shared by all methods, and ClearAllCatalogList must run before
 * LoadDNACatalogList because loading only appends.
 */
#define ENABLE_LOG

using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Equipment;
using static Assets.Scripts.Public.Utils;
using GameServer.Proto.Public;
using GameServer.Proto.Commom;
using Assets.Scripts.Card;
using System;
using GameServer.Proto.Protocol;
using static GameDebug;
using Assets.Scripts.Audio;
using Assets.Scripts.UI;

namespace Assets.Scripts.Backpack
{
    public class BackpackDNAPanel : BackpackView
    {
        private const int preConfigIconCount = 4;
        private GameObject Root;
        private UITable _mainTable;
        private List<ItemBase> _summonDNAList = new List<ItemBase>();
        private List<ItemBase> _advanceDNAList = new List<ItemBase>();
        private List<ItemBase> _collectingDNAList = new List<ItemBase>();
        private GameObject _summonGrid;
        private GameObject _advanceGrid;
        private GameObject _colloectingGrid;
        private GameObject _detailWin;
        private GameObject _dnaIcon;
        private GameObject _heroName;
        private GameObject _DNAOwnNum;
        private GameObject _DNACraftNum;
        private GameObject _txt_MaxQuality;
        private GameObject _btnSource;
        private GameObject _hpValue;
        private GameObject _atkValue;
        private GameObject _defanceValue;
        private GameObject _progressBar;
        private GameObject _btnDetialInfor;
        private GameObject _btnAdvance;
        private GameObject _btnSummon;
        /// <summary>
        /// Last entry shown in the detail window, kept so RefreshDetailWin can redraw it;
        /// mSelectedGrid also decides which action button is visible.
        /// </summary>
        private int mSelectedCfgId;
        private GameObject mSelectedGrid;
        /// <summary>
        /// All child lookups are by fixed path, so renaming or moving these objects in the prefab
        /// breaks them. The lists are built here and again only in the event handlers, not in
        /// onShow.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            ViewManager.Ins.addView(this);
            Root = transform.Find("Obj").gameObject;
            _mainTable = PublicFunExt.FindChildGameObject(Root, "Table").GetComponent<UITable>();
            _summonGrid = PublicFunExt.FindChildGameObject(Root, "Table/SummonWin/Grid");
            _advanceGrid = PublicFunExt.FindChildGameObject(Root, "Table/AdvanceWin/Grid");
            _colloectingGrid = PublicFunExt.FindChildGameObject(Root, "Table/CollectingWin/Grid");
            _detailWin = PublicFunExt.FindChildGameObject(Root, "DetailWin");
            _dnaIcon = PublicFunExt.FindChildGameObject(_detailWin, "DNAIcon");
            _heroName = PublicFunExt.FindChildGameObject(_detailWin, "txt_HeroName");
            _DNAOwnNum = PublicFunExt.FindChildGameObject(_detailWin, "txt_Own");
            _DNACraftNum = PublicFunExt.FindChildGameObject(_detailWin, "txt_Quantity");
            _btnSource = PublicFunExt.FindChildGameObject(_detailWin, "btn_Source");
            _hpValue = PublicFunExt.FindChildGameObject(_detailWin, "txt_HPValue");
            _atkValue = PublicFunExt.FindChildGameObject(_detailWin, "txt_ATKValue");
            _defanceValue = PublicFunExt.FindChildGameObject(_detailWin, "txt_DefanceValue");
            _progressBar = PublicFunExt.FindChildGameObject(_detailWin, "ProgressBar");
            _btnDetialInfor = PublicFunExt.FindChildGameObject(_detailWin, "btn_DetialInfo");
            _btnAdvance = PublicFunExt.FindChildGameObject(_detailWin, "btn_Advance");
            _btnSummon = PublicFunExt.FindChildGameObject(_detailWin, "btn_Summon");
            _txt_MaxQuality = PublicFunExt.FindChildGameObject(_detailWin, "txt_MaxQuality");

            ClearAllCatalogList();
            LoadDNACatalogList();
            AddButtonEvent();

        }



        protected override void onInit()
        {
        }

        /// <summary>
        /// ShowDefaultItemDetial runs before UpdateMainTable, so the default selection uses the
        /// lists as last loaded, and the first cell of each grid must already exist.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            ShowDefaultItemDetial();
            UpdateMainTable();
        }
        protected override void onHide(Type childView = null)
        {
            _detailWin.SetActive(false);
            base.onHide();
        }
        /// <summary>
        /// Unsubscribes the three handlers added in EvenRegister so destroyed panels are no longer
        /// called by the singletons.
        /// </summary>
        protected override void onDestroy()
        {
            EventRemove();
        }
        protected override void EvenRegister()
        {
            Singleton<BackpackMgr>.Instance.OnGoodSyntheticEvens += OnSyntheticEvent;
            Singleton<HeroMgr>.Instance.SCardShengPinEvent += OnSCardShengPin;
            Singleton<HeroMgr>.Instance.SCardShengJiEvent += OnSCardShengJi;
        }
        protected override void EventRemove()
        {
            Singleton<BackpackMgr>.Instance.OnGoodSyntheticEvens -= OnSyntheticEvent;
            Singleton<HeroMgr>.Instance.SCardShengPinEvent -= OnSCardShengPin;
            Singleton<HeroMgr>.Instance.SCardShengJiEvent -= OnSCardShengJi;
        }
        private void AddButtonEvent()
        {
        }

        /// <summary>
        /// Takes tab config 2, then for every backpack item whose TypeMain appears in that tab's
        /// lstContain, keeps only goods whose lstSynthetic starts with 8 and treats lstSynthetic[1]
        /// as a hero config id.
        /// </summary>
        private void LoadDNACatalogList()
        {
            cfg.TabsCfg mConfig = cfg.TabsCfg.Get(2);
            // With no Items collection the lists simply stay as they are, which is empty after
            // ClearAllCatalogList.
            if (Singleton<BackpackMgr>.Instance.Items == null)
            {
                UnityEngine.Debug.Log("无装备");
                return;
            }
            foreach (KeyValuePair<int, ItemBase> kv in Singleton<BackpackMgr>.Instance.Items)
            {
                foreach (int t in mConfig.lstContain)
                {
                    if (kv.Value.TypeMain == t)
                    {
                        cfg.GoodsCfg mgoodsconfig = cfg.GoodsCfg.Get(kv.Key);
                        if (mgoodsconfig.IsSynthetic && mgoodsconfig.lstSynthetic[0] == 8)
                        {
                            //判断武将是否已获得
                            cfg.HeroCfg mHeroCfg = cfg.HeroCfg.Get(mgoodsconfig.lstSynthetic[1]);
                            // A hero not yet owned is summonable once the fragment count reaches
                            // the quality-1 advance requirement; otherwise it goes to collecting.
                            if (!Singleton<HeroMgr>.Instance.IsHeroGot(mHeroCfg.CfgId))
                            {
                                if (kv.Value.Count >= Common.GetAdvanceCfg(mHeroCfg.CfgId, 1).DNANum)
                                {
                                    _summonDNAList.Add(kv.Value);
                                }
                                else {
                                    _collectingDNAList.Add(kv.Value);
                                }
                            }
                            else
                            {
                                HeroInfo mHero = Singleton<HeroMgr>.Instance.GetHero(Singleton<HeroMgr>.Instance.GetHeroIdByHeroCfgId(mHeroCfg.CfgId));
                                // An owned hero goes to collecting when it is at max quality, when
                                // there is no advance config for the next quality, or when
                                // fragments fall short. Example: quality 2 needing 30 for quality
                                // 3, with 45 fragments goes to advance, with 20 goes to
                                // collecting.
                                if (mHero.IsMaxQuality)
                                {
                                    _collectingDNAList.Add(kv.Value);
                                    continue;
                                }
                                if (Common.GetAdvanceCfg(mHeroCfg.CfgId, (byte)(mHero.Cfg.Quality + 1)) == null)
                                {
                                    //满级
                                    _collectingDNAList.Add(kv.Value);
                                    continue;
                                }
                                if (kv.Value.Count >= Common.GetAdvanceCfg(mHeroCfg.CfgId, (byte)(mHero.Cfg.Quality + 1)).DNANum)
                                {
                                    _advanceDNAList.Add(kv.Value);
                                }
                                else
                                {
                                    _collectingDNAList.Add(kv.Value);
                                    continue;
                                }
                            }

                        }
                    }
                }
            }

            // Each list is sorted separately by BackpackMgr.SortList, so the order within a grid
            // is that helper's order.
            BackpackMgr.SortList(_summonDNAList);
            BackpackMgr.SortList(_collectingDNAList);
            BackpackMgr.SortList(_advanceDNAList);
        }

        /// <summary>
        /// A section's parent window is hidden when its list is empty, and the table is
        /// repositioned last, after every section's visibility and contents are set.
        /// </summary>
        private void UpdateMainTable()
        {
            _summonGrid.transform.parent.gameObject.SetActive(_summonDNAList.Count != 0);
            _advanceGrid.transform.parent.gameObject.SetActive(_advanceDNAList.Count != 0);
            _colloectingGrid.transform.parent.gameObject.SetActive(_collectingDNAList.Count != 0);
            ShowDNACatalog(_summonGrid, _summonDNAList);//可召唤列表 
            ShowDNACatalog(_advanceGrid, _advanceDNAList);//可升品列表
            ShowDNACatalog(_colloectingGrid, _collectingDNAList); //收集中列表
            RePositoinTableCor(_mainTable.GetComponent<UITable>());
        }

        /// <summary>
        /// Reuses existing grid children by index and clones child 0 for extra entries. Example: 5
        /// items with 3 children reuses 0 to 2 and adds 2 clones; 2 items with 5 children hides 2
        /// to 4. The grid must keep at least one child to act as the template.
        /// </summary>
        private void ShowDNACatalog(GameObject mGrid, List<ItemBase> mList)
        {
            for (int i = mList.Count; i < mGrid.transform.childCount; i++)
            {
                mGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < mList.Count; i++)
            {
                GameObject mDNAElement;
                if (i < mGrid.transform.childCount)
                {
                    mDNAElement = mGrid.transform.GetChild(i).gameObject;
                    LoadDNAElement(mDNAElement, mList[i]);
                }
                else
                {
                    // The clone is reparented and its local position, rotation and scale are reset
                    // so it lines up in the grid before Reposition.
                    mDNAElement = Instantiate(mGrid.transform.GetChild(0).gameObject) as GameObject;
                    mDNAElement.transform.parent = mGrid.transform;
                    mDNAElement.transform.localPosition = new Vector3(0, 0, -1);
                    mDNAElement.transform.localEulerAngles = Vector3.zero;
                    mDNAElement.transform.localScale = Vector3.one;
                    LoadDNAElement(mDNAElement, mList[i]);
                }

                // Each cell is renamed to its CfgId in LoadDNAElement, which is how this handler
                // recovers the id by parsing btn.name. The handler also captures which grid the
                // cell belongs to.
                UIEventListener.Get(mDNAElement).onClick = delegate(GameObject btn)
                {
                    int cfgId = int.Parse(btn.name);
                    ShowDetailWin(cfgId, mGrid);
                    return;
                };
            }
            mGrid.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Rebuilds the lists because the synthesis changed fragment counts and may have moved the
        /// item between lists. The detail window is closed, then RecruitModelPanel opens with the
        /// synthesized goods id.
        /// </summary>
        private void OnSyntheticEvent(object arg)
        {
            SGoodSynthetic msg = (SGoodSynthetic)arg;

            ClearAllCatalogList();
            LoadDNACatalogList();
            UpdateMainTable();
            _detailWin.SetActive(false);
            //召唤成功弹窗
            RecruitModelPanel.InParam param = new RecruitModelPanel.InParam();
            param.fromPanel = FromWhichPanel.BackpackDNAPanel;
            param.goodsId = msg.GoodID;
            ViewManager.Ins.ShowView<RecruitModelPanel>(500, param);
        }

        private void PlayHeroAudio(int audioCfgId)
        {
            Singleton<AudioMgr>.Instance.PlayAudio1(audioCfgId);
        }
        /// <summary>
        /// 英雄升品.
        /// </summary>
        /// <param name="msg">消息.</param>
        private void OnSCardShengPin(SCardShengPin msg)
        {
            // Same rebuild as after synthesis but without a popup. The detail window is closed
            // since the shown entry may now belong to another list.
            ClearAllCatalogList();
            LoadDNACatalogList();
            UpdateMainTable();
            _detailWin.SetActive(false);
        }
        /// <summary>
        /// 英雄升级.
        /// </summary>
        /// <param name="msg">消息.</param>
        private void OnSCardShengJi(SCardShengJi msg)
        {
            // Identical rebuild and close as for the quality change.
            ClearAllCatalogList();
            LoadDNACatalogList();
            UpdateMainTable();
            _detailWin.SetActive(false);
        }

        /// <summary>
        /// Fills one cell from the item's goods config. The element must have Frame, HeroIcon and
        /// Number/txt_Number children. Grid cells pass reName2Id true for the click handler, and
        /// the detail icon passes false so it keeps its own name.
        /// </summary>
        private void LoadDNAElement(GameObject DNAElement, ItemBase mitem, bool reName2Id = true)
        {
            DNAElement.SetActive(true);
            if (reName2Id )
            {
                DNAElement.name = mitem.CfgId.ToString();   
            }
            cfg.GoodsCfg config = cfg.GoodsCfg.Get(mitem.CfgId);
            UISprite mFrame = PublicFunExt.FindChildGameObject(DNAElement, "Frame").GetComponent<UISprite>();
            UISprite mHeroIcon = PublicFunExt.FindChildGameObject(DNAElement, "HeroIcon").GetComponent<UISprite>();
            UILabel mNumLabel = PublicFunExt.FindChildGameObject(DNAElement, "Number/txt_Number").GetComponent<UILabel>();

            mNumLabel.text = mitem.Count.ToString();
            View.SetItemQualityFrme(mFrame, mitem.Quality);
            View.SetUiSpriteName(mHeroIcon, config.atlas, config.Image);

        }





        /// <summary>
        /// Does nothing until some entry has been selected; afterwards it redraws the stored
        /// selection, reading the item's current count again.
        /// </summary>
        public void RefreshDetailWin()
        {
            if (mSelectedGrid != null)
            {
                _detailWin.SetActive(true);
                ShowDetailWin(mSelectedCfgId, mSelectedGrid);
            }
        }


        /// <summary>
        /// The selection is stored first so RefreshDetailWin can repeat this call. Only the summon
        /// grid shows the summon button and only the advance grid shows the advance button;
        /// collecting entries show neither.
        /// </summary>
        private void ShowDetailWin(int cfgId, GameObject mGrid)
        {
            mSelectedCfgId = cfgId;
            mSelectedGrid = mGrid;

            _detailWin.SetActive(true);
            _btnSummon.SetActive(mGrid == _summonGrid);
            _btnAdvance.SetActive(mGrid == _advanceGrid);
            // The item is read from the backpack by its config id, so the selected id must still
            // be present in Items.
            ItemBase mItem = Singleton<BackpackMgr>.Instance.Items[cfgId];
            cfg.GoodsCfg itemCfg = cfg.GoodsCfg.Get(cfgId);
            cfg.HeroCfg mheroCfg = cfg.HeroCfg.Get(itemCfg.lstSynthetic[1]);
            LoadDNAElement(_dnaIcon, mItem, false);

            UILabel nameLabel = _heroName.GetComponent<UILabel>();
            Common.ShowTextAsPinZhi(nameLabel, itemCfg.Name, mItem.Quality);

            //设置所拥有的碎片数
            HeroInfo _hero = Singleton<HeroMgr>.Instance.GetHero(Singleton<HeroMgr>.Instance.GetHeroIdByHeroCfgId(itemCfg.lstSynthetic[1]));
            _txt_MaxQuality.SetActive(false);
            // mNum is the fragment requirement: the hero config's DNANum when the hero is not
            // owned, or the next quality's advance DNANum otherwise. At max quality both counts
            // are hidden, the max quality text is shown, and mNum stays 0.
            int mNum = 0;
            if (!Singleton<HeroMgr>.Instance.IsHeroGot(mheroCfg.CfgId))
            {
                _DNACraftNum.SetActive(true);
                _DNAOwnNum.SetActive(true);
                _DNACraftNum.GetComponent<UILabel>().text = "/" + mheroCfg.DNANum;
                mNum = mheroCfg.DNANum;
            }
            else if (cfg.HeroCfg.GetMAXQualityCfg(_hero.Cfg.CfgId).Quality == _hero.Cfg.Quality)
            {
                _DNACraftNum.SetActive(false);
                _DNAOwnNum.SetActive(false);
                _txt_MaxQuality.SetActive(true);
            }
            else
            {
                _DNACraftNum.SetActive(true);
                _DNAOwnNum.SetActive(true);
                var mHeroCfg = Common.GetAdvanceCfg(_hero.CfgId, (byte)(_hero.Cfg.Quality + 1));
                _DNACraftNum.GetComponent<UILabel>().text = "/" + mHeroCfg.DNANum;
                mNum = Common.GetAdvanceCfg(_hero.CfgId, (byte)(_hero.Cfg.Quality + 1)).DNANum;
            }
            // Example: 12 owned against 30 needed makes the owned label red, disables both buttons
            // and sets the slider to 0.4.
            bool mBool = mItem.Count < mNum;

            _DNAOwnNum.GetComponent<UILabel>().color = mBool ? Color.red : Color.white;
            _DNAOwnNum.GetComponent<UILabel>().text = mItem.Count.ToString();

            Common.EnableButton(!mBool, _btnAdvance.GetComponent<UISprite>(), _btnAdvance.transform.Find("txt_summon").GetComponent<UILabel>(), _btnAdvance.GetComponent<BoxCollider>());
            Common.EnableButton(!mBool, _btnSummon.GetComponent<UISprite>(), _btnSummon.transform.Find("txt_summon").GetComponent<UILabel>(), _btnSummon.GetComponent<BoxCollider>());

            UISlider mslider = _progressBar.GetComponent<UISlider>();
            mslider.value = mItem.Count / (float)mNum;    //碎片数量

            //是否为升品武将                     
            if (mGrid == _advanceGrid)
            {
                HeroInfo mhero = Singleton<HeroMgr>.Instance.GetHero(Singleton<HeroMgr>.Instance.GetHeroIdByHeroCfgId(mheroCfg.CfgId));
                _hpValue.GetComponent<UILabel>().text = mhero.GetHeroProp(ArmyPropertyType.Hp).ToString();
                _atkValue.GetComponent<UILabel>().text = mhero.GetHeroProp(ArmyPropertyType.Attack).ToString();
                _defanceValue.GetComponent<UILabel>().text = mhero.GetHeroProp(ArmyPropertyType.Defense).ToString();
            }
            else
            {
                _hpValue.GetComponent<UILabel>().text = mheroCfg.Hp.ToString();
                _atkValue.GetComponent<UILabel>().text = mheroCfg.Attack.ToString();
                _defanceValue.GetComponent<UILabel>().text = mheroCfg.Defense.ToString();
            }

            // All four button handlers are reassigned on every call, so each one captures the
            // itemCfg and mheroCfg of the entry being shown now.
            UIEventListener.Get(_btnDetialInfor).onClick = delegate(GameObject btn)
            {
                HeroCellContext mContext = new HeroCellContext();
                mContext.HeroId = Singleton<HeroMgr>.Instance.GetHeroIdByHeroCfgId(mheroCfg.CfgId);
                mContext.HeroCfgId = mheroCfg.CfgId;
                mContext.HeroType = Singleton<HeroMgr>.Instance.GetHeroTypeByHeroCfgId(mheroCfg.CfgId);

                HeroInfoPanel.InParam mInParam = new HeroInfoPanel.InParam();
                mInParam.fromWhich = FromWhichPanel.BackpackDNAPanel;
                mInParam.context = mContext;

                ViewManager.Ins.ShowView<HeroInfoPanel>(101, mInParam);
                return;
            };
            //升品英雄
            UIEventListener.Get(_btnAdvance).onClick = delegate(GameObject btn)
            {
                HeroInfo mCurHero = Singleton<HeroMgr>.Instance.GetHero(Singleton<HeroMgr>.Instance.GetHeroIdByHeroCfgId(mheroCfg.CfgId));
                HeroQiangHuaInfo param = new HeroQiangHuaInfo();
                param.FromWhich = FromWhichPanel.BackpackPanel;
                param.BaseInfo = mCurHero;
                param.HeroNum = 1;
                param.WhichTab = 2;
                ViewManager.Ins.ShowView<HeroQiangHuaPanel>(101, param);
                return;
            };
       
            //英雄获取途径
            UIEventListener.Get(_btnSource).onClick = delegate(GameObject btn)
            {
                Singleton<AudioMgr>.Instance.PlayClickButton();
                int goodsId = itemCfg.CfgId;
                ViewManager.Ins.ShowView<ItemGetPanel>(LAYER_ALERT, goodsId);
                return;
            };
            //召唤按钮
            UIEventListener.Get(_btnSummon).onClick = delegate(GameObject btn)
            {
                Singleton<AudioMgr>.Instance.PlayClickButton();
                int goodsId = itemCfg.CfgId;
                int num = 1;
                Singleton<BackpackMgr>.Instance.GoodSynthetic(goodsId, num);
                return;
            };
        }
        /// <summary>
        /// Required before every LoadDNACatalogList, because loading appends and would otherwise
        /// duplicate entries.
        /// </summary>
        private void ClearAllCatalogList()
        {
            _summonDNAList.Clear();
            _advanceDNAList.Clear();
            _collectingDNAList.Clear();
        }
        /// <summary>
        /// Removes every summon entry with the item's CfgId, then files the item into advance or
        /// collecting. The check uses the hero config's own Quality plus one, not the owned hero's
        /// quality. The lists are not sorted here and the grids are not redrawn.
        /// </summary>
        private void UpdateListAfterSummoned(ItemBase item)
        {
            _summonDNAList.RemoveAll((t) =>
            {
                return t.CfgId == item.CfgId;
            });
            //检查是否达到兵团长级可以升品
            cfg.GoodsCfg mGoodCfg = cfg.GoodsCfg.Get(item.CfgId);
            cfg.HeroCfg mHeroCfg = cfg.HeroCfg.Get(mGoodCfg.lstSynthetic[1]);

            if (Common.GetAdvanceCfg(mHeroCfg.CfgId, (byte)(mHeroCfg.Quality + 1)) == null)
            {
                _collectingDNAList.Add(item);
                return;
            }

            //已拥有的碎片是否达到升品所需数量
            if (item.Count >= Common.GetAdvanceCfg(mHeroCfg.CfgId, (byte)(mHeroCfg.Quality + 1)).DNANum)
            {
                _advanceDNAList.Add(item);
            }
            else
            {
                _collectingDNAList.Add(item);
            }
        }
        /// <summary>
        /// Chooses the first entry of the summon list, else the advance list, else the collecting
        /// list, ticks that grid's first toggle and opens its detail. If all three lists are empty,
        /// the detail window stays hidden.
        /// </summary>
        private void ShowDefaultItemDetial()
        {
            _detailWin.SetActive(false);
            if (_summonDNAList != null && _summonDNAList.Count != 0)
            {
                _summonGrid.transform.GetChild(0).GetComponent<UIToggle>().value = true;
                ShowDetailWin(_summonDNAList[0].CfgId, _summonGrid);
            }
            else if (_advanceDNAList != null && _advanceDNAList.Count != 0)
            {
                _advanceGrid.transform.GetChild(0).GetComponent<UIToggle>().value = true;
                ShowDetailWin(_advanceDNAList[0].CfgId, _advanceGrid);
            }
            else if (_collectingDNAList != null && _collectingDNAList.Count != 0)
            {
                _colloectingGrid.transform.GetChild(0).GetComponent<UIToggle>().value = true;
                ShowDetailWin(_collectingDNAList[0].CfgId, _colloectingGrid);
            }
        }
    }
}
