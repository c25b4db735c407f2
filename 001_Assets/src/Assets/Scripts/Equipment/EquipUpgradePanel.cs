/*
 * Shows one piece of equipment and lets the player either upgrade it by consuming up to four other
 * equipments or recast its first property. Awake must run first: Find caches the child objects,
 * then the server events and click handlers are wired. onShow then stores an EquipUpgradeInfo
 * whose Target, Costs, ChangeList and IsRecast fields drive UpdatePanel. UpdatePanel refills the
 * equipment block and the arrows, then shows either the recast or the upgrade sub-panel. Upgrade
 * and recast requests go through the EquipmentMgr singleton, and the recast reply returns through
 * its event to refresh the target. The four cost slots are reached by reflection on their field
 * names, so the _costN and _equipN fields must keep that naming.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using cfg;
using Assets.Scripts.Public;
using Assets.Scripts.Tips;
using UnityEngine;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;

namespace Assets.Scripts.Equipment
{
    /// <summary>
    ///     装备升级面板
    /// </summary>
    public class EquipUpgradePanel : View
    {
        #region 控件

        private GameObject _equipIcon;
        private GameObject _equipBorder;
        private GameObject _equipName;
        private GameObject _equipBaseVal;
        private GameObject _equipRequireLv;
        private GameObject _equipDesc;
        private GameObject _equipLv;

        /// <summary>
        /// Only one of the two privilege-hero blocks is active at a time; FillEquipInfo picks it
        /// from the equipment config.
        /// </summary>
        private GameObject _noPrivilegeHero;
        private GameObject _privilegeHero;
        private GameObject _heroIcon;
        private GameObject _heroName;
        private GameObject _heroSKillName;
        private GameObject _heroSkillDesc;
        private GameObject _skillHeroTip;

        /// <summary>
        /// Effect under the equipment icon, turned on by a recast reply and off again one frame
        /// later.
        /// </summary>
        private GameObject _teXiao;
        private GameObject _currentLv;
        private GameObject _currentAddBase;
        private GameObject _currentAddExtra;
        private GameObject _upgradeLv;
        private GameObject _upgradeAddBase;
        private GameObject _upgradeAddExtra;
        private GameObject _upgradePreview;
        private GameObject _upgradeArrows;
        private GameObject _expTxt;
        private GameObject _expYellowBar;
        private GameObject _expGreenBar;

        private GameObject _upgradeItems;
        private GameObject _maxLv;
        //四个装备位置
        private GameObject _equip1;
        /// <summary>
        /// This field, its Icon, Border, Lv and Add siblings, and the same groups for slots 2 to 4
        /// are looked up by name in ResetCost and FillCostEquips, so renaming any of them makes
        /// that slot silently skipped.
        /// </summary>
        private GameObject _cost1;
        private GameObject _cost1Icon;
        private GameObject _cost1Border;
        private GameObject _cost1Lv;
        private GameObject _cost1Add;

        private GameObject _equip2;
        private GameObject _cost2;
        private GameObject _cost2Icon;
        private GameObject _cost2Border;
        private GameObject _cost2Lv;
        private GameObject _cost2Add;

        private GameObject _equip3;
        private GameObject _cost3;
        private GameObject _cost3Icon;
        private GameObject _cost3Border;
        private GameObject _cost3Lv;
        private GameObject _cost3Add;

        private GameObject _equip4;
        private GameObject _cost4;
        private GameObject _cost4Icon;
        private GameObject _cost4Border;
        private GameObject _cost4Lv;
        private GameObject _cost4Add;

        /// <summary>
        /// Buttons are wired once in AddClickEvents, except confirm, whose handler is attached or
        /// cleared by ToggleConfirmBtn on every upgrade refresh.
        /// </summary>
        private GameObject _quickChoose;
        private GameObject _confirm;
        private GameObject _close;
        private GameObject _tip;

        private GameObject _upgradeInfoPanel;

        private GameObject _recastPanel;
        /// <summary>
        /// Labels are cached directly as UILabel components because FillRecast and OnSEquipRecast
        /// write them often.
        /// </summary>
        private UILabel _propertyMin;
        private UILabel _propertyMax;
        private UILabel _propertyCurrent;
        private UILabel _costAmount;
        private GameObject _maxProperty;
        private GameObject _recastConfirm;
        private GameObject _recastTips;

        private GameObject _leftArrow;
        private GameObject _rightArrow;

        private GameObject _tabUpgrade;
        private GameObject _tabRecast;
        private GameObject _upgradeTeXiao;

        #endregion

        #region VO

        /// <summary>
        /// Passed to Utils.PlayPiaoZi by PlayUpgradePiaoZi as property name to amount pairs.
        /// </summary>
        private readonly Dictionary<string, int> _upgradeDic = new Dictionary<string, int>();
        /// <summary>
        /// Holds one entry per recast reply: the first property's type name mapped to how much its
        /// amount changed since the previous value.
        /// </summary>
        private readonly Dictionary<string, int> _recastPiaoZi = new Dictionary<string, int>();
        /// <summary>
        /// Shared state for every fill method and handler; it stays null until onShow receives an
        /// EquipUpgradeInfo, so clicks before that would dereference null.
        /// </summary>
        private EquipUpgradeInfo _info;
        /// <summary>
        /// Target's level captured when the panel is shown or when the arrows switch to another
        /// target.
        /// </summary>
        private int _orLv;
        /// <summary>
        /// First property amount before the next recast; OnSEquipRecast subtracts it from the new
        /// amount to get the floating delta, then overwrites it.
        /// </summary>
        private int _orProperty;
        /// <summary>
        /// Exp snapshots recorded by DoSendMsg and reset by OnArrowClick.
        /// </summary>
        private int _orCurrentExp;
        private int _orAddExp;
        /// <summary>
        /// Cleared by DoSendMsg and set back by SetConfirmOk after 0.5 s, so repeated taps in that
        /// window send nothing.
        /// </summary>
        private bool _canClick = true;
        #endregion

        #region 构造函数

        /// <summary>
        /// Unity builds this component itself, so all setup lives in Awake and onShow instead of
        /// here.
        /// </summary>
        public EquipUpgradePanel()
        {
            
        }

        #endregion

        #region 初始化

        /// <summary>
        /// Paths are relative to this panel's transform; if a child is missing, Transform.Find
        /// returns null and reading gameObject throws, so the prefab hierarchy must match these
        /// names.
        /// </summary>
        private void Find()
        {
            _tabRecast = transform.Find("Tab/Recast").gameObject;
            _tabUpgrade = transform.Find("Tab/Upgrade").gameObject;
            _quickChoose = transform.Find("UpgradeInfoPanel/UpgradeItems/QuickChooseBtn").gameObject;
            _confirm = transform.Find("UpgradeInfoPanel/UpgradeItems/ConfirmBtn").gameObject;
            _close = transform.Find("Close").gameObject;
            _tip = transform.Find("UpgradeInfoPanel/UpgradeTip").gameObject;
            _leftArrow = transform.Find("LeftArrow").gameObject;
            _rightArrow = transform.Find("RightArrow").gameObject;

            //装备属性
            _equipBaseVal = transform.Find("EquipInfoPanel/EquipBaseVal").gameObject;
            _equipBorder = transform.Find("EquipInfoPanel/EquipBorder").gameObject;
            _equipDesc = transform.Find("EquipInfoPanel/EquipDesc").gameObject;
            _equipIcon = transform.Find("EquipInfoPanel/EquipIcon").gameObject;
            _equipName = transform.Find("EquipInfoPanel/EquipName").gameObject;
            _equipRequireLv = transform.Find("EquipInfoPanel/EquipRequireLv").gameObject;
            _equipLv = transform.Find("EquipInfoPanel/EquipLv").gameObject;
            // Recast effect, found under the icon rather than the panel root.
            _teXiao = _equipIcon.transform.Find("TeXiao_ZhuangBeiChongZhu").gameObject;

            _heroIcon = transform.Find("EquipInfoPanel/PrivilegeHero/Hero/HeroIcon").gameObject;
            _heroName = transform.Find("EquipInfoPanel/PrivilegeHero/Hero/HeroName").gameObject;
            _heroSKillName = transform.Find("EquipInfoPanel/PrivilegeHero/SkillName").gameObject;
            _heroSkillDesc = transform.Find("EquipInfoPanel/PrivilegeHero/SkillDesc").gameObject;
            _privilegeHero = transform.Find("EquipInfoPanel/PrivilegeHero").gameObject;
            _skillHeroTip = transform.Find("EquipInfoPanel/PrivilegeHero/Hero/SkillTip").gameObject;
            _noPrivilegeHero = transform.Find("EquipInfoPanel/NoPrivilegeHero").gameObject;

            //升级界面属性
            _currentAddBase = transform.Find("UpgradeInfoPanel/Current/BaseVal").gameObject;
            _currentAddExtra = transform.Find("UpgradeInfoPanel/Current/AddExtraVal").gameObject;
            _currentLv = transform.Find("UpgradeInfoPanel/Current/Lv").gameObject;
            _upgradeLv = transform.Find("UpgradeInfoPanel/UpgradePreview/Lv").gameObject;
            _upgradeAddBase = transform.Find("UpgradeInfoPanel/UpgradePreview/BaseVal").gameObject;
            _upgradeAddExtra = transform.Find("UpgradeInfoPanel/UpgradePreview/AddExtraVal").gameObject;
            _upgradePreview = transform.Find("UpgradeInfoPanel/UpgradePreview").gameObject;
            _upgradeArrows = transform.Find("UpgradeInfoPanel/ArrowSprite").gameObject;

            //经验
            _expTxt = transform.Find("UpgradeInfoPanel/UpgradeItems/Exp/ExpTxt").gameObject;
            _expYellowBar = transform.Find("UpgradeInfoPanel/UpgradeItems/Exp/ExpYellowBar").gameObject;
            _expGreenBar = transform.Find("UpgradeInfoPanel/UpgradeItems/Exp/ExpGreenBar").gameObject;

            _upgradeItems = transform.Find("UpgradeInfoPanel/UpgradeItems").gameObject;
            _maxLv = transform.Find("UpgradeInfoPanel/MaxLv").gameObject;

            // Slot objects are resolved relative to UpgradeItems, so they move with that
            // container.
            _equip1 = _upgradeItems.transform.Find("Equip1").gameObject;
            _cost1 = _upgradeItems.transform.Find("Equip1/Item").gameObject;
            _cost1Border = _upgradeItems.transform.Find("Equip1/Item/ItemBorder").gameObject;
            _cost1Add = _upgradeItems.transform.Find("Equip1/Add").gameObject;
            _cost1Icon = _upgradeItems.transform.Find("Equip1/Item/ItemIcon").gameObject;
            _cost1Lv = _upgradeItems.transform.Find("Equip1/Item/ItemLv").gameObject;
            _equip2 = _upgradeItems.transform.Find("Equip2").gameObject;
            _cost2 = _upgradeItems.transform.Find("Equip2/Item").gameObject;
            _cost2Border = _upgradeItems.transform.Find("Equip2/Item/ItemBorder").gameObject;
            _cost2Add = _upgradeItems.transform.Find("Equip2/Add").gameObject;
            _cost2Icon = _upgradeItems.transform.Find("Equip2/Item/ItemIcon").gameObject;
            _cost2Lv = _upgradeItems.transform.Find("Equip2/Item/ItemLv").gameObject;
            _equip3 = _upgradeItems.transform.Find("Equip3").gameObject;
            _cost3 = _upgradeItems.transform.Find("Equip3/Item").gameObject;
            _cost3Border = _upgradeItems.transform.Find("Equip3/Item/ItemBorder").gameObject;
            _cost3Add = _upgradeItems.transform.Find("Equip3/Add").gameObject;
            _cost3Icon = _upgradeItems.transform.Find("Equip3/Item/ItemIcon").gameObject;
            _cost3Lv = _upgradeItems.transform.Find("Equip3/Item/ItemLv").gameObject;
            _equip4 = _upgradeItems.transform.Find("Equip4").gameObject;
            _cost4 = _upgradeItems.transform.Find("Equip4/Item").gameObject;
            _cost4Border = _upgradeItems.transform.Find("Equip4/Item/ItemBorder").gameObject;
            _cost4Add = _upgradeItems.transform.Find("Equip4/Add").gameObject;
            _cost4Icon = _upgradeItems.transform.Find("Equip4/Item/ItemIcon").gameObject;
            _cost4Lv = _upgradeItems.transform.Find("Equip4/Item/ItemLv").gameObject;

            _upgradeInfoPanel = transform.Find("UpgradeInfoPanel").gameObject;
            _recastPanel = transform.Find("RecastPanel").gameObject;

            // Recast widgets are resolved relative to RecastPanel.
            _propertyMin = _recastPanel.transform.Find("PropertyRange/Min/Txt").GetComponent<UILabel>();
            _propertyMax = _recastPanel.transform.Find("PropertyRange/Max/Txt").GetComponent<UILabel>();
            _propertyCurrent = _recastPanel.transform.Find("CurrentProperty/Txt").GetComponent<UILabel>();
            _costAmount = _recastPanel.transform.Find("Actions/LiangShi/Amount").GetComponent<UILabel>();
            _recastConfirm = _recastPanel.transform.Find("Actions/Confirm").gameObject;
            _recastTips = _recastPanel.transform.Find("Tips").gameObject;
            _maxProperty = _recastPanel.transform.Find("MaxProperty").gameObject;
            _upgradeTeXiao = transform.Find("UpgradeInfoPanel/TeXiao_ZhuangBeiQiangHua").gameObject;
        }

        /// <summary>
        /// Returns early when the recast tab is already selected, so a repeat click does not
        /// redraw. Otherwise it swaps both Select markers, sets IsRecast on the shared info and
        /// redraws.
        /// </summary>
        private void OnTabRecastClick(GameObject obj)
        {
            var select = _tabRecast.transform.Find("Select").gameObject;

            if (select.activeSelf)
            {
                return;
            }

            select.SetActive(true);
            _tabUpgrade.transform.Find("Select").gameObject.SetActive(false);
            // UpdatePanel reads this flag to choose the sub-panel, so it must be set before the
            // call.
            _info.IsRecast = true;
            UpdatePanel();
        }

        /// <summary>
        /// Mirror of OnTabRecastClick for the upgrade tab; it clears IsRecast before redrawing.
        /// </summary>
        private void OnTabUpgradeClick(GameObject obj)
        {
            var select = _tabUpgrade.transform.Find("Select").gameObject;

            if (select.activeSelf)
            {
                return;
            }

            select.SetActive(true);
            _tabRecast.transform.Find("Select").gameObject.SetActive(false);
            _info.IsRecast = false;
            UpdatePanel();
        }

        /// <summary>
        /// 添加事件处理
        /// </summary>
        private void AddEvents()
        {
            Singleton<EquipmentMgr>.Instance.OnSEquipUpgradeEvent += OnSEquipUpgrade;
            Singleton<EquipmentMgr>.Instance.OnSEquipRecastEvent += OnSEquipRecast;
        }

        /// <summary>
        /// 移除事件处理
        /// </summary>
        private void RemoveEvents()
        {
            Singleton<EquipmentMgr>.Instance.OnSEquipUpgradeEvent -= OnSEquipUpgrade;
            Singleton<EquipmentMgr>.Instance.OnSEquipRecastEvent -= OnSEquipRecast;
        }

        /// <summary>
        /// 添加点击事件
        /// </summary>
        private void AddClickEvents()
        {
            // AttachButtonAnimation takes a list of delegates and runs them on click; close and
            // tip buttons use it instead of UIEventListener.
            _close.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(() => OnCloseClick(_close)) });
            _tip.AttachButtonAnimation(new List<EventDelegate>
            {
                new EventDelegate(() => OnTipClick(_tip))
            });
            //重新选择
            UIEventListener.Get(_cost1Add).onClick += OnAddClick;
            // All four Add buttons share one handler because any of them opens the same selection
            // panel.
            UIEventListener.Get(_cost2Add).onClick += OnAddClick;
            UIEventListener.Get(_cost3Add).onClick += OnAddClick;
            UIEventListener.Get(_cost4Add).onClick += OnAddClick;
            //一键选择
            UIEventListener.Get(_quickChoose).onClick += OnQuickChooseClick;
            //左右箭头
            UIEventListener.Get(_leftArrow).onClick += s => OnArrowClick(s, true);
            // Both arrows share OnArrowClick; the lambda fixes the direction, and true means left.
            UIEventListener.Get(_rightArrow).onClick += s => OnArrowClick(s, false);
            // Also makes each whole slot, not just its Add button, open the selection panel.
            AddEquipClick();
            UIEventListener.Get(_tabRecast).onClick += OnTabRecastClick;
            UIEventListener.Get(_tabUpgrade).onClick += OnTabUpgradeClick;
        }

        private void OnSEquipUpgrade(SEquipUpgrade msg)
        {
        }

        /// <summary>
        /// Waits the given number of seconds, hides the upgrade effect, then plays floating text
        /// from _upgradeDic.
        /// </summary>
        private IEnumerator PlayUpgradePiaoZi(float delay)
        {
            yield return new WaitForSeconds(delay);
            _upgradeTeXiao.SetActive(false);
            Utils.PlayPiaoZi(_upgradeDic);
        }

        #endregion

        /// <summary>
        /// Equipment info and arrows are refreshed in both modes; then exactly one sub-panel is
        /// activated and filled. isReset only reaches FillUpgrade, where it clears the cost slots.
        /// </summary>
        private void UpdatePanel(bool isReset = false)
        {
            FillEquipInfo();
            InitArrow();
            if (_info.IsRecast)
            {
                _recastPanel.SetActive(true);
                _upgradeInfoPanel.SetActive(false);
                FillRecast();
            }
            else
            {
                _recastPanel.SetActive(false);
                _upgradeInfoPanel.SetActive(true);
                FillUpgrade(isReset);
            }
        }

        /// <summary>
        /// Builds the browse list the same way as OnArrowClick: ChangeList if given, otherwise
        /// every owned equipment, in-use items first and then by descending quality. The arrows are
        /// then set from Target's position in that list.
        /// </summary>
        private void InitArrow()
        {
            var changeList = _info.ChangeList ??
                new List<Equipment>(Singleton<EquipmentMgr>.Instance.Equipments.OrderByDescending(s => s.IsUsing)
                    .ThenByDescending(s => s.Quality));
            var equips = changeList;
            // If Target is not in the list, FindIndex gives -1 and the final branch shows both
            // arrows.
            var index = equips.FindIndex(s => s.Id == _info.Target.Id);
            if (index == 0)
            {
                _leftArrow.SetActive(false);
            }
            else if (index == equips.Count - 1)
            {
                _rightArrow.SetActive(false);
            }
            else
            {
                _leftArrow.SetActive(true);
                _rightArrow.SetActive(true);
            }
        }

        /// <summary>
        /// Fills the recast view from the first entry of Target.ItemProperties, so the target must
        /// have at least one property.
        /// </summary>
        private void FillRecast()
        {
            var e = _info.Target;
            _propertyMax.text = $"{0}";
            _propertyMin.text = $"{0}";
            // Label is the property type's description, a plus sign and the amount, for example a
            // description followed by "+35".
            _propertyCurrent.text = $"{e.ItemProperties[0].Type.GetDesc()}+{e.ItemProperties[0].Amount}";
            // Attached here, so it happens every time the recast view is filled, rather than once
            // in AddClickEvents.
            _recastTips.AttachButtonAnimation(new List<EventDelegate> { new EventDelegate(() => OnRecastTipsClick(_recastTips)) });
            var select = _tabRecast.transform.Find("Select").gameObject;
            select.SetActive(true);
            // An equipment already at its maximum property shows the MaxProperty badge instead of
            // the action row.
            ShowMaxProperty(!e.IsMaxProperty);
        }

        private void OnRecastTipsClick(GameObject obj)
        {
            // Opens the shared tips view with a fixed-size image chosen by atlas and sprite name.
            ViewManager.Ins.ShowView<PanelTips>(param: new PanelTipsInfo
            {
                Height = 359,
                Width = 501,
                ContentAtlas = "ZhuangBeiChongZhuTIPS",
                ContentSprite = "ZhuangBeiChongZhuTIPS"
            });
        }

        /// <summary>
        /// Keeps exactly one of the two objects visible: true shows the recast actions, false shows
        /// the max-property badge.
        /// </summary>
        private void ShowMaxProperty(bool isShow)
        {
            _recastPanel.transform.Find("Actions").gameObject.SetActive(isShow);
            _recastPanel.transform.Find("MaxProperty").gameObject.SetActive(!isShow);
        }

        /// <summary>
        /// A reply whose item has CfgId 0 counts as a failed recast: a message is shown and nothing
        /// on the panel changes.
        /// </summary>
        private void OnSEquipRecast(SEquipRecast msg)
        {
            if (msg.Item.CfgId == 0)
            {
                Common.ShowMany(new List<string> { "重铸失败，请再次尝试。" });
                return;
            }
            // Re-reads the target from the manager by id, so later reads of _info.Target see the
            // updated properties.
            _info.Target = Singleton<EquipmentMgr>.Instance[msg.Item.Id];
            _propertyCurrent.text = $"{_info.Target.ItemProperties[0].Type.GetDesc()}+{_info.Target.ItemProperties[0].Amount}";
            FillEquipInfo();
            _recastPiaoZi.Clear();
            // Worked example: if _orProperty was 120 and the new amount is 135, the entry becomes
            // 15. The next line then makes 135 the base for the following recast.
            _recastPiaoZi[_info.Target.ItemProperties[0].Type.ToString()] = _info.Target.ItemProperties[0].Amount - _orProperty;
            _orProperty = _info.Target.ItemProperties[0].Amount;
            _teXiao.SetActive(true);
            ShowMaxProperty(!_info.Target.IsMaxProperty);
            StartCoroutine(PlayRecastPiaoZi(1));
        }

        /// <summary>
        /// Yielding a plain object makes Unity resume on the next frame, so the recast effect shows
        /// for one frame. After that, the coroutine waits delay seconds before the floating text
        /// plays.
        /// </summary>
        private IEnumerator PlayRecastPiaoZi(float delay)
        {
            yield return true;
            _teXiao.SetActive(false);
            yield return new WaitForSeconds(delay);
            Utils.PlayPiaoZi(_recastPiaoZi);
        }

        /// <summary>
        /// Empties the four cost slots visually by hiding each Item and showing its Add button. It
        /// returns at once for a max-level target, whose slot area ShowMaxLv hides anyway.
        /// </summary>
        private void ResetCost()
        {
            if (_info.Target.IsMaxLv)
            {
                return;
            }
            for (var i = 0; i < 4; i++)
            {
                var type = GetType();
                // Field names are built as _cost1 to _cost4 and _cost1Add to _cost4Add; a name
                // that finds no field is simply skipped.
                var fieldInfo = type.GetField($"_cost{i + 1}", BindingFlags.Instance | BindingFlags.NonPublic);
                var fieldInfo1 = type.GetField($"_cost{i + 1}Add", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    ((GameObject)fieldInfo.GetValue(this)).SetActive(false);
                }
                if (fieldInfo1 != null)
                {
                    ((GameObject)fieldInfo1.GetValue(this)).SetActive(true);
                }
            }
        }

        /// <summary>
        /// Fills the current level and property, then either shows the max-level state or refreshes
        /// slots, exp bar, confirm button and preview.
        /// </summary>
        private void FillUpgrade(bool isReset)
        {
            var e = _info.Target;
            var cfg = e.EquipmentCfg;
            var itemProperty = e.ItemProperties[0];
            var lv = _currentLv.GetComponent<UILabel>();
            var add = _currentAddBase.GetComponent<UILabel>();
            var addExtra = _currentAddExtra.GetComponent<UILabel>();
            var select = _tabUpgrade.transform.Find("Select").gameObject;
            select.SetActive(true);

            addExtra.text = string.Empty;

            // Current level shows as a plus sign and the number, for example "+3".
            lv.text = $"+{e.Level}";
            add.text = $"{itemProperty.Type.GetDesc()}+{itemProperty.Amount}";

            if (e.IsMaxLv)
            {
                ShowMaxLv();
                ShowUpPreview(false);
            }
            else
            {
                // Order matters on an arrow switch: Costs is null then, so FillCostEquips does
                // nothing. ResetCost, running last, then clears slots that still show the previous
                // target's costs.
                FillCostEquips();
                InitExpBar();
                ToggleConfirmBtn();
                CalculateNextLvs();
                if (isReset)
                {
                    ResetCost();
                }
            }
        }

        /// <summary>
        /// Fills the left-hand equipment block. The config is looked up by Target.CfgId through
        /// CfgGenericity, and the border sprite comes from the equipment itself.
        /// </summary>
        private void FillEquipInfo()
        {
            var equipIcon = _equipIcon.GetComponent<UISprite>();
            var equipBorder = _equipBorder.GetComponent<UISprite>();
            var equipName = _equipName.GetComponent<UILabel>();
            var equipBaseVal = _equipBaseVal.GetComponent<UILabel>();
            var requireLv = _equipRequireLv.GetComponent<UILabel>();
            var desc = _equipDesc.GetComponent<UILabel>();

            var heroIcon = _heroIcon.GetComponent<UISprite>();
            var heroName = _heroName.GetComponent<UILabel>();
            var heroSkillName = _heroSKillName.GetComponent<UILabel>();
            var heroSkillDesc = _heroSkillDesc.GetComponent<UILabel>();
            var skillHeroTip = _skillHeroTip.GetComponent<UILabel>();

            var e = _info.Target;
            var cfg = CfgGenericity<EquipmentCfg>.Get(e.CfgId);

            Utils.SetSprite(equipIcon, cfg.Icon, cfg.IconName);
            string spriteName, atlasName;
            e.GetBorderSprite(out spriteName, out atlasName);
            Utils.SetSprite(equipBorder, spriteName, atlasName);
            Common.ShowTextAsPinZhi(equipName, cfg.Name, cfg.Quality);
            equipBaseVal.text = e.GetPropertyVal();
            // A level of 0 leaves the label blank, and any other level shows as a plus sign and
            // the number, for example "+2".
            _equipLv.GetComponent<UILabel>().text = e.Level == 0 ? string.Empty : $"+{e.Level}";

            // A nonzero PrivilegeHeroGroupId switches to the hero block, showing the config's
            // PrivilegeHero icon and name.
            if (cfg.PrivilegeHeroGroupId != 0)
            {
                var card = cfg.PrivilegeHero;
                Utils.SetSprite(heroIcon, card.HeroModelCfg.headAtlas, card.HeroModelCfg.headSprite);
                heroName.text = card.Name;
                // Skill name and description are written only when the config has a
                // PrivilegeSkill.
                if (cfg.PrivilegeSkill != null)
                {
                    Common.ShowTextAsPinZhi(heroSkillName, cfg.PrivilegeSkill.Name, cfg.Quality);
                    heroSkillDesc.text = cfg.PrivilegeSkill.Desc;
                }
                // The standard "P" format multiplies by 100 and adds a percent sign under the
                // current culture, so 0.2 shows as a value like 20.00 %.
                skillHeroTip.text = $"专属：{card.Name}佩戴时装备提升的属性提高{cfg.ExtraAttributePercent.ToString(@"P")}。";
                _privilegeHero.SetActive(true);
                _noPrivilegeHero.SetActive(false);
            }
            else
            {
                _privilegeHero.SetActive(false);
                _noPrivilegeHero.SetActive(true);
            }

            // Invariant culture keeps the level digits independent of the device locale.
            requireLv.text = cfg.RequiredLv.ToString(CultureInfo.InvariantCulture);
            desc.text = cfg.Desc;
        }

        /// <summary>
        /// 计算用指定装备吞噬后装备的等级变化
        /// </summary>
        private void CalculateNextLvs()
        {
            // Hidden first so the preview stays hidden on every early return below.
            ShowUpPreview(false);
            if (_info.Costs == null || _info.Costs.Length == 0)
            {
                return;
            }
            var lvVal = _upgradeLv.GetComponent<UILabel>();
            var addVal = _upgradeAddBase.GetComponent<UILabel>();
            var addValExtra = _upgradeAddExtra.GetComponent<UILabel>();
            var upgradeCfgs = _info.Target.EquipmentCfg.UpgradeCfgs;
            var itemProperty = _info.Target.ItemProperties[0];
            // Total exp offered by the chosen costs, summed over each cost's ExpTotal.
            var costTotalExp = _info.Costs.Sum(s => s.ExpTotal);
            //增加的等级数
            var count = 0;
            //因为等级附加的装备属性数值
            var attrVal = 0;
            // Counts further levels, starting one above the current level and going up to the last
            // index of UpgradeCfgs. It stops as soon as attrVal exceeds the offered exp plus the
            // target's current exp.
            for (var i = _info.Target.Level + 1; i < upgradeCfgs.Count; i++)
            {
                attrVal += 0;
                //判断吃经验是否够升级
                if (attrVal > costTotalExp + _info.Target.CurrentExp)
                {
                    break;
                }
                count++;
            }
            // No gained level means there is nothing to preview.
            if (count < 1)
            {
                ShowUpPreview(false);
                return;
            }
            var lv = count + _info.Target.Level;
            // Clamps to the highest key in UpgradeCfgs; for example, Level 3 plus count 5 against
            // a top key of 6 gives 6. Max cannot run on an empty collection here, because count of
            // at least 1 means the loop ran.
            if (lv > upgradeCfgs.Max((s => s.Key)))
            {
                lv = upgradeCfgs.Max((s => s.Key));
            }
            lvVal.text = $"+{lv}";
            addVal.text = $"{itemProperty.Type.GetDesc()}+{_info.Target.ItemProperties[0].Amount}";
            addValExtra.text = $"(+{0})";
            ShowUpPreview(true);
        }

        /// <summary>
        /// Preview block and arrow sprite are always toggled together.
        /// </summary>
        private void ShowUpPreview(bool isShow)
        {
            _upgradePreview.SetActive(isShow);
            _upgradeArrows.SetActive(isShow);
        }

        /// <summary>
        /// Shows the max-level badge and hides the whole cost area, including the confirm button.
        /// </summary>
        private void ShowMaxLv()
        {
            _maxLv.SetActive(true);
            _upgradeItems.SetActive(false);
        }

        /// <summary>
        /// Both bars are zeroed first. Green then shows current/need, and when add is nonzero
        /// yellow shows (current+add)/need. For example, with current 30, need 100 and add 50,
        /// green is 0.3, yellow is 0.8 and the text reads 30+50/100.
        /// </summary>
        private void SetExp(int current, int need, int add)
        {
            var txt = _expTxt.GetComponent<UILabel>();
            var yellow = _expYellowBar.GetComponent<UIProgressBar>();
            var green = _expGreenBar.GetComponent<UIProgressBar>();
            yellow.value = 0;
            green.value = 0;
            if (add == 0)
            {
                green.value = GetBarLength(current, need, 0);
            }
            else
            {
                green.value = GetBarLength(current, need, 0);
                var b = GetBarLength(current, need, add);
                yellow.value = b;
            }
            txt.text = GetExpTxt(current, need, add);
        }

        /// <summary>
        /// Splits the move into duration / deltaTime steps measured at start; for example, 1.5 s at
        /// 0.02 s per frame gives 75 steps, one per frame.
        /// </summary>
        private IEnumerator UpdateProgressBar(UIProgressBar bar, float begin, float end, float duration = 1.5f,
            float delay = 0)
        {
            yield return new WaitForSeconds(delay);
            var times = (int)(duration / Time.deltaTime);
            var progress = (end - begin) / times;
            var add = begin;
            // If end is not above begin, the loop is skipped and the bar jumps straight to end.
            while (add < end)
            {
                add += progress;
                bar.value = add;
                yield return 0;
            }
            // Snaps to end because the float steps can overshoot or fall short.
            bar.value = end;
        }

        /// <summary>
        /// Shows each chosen cost in slot i+1, found by reflection on the _costN field names. Costs
        /// past the fourth find no field and are skipped.
        /// </summary>
        private void FillCostEquips()
        {
            var costEquips = _info.Costs;
            var type = GetType();
            if (costEquips == null || costEquips.Length == 0)
            {
                return;
            }
            for (var i = 0; i < costEquips.Length; i++)
            {
                GameObject icon = null;
                GameObject border = null;
                GameObject lv = null;
                GameObject add = null;
                GameObject item = null;
                var fieldInfo = type.GetField("_cost" + (i + 1) + "Icon", BindingFlags.Instance | BindingFlags.NonPublic);
                var fieldInfo1 = type.GetField("_cost" + (i + 1) + "Border", BindingFlags.Instance | BindingFlags.NonPublic);
                var fieldInfo2 = type.GetField("_cost" + (i + 1) + "Lv", BindingFlags.Instance | BindingFlags.NonPublic);
                var fieldInfo3 = type.GetField("_cost" + (i + 1) + "Add", BindingFlags.Instance | BindingFlags.NonPublic);
                var fieldInfo4 = type.GetField("_cost" + (i + 1), BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    icon = fieldInfo.GetValue(this) as GameObject;
                }
                if (fieldInfo1 != null)
                {
                    border = fieldInfo1.GetValue(this) as GameObject;
                }
                if (fieldInfo2 != null)
                {
                    lv = fieldInfo2.GetValue(this) as GameObject;
                }
                if (fieldInfo3 != null)
                {
                    add = fieldInfo3.GetValue(this) as GameObject;
                }
                if (fieldInfo4 != null)
                {
                    item = fieldInfo4.GetValue(this) as GameObject;
                }
                if (icon != null)
                {
                    var sprite = icon.GetComponent<UISprite>();
                    Utils.SetSprite(sprite, costEquips[i].EquipmentCfg.Icon, costEquips[i].EquipmentCfg.IconName);
                }
                if (border != null)
                {
                    string spriteName, atlasName;
                    var sprite = border.GetComponent<UISprite>();
                    costEquips[i].GetBorderSprite(out spriteName, out atlasName);
                    Utils.SetSprite(sprite, spriteName, atlasName);
                }
                // A cost at level 0 leaves the label as it was instead of writing "+0".
                if (lv != null && costEquips[i].Level != 0)
                {
                    lv.GetComponent<UILabel>().text = $"+{costEquips[i].Level}";
                }
                // Hiding Add and showing Item turns the slot from empty to filled.
                if (add != null)
                {
                    add.SetActive(false);
                }
                if (item != null)
                {
                    item.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Reads the target's CurrentExp and sums ExpTotal over the costs, with 0 when there are
        /// none, then hands both to SetExp.
        /// </summary>
        private void InitExpBar()
        {
            var costEquips = _info.Costs;
            var e = _info.Target;
            var extra = e.CurrentExp;
            var add = 0;
            var eTotal = 0;
            if (costEquips != null && costEquips.Length != 0)
            {
                eTotal = costEquips.Sum(s => s.ExpTotal);
            }
            SetExp(extra, add, eTotal);
        }

        /// <summary>
        /// Uses NGUI color markup so the added part is red, for example "30[FF0000]+50[-]/100".
        /// With add 0 the text is just "30/100".
        /// </summary>
        private static string GetExpTxt(int current, int need, int add = 0)
        {
            return add == 0
                ? $"{current}/{need}"
                : $"{current}[FF0000]+{add}[-]/{need}";
        }

        /// <summary>
        /// Returns 0 when need is 0 to avoid dividing by zero, and clamps to 1 once current+add
        /// reaches need. For example, 30+50 against 100 gives 0.8, and 90+50 gives 1.
        /// </summary>
        private static float GetBarLength(int current, int need, int add)
        {
            return need == 0 ? 0.0f : current + add >= need ? 1 : (current + add) / (float)need;
        }

        /// <summary>
        /// Looks up _equip1 to _equip4 by name and adds the same OnAddClick handler to each.
        /// </summary>
        private void AddEquipClick()
        {
            var type = GetType();
            for (var i = 1; i <= 4; i++)
            {
                var fieldInfo = type.GetField("_equip" + i, BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    var equip = fieldInfo.GetValue(this) as GameObject;
                    UIEventListener.Get(equip).onClick += OnAddClick;
                }
            }
        }

        private void OnCloseClick(GameObject obj)
        {
            // Destroying through ViewManager leads to onDestroy, which unsubscribes from the
            // manager.
            ViewManager.Ins.Destroy<EquipUpgradePanel>();
        }

        /// <summary>
        /// Closes this panel and opens the selection panel with the same _info object, so the
        /// choices made there land in the shared Costs.
        /// </summary>
        private void OnAddClick(GameObject obj)
        {
            ViewManager.Ins.Destroy<EquipUpgradePanel>();
            ViewManager.Ins.ShowView<EquipUpgradeSelectPanel>(param: _info);
        }

        private void OnTipClick(GameObject obj)
        {
            ViewManager.Ins.ShowView<PanelTips>(param: new PanelTipsInfo
            {
                Width = 660,
                Height = 595,
                ContentAtlas = "ZhuangBeiQiangHuaTIPS",
                ContentSprite = "ZhuangBeiQiangHuaTIPS"
            });
        }

        /// <summary>
        /// 快速选择，选择可用
        /// 按经验值，从小到大选择4个
        /// </summary>
        /// <param name="obj"></param>
        private void OnQuickChooseClick(GameObject obj)
        {
            // Picks equipment that is not in use and is not the target, sorted by ascending
            // ExpTotal, at most four. If none qualify, Costs becomes an empty array and
            // ToggleConfirmBtn disables confirm.
            var costEquips = (from s in Singleton<EquipmentMgr>.Instance.Equipments where !s.IsUsing && s != _info.Target select s).OrderBy(s => s.ExpTotal).Take(4).ToArray();
            _info.Costs = costEquips;
            UpdatePanel();
        }

        /// <summary>
        /// 列表中含有的，列表外的，就不显示了。。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="left"></param>
        private void OnArrowClick(GameObject obj, bool left)
        {
            // Same list construction as InitArrow, so the arrow state and the stepping agree on
            // positions.
            var changeList = _info.ChangeList ??
                new List<Equipment>(Singleton<EquipmentMgr>.Instance.Equipments.OrderByDescending(s => s.IsUsing)
                    .ThenByDescending(s => s.Quality));
            var equips = changeList;
            if (equips.Count == 0)
            {
                return;
            }
            var index = equips.FindIndex(s => s.Id == _info.Target.Id);
            var newIndex = left ? index - 1 : index + 1;
            // Stepping past either end only hides that arrow; the target stays unchanged.
            if (newIndex < 0)
            {
                _leftArrow.SetActive(false);
                return;
            }
            if (newIndex >= equips.Count)
            {
                _rightArrow.SetActive(false);
                return;
            }
            _leftArrow.SetActive(true);
            _rightArrow.SetActive(true);
            // Switching targets drops the old costs and captures the new target's level and
            // property before redrawing with reset, so old slots get cleared.
            _info.Target = equips[newIndex];
            _info.Costs = null;
            _orLv = _info.Target.Level;
            _orProperty = _info.Target.ItemProperties[0].Amount;
            UpdatePanel(true);
            // Cleared after the redraw in case a recast effect from the previous target was still
            // showing.
            _teXiao.SetActive(false);
            _orAddExp = 0;
            _orCurrentExp = _info.Target.CurrentExp;
        }

        /// <summary>
        /// Re-opens sending after the delay started by DoSendMsg.
        /// </summary>
        private IEnumerator SetConfirmOk(float delay)
        {
            yield return new WaitForSeconds(delay);
            _canClick = true;
        }

        /// <summary>
        /// This handler is attached only by ToggleConfirmBtn when Costs is non-empty.
        /// </summary>
        private void OnConfirmClick(GameObject obj)
        {
            // Any cost that is already upgraded or of purple quality or higher needs a
            // confirmation box first; DoSendMsg runs only as its callback.
            if (_info.Costs.Any(s => s.Level != 0 || s.Quality >= EnumItemQuality.purple))
            {
                MessageBox.Show(new MessageBoxContext
                {
                    IsHaveBiaoTi = true,
                    BiaoTiAtlas = "ZhuangBeiQiangHuaAtlas",
                    BiaoTiSprite = "TanChuKuang",
                    TitleHeight = 34,
                    TitleWidth = 256,
                    MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>
                    {
                        new MessageBoxContext.MessageBoxContent {TextStr = "您选择作为强化吞噬材料的装"},
                        new MessageBoxContext.MessageBoxContent {TextStr = "备中包含已经强化过的装备或"},
                        new MessageBoxContext.MessageBoxContent {TextStr = "紫色品质以上的装备，是否仍"},
                        new MessageBoxContext.MessageBoxContent {TextStr = "确定强化？"}
                    }
                }, DoSendMsg);
                return;
            }
            DoSendMsg();
        }

        /// <summary>
        /// Sends the target id and every cost id through the manager, records the exp snapshot,
        /// then locks sending for 0.5 s.
        /// </summary>
        private void DoSendMsg()
        {
            if (!_canClick)
            {
                return;
            }
            // Snapshots are taken after the request call, from the objects still held in _info.
            Singleton<EquipmentMgr>.Instance.UpgradeEquip(_info.Target.Id, _info.Costs.Select(s => s.Id));
            _orCurrentExp = _info.Target.CurrentExp;
            _orAddExp = _info.Costs.Sum(s => s.ExpTotal);
            _canClick = false;
            StartCoroutine(SetConfirmOk(0.5f));
        }

        /// <summary>
        /// Enables confirm only when Costs is non-empty. Removing before adding keeps exactly one
        /// subscription across repeated refreshes; the empty case clears every handler by assigning
        /// null.
        /// </summary>
        private void ToggleConfirmBtn()
        {
            var flag = _info.Costs != null && _info.Costs.Length != 0;
            var confirmBtn = _confirm.GetComponent<UIButton>();
            confirmBtn.isEnabled = flag;
            if (flag)
            {
                UIEventListener.Get(_confirm).onClick -= OnConfirmClick;
                UIEventListener.Get(_confirm).onClick += OnConfirmClick;
            }
            else
            {
                UIEventListener.Get(_confirm).onClick = null;
            }
        }

        /// <summary>
        /// Find must come before AddClickEvents, because the handlers are attached to the objects
        /// it caches.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Find();
            AddEvents();
            AddClickEvents();
            // Registers the panel with ViewManager, which also destroys it and opens other views.
            ViewManager.Ins.addView(this);
        }

        protected override void onDestroy()
        {
            RemoveEvents();
        }

        protected override void onInit()
        {
        }

        /// <summary>
        /// Any param that is not an EquipUpgradeInfo is ignored and the panel keeps its previous
        /// state. Otherwise the target's level and property are captured before the first redraw,
        /// which runs without reset.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            var info = param as EquipUpgradeInfo;
            if (info == null)
            {
                return;
            }
            _info = info;
            _orLv = _info.Target.Level;
            _orProperty = _info.Target.ItemProperties[0].Amount;
            UpdatePanel();
        }
    }
}
