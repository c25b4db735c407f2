/*
 * Shows a popup listing what rose when the role levelled up, and reacts when the player clicks to
 * close it. RoleLevelUp caches the panel's child objects by fixed path. RoleLevelUpPanel builds
 * that cache in Awake and adds a full-screen click collider. On show it reads a
 * CRoleLevelUpContext and compares the config entries of the old and new level. It clones one
 * template row into a grid for each value that rose, then a coroutine resizes the background a few
 * frames later. A click anywhere destroys the panel; when IsSaoDang was set, it first opens either
 * the sweep panel or the stage list, depending on the remaining count for the stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI;
using cfg;
using UnityEngine;

/// <summary>
/// Plain holder of references into the panel prefab; it has no behaviour beyond Init.
/// </summary>
public class RoleLevelUp
{
    public GameObject Root;
    public GameObject WaiKuang;
    public GameObject bkKuang;
    public GameObject txt_Title;
    public GameObject btn_Close;
    public GameObject UpValues;
    public GameObject LeftRightValue;

    public GameObject txt_Property;
    public GameObject Arrow;

    public GameObject txt_LeftValue;

    public GameObject txt_RightValue;

    public GameObject UnlockSystem;

    public GameObject txt_SystemName;

    public RoleLevelUp()
    {

    }

    /// <summary>
    /// Each path is looked up under root and dereferenced directly, so every listed child must
    /// exist in the prefab or Init throws before later fields are set.
    /// </summary>
    public void Init(GameObject root)
    {
        this.Root = root;
        this.WaiKuang = Root.transform.FindChild("WaiKuang").gameObject;
        this.bkKuang = Root.transform.FindChild("WaiKuang/bkKuang").gameObject;
        this.txt_Title = Root.transform.FindChild("WaiKuang/txt_Title").gameObject;
        this.btn_Close = Root.transform.FindChild("btn_Close").gameObject;
        this.UpValues = Root.transform.FindChild("UpValues").gameObject;
        // LeftRightValue and UnlockSystem serve as row templates: the panel clones them per row
        // and never fills the originals.
        this.LeftRightValue = Root.transform.FindChild("UpValues/Grid/LeftRightValue").gameObject;
        this.txt_Property = Root.transform.FindChild("UpValues/Grid/LeftRightValue/txt_Property").gameObject;
        this.Arrow = Root.transform.FindChild("UpValues/Grid/LeftRightValue/Arrow").gameObject;
        this.txt_LeftValue = Root.transform.FindChild("UpValues/Grid/LeftRightValue/txt_LeftValue").gameObject;
        this.txt_RightValue = Root.transform.FindChild("UpValues/Grid/LeftRightValue/txt_RightValue").gameObject;
        this.UnlockSystem = Root.transform.FindChild("UpValues/Grid/UnlockSystem").gameObject;
        this.txt_SystemName = Root.transform.FindChild("UpValues/Grid/UnlockSystem/txt_SystemName").gameObject;

    }
}

namespace Assets.Scripts.Role
{
    /// <summary>
    /// Passed as the show parameter of RoleLevelUpPanel; OldLevel and NewLevel must both be keys of
    /// the role level config, since both are looked up.
    /// </summary>
    public class CRoleLevelUpContext
    {
        public int OldLevel;

        public int NewLevel;
        /// <summary>
        /// Stage used on close to query the remaining count and, when none are left, to find its
        /// chapter.
        /// </summary>
        public int SatgeId;
        /// <summary>
        /// 是否是扫荡升级。
        /// </summary>
        public bool IsSaoDang;
    }

    public class RoleLevelUpPanel : View
    {
        private RoleLevelUp _mRoleLevelUp = null;

        #region UI变量
        /// <summary>
        /// Set to the panel's own root; its collider takes the click that closes the panel.
        /// </summary>
        private GameObject _mBeiTelvarel;

        /// <summary>
        /// Created empty in Awake and only switched on once rows are filled.
        /// </summary>
        private GameObject _mLevelTeXiao;
        #endregion

        /// <summary>
        /// Kept from the last show with a non-null param; FillUpgradeTexts reads it.
        /// </summary>
        private CRoleLevelUpContext _mRoleLevelUpContext = null;

        /// <summary>
        /// 副本Id
        /// </summary>
        private int _mStageId = 0;

        private bool _mIsSaoDang = false;

        #region UI版本相关的对象
        private GameObject _mUpValues;
        private GameObject _mLeftRightValue;
        private GameObject _mUnlockSystem;
        private UIGrid _mUpValueGrid;
        // 背景图
        private UISprite mSpriteBk;        
        private int mListNum;
        #endregion

        #region From IView Interface
        protected override void Awake()
        {
            base.Awake();
            this._mRoleLevelUp = new RoleLevelUp();
            this._mRoleLevelUp.Init(gameObject);

            // Added before the collider so the panel covers the scene behind it.
            gameObject.AddComponent<UIMask>();
            this._mUpValues = _mRoleLevelUp.UpValues;
            this._mUpValueGrid = this._mUpValues.transform.FindChild("Grid").GetComponent<UIGrid>();
            this._mLeftRightValue = this._mRoleLevelUp.LeftRightValue;
            this._mUnlockSystem = this._mRoleLevelUp.UnlockSystem;

            this._mBeiTelvarel = gameObject;

            // Width and height go into x and y, and the depth into z, of the single vector
            // AddUiBoxCollider receives.
            Vector2 newSize = new Vector2(1136, 640);
            int depth = -1;
            var pos = new Vector3(newSize.x, newSize.y, depth);
            AddUiBoxCollider(_mBeiTelvarel, pos);

            _mLevelTeXiao = new GameObject("LevelTeXiao");
            _mLevelTeXiao.transform.parent = gameObject.transform;
            _mLevelTeXiao.SetActive(false);

            // Background sprite whose height ResetHeight sets from the row count.
            mSpriteBk = transform.FindChild("WaiKuang/bkKuang").GetComponent<UISprite>();
                                    
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);

            ViewManager.GetInstance().addView(this);
        }

        protected override void onDestroy()
        {
            RemoveEvent();
        }

        protected override void onHide(Type childView = null)
        {
            // Stops a pending ResetHeight so it does not touch the panel after it is hidden.
            StopAllCoroutines();
        }

        protected override void onInit()
        {
            // 屏蔽OnHide(scene隐藏)
            mHideSceneOnShow = false;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // Listener is attached on every show, even when no context is given.
            AddEvent();
            if (param != null)
            {
                // Direct cast, so a param of any other type throws here.
                _mRoleLevelUpContext = (CRoleLevelUpContext) param;

                _mStageId = _mRoleLevelUpContext.SatgeId;
                _mIsSaoDang = _mRoleLevelUpContext.IsSaoDang;
              
                FillUpgradeTexts();

                _mLevelTeXiao.SetActive(true);
            }
        }
        #endregion

        /// <summary>
        /// The commander level row is always added first; each of the four limit rows follows only
        /// when the new level's config value is strictly greater. Example: power limit 60 at the
        /// old level and 62 at the new gives a row 60 → 62, while an equal hero level limit adds
        /// none.
        /// </summary>
        private void FillUpgradeTexts()
        {
            var upgradedProperties = new List<RoleLevelUpDetial>();
            var oldLevel = _mRoleLevelUpContext.OldLevel;
            var newLevel = _mRoleLevelUpContext.NewLevel;

            var level = new RoleLevelUpDetial();
            level.IsUnLockSystem = false;
            level.Property = "指挥官等级";
            level.LeftValue = string.Empty + oldLevel;
            level.RightValue = string.Empty + newLevel;

            upgradedProperties.Add(level);

            // Both lookups feed the comparisons below, so each level needs a config entry.
            var oldLevelItem = CfgGenericity<RoleUpLevelCfg>.Get(oldLevel);
            var newLevelItem = CfgGenericity<RoleUpLevelCfg>.Get(newLevel);

            if (newLevelItem.PowerLimit > oldLevelItem.PowerLimit)
            {
                var powerLimit = new RoleLevelUpDetial();
                powerLimit.IsUnLockSystem = false;
                powerLimit.Property = "能量上限";
                powerLimit.LeftValue = string.Empty + oldLevelItem.PowerLimit;
                powerLimit.RightValue = string.Empty + newLevelItem.PowerLimit;

                upgradedProperties.Add(powerLimit);
            }

            if (newLevelItem.HeroLevelLimit > oldLevelItem.HeroLevelLimit)
            {
                var heroLevelLimit = new RoleLevelUpDetial();
                heroLevelLimit.IsUnLockSystem = false;
                heroLevelLimit.Property = "英雄等级上限";
                heroLevelLimit.LeftValue = string.Empty + oldLevelItem.HeroLevelLimit;
                heroLevelLimit.RightValue = string.Empty + newLevelItem.HeroLevelLimit;

                upgradedProperties.Add(heroLevelLimit);
            }

            if (newLevelItem.EquipLevelLimit > oldLevelItem.EquipLevelLimit)
            {
                var equipLevelLimit = new RoleLevelUpDetial();
                equipLevelLimit.IsUnLockSystem = false;
                equipLevelLimit.Property = "装备等级上限";
                equipLevelLimit.LeftValue = string.Empty + oldLevelItem.EquipLevelLimit;
                equipLevelLimit.RightValue = string.Empty + newLevelItem.EquipLevelLimit;

                upgradedProperties.Add(equipLevelLimit);
            }

            if (newLevelItem.BattleHeroCount > oldLevelItem.BattleHeroCount)
            {
                var battleCount = new RoleLevelUpDetial();
                battleCount.IsUnLockSystem = false;
                battleCount.Property = "可上阵英雄数量";
                battleCount.LeftValue = string.Empty + oldLevelItem.BattleHeroCount;
                battleCount.RightValue = string.Empty + newLevelItem.BattleHeroCount;

                upgradedProperties.Add(battleCount);
            }

            
            foreach (var item in upgradedProperties)
            {
                GameObject goItem = null;
                // Unlock rows use the other template and show only the Property text, with no
                // before and after values.
                if (item.IsUnLockSystem)
                {
                    goItem = UnityEngine.Object.Instantiate(_mUnlockSystem) as GameObject;
                    if (null != goItem)
                    {
                        // Parented under the grid first, then layer, position and scale are reset
                        // so the clone matches the grid rather than the template's placement.
                        _mUpValueGrid.AddChild(goItem.transform);
                        goItem.layer = _mUpValueGrid.gameObject.layer;
                        goItem.transform.localPosition = Vector3.zero;
                        goItem.transform.localScale = Vector3.one;
                        var m_labelProperty = goItem.transform.FindChild("txt_SystemName").gameObject;
                        SetLabelText(m_labelProperty, item.Property);

                        goItem.SetActive(true);
                    }
                }
                else
                {
                    goItem = UnityEngine.Object.Instantiate(_mLeftRightValue) as GameObject;
                    if (null != goItem)
                    {
                        
                        _mUpValueGrid.AddChild(goItem.transform);
                        goItem.layer = _mUpValueGrid.gameObject.layer;
                        goItem.transform.localPosition = Vector3.zero;
                        goItem.transform.localScale = Vector3.one;
                        var m_labelProperty = goItem.transform.FindChild("txt_Property").gameObject;
                        var m_leftValue = goItem.transform.FindChild("txt_LeftValue").gameObject;
                        var m_rightValue = goItem.transform.FindChild("txt_RightValue").gameObject;
                        SetLabelText(m_labelProperty, item.Property);
                        SetLabelText(m_leftValue, item.LeftValue);
                        SetLabelText(m_rightValue, item.RightValue);

                        goItem.SetActive(true);
                    }
                }
                // The grid is laid out again after each added row, not once at the end.
                _mUpValueGrid.repositionNow = true;
                _mUpValueGrid.Reposition();
            }
            // Row count is never zero here, because the level row is always present.
            StartCoroutine(ResetHeight(upgradedProperties.Count));
        }
        /// <summary>
        /// Waits two frames so the grid's layout settles, then sizes the background to 35 per row
        /// plus 150. For three rows that gives 255. It waits one more frame before turning on the
        /// anchor of UpValues, so the anchor places the block against the new size.
        /// </summary>
        private IEnumerator ResetHeight(int lines)
        {
            yield return null;
            yield return null;
            if (lines > 0)
            {
                mSpriteBk.height = lines*35 + 150;
            }

            yield return null;
            transform.FindChild("UpValues").GetComponent<UIAnchor>().enabled = true;
        }

        #region 监听

        /// <summary>
        /// 添加事件监听。
        /// </summary>
        private void AddEvent()
        {
            // Assignment replaces any earlier handler, so repeated shows do not stack calls.
            UIEventListener.Get(_mBeiTelvarel).onClick = OnClickClose;   // 添加“关闭”监听
        }

        /// <summary>
        /// 移除事件监听。
        /// </summary>
        private void RemoveEvent()
        {
            // Runs from onDestroy; it clears the handler set by AddEvent.
            UIEventListener.Get(_mBeiTelvarel).onClick = null;           // 移除“关闭”监听
        }

        /// <summary>
        /// 关闭面板时。
        /// </summary>
        /// <param name="go"></param>
        private void OnClickClose(GameObject go)
        {
            // 如果是扫荡升级，则继续显示扫荡。
            if (_mIsSaoDang)
            {
                // 判断，剩余次数是否大于0。
                int nCount = Singleton<RoleMgr>.Instance.GetSaoDangTimes(_mStageId);
                // 如果为空，则弹出副本信息面板，让用户手动购买。
                if (nCount <= 0)
                {
                    // No count left: opens the stage list at the chapter that the stage config
                    // gives for the stage.
                    Chapter.GuanQiaJieMianPanel.InParam inParam = new Chapter.GuanQiaJieMianPanel.InParam();
                    inParam.fromWhich = FromWhichPanel.None;
                    inParam.chapterId = CfgGenericity<StageCfg>.Get(_mStageId).chapterId;

                    ViewManager.GetInstance().ShowView<Chapter.GuanQiaJieMianPanel>(-1, inParam, false);
                }
                else
                {
                    // Count left: reopens the sweep panel as a modal on the waiting layer for the
                    // same stage.
                    ViewManager.GetInstance().ShowModalView<Chapter.SaoDangPanel>(LAYER_WAITTING, _mStageId);
                   
                }
            }
            // Reached on every path, so the panel is destroyed whether or not another view was
            // opened.
            ViewManager.GetInstance().Destroy<RoleLevelUpPanel>();
        }

        #endregion
    }

    /// <summary>
    /// One display row; LeftValue and RightValue hold the old and new values already turned into
    /// text.
    /// </summary>
    public class RoleLevelUpDetial
    {
        public bool IsUnLockSystem;
        public string Property;

        public string LeftValue;
        public string RightValue;
    }
}
