/*
 * Shows how far a hero's army can be levelled and what that would gain and cost, then asks HeroMgr
 * to perform the upgrade. onShow stores the HeroInfo passed as param, and Start, the slider and
 * the button handlers all read it. The slider chooses how many levels to add, and ShowUpgradeData
 * previews attack, defense, troop and cost for that choice. The upgrade button either offers the
 * currency shop when LiangShi is short or sends QuestBuDuiShengJi. When HeroMgr raises
 * OnSArmyUpgradeEvent, the display is rebuilt from the hero's data.
 */
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Card;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using cfg;
using Assets.Scripts.Role;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 部队升级面板
    /// </summary>
    public class ArmyLevelUpPanel : View
    {
        private HeroInfo _mSelHeroInfo;
        private UISprite _mArmyIcon;
        private UILabel _mArmyLevelValue;
        private UILabel _mArmyDesc;
        private UILabel _mArmyLevel;
        private UILabel _mArmyLevelAdd;
        private UILabel _mAttack;
        private UILabel _mAttackAdd;
        private UILabel _mDefense;
        private UILabel _mDefenseAdd;
        private UILabel _mHP;
        private UILabel _mHPAdd;       
        private UILabel _mCost;
        private GameObject _mUpgradeBnt;
        private UISlider _mUpgradeNum;
        private int willUpgradeLevelNum;//将要升级的等级
        private UILabel _mLimitTip;
        /// <summary>
        /// Upgrade-only widgets that ShowArmyData hides together once the army level reaches the
        /// cap for the hero's level, and shows again below it.
        /// </summary>
        private List<GameObject> _mListUpgradeObjects = new List<GameObject>();

        #region base
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();
        }

        private void FindObjs()
        {
            UIEventListener.Get(transform.Find("ibtn_Close").gameObject).onClick = OnClose;

            _mArmyIcon = transform.Find("ArmyIcon").GetComponent<UISprite>();
            _mArmyLevelValue = transform.Find("txt_ArmyUpgradeValue").GetComponent<UILabel>();
            _mArmyDesc = transform.Find("txt_ArmyInfoValue").GetComponent<UILabel>();
            _mArmyLevel = transform.Find("txt_LevelValue").GetComponent<UILabel>();
            _mArmyLevelAdd = transform.Find("txt_LevelValueAdd").GetComponent<UILabel>();
            _mAttack = transform.Find("txt_AttackValue").GetComponent<UILabel>();
            _mAttackAdd = transform.Find("txt_AttackValueAdd").GetComponent<UILabel>();
            _mDefense = transform.Find("txt_DefenseValue").GetComponent<UILabel>();
            _mDefenseAdd = transform.Find("txt_DefenseValueAdd").GetComponent<UILabel>();
            _mHP = transform.Find("txt_HPValue").GetComponent<UILabel>();
            _mHPAdd = transform.Find("txt_HPValueAdd").GetComponent<UILabel>();
            _mCost = transform.Find("txt_CostNeedValue").GetComponent<UILabel>();
            _mUpgradeBnt = transform.Find("ibtn_Upgrade").gameObject;
            _mUpgradeNum = transform.Find("sld_huadongtiao").GetComponent<UISlider>();

            _mListUpgradeObjects.Add(_mArmyLevelAdd.gameObject);
            _mListUpgradeObjects.Add(_mAttackAdd.gameObject);
            _mListUpgradeObjects.Add(_mDefenseAdd.gameObject);
            _mListUpgradeObjects.Add(_mHPAdd.gameObject);
            _mListUpgradeObjects.Add(transform.Find("ArmyLevelArrow").gameObject);
            _mListUpgradeObjects.Add(transform.Find("AttackArrow").gameObject);
            _mListUpgradeObjects.Add(transform.Find("DefenseArrow").gameObject);
            _mListUpgradeObjects.Add(transform.Find("HPArrow").gameObject);
            _mListUpgradeObjects.Add(transform.Find("sld_huadongtiao").gameObject);
            _mListUpgradeObjects.Add(transform.Find("txt_CostNeedKey").gameObject);
            _mListUpgradeObjects.Add(transform.Find("GoldIcon").gameObject);
            _mListUpgradeObjects.Add(transform.Find("txt_CostNeedValue").gameObject);
            _mListUpgradeObjects.Add(transform.Find("ibtn_Upgrade").gameObject);
            _mListUpgradeObjects.Add(transform.Find("GoldIconBk").gameObject);

            _mLimitTip = transform.Find("txt_Tip").GetComponent<UILabel>();

            EventDelegate.Add(_mUpgradeNum.onChange, OnUpgradeNumChange);
            UIEventListener.Get(_mUpgradeBnt).onClick = OnUpgrade;
        }

        private void AddDelegate()
        {
            Singleton<HeroMgr>.Instance.OnSArmyUpgradeEvent += OnArmyUpgrade;
        }

        private void RemoveDelegate()
        {
            Singleton<HeroMgr>.Instance.OnSArmyUpgradeEvent -= OnArmyUpgrade;
        }

        /// <summary>
        /// Maps the slider to 1 through (cap - current) levels. With cap 10 and army level 6 there
        /// are 4 steps: value 0 gives 0 + 1 = 1 level and value 1 gives 3 + 1 = 4.
        /// </summary>
        private void OnUpgradeNumChange()
        {
            int maxArmyLevel = CfgGenericity<BuDuiShengJiYueShuCfg>.Get(_mSelHeroInfo.Level).ArmyLevel;
            int steps = (int)((maxArmyLevel - _mSelHeroInfo.ArmyLevel - 1) * _mUpgradeNum.value);
            willUpgradeLevelNum = steps + 1;
            ShowUpgradeData();
        }

        private void OnUpgrade(GameObject go)
        {
            int level = 0;
            level = _mSelHeroInfo.ArmyLevel + willUpgradeLevelNum;

            // Cost table entries are keyed by 1000 plus army level, and the price is the gap
            // between the target and current entries; from level 6, adding 2 levels reads keys
            // 1008 and 1006.
            int cfgLevel = 1000 + level;
            int cfgSelf = 1000 + _mSelHeroInfo.ArmyLevel;
            int cost = CfgGenericity<BuDuiShengJiCfg>.Get(cfgLevel).CurrencyCost - CfgGenericity<BuDuiShengJiCfg>.Get(cfgSelf).CurrencyCost;
            // Affordability is checked against LiangShi; a shortfall opens a confirm box instead
            // of sending the request.
            if (cost > Singleton<RoleMgr>.Instance.LiangShi)
            {
                MessageBoxContext m = new MessageBoxContext();
                MessageBoxContext.MessageBoxContent p = new MessageBoxContext.MessageBoxContent();
                p.TextStr = "粮食不足，是否购买";
                m.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
                m.MessageBoxContentList.Add(p);
                MessageBox.Show(m,
                   () => 
                    {
                        ViewManager.Ins.Destroy<ArmyLevelUpPanel>();
                        ViewManager.Ins.Destroy<ShangZhenPanel>();
                        // Confirming closes this panel and ShangZhenPanel before opening the
                        // currency shop with CurrencyType.Crystal.
                        ViewManager.Ins.ShowView<UIShopBuyCurrency>(-1,UIShopBuyCurrency.CurrencyType.Crystal);
                        return;
                    }, null, null);
            }
            else
                Singleton<HeroMgr>.Instance.QuestBuDuiShengJi((int)_mSelHeroInfo.Id, willUpgradeLevelNum, RolePropertysType.ROLE_PROP_GONGJIYINGXUN);
        }

        private void OnClose(GameObject go)
        {
            ViewManager.Ins.Destroy<ArmyLevelUpPanel>();
        }

        /// <summary>
        /// Unity's OnDestroy, distinct from the empty View hook onDestroy below, removes the
        /// HeroMgr subscription made in Awake.
        /// </summary>
        private void OnDestroy()
        {
            RemoveDelegate();
        }

        protected override void Start()
        {
            base.Start();
            ResetDisplay();
        }

        /// <summary>
        /// Rebuilds the cap, slider and preview from the hero's current data after HeroMgr reports
        /// an upgrade.
        /// </summary>
        private void OnArmyUpgrade(SBuDuiShengJi obj)
        {
            ResetDisplay();
        }

        /// <summary>
        /// Returns to the one-level choice, which matches what OnUpgradeNumChange yields for slider
        /// value 0.
        /// </summary>
        private void ResetDisplay()
        {
            willUpgradeLevelNum = 1;
            _mUpgradeNum.value = 0;
            ShowArmyData();
            ShowUpgradeData();
        }

        private void ShowArmyData()
        {
            int maxArmyLevel = CfgGenericity<BuDuiShengJiYueShuCfg>.Get(_mSelHeroInfo.Level).ArmyLevel;

            // Gives one slider step per remaining level. With a single level left, or none, the
            // collider is turned off so the slider cannot be moved.
            _mUpgradeNum.numberOfSteps = maxArmyLevel - _mSelHeroInfo.ArmyLevel;
            _mUpgradeNum.gameObject.collider.enabled = _mUpgradeNum.numberOfSteps > 1;
            _mArmyIcon.spriteName = _mSelHeroInfo.ArmyIcon;
            _mArmyLevelValue.text = string.Format("{0}/{1}", _mSelHeroInfo.ArmyLevel, maxArmyLevel);
            _mArmyDesc.text = _mSelHeroInfo.ArmyDesc;

            // At the cap the upgrade controls are hidden, and the tip says whether
            // Consts.MaxArmyLevel itself has been reached or a higher hero level would raise the
            // cap.
            if (_mSelHeroInfo.ArmyLevel == maxArmyLevel)
            {
                _mLimitTip.gameObject.SetActive(true);
                foreach (GameObject go in _mListUpgradeObjects)
                {
                    go.SetActive(false);
                }
                if (_mSelHeroInfo.ArmyLevel == Consts.MaxArmyLevel)
                {
                    _mLimitTip.text = "已达部队最大等级上限";
                }
                else
                    _mLimitTip.text = "已达部队等级上限\n提高英雄等级可提高部\n队等级上限";
            }
            else
            {
                foreach (GameObject go in _mListUpgradeObjects)
                {
                    go.SetActive(true);
                }
                _mLimitTip.gameObject.SetActive(false);
            }
        }

        private void ShowUpgradeData()
        {
            int level = _mSelHeroInfo.ArmyLevel + willUpgradeLevelNum;
            _mArmyLevel.text = _mSelHeroInfo.ArmyLevel.ToString();
            _mArmyLevelAdd.text = string.Format("({0})", willUpgradeLevelNum);
            // For each stat, the value read with level 0 is shown as the current figure, and the
            // value at the target level minus it is shown in brackets as the gain.
            _mAttack.text = _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_ATTACK, 0).ToString();
            int attack = _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_ATTACK, level) - _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_ATTACK, 0);
            _mAttackAdd.text = string.Format("({0})", attack);
            _mDefense.text = _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_DEFENSE, 0).ToString();
            int defense = _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_DEFENSE, level) - _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_DEFENSE, 0);
            _mDefenseAdd.text = string.Format("({0})", defense);
            _mHP.text = _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_TROOP, 0).ToString();
            int hp = _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_TROOP, level) - _mSelHeroInfo.GetArmyProp(ArmyPropertyType.PROPERTY_TROOP, 0);
            _mHPAdd.text = string.Format("({0})", hp);

            int cfgLevel = 1000 + level;
            int cfgSelf = 1000 + _mSelHeroInfo.ArmyLevel;
            int cost = CfgGenericity<BuDuiShengJiCfg>.Get(cfgLevel).CurrencyCost - CfgGenericity<BuDuiShengJiCfg>.Get(cfgSelf).CurrencyCost;
            _mCost.text = cost.ToString();
            // Red marks a cost above the player's LiangShi, the same test OnUpgrade uses before
            // sending the request.
            _mCost.color = Singleton<RoleMgr>.Instance.LiangShi >= cost ? Color.white : Color.red;
        }
        #endregion

        protected override void onDestroy()
        {
        }

        protected override void onInit()
        {
        }

        /// <summary>
        /// A null param only logs an error and leaves _mSelHeroInfo as it was, and Start and the
        /// handlers read that field without checks.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            if (param != null)
            {
                _mSelHeroInfo = (HeroInfo)param;
            }
            else
            {
                Debug.LogError("Error:TeXingPanel.onShow.param is null!");
            }
        }
    }
}
