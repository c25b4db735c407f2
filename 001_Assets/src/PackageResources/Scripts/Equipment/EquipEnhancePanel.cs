/*
 * Drives an equipment enhancement screen with two modes that share one selected Equipment: upgrade
 * raises the level by a count chosen on a slider and paid in the role's LiangShi, and advance
 * moves to the group's next-quality EquipmentCfg, paid in a backpack material plus LiangShi.
 * onShow reads an object array holding a mode flag, the equipment and an optional list;
 * UpdatePanel then swaps the two windows and starts the FillUpgrade or FillAdvance coroutine,
 * which fills the labels over several frames. Level caps come from the role's RoleUpLevelCfg row
 * and from per-quality thresholds, and SetBarSteps turns the affordable level count into slider
 * steps that OnMove_ShengJiBar maps back to a preview. The confirm buttons record the current
 * property and send requests through EquipmentMgr; the reply handlers subscribed in Awake show a
 * gain tip and refill the panel, and the subscriptions are removed on close and on destroy.
 */
using GameServer.Proto;
using GameServer.Proto.Cfg.Equip;
using EQuality = GameServer.Proto.Commom.EnumItemQuality;
using GameServer.Proto.Protocol;
using Assets.Scripts.Audio;
using Assets.Scripts.Card;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Equipment
{
    public class EquipEnhancePanel : View
    {
        /// <summary>
        /// 是否是强化【界面切换】
        /// </summary>
        bool _isUpgrade = true;

        GameObject Root;
        GameObject _btnClose;
        GameObject _tab_Upgrade;
        GameObject _tab_Advance;
        GameObject _btnLeftArrow;
        GameObject _btnRightArrow;

        #region 升级界面
        GameObject EquipUpgradeWin;
        UISlider _mShengJiBar;
        UISprite _mShengJiBarSprite;
        GameObject _mBarMoveTeXiao;
        GameObject _LowInfor_Upgrade;
        GameObject _MaxLevelTip_Upgrade;
        GameObject _RoleLevelLimitTip_Upgrade;
        
        GameObject _EquipIcon_Upgrade;
        GameObject _EquipDesc_Upgrade;
        GameObject _Level_Upgrade;
        GameObject _Property_Upgrade;
        GameObject _UpgradeNum_Upgrade;
        GameObject _Cost_Upgrade;
        GameObject _btnComfirmUpgrade;
        #endregion

        #region 进阶界面
        GameObject EquipAdvanceWin;
        GameObject _icon_Adv;
        GameObject _icon_Next_Adv;
        GameObject _midInfo_Adv;
        GameObject _qualityInfo_Adv;
        GameObject _property_Adv;
        GameObject _specialFact_Adv;
        GameObject _fact_adv;
        GameObject _factNext_adv;
        GameObject _btnFactInfo_adv;
        GameObject _lowInfor_adv;
        GameObject _materialCost_adv;
        GameObject _crystalCost_adv;
        GameObject _btnConfirm_adv;
        GameObject _arrow0;
        GameObject _arrow1;
        GameObject _arrow2;
        GameObject _factInforWin_adv;
        GameObject _factTitle_adv;
        GameObject _factContent_adv;
        GameObject _factClose_adv;
        GameObject _btnSource_adv;
        #endregion

        #region Data
        /// <summary>
        /// Optional navigation list for the arrow buttons; UpdatePanel only sets the arrows'
        /// visibility while it is non-null.
        /// </summary>
        List<Assets.Scripts.Equipment.Equipment> _equipList;
        /// <summary>
        /// Level count chosen on the slider, written only by OnMove_ShengJiBar; OnClickEnhance
        /// sends it and ignores the click while it is 0 or below.
        /// </summary>
        int _mLevelAddNum = 0;
        /// <summary>
        /// The equipment every fill, preview and request method reads; the arrow buttons replace it
        /// with a neighbour from _equipList.
        /// </summary>
        Equipment _selectedEquip;
        /// <summary>
        /// Config with the same GroupID and a Quality one higher than the selected equipment's, or
        /// null when the group has none; FillAdvance looks it up again on each fill.
        /// </summary>
        EquipmentCfg _advanceCfg;

        int _initEquipLv;
        int _initEquipProperty;

        /// <summary>
        /// Levels the role's cap still allows; GetMaxCanAddLevel and GetAdvanceCondition both
        /// overwrite it, so whichever ran last decides its value.
        /// </summary>
        int _mMaxCanAdd;
        /// <summary>
        /// Largest level count up to _mMaxCanAdd whose cost the role can pay, as found by
        /// SetBarSteps; it fixes the slider's step count.
        /// </summary>
        int _mRealMaxCanAdd;

        /// <summary>
        /// The property is recorded before a request is sent so that the reply handler can show the
        /// gain as after minus before.
        /// </summary>
        int _tempEnEquipProp;   //Temp Equip Enhance Prop
        int _tempAdEquipProp;   //Temp Equip Advance Prop

        #endregion

        /// <summary>
        /// Level count of the last upgrade request, kept for the "level +" line of the tip in
        /// OnSEquipUpgrade.
        /// </summary>
        int mAddLevel;

        /// <summary>
        /// Resolves every child object by path once, wires the buttons and subscribes to the
        /// manager events; onShow and all fill methods depend on these references.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Registers with ViewManager so that other views can find this one by type, the way
            // onDestroy finds EquipInfoPanel.
            ViewManager.Ins.addView(this);

            Root = gameObject;
            _btnClose = Root.FindChildGameObject("btn_Close");
            _tab_Upgrade = Root.FindChildGameObject("Tap_Upgrade");
            _tab_Advance = Root.FindChildGameObject("Tap_Advance");
            _btnLeftArrow = Root.FindChildGameObject("Button_Lift/buttonBkLift");
            _btnRightArrow = Root.FindChildGameObject("Button_Right/buttonBkR");

            EquipUpgradeWin = Root.FindChildGameObject("EquipUpgradeWin");
            // The slider and the sprite sit on the same LevelAddBar object; the sprite is used
            // only to switch off collider auto-resizing in SetShengJiBarCollider.
            _mShengJiBar = EquipUpgradeWin.FindChildGameObject("LevelAddBar").GetComponent<UISlider>();
            _mShengJiBarSprite = EquipUpgradeWin.FindChildGameObject("LevelAddBar").GetComponent<UISprite>();
            _mBarMoveTeXiao = EquipUpgradeWin.FindChildGameObject("LevelAddBar/Slider/Thumb/BarMoveTeXiao");
            _LowInfor_Upgrade = EquipUpgradeWin.FindChildGameObject("LowInfor");
            _MaxLevelTip_Upgrade = EquipUpgradeWin.FindChildGameObject("MaxLevelTip");
            _RoleLevelLimitTip_Upgrade = EquipUpgradeWin.FindChildGameObject("RoleLevelLimitTip");
            _EquipIcon_Upgrade = EquipUpgradeWin.FindChildGameObject("EquipIcon");
            _Level_Upgrade = EquipUpgradeWin.FindChildGameObject("Level");
            _EquipDesc_Upgrade = EquipUpgradeWin.FindChildGameObject("EquipDesc");
            _Property_Upgrade = EquipUpgradeWin.FindChildGameObject("Property");
            _UpgradeNum_Upgrade = EquipUpgradeWin.FindChildGameObject("UpgradeNum/L_Value");
            _Cost_Upgrade = EquipUpgradeWin.FindChildGameObject("Cost/L_Value");
            _btnComfirmUpgrade = EquipUpgradeWin.FindChildGameObject("btn_Confirm");

            EquipAdvanceWin = Root.FindChildGameObject("EquipAdvanceWin");
            _icon_Adv = EquipAdvanceWin.FindChildGameObject("subd_Icon");
            _icon_Next_Adv = EquipAdvanceWin.FindChildGameObject("subd_Icon_Next");
            _midInfo_Adv = EquipAdvanceWin.FindChildGameObject("subd_MidInfor");
            _qualityInfo_Adv = _midInfo_Adv.FindChildGameObject("Quality");
            _property_Adv = _midInfo_Adv.FindChildGameObject("Property");
            _specialFact_Adv = _midInfo_Adv.FindChildGameObject("SpecialFact");
            _fact_adv = _specialFact_Adv.FindChildGameObject("txt_Fact");
            _factNext_adv = _specialFact_Adv.FindChildGameObject("txt_Fact_Next");
            _btnFactInfo_adv = _specialFact_Adv.FindChildGameObject("btn_FactInfo");
            _lowInfor_adv = EquipAdvanceWin.FindChildGameObject("subd_LowInfo");
            _materialCost_adv = _lowInfor_adv.FindChildGameObject("MaterialCost");
            _crystalCost_adv = _lowInfor_adv.FindChildGameObject("CrystalCost");
            _arrow0 = EquipAdvanceWin.FindChildGameObject("Arrows1");
            _arrow1 = EquipAdvanceWin.FindChildGameObject("Quality/Arrows");
            _arrow2 = EquipAdvanceWin.FindChildGameObject("Property/Arrows");
            _btnConfirm_adv = EquipAdvanceWin.FindChildGameObject("btn_Confirm");
            // The fact popup is found under Root, not under the advance window, so it is not
            // hidden when the advance window is switched off.
            _factInforWin_adv = Root.FindChildGameObject("FactInformationWin");
            _factTitle_adv = _factInforWin_adv.FindChildGameObject("txt_Title");
            _factContent_adv = _factInforWin_adv.FindChildGameObject("txt_Content");
            _factClose_adv = _factInforWin_adv.FindChildGameObject("BK1");
            _btnSource_adv = EquipAdvanceWin.FindChildGameObject("BtnSource");

            AddButtonEvent();

            // Subscribing here, and not in onShow, means the replies are handled for as long as
            // the view exists; EventRemove undoes it on close and on destroy.
            EventResgit();
        }

        /// <summary>
        /// Expects param to be an object array: [0] a bool (true for upgrade), [1] the Equipment,
        /// and an optional [2] List&lt;Equipment&gt; for arrow navigation.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            object[] ps = param as object[];
            _isUpgrade = (bool)ps[0];
            Equipment temp = ps[1] as Equipment;
            // Without equipment it returns before anything is refreshed, so the panel keeps
            // whatever it showed before.
            if (temp == null)
                return;
            // The list is only replaced when a third element is given, so a show without one keeps
            // the previous list.
            if (ps.Length > 2)
            {
                _equipList = ps[2] as List<Equipment>;
            }

            _selectedEquip = temp;
            _initEquipLv = _selectedEquip.Level;
            // Reads the first property, so the equipment needs at least one entry in
            // ItemProperties.
            _initEquipProperty = _selectedEquip.ItemProperties[0].Amount;
            _advanceCfg = CfgGenericity<EquipmentCfg>.GetAllList().Find(s => s.GroupID == _selectedEquip.EquipmentCfg.GroupID && s.Quality == _selectedEquip.EquipmentCfg.Quality + 1);

            // Both tab values are set before the listener below is attached again.
            _tab_Upgrade.GetComponent<UIToggle>().value = _isUpgrade;
            _tab_Advance.GetComponent<UIToggle>().value = !_isUpgrade;

            // A fresh list replaces the old one, so repeated shows do not add OnTapStateChange
            // twice; only the upgrade tab is watched, and its value alone sets the mode.
            _tab_Upgrade.GetComponent<UIToggle>().onChange = new List<EventDelegate>();
            EventDelegate.Add(_tab_Upgrade.GetComponent<UIToggle>().onChange, OnTapStateChange);

            UpdatePanel(_isUpgrade);
        }

        /// <summary>
        /// Unsubscribes and, if the equipment info panel is open, refreshes it so that it shows any
        /// level or quality changed here.
        /// </summary>
        protected override void onDestroy()
        {
            EventRemove();
            EquipInfoPanel panel = ViewManager.Ins.GetView<EquipInfoPanel>();
            if (panel != null && panel.IsShow == true)
            {
                panel.Refresh();
            }
        }

        protected override void onInit()
        { 
        }

        /// <summary>
        /// Must be paired with EventRemove; each handler refills this panel, so one left attached
        /// after destroy would touch released UI.
        /// </summary>
        void EventResgit()
        {
            Singleton<EquipmentMgr>.Instance.OnSEquipUpgradeEvent += OnSEquipUpgrade;
            Singleton<EquipmentMgr>.Instance.OnSEquipAdvanceEvent += OnSEquipAdvance;

            RoleEvent.FoodChanged += OnShuiTelvarelChanged;
        }

        /// <summary>
        /// Runs when RoleEvent.FoodChanged fires: it refills the current tab and then shows a
        /// one-level preview below level 100, whatever tab is open.
        /// </summary>
        private void OnShuiTelvarelChanged(long arg)
        {
            UpdatePanel(_isUpgrade);
            if (_selectedEquip.Level < 100)
                ShowShengJiInfos(1);
            // FillUpgrade sets the bar in a later frame through SetBarSteps, which resets it and
            // moves it to one step when at least two steps exist, so this zero can be replaced.
            _mShengJiBar.value = 0;
        }

        void EventRemove()
        {
            Singleton<EquipmentMgr>.Instance.OnSEquipUpgradeEvent -= OnSEquipUpgrade;
            Singleton<EquipmentMgr>.Instance.OnSEquipAdvanceEvent -= OnSEquipAdvance;

            RoleEvent.FoodChanged -= OnShuiTelvarelChanged;
        }

        /// <summary>
        /// Runs once from Awake; the close and confirm buttons get the shared press animation,
        /// while the arrows and the popup background use plain click listeners.
        /// </summary>
        void AddButtonEvent()
        {
            PublicFunExt.AttachButtonAnimation(_btnClose, new List<EventDelegate> 
            {
                new EventDelegate(OnClickClose)
            });

            UIEventListener.Get(_btnLeftArrow).onClick = OnClickLeftArrow;
            UIEventListener.Get(_btnRightArrow).onClick = OnClickRightArrow;
            PublicFunExt.AttachButtonAnimation(_btnComfirmUpgrade, new List<EventDelegate> 
            {
                new EventDelegate(OnClickEnhance)
            });
            // In NGUI, setting the slider's value from code also raises onChange, so programmatic
            // moves in SetBarSteps and OnShuiTelvarelChanged refresh the preview as well.
            _mShengJiBar.onChange = new List<EventDelegate>
            { 
                new EventDelegate(OnMove_ShengJiBar)
            };
            PublicFunExt.AttachButtonAnimation(_btnConfirm_adv, new List<EventDelegate> 
            {
                new EventDelegate(OnClickAdvance)
            });
            PublicFunExt.AttachButtonAnimation(_btnFactInfo_adv, new List<EventDelegate> 
            {
                new EventDelegate(OnClickFactInfor)
            });          
            UIEventListener.Get(_factClose_adv).onClick = new UIEventListener.VoidDelegate((go) =>
            {
                ShowFactInformation(false);
            });
            // Opens the item-source panel at the alert layer for the selected equipment's advance
            // material id.
            UIEventListener.Get(_btnSource_adv).onClick = new UIEventListener.VoidDelegate((btn) => {

                Singleton<AudioMgr>.Instance.PlayClickButton();

                int itemId = _selectedEquip.EquipmentCfg.AdvanceGoodId;
                ViewManager.Ins.ShowView<ItemGetPanel>(LAYER_ALERT, itemId);
            });

            _mShengJiBar.onDragFinished += OnBarDragFinised;
        }

        /// <summary>
        /// Switch to Upgrade or Advance
        /// </summary>
        void UpdatePanel(bool isUpgrade = true)
        {
            // Only the chosen window is activated, and its contents fill over the next frames
            // through the coroutine, not in this call.
            if (isUpgrade)
            {
                EquipAdvanceWin.SetActive(false);
                EquipUpgradeWin.SetActive(true);

                // Called before the fill so that collider auto-resizing is already off when
                // FillUpgrade changes the slider.
                SetShengJiBarCollider();
                StartCoroutine(FillUpgrade());
            }
            else
            {
                EquipAdvanceWin.SetActive(true);
                EquipUpgradeWin.SetActive(false);

                StartCoroutine(FillAdvance());
            }

            // Arrow visibility follows the selected equipment's position, found by reference: left
            // needs an earlier entry, right a later one, and a missing entry (index -1) hides
            // both.
            if (_equipList != null)
            {
                int curIndex = _equipList.FindIndex(t => t == _selectedEquip);
                _btnLeftArrow.SetActive(curIndex > 0);
                _btnRightArrow.SetActive(curIndex >= 0 && curIndex < _equipList.Count - 1);
            }
        }

        /// <summary>
        /// Fills the upgrade window in stages; in a Unity coroutine each yield of a plain value
        /// resumes on the next frame, so sprite lookup, child lookup and label filling run on
        /// separate frames.
        /// </summary>
        private IEnumerator FillUpgrade()
        {
            Equipment equip = _selectedEquip;
            EquipmentCfg cfg = equip.EquipmentCfg;
            Dictionary<int, EquipUpgradeCfgNew> upCfgs = global::cfg.CfgGenericity<EquipUpgradeCfgNew>.GetAll();
            SItemProperty property = equip.ItemProperties[0];

            _MaxLevelTip_Upgrade.SetActive(false);
            _RoleLevelLimitTip_Upgrade.SetActive(false);

            string qualityAtlas;
            string qualityIcon;
            equip.GetBorderSprite(out qualityAtlas, out qualityIcon);
            // The first yield: StartCoroutine runs the code above it at once, and everything below
            // it runs in later frames.
            yield return true;

            UISprite equipIcon = _EquipIcon_Upgrade.GetComponent<UISprite>();
            UISprite equipQulityIcon = _EquipIcon_Upgrade.FindChildGameObject("EquipQulityIcon").GetComponent<UISprite>();
            UILabel equipIconLevel = _EquipIcon_Upgrade.FindChildGameObject("L_Level").GetComponent<UILabel>();
            UILabel equipName = _EquipIcon_Upgrade.FindChildGameObject("L_Name").GetComponent<UILabel>();

            UILabel level_Now = _Level_Upgrade.FindChildGameObject("L_Value").GetComponent<UILabel>();
            UILabel level_After = _Level_Upgrade.FindChildGameObject("L_ValueAfter").GetComponent<UILabel>();
            UILabel level_Add = _Level_Upgrade.FindChildGameObject("L_ValueAdd").GetComponent<UILabel>();
            GameObject level_arrow = _Level_Upgrade.FindChildGameObject("Arrows");

            UILabel property_Now = _Property_Upgrade.FindChildGameObject("L_Value").GetComponent<UILabel>();
            UILabel property_After = _Property_Upgrade.FindChildGameObject("L_ValueAfter").GetComponent<UILabel>();
            UILabel property_Add = _Property_Upgrade.FindChildGameObject("L_ValueAdd").GetComponent<UILabel>();
            GameObject property_arrow = _Property_Upgrade.FindChildGameObject("Arrows");

            yield return true;

            equipIcon.spriteName = cfg.IconName;
            equipQulityIcon.spriteName = qualityIcon;
            equipIconLevel.text = equip.Level.ToString();
            equipName.text = cfg.Name;
            level_Now.text = equip.Level.ToString();
            _Property_Upgrade.GetComponent<UILabel>().text = property.Type.GetDesc();
            // The current value comes from Equipment.PropAtLevel, while the gains below are
            // measured against TotalProAmount.
            property_Now.text = Equipment.PropAtLevel(_selectedEquip).ToString();
            yield return true;

            // Level 100 is the full level for this panel, and ShowShengJiInfos and
            // OnShuiTelvarelChanged use the same bound.
            if (equip.Level < 100)
            {
                _LowInfor_Upgrade.SetActive(true);
                level_arrow.SetActive(true);
                property_arrow.SetActive(true);

                level_After.gameObject.SetActive(true);
                // Default preview is one level up until the slider is moved.
                level_After.text = (equip.Level + 1).ToString();
                level_Add.gameObject.SetActive(true);
                level_Add.text = "(" + (1).ToString() + ")";
                property_After.gameObject.SetActive(true);
                property_Add.gameObject.SetActive(true);

                int proNew = PropertyAfterAddLevel(equip, 1);
                property_After.text = proNew.ToString();
                // The bracketed gain is the new value minus TotalProAmount, e.g. 170 against 150
                // shows (20).
                property_Add.text = "(" + (proNew - _selectedEquip.TotalProAmount).ToString() + ")";

                bool isQualityLimit;
                bool isRoleLvLimit;
                // Also stores the allowed level count in _mMaxCanAdd for SetBarSteps below.
                _mMaxCanAdd = GetMaxCanAddLevel(out isQualityLimit, out isRoleLvLimit);

                // While a limit applies, every "after" widget is hidden and only the matching tip
                // remains.
                if (isQualityLimit || isRoleLvLimit)
                {
                    _LowInfor_Upgrade.SetActive(false);
                    level_After.gameObject.SetActive(false);
                    level_Add.gameObject.SetActive(false);
                    level_arrow.SetActive(false);
                    property_After.gameObject.SetActive(false);
                    property_Add.gameObject.SetActive(false);
                    property_arrow.SetActive(false);

                    _RoleLevelLimitTip_Upgrade.SetActive(!isQualityLimit && isRoleLvLimit);

                    // Role level whose equipment cap exceeds the current level; 0 means no config
                    // row allows more, and the tip then says the equipment cannot be upgraded
                    // further.
                    int NextRoleLevel = FindEquipCanUpdateLevel(equip.Level);

                    if (NextRoleLevel == 0)
                    {
                        _RoleLevelLimitTip_Upgrade.GetComponent<UILabel>().text = string.Format("已经不能再升级");
                    }
                    else
                    {
                        _RoleLevelLimitTip_Upgrade.GetComponent<UILabel>().text = string.Format("指挥官{0}级后装备可继续升级", NextRoleLevel);
                    }

                    _MaxLevelTip_Upgrade.SetActive(isQualityLimit);
                }
                else
                {
                    // Slider steps are set only when at least one level is affordable; otherwise
                    // the slider keeps its previous step count.
                    if (Singleton<RoleMgr>.Instance.LiangShi - CountUpgradeCost(equip, 1) >= 0)
                    {
                        SetBarSteps(_mMaxCanAdd);
                    }
                }
            }
            else
            {
                // At level 100 or above, only the full-level tip stays visible.
                _LowInfor_Upgrade.SetActive(false);
                _MaxLevelTip_Upgrade.SetActive(true);

                property_After.gameObject.SetActive(false);
                property_Add.gameObject.SetActive(false);
                level_Add.gameObject.SetActive(false);
                level_After.gameObject.SetActive(false);
                level_arrow.SetActive(false);
                property_arrow.SetActive(false);
            }
        }

        /// <summary>
        /// Walks the role level configs in the order GetAllList returns them and returns the CfgId
        /// of the first row whose EquipLevelLimit exceeds curLevel, e.g. caps 10, 20, 30 with
        /// curLevel 15 give the id of the cap-20 row. CfgId is the key GetMaxCanAddLevel looks a
        /// role level up by, which is why the tip shows it as a role level.
        /// </summary>
        int FindEquipCanUpdateLevel(int curLevel)
        {
            int roleLv = Singleton<RoleMgr>.Instance.Level;

            foreach (RoleUpLevelCfg item in CfgGenericity<RoleUpLevelCfg>.GetAllList())
            {
                if (item.EquipLevelLimit > curLevel)
                    return item.CfgId;
            }

            return 0;
        }

        /// <summary>
        /// The "next quality" widgets, collected again on each FillAdvance so that one loop can
        /// show or hide them all together.
        /// </summary>
        private List<GameObject> disableAtTopQualityList = new List<GameObject>();

        /// <summary>
        /// Fills the advance window over several frames: current icon and stats first, then either
        /// the next-quality preview with its material and crystal cost or, at top quality, the
        /// preview hidden.
        /// </summary>
        private IEnumerator FillAdvance()
        {
            disableAtTopQualityList.Clear();

            Equipment equip = _selectedEquip;
            // Upgrade row for the current group and level; its Per and Add scale the next
            // quality's base value further down.
            EquipUpgradeCfgNew upCfgs = global::cfg.CfgGenericity<EquipUpgradeCfgNew>.Get(EquipUpgradeCfgNew.GetConfigID(equip.EquipmentCfg.GroupID, equip.Level));
            EquipmentCfg cfg = equip.EquipmentCfg;
            SItemProperty property = equip.ItemProperties[0];

            bool isTopQuality = false;
            _advanceCfg = CfgGenericity<EquipmentCfg>.GetAllList().Find(s => s.GroupID == _selectedEquip.EquipmentCfg.GroupID && s.Quality == _selectedEquip.EquipmentCfg.Quality + 1);
            // The equipment counts as top quality when it is at or past EQ_VINCARNATUM, has no
            // advance material id, or has no next-quality config in its group.
            isTopQuality = equip.Quality >= EQuality.EQ_VINCARNATUM || equip.EquipmentCfg.AdvanceGoodId == 0 || _advanceCfg == null;


            string qualityAtlas;
            string qualityIcon;
            equip.GetBorderSprite(out qualityAtlas, out qualityIcon);
            yield return true;

            UISprite equipIcon = _icon_Adv.FindChildGameObject("Icon").GetComponent<UISprite>();
            UISprite equipQulityIcon = _icon_Adv.FindChildGameObject("Kuang").GetComponent<UISprite>();
            UILabel equipIconLevel = _icon_Adv.FindChildGameObject("Level").GetComponent<UILabel>();
            UILabel equipName = _icon_Adv.FindChildGameObject("L_Name").GetComponent<UILabel>();

            UISprite equipIconNext = _icon_Next_Adv.FindChildGameObject("Icon").GetComponent<UISprite>();
            UISprite equipQulityIconNext = _icon_Next_Adv.FindChildGameObject("Kuang").GetComponent<UISprite>();
            UILabel equipIconLevelNext = _icon_Next_Adv.FindChildGameObject("Level").GetComponent<UILabel>();
            UILabel equipNameNext = _icon_Next_Adv.FindChildGameObject("L_Name").GetComponent<UILabel>();

            UILabel quality_Now = _qualityInfo_Adv.FindChildGameObject("L_Value").GetComponent<UILabel>();
            UILabel quality_After = _qualityInfo_Adv.FindChildGameObject("L_ValueAfter").GetComponent<UILabel>();
            UILabel quality_Add = _qualityInfo_Adv.FindChildGameObject("L_ValueAdd").GetComponent<UILabel>();

            UILabel property_Now = _property_Adv.FindChildGameObject("L_Value").GetComponent<UILabel>();
            UILabel property_After = _property_Adv.FindChildGameObject("L_ValueAfter").GetComponent<UILabel>();
            UILabel property_Add = _property_Adv.FindChildGameObject("L_ValueAdd").GetComponent<UILabel>();

            UILabel matCost = _materialCost_adv.FindChildGameObject("txt_MaterialCost").GetComponent<UILabel>();
            UISprite matKuang = _materialCost_adv.FindChildGameObject("MaterialIcon/Kuang").GetComponent<UISprite>();
            UILabel crysCost = _crystalCost_adv.FindChildGameObject("txt_CrystalCost").GetComponent<UILabel>();
            UISprite crysIcon = _crystalCost_adv.FindChildGameObject("CrystalIcon").GetComponent<UISprite>();

            GameObject MaxQuality = EquipAdvanceWin.FindChildGameObject("MAXQuality");
            GameObject LevelLimt = EquipAdvanceWin.FindChildGameObject("LevelLimit");

            yield return true;

            equipIcon.spriteName = cfg.IconName;
            equipQulityIcon.spriteName = qualityIcon;
            equipIconLevel.text = equip.Level.ToString();
            equipName.text = cfg.Name;
            quality_Now.text = ((int)equip.Quality).ToString();
            _property_Adv.GetComponent<UILabel>().text = property.Type.GetDesc();
            property_Now.text = Equipment.PropAtLevel(_selectedEquip).ToString();

            // An empty privilege name shows a placeholder text and hides the info button, because
            // there is no fact to explain.
            bool isPriviliege = !string.IsNullOrEmpty(equip.EquipmentCfg.PrivilegeAttributeName);
            String attributeName = isPriviliege ? equip.EquipmentCfg.PrivilegeAttributeName : "无";

            _btnFactInfo_adv.SetActive(isPriviliege);
            Common.ShowTextAsPinZhi(_fact_adv.GetComponent<UILabel>(), attributeName, (int)equip.Quality);

            bool canQualityAddByLevel = false;
            bool isRoleLvLim;
            // The first out value is true once the equipment level has reached its quality's
            // threshold, e.g. threshold 20 with level 25 gives true, while level 15 gives false
            // and shows the "after level 20" tip.
            GetAdvanceCondition(out canQualityAddByLevel,out isRoleLvLim);

            // Exactly one of the three is shown: the top-quality tip, the level-limit tip, or the
            // cost panel.
            MaxQuality.SetActive(isTopQuality);
            LevelLimt.SetActive(!canQualityAddByLevel && !isTopQuality);
            _lowInfor_adv.SetActive(canQualityAddByLevel && !isTopQuality);

            EquipmentCfg curCfg = CfgGenericity<EquipmentCfg>.Get(_selectedEquip.CfgId);

            UILabel txtLevelLimit = LevelLimt.GetComponent<UILabel>();
            // The threshold is read from Consts.EquipQualityLevel, indexed by the current quality.
            txtLevelLimit.text = string.Format("装备{0}级后可继续进阶", global::cfg.Consts.EquipQualityLevel[curCfg.Quality]);
            yield return true;
            
            disableAtTopQualityList.Add(_icon_Next_Adv);
            disableAtTopQualityList.Add(quality_After.gameObject);
            disableAtTopQualityList.Add(quality_Add.gameObject);
            disableAtTopQualityList.Add(property_After.gameObject);
            disableAtTopQualityList.Add(property_Add.gameObject);
            disableAtTopQualityList.Add(_factNext_adv.gameObject);
            disableAtTopQualityList.Add(_arrow0.gameObject);
            disableAtTopQualityList.Add(_arrow1.gameObject);
            disableAtTopQualityList.Add(_arrow2.gameObject);
            yield return true;

            // Below top quality, the preview compares the same equipment at the same level with
            // one quality higher.
            if (!isTopQuality)
            {
                foreach (var go in disableAtTopQualityList)
                {
                    go.SetActive(true);
                }

                equip.GetBorderSprite(out qualityAtlas, out qualityIcon);

                equipIconNext.spriteName = cfg.IconName;
                // The next frame's sprite name is built from the next config's quality through
                // GetQualityIcon.
                equipQulityIconNext.spriteName = GetQualityIcon(_advanceCfg.Quality);
                equipIconLevelNext.text = equip.Level.ToString();
                equipNameNext.text = cfg.Name;
                quality_After.text = ((int)equip.Quality + 1).ToString();
                quality_Add.text = "(+" + (1).ToString() + ")";

                int proNew;
                // At level 0 the preview is the next quality's base value; otherwise the base is
                // scaled by the current level's row, e.g. AddProVal 100, Per 0.5 and Add 20 give
                // (int)(100 * 1.5 + 20) = 170.
                if (equip.Level == 0)
                {
                    proNew = _advanceCfg.AddProVal;
                }
                else
                {
                    proNew = (int)(_advanceCfg.AddProVal * (upCfgs.Per + 1) + upCfgs.Add);
                }
                property_After.text = proNew.ToString();
                property_Add.text = "(+" + (proNew - _selectedEquip.TotalProAmount).ToString() + ")";
                Common.ShowTextAsPinZhi(_factNext_adv.GetComponent<UILabel>(), equip.EquipmentCfg.PrivilegeAttributeName, (int)equip.Quality + 1);

                // A material missing from the backpack counts as 0.
                int materualNum = 0;
                if (Singleton<BackpackMgr>.Instance.Items.ContainsKey(equip.EquipmentCfg.AdvanceGoodId))
                {
                    ItemBase imaterial = Singleton<BackpackMgr>.Instance.Items[equip.EquipmentCfg.AdvanceGoodId];
                    materualNum = imaterial.Count;
                }

                matCost.text = string.Format("{0}/{1}", materualNum, _advanceCfg.AdvanceGoodCount);

                // The confirm button is enabled only when the material count meets the required
                // count; LiangShi is checked later, in OnClickAdvance.
                Common.EnableButton(materualNum >= _advanceCfg.AdvanceGoodCount,
                    _btnConfirm_adv.transform.Find("Animation/UISlicedSprite").GetComponent<UISprite>(),
                    _btnConfirm_adv.transform.Find("Animation/UILabel").GetComponent<UILabel>(),
                    _btnConfirm_adv.GetComponent<BoxCollider>());

                UIProgressBar progressBar = _materialCost_adv.FindChildGameObject("Progress").GetComponent<UIProgressBar>();
                // Float division gives the fill ratio, e.g. 3 held of 5 needed gives 0.6.
                progressBar.value = (float)materualNum / _advanceCfg.AdvanceGoodCount;
                GoodsCfg materialCfg = CfgGenericity<GoodsCfg>.Get(_selectedEquip.EquipmentCfg.AdvanceGoodId);
                // The material's frame follows the material's own goods quality.
                matKuang.spriteName = GetItemQualityFrame(materialCfg.Quality);

                // The crystal cost is only displayed here; it is not compared with the balance.
                crysCost.text = equip.EquipmentCfg.AdvanceCost.ToString();

                yield return true;
            }
            else
            {
                // At top quality the whole preview set is hidden.
                foreach (var go in disableAtTopQualityList)
                {
                    go.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows or hides the fact popup; when opening, it lists each quality's privilege name,
        /// colored by that quality, followed by the skill description.
        /// </summary>
        private void ShowFactInformation(bool isShow)
        {
            _factInforWin_adv.SetActive(isShow);

            if (isShow == false)
                return;

            Common.ShowTextAsPinZhi(_factTitle_adv.GetComponent<UILabel>(),
                _selectedEquip.EquipmentCfg.PrivilegeAttributeName,
                (int)_selectedEquip.Quality);
            
            string content = string.Empty;
            // i + 1 walks the qualities from 1 up to the value of EQ_VINCARNATUM; qualities with
            // no config in the group are skipped.
            for (int i = 0; i < (int)EQuality.EQ_VINCARNATUM; i++)
            {
                EquipmentCfg temp = CfgGenericity<EquipmentCfg>.GetAllList().Find(s => s.GroupID == _selectedEquip.EquipmentCfg.GroupID && s.Quality == i + 1);
                if (temp == null)
                    continue;
                else
                {
                    string name = string.Format("{0}:\n\n", temp.PrivilegeAttributeName);
                    content += Common.GetColorStringAsPinZhi(i + 1, name);
                    content += temp.PrivilegeSkill.Desc + "\n\n\n";
                }
            }
            // The scroll view is reset after the text is replaced so the popup opens at the top of
            // the new content.
            _factContent_adv.GetComponent<UILabel>().text = content;

            ((UIScrollView)_factContent_adv.transform.parent.GetComponent<UIScrollView>()).ResetPosition();
        }

        /// <summary>
        /// Show the infomation of equip you can get while this upgrade.
        /// </summary>
        /// <param name="levelAdd">The number you want to upgrade the equip</param>
        private void ShowShengJiInfos(int levelAdd)
        {
            Equipment equip = _selectedEquip;
            EquipmentCfg cfg = equip.EquipmentCfg;

            UILabel level_Now = _Level_Upgrade.FindChildGameObject("L_Value").GetComponent<UILabel>();
            UILabel level_After = _Level_Upgrade.FindChildGameObject("L_ValueAfter").GetComponent<UILabel>();
            UILabel level_Add = _Level_Upgrade.FindChildGameObject("L_ValueAdd").GetComponent<UILabel>();

            UILabel property_Now = _Property_Upgrade.FindChildGameObject("L_Value").GetComponent<UILabel>();
            UILabel property_After = _Property_Upgrade.FindChildGameObject("L_ValueAfter").GetComponent<UILabel>();
            UILabel property_Add = _Property_Upgrade.FindChildGameObject("L_ValueAdd").GetComponent<UILabel>();

            // Same full-level bound as FillUpgrade; at or above it only the full-level alert is
            // shown.
            if (equip.Level < 100)
            {
                _LowInfor_Upgrade.SetActive(true);

                level_After.text = (equip.Level + levelAdd).ToString();
                level_Add.text = "(+" + levelAdd.ToString() + ")";

                int proNew = PropertyAfterAddLevel(equip, levelAdd);
                property_After.text = proNew.ToString();
                property_Add.text = "(+" + (proNew - _selectedEquip.TotalProAmount).ToString() + ")";

                // The cost is cumulative, from the current level to the target level, as
                // CountUpgradeCost computes it.
                int cost = CountUpgradeCost(equip, levelAdd);
                UILabel l_value = _Cost_Upgrade.GetComponent<UILabel>();
                l_value.text = cost.ToString();
                // Shown in red when the cost exceeds the role's LiangShi, otherwise in white.
                if (cost > Singleton<RoleMgr>.Instance.LiangShi)
                {
                    l_value.color = new Color32(240, 66, 60, 255);
                }
                else
                {
                    l_value.color = Color.white;
                }

                _UpgradeNum_Upgrade.GetComponent<UILabel>().text = levelAdd.ToString();

                bool isRoleLvLim;
                bool isQualityLim;
                // Only refreshes _mMaxCanAdd; both limit flags are discarded here.
                _mMaxCanAdd = GetMaxCanAddLevel(out isQualityLim, out isRoleLvLim);
            }
            else
            {
                _LowInfor_Upgrade.SetActive(false);
                _MaxLevelTip_Upgrade.SetActive(false);
                AlertBox.Show("装备已满级");
            }
        }

        /// <summary>
        /// The cap is the EquipLevelLimit of the role's RoleUpLevelCfg row; the result is the cap
        /// minus the equipment level, or 0 with isRoleLvLimit set once that level has reached the
        /// cap. Example: cap 40 and level 35 give 5. With a role level of 0 or below the cap stays
        /// 0, so the equipment is always limited. The result is also stored in _mMaxCanAdd.
        /// </summary>
        private int GetMaxCanAddLevel(out bool isQualityLimit, out bool isRoleLvLimit)
        {
            int curRoleLevel = 0;
            isRoleLvLimit = false;

            if (Singleton<RoleMgr>.Instance.Level > 0)
            {
                RoleUpLevelCfg roleUpLvCfg = CfgGenericity<RoleUpLevelCfg>.Get(Singleton<RoleMgr>.Instance.Level);
                curRoleLevel = roleUpLvCfg.EquipLevelLimit;
            }
            else
            {
                Debug.LogError("指挥官等级小于等于0");
            }

            isQualityLimit = false;

            if (_selectedEquip.Level >= curRoleLevel)
            {
                isRoleLvLimit = true;
                _mMaxCanAdd = 0;
            }
            else
            {
                isRoleLvLimit = false;
                _mMaxCanAdd = curRoleLevel - _selectedEquip.Level;
            }

            return _mMaxCanAdd;
        }

        /// <summary>
        /// The threshold is the current quality's entry in EquipQualityLevel; the reachable level
        /// is the smaller of the role cap and that threshold, and the result is that level minus
        /// the equipment level, or 0. Example: cap 30, threshold 40 and level 30 give min 30,
        /// difference 0, and isRoleLvLimit true because the cap is below the threshold.
        /// </summary>
        private int GetAdvanceCondition(out bool isQualityLimit, out bool isRoleLvLimit)
        {
            int curRoleLevel = 0;
            int canUpgradeQuality = 0;
            isRoleLvLimit = false;

            if (Singleton<RoleMgr>.Instance.Level > 0)
            {
                RoleUpLevelCfg roleUpLvCfg = CfgGenericity<RoleUpLevelCfg>.Get(Singleton<RoleMgr>.Instance.Level);
                curRoleLevel = roleUpLvCfg.EquipLevelLimit;
            }
            else
            {
                Debug.LogError("指挥官等级小于等于0");
            }

            EquipmentCfg itemCfg = CfgGenericity<EquipmentCfg>.Get(_selectedEquip.CfgId);
            canUpgradeQuality = cfg.Consts.EquipQualityLevel[itemCfg.Quality];
            // True once the equipment level has reached the quality's threshold, which is when
            // FillAdvance offers advancing.
            isQualityLimit = canUpgradeQuality <= _selectedEquip.Level;
            bool isRoleLvLess = curRoleLevel < canUpgradeQuality;

            int canUpgradeLv = isRoleLvLess ? curRoleLevel : canUpgradeQuality;
            int c = canUpgradeLv - _selectedEquip.Level;

            if (c > 0)
            {
                _mMaxCanAdd = c;
            }
            else
            {
                isRoleLvLimit = isRoleLvLess;
                _mMaxCanAdd = 0;
            }

            return _mMaxCanAdd;
        }

        /// <summary>
        /// The parameter hides the field of the same name. It counts up from one level and stops at
        /// the first count the role cannot pay, then sets count + 1 steps so that step k means k
        /// levels. Example: 5 allowed and 3 affordable give 4 steps and a start value of 1/3, which
        /// OnMove_ShengJiBar maps to 1 level. With nothing affordable there is one step and the
        /// value stays 0.
        /// </summary>
        private void SetBarSteps(int _mMaxCanAdd)
        {
            _mShengJiBar.value = 0;
            _mRealMaxCanAdd = 0;
            for (int i = 1; i <= _mMaxCanAdd; i++)
            {
                if (Singleton<RoleMgr>.Instance.LiangShi - CountUpgradeCost(_selectedEquip, i) >= 0)
                {
                    _mRealMaxCanAdd = i;
                }
                else
                    break;
            }
            _mShengJiBar.numberOfSteps = _mRealMaxCanAdd + 1;
            if (_mShengJiBar.numberOfSteps >= 2 && _mShengJiBar.value == 0)
            {
                _mShengJiBar.value = 1f / (_mShengJiBar.numberOfSteps - 1);
            }
            SetShengJiBarCollider();
        }

        /// <summary>
        /// Acts only when auto-resizing is on: it switches it off and calls Update once so the
        /// sprite applies the change; later calls do nothing.
        /// </summary>
        private void SetShengJiBarCollider()
        {
            if (_mShengJiBarSprite.autoResizeBoxCollider == true)
            {
                _mShengJiBarSprite.autoResizeBoxCollider = false;
                _mShengJiBarSprite.Update();
            }
        }

        #region 按钮事件

        /// <summary>
        /// Events are removed before the view is destroyed and its parent view is shown again.
        /// </summary>
        void OnClickClose()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            EventRemove();
            ViewManager.GetInstance().DestroyThenShowParent(typeof(EquipEnhancePanel));
        }

        /// <summary>
        /// Finds the position by Id and moves one back; UpdatePanel shows this arrow only when an
        /// earlier entry exists.
        /// </summary>
        void OnClickLeftArrow(GameObject go)
        {
            int curIndex = _equipList.FindIndex(t => t.Id == _selectedEquip.Id);
            _selectedEquip = _equipList[curIndex - 1];

            UpdatePanel(_isUpgrade);
        }

        /// <summary>
        /// Moves one forward; UpdatePanel shows this arrow only when a later entry exists.
        /// </summary>
        void OnClickRightArrow(GameObject go)
        {
            int curIndex = _equipList.FindIndex(t => t.Id == _selectedEquip.Id);
            _selectedEquip = _equipList[curIndex + 1];

            UpdatePanel(_isUpgrade);
        }

        /// <summary>
        /// Maps the slider to a level count of floor(value * (steps - 1)), at least 1; e.g. 4 steps
        /// at value 2/3 give 2 levels. When even one level is unaffordable the count is fixed at 1,
        /// and equipment at max level is ignored.
        /// </summary>
        void OnMove_ShengJiBar()
        {
            if (_selectedEquip.IsMaxLv)
                return;

            if (Singleton<RoleMgr>.Instance.LiangShi - CountUpgradeCost(_selectedEquip, 1) >= 0)
            {
                int temp = (int)(_mShengJiBar.value * (_mShengJiBar.numberOfSteps - 1));
                temp = temp == 0 ? 1 : temp;
                _mLevelAddNum = temp;
            }
            else
            {
                _mLevelAddNum = 1;
            }

            ShowShengJiInfos(_mLevelAddNum);
            SetShengJiBarCollider();
        }

        void OnBarDragFinised()
        {

        }

        /// <summary>
        /// Needs a slider choice first; the affordability check uses the cost label written by
        /// ShowShengJiInfos, and a shortfall offers to open the crystal purchase shop.
        /// </summary>
        void OnClickEnhance()
        {
            if (_mLevelAddNum <= 0)
                return;

            int cost = int.Parse(_Cost_Upgrade.GetComponent<UILabel>().text);
            if (Singleton<RoleMgr>.Instance.LiangShi < cost)
            {
                MessageBoxShort.Show("水晶不足，是否购买？", () =>
                {
                    ViewManager.Ins.ShowView<UIShopBuyCurrency>(500, UIShopBuyCurrency.CurrencyType.Crystal);
                });
                return;
            }
            // Send enhance to server
            _tempEnEquipProp = Equipment.PropAtLevel(_selectedEquip);
            // The property is recorded just before this call for the gain tip, and the level count
            // is kept for the tip after sending.
            Singleton<EquipmentMgr>.Instance.UpgradeEquip(_selectedEquip.Id, _mLevelAddNum);
            mAddLevel = _mLevelAddNum;
        }

        /// <summary>
        /// Checks only the crystal cost here; the material requirement is enforced by FillAdvance
        /// disabling the confirm button.
        /// </summary>
        void OnClickAdvance()
        {
            int cost = _selectedEquip.EquipmentCfg.AdvanceCost;
            if (Singleton<RoleMgr>.Instance.LiangShi < cost)
            {
                MessageBoxShort.Show("水晶不足，是否购买？", () =>{
                    ViewManager.Ins.ShowView<UIShopBuyCurrency>(500, UIShopBuyCurrency.CurrencyType.Crystal);
                });
                return;
            }

            _tempAdEquipProp = Equipment.PropAtLevel(_selectedEquip);
            // Send advance to server
            Singleton<EquipmentMgr>.Instance.EquipAdvance(_selectedEquip.Id);
        }

        /// <summary>
        /// The upgrade tab's value alone decides the mode, and the panel is rebuilt for it.
        /// </summary>
        void OnTapStateChange()
        {
            _isUpgrade = _tab_Upgrade.GetComponent<UIToggle>().value;

            UpdatePanel(_isUpgrade);
        }

        void OnClickFactInfor()
        {
            ShowFactInformation(true);
        }
        #endregion

        #region 消息响应

        /// <summary>
        /// An EquipId of 0 marks a failed upgrade. On success it shows the level gain and the
        /// property gain measured against the value recorded before the request, then refills only
        /// the upgrade window.
        /// </summary>
        void OnSEquipUpgrade(SEquipUpgrade msg)
        {
            if (msg.EquipId == 0)
            {
                AlertBox.Show("强化失败！");
                return;
            }
            Equipment equip = Singleton<EquipmentMgr>.Instance[msg.EquipId];
            string name = equip.EquipmentCfg.Name;
            string levelAfter = msg.Lv.ToString();
            string levelChange = string.Format("等级 + {0}", mAddLevel);
            int afterEnProp = Equipment.PropAtLevel(equip);

            string propChange = string.Format(equip.PropDesc + " + {0}", afterEnProp - _tempEnEquipProp);

            UIWordsTips.InParam param = new UIWordsTips.InParam();
            param.title = UIWordsTips.TitleEnum.Upgrade;
            param.values = new string[2] { levelChange, propChange };

            ViewManager.Ins.ShowView<UIWordsTips>(800, param);

            StartCoroutine(FillUpgrade());
        }

        /// <summary>
        /// Builds the quality frame sprite name, e.g. quality 3 gives "ZhuangBei3".
        /// </summary>
        public string GetQualityIcon(int quality)
        {
            return "ZhuangBei" + quality;
        }

        /// <summary>
        /// An EquipId of 0 marks a failed advance. On success the panel is rebuilt first, then a
        /// tip shows the new quality and the property gain measured against the value recorded
        /// before the request.
        /// </summary>
        void OnSEquipAdvance(SEquipAdvance msg)
        {
            if (msg.EquipId == 0)
            {
                AlertBox.Show("进阶失败！");
                return;
            }
            Equipment equip = Singleton<EquipmentMgr>.Instance[msg.EquipId];
            string name = equip.EquipmentCfg.Name;
            string qualityAfter = ((int)equip.Quality).ToString();

            UpdatePanel(_isUpgrade);

            string qualityChange = string.Format("品质  {0}", (int)equip.Quality);

            string propChange = string.Format(equip.PropDesc + "{0}", equip.TotalProAmount - _tempAdEquipProp);

            UIWordsTips.InParam param = new UIWordsTips.InParam();
            param.title = UIWordsTips.TitleEnum.Advance;
            param.values = new string[2] { qualityChange, propChange };

            ViewManager.Ins.ShowView<UIWordsTips>(800, param);

        }
        #endregion

        #region 消息辅助函数

        /// <summary>
        /// Calculate upgrade level time cost
        /// </summary>
        /// <param name="curEquipInfo">Operated item</param>
        /// <param name="addLevel">The level number you will add</param>
        /// <returns></returns>
        int CountUpgradeCost(Equipment curEquipInfo, int addLevel)
        {
            // Zero or negative counts cost nothing.
            if (addLevel <= 0)
                return 0;
            int cost = 0;
            // Cost is the difference between the cumulative CurrencyCost of the group's rows at
            // the target level and at the current level, e.g. 1200 at level 8 minus 300 at level 5
            // is 900 for 3 levels; level 0 logs an error and returns 0.
            if (curEquipInfo.Level != 0)
            {
                cost = CfgGenericity<EquipUpgradeCfgNew>.Get(EquipUpgradeCfgNew.GetConfigID(curEquipInfo.EquipmentCfg.GroupID, curEquipInfo.Level + addLevel)).CurrencyCost
                     - CfgGenericity<EquipUpgradeCfgNew>.Get(EquipUpgradeCfgNew.GetConfigID(curEquipInfo.EquipmentCfg.GroupID, curEquipInfo.Level)).CurrencyCost;
            }
            else
            {
                GameDebug.LogError("Current Equip Level is 0, Which is uncorrect!!");
            }
            return cost;
        }

        /// <summary>
        /// 计算某等级装备加级后的属性
        /// </summary>
        /// <param name="equip">装备</param>
        /// <param name="addLevel">增加等级</param>
        /// <returns></returns>
        int PropertyAfterAddLevel(Equipment equip, int addLevel)
        {
            // Uses the group's row at the target level: (int)(AddProVal * (Per + 1)) + Add, e.g.
            // 100, 0.5 and 20 give 170; with no row at that level it logs and returns 0.
            EquipmentCfg cfg = equip.EquipmentCfg;
            EquipUpgradeCfgNew upCfgs = global::cfg.CfgGenericity<EquipUpgradeCfgNew>.Get(EquipUpgradeCfgNew.GetConfigID(equip.EquipmentCfg.GroupID, equip.Level + addLevel));
            if (upCfgs == null)
            {
                Debug.LogError("Can't Find This Cfg In EquipUpgradeCfgNew! [upCfgs = null]");
                return 0;
            }
            int proNew = (int)(cfg.AddProVal * (upCfgs.Per + 1)) + upCfgs.Add;
            return proNew;
        }

        #endregion
    }
}
