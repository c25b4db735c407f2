/*
 * Shows a tip panel for one reward item. onShow receives an AwardTipsContext, places the panel
 * next to the clicked transform, and fills the item cell, type, name, attribute rows and
 * description rows from config tables chosen by the reward type. Awake builds the AwardTips helper
 * from this object, caches its children and registers with ViewManager, so those references exist
 * before onShow. Type, name, attributes and descriptions each switch on the same reward type, so a
 * new type has to be handled in all four. A left click anywhere but the collider named Bg destroys
 * the panel.
 */
using System.Collections.Generic;
using Assets.Scripts.Equipment;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using UnityEngine;

namespace Assets.Scripts.Tips
{
    public class AwardTipsPanel : View
    {
        private Camera _mMainCam2D;
        /// <summary>
        /// Set by onShow and read by every Show and Get method below; it carries the reward item,
        /// the clicked transform and an optional parent transform.
        /// </summary>
        private AwardTipsContext _mTipsContext;
        private AwardTips _mAwardTips;
        private GameObject _mAwardItem;
        private AwardItemCell _mAwardItemCell;
        private GameObject _mItemName;
        private GameObject _mItemTypeValue;
        private GameObject _mAttributes;
        /// <summary>
        /// _mAttributeItem and _mDesc are template rows cloned once per entry into _mAttributesGrid
        /// and _mDescsGrid.
        /// </summary>
        private GameObject _mAttributeItem;
        private GameObject _mAttributeValue;
        private GameObject _mAttribute;
        private UIGrid _mAttributesGrid;
        private GameObject _mDescs;
        private GameObject _mDesc;
        private UIGrid _mDescsGrid;

        protected override void Awake()
        {
            base.Awake();
            // Init has to run before FindObjs, which copies the child objects AwardTips found.
            _mAwardTips = new AwardTips();
            _mAwardTips.Init(gameObject);
            FindObjs();
            AddDelegate();
            ViewManager.GetInstance().addView(this);
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            if (param == null)
            {
                Debug.LogError("Error:AwardTipsPanel.onShow.param is null!");
            }
            _mTipsContext = (AwardTipsContext) param;
            // Placement runs before filling, and both depend on the context assigned just above.
            InitTipsTrans();
            ShowAwardItemInfo();
        }

        private void FindObjs()
        {
            _mMainCam2D = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
            _mAwardItem = _mAwardTips.AwardItem;
            _mAwardItemCell = AddComponentIfNotExist<AwardItemCell>(_mAwardItem);
            _mItemName = _mAwardTips.ItemName;
            _mItemTypeValue = _mAwardTips.ItemTypeValue;
            _mAttributes = _mAwardTips.Attributes;
            _mAttributeItem = _mAwardTips.AttributeItem;
            _mAttributeValue = _mAwardTips.AttributeValue;
            _mAttribute = _mAwardTips.Attribute;
            _mAttributesGrid = _mAttributes.GetComponent<UIGrid>();
            _mDescs = _mAwardTips.Descs;
            _mDesc = _mAwardTips.Desc;
            _mDescsGrid = _mDescs.GetComponent<UIGrid>();
        }

        private void AddDelegate()
        {
            
        }

        protected override void Start()
        {
            base.Start();
        }

        private void InitTipsTrans()
        {
            // The current parent is saved so the panel can return to it when the context gives no
            // parentTransform.
            var original = transform.parent;
            var clickPos = CountClickPosToUiRoot();
            // The click's quadrant relative to UI Root picks an offset from the clicked item: a
            // click at (150, 80) is upper right, so the panel goes to (-176.7, -155.7) in the
            // clicked item's space, below and left of it. A click with x or y exactly 0 matches no
            // branch and keeps the current position.
            if (clickPos.x > 0 && clickPos.y > 0)
            {
                transform.parent = _mTipsContext.ClickedTrans;
                transform.localPosition = new Vector3(-176.7f, -155.7f, -100);
            }
            else if (clickPos.x < 0 && clickPos.y > 0)
            {
                transform.parent = _mTipsContext.ClickedTrans;
                transform.localPosition = new Vector3(209.36f, -155.7f, -100);
            }
            else if (clickPos.x < 0 && clickPos.y < 0)
            {
                transform.parent = _mTipsContext.ClickedTrans;
                transform.localPosition = new Vector3(209.36f, 117.3f, -100);
            }
            else if (clickPos.x > 0 && clickPos.y < 0)
            {
                transform.parent = _mTipsContext.ClickedTrans;
                transform.localPosition = new Vector3(-176.7f, 117.3f, -100);
            }
            // Assigning transform.parent keeps the world position, so the offset set above
            // survives the reparent; the panel ends under parentTransform when given, otherwise
            // under its original parent.
            transform.parent = _mTipsContext.parentTransform != null ? _mTipsContext.parentTransform : original;
        }

        private Vector3 CountClickPosToUiRoot()
        {
            // Adds the local positions of the clicked transform and each ancestor below UI Root:
            // an item at (50, 20) in a panel at (100, -30) directly under UI Root gives (150,
            // -10). Ancestor scale and rotation are ignored, and with no ancestor named UI Root
            // the sum runs to the scene root.
            var transform = _mTipsContext.ClickedTrans;
            var pos = transform.localPosition;
            while ((transform.parent != null) && (transform.parent.name != "UI Root"))
            {
                pos += transform.parent.localPosition;
                transform = transform.parent;
            }
            return pos;
        }

        protected override void onInit()
        {
        }

        /// <summary>
        /// Get methods build the rows as data; the matching Show methods turn them into grid
        /// children.
        /// </summary>
        public void ShowAwardItemInfo()
        {
            ShowAwardItem();
            ShowAwardItemType();
            ShowAwardItemName();
            ShowAwardItemAttributes(GetAwardItemAttributes());
            ShowAwardItemDecs(GetAwardItemDecs());
        }

        private void ShowAwardItem()
        {
            _mAwardItemCell.FillAward(_mTipsContext.AwardItem);
        }

        private void ShowAwardItemType()
        {
            string typeName = string.Empty;
            var itemType = _mTipsContext.AwardItem.AwardType;
            // Invalid and Condition log and return before the label is set, so the type label
            // keeps whatever text it had; a value not listed leaves typeName empty and blanks the
            // label.
            switch (itemType)
            {
                case EnumRewardType.RewardType_Invalid:
                case EnumRewardType.RewardType_Condition:
                    GameDebug.LogError("--->AwardItemTipsPanel.ShowAwardItemType ERROR! AwardItemType: " + itemType);
                    return;
                case EnumRewardType.RewardType_Currency:
                    typeName = "货币";
                    break;
                case EnumRewardType.RewardType_Army:
                    typeName = "英雄";
                    break;
                case EnumRewardType.RewardType_Equipment:
                    var equipmentType = EquipmentMgr.GetEquipmentTypeName(_mTipsContext.AwardItem.CfgId);
                    typeName = string.Format("装备({0})", equipmentType);
                    break;
                case EnumRewardType.RewardType_Synthetic:
                    var syntheticCfg = CfgGoods.Get(_mTipsContext.AwardItem.CfgId);
                    // The goods config's lstSynthetic entry at index 1 is used as an equipment id,
                    // whose type name goes in brackets; GetAwardItemAttributes reads the same
                    // entry.
                    var equipmentId = syntheticCfg.lstSynthetic[1];
                    var equipType = EquipmentMgr.GetEquipmentTypeName(equipmentId);
                    typeName = string.Format("装备材料({0})", equipType);
                    break;
                case EnumRewardType.RewardType_HeadIcon:
                    typeName = "头像";
                    break;
                case EnumRewardType.RewardType_HeroDNA:
                    typeName = "英雄DNA";
                    break;
                case EnumRewardType.RewardType_Goods:
                    var itemCfg = CfgGoods.Get(_mTipsContext.AwardItem.CfgId);
                    typeName = "物品";
                    break;
            }
            SetLabelText(_mItemTypeValue, typeName);
        }

        private void ShowAwardItemName()
        {
            string itemName = string.Empty;
            var itemType = _mTipsContext.AwardItem.AwardType;
            var itemId = _mTipsContext.AwardItem.CfgId;
            // Each type reads its name from its own table: currency uses ChineseName from
            // CfgMoneyDesc, heroes CfgHero, equipment CfgEquipment, avatars CfgAvatar, and
            // synthetic, DNA and goods CfgGoods.
            switch (itemType)
            {
                case EnumRewardType.RewardType_Invalid:
                case EnumRewardType.RewardType_Condition:
                    GameDebug.LogError("--->AwardItemTipsPanel.ShowAwardItemType ERROR! AwardItemType: " + itemType);
                    return;
                case EnumRewardType.RewardType_Currency:
                    var coinCfg = CfgMoneyDesc.Get(itemId);
                    itemName = coinCfg.ChineseName;
                    break;
                case EnumRewardType.RewardType_Army:
                    var heroCfg = CfgHero.Get(itemId);
                    itemName = heroCfg.Name;
                    break;
                case EnumRewardType.RewardType_Equipment:
                    var equipmentCfg = CfgEquipment.Get(itemId);
                    itemName = equipmentCfg.Name;
                    break;
                case EnumRewardType.RewardType_Synthetic:
                    var syntheticCfg = CfgGoods.Get(itemId);
                    itemName = syntheticCfg.Name;
                    break;
                case EnumRewardType.RewardType_HeadIcon:
                    var iconCfg = CfgAvatar.Get(itemId);
                    itemName = iconCfg.Name;
                    break;
                case EnumRewardType.RewardType_HeroDNA:
                    var dnaCfg = CfgGoods.Get(itemId);
                    itemName = dnaCfg.Name;
                    break;
                case EnumRewardType.RewardType_Goods:
                    var goodsCfg = CfgGoods.Get(itemId);
                    itemName = goodsCfg.Name;
                    break;
            }
            SetLabelText(_mItemName, itemName);
        }

        private void ShowAwardItemAttributes(Dictionary<string, string> attributeDic)
        {
            // An empty dictionary adds no rows; hero, equipment and some synthetic rewards are the
            // only ones that produce entries.
            if (attributeDic.Count == 0)
                return;
            foreach (var attribute in attributeDic)
            {
                // Each entry clones the template row and fills its Attribute and AttributeValue
                // child labels before activating it.
                var attributeObj = Instantiate(_mAttributeItem) as GameObject;
                if (attributeObj != null)
                {
                    _mAttributesGrid.AddChild(attributeObj.transform);
                    // The clone takes the grid's layer and has its local position and scale reset
                    // after being parented.
                    attributeObj.layer = _mAttributesGrid.gameObject.layer;
                    attributeObj.transform.localPosition = Vector3.zero;
                    attributeObj.transform.localScale = Vector3.one;

                    SetLabelText(attributeObj.transform.Find("Attribute").gameObject, attribute.Key);
                    SetLabelText(attributeObj.transform.Find("AttributeValue").gameObject, attribute.Value);

                    attributeObj.SetActive(true);
                }
                
            }
        }

        private void ShowAwardItemDecs(List<string> decsList)
        {
            if (decsList.Count == 0)
                return;
            foreach (var desc in decsList)
            {
                // Unlike attribute rows, each description clone is itself the label that receives
                // the text.
                var descObj = Instantiate(_mDesc) as GameObject;
                if (descObj != null)
                {
                    _mDescsGrid.AddChild(descObj.transform);
                    descObj.layer = _mDescsGrid.gameObject.layer;
                    descObj.transform.localPosition = Vector3.zero;
                    descObj.transform.localScale = Vector3.one;

                    SetLabelText(descObj, desc);
                    descObj.SetActive(true);
                }
            }
        }

        private List<string> GetAwardItemDecs()
        {
            var decList = new List<string>();
            var itemType = _mTipsContext.AwardItem.AwardType;
            var itemId = _mTipsContext.AwardItem.CfgId;
            // Every listed type adds its config's Desc first. Heroes add two lines from the first
            // skill id in Skills read as an ActiveSkillCfg, and equipment adds the exclusive hero
            // name and its privilege skill description, giving three rows for those two types and
            // one for the rest.
            switch (itemType)
            {
                case GameServer.Proto.Commom.EnumRewardType.RewardType_Invalid:
                case GameServer.Proto.Commom.EnumRewardType.RewardType_Condition:
                    GameDebug.LogError("--->AwardItemTipsPanel.ShowAwardItemType ERROR! AwardItemType: " + itemType);
                    return decList;
                case EnumRewardType.RewardType_Currency:
                    var coinCfg = CfgMoneyDesc.Get(itemId);
                    decList.Add(coinCfg.Desc);
                    break;
                case EnumRewardType.RewardType_Army:
                    var heroCfg = CfgHero.Get(itemId);
                    decList.Add(heroCfg.Desc);
                    var activeSkillCfg = SkillCfgs.Get(heroCfg.Skills[0]) as ActiveSkillCfg;
                    decList.Add("英雄技能：" + activeSkillCfg.Name);
                    decList.Add("技能效果：" + activeSkillCfg.Desc);
                    break;
                case EnumRewardType.RewardType_Equipment:
                    var equipmentCfg = CfgEquipment.Get(itemId);
                    decList.Add(equipmentCfg.Desc);
                    decList.Add("专属英雄：" + equipmentCfg.PrivilegeHeroName);
                    decList.Add("专属效果：" + equipmentCfg.PrivilegeSkill.Desc);
                    break;
                case EnumRewardType.RewardType_Synthetic:
                    var syntheticCfg = CfgGoods.Get(itemId);
                    decList.Add(syntheticCfg.Desc);
                    break;
                case EnumRewardType.RewardType_HeadIcon:
                    var iconCfg = CfgAvatar.Get(itemId);
                    decList.Add(iconCfg.Desc);
                    break;
                case EnumRewardType.RewardType_HeroDNA:
                    var dnaCfg = CfgGoods.Get(itemId);
                    decList.Add(dnaCfg.Desc);
                    break;
                case EnumRewardType.RewardType_Goods:
                    var goodsCfg = CfgGoods.Get(itemId);
                    decList.Add(goodsCfg.Desc);
                    break;
            }
            return decList;
        }

        private Dictionary<string, string> GetAwardItemAttributes()
        {
            var attributeDic = new Dictionary<string, string>();
            var itemType = _mTipsContext.AwardItem.AwardType;
            var itemId = _mTipsContext.AwardItem.CfgId;
            // Currency, avatar, DNA and goods rewards return an empty dictionary, which
            // ShowAwardItemAttributes skips.
            switch (itemType)
            {
                case GameServer.Proto.Commom.EnumRewardType.RewardType_Invalid:
                case GameServer.Proto.Commom.EnumRewardType.RewardType_Condition:
                    GameDebug.LogError("--->AwardItemTipsPanel.ShowAwardItemType ERROR! AwardItemType: " + itemType);
                    return attributeDic;
                case EnumRewardType.RewardType_Currency:
                    break;
                case EnumRewardType.RewardType_Army:
                    // Attack, defense and HP come from a HeroInfo built from the config id, giving
                    // three rows.
                    var heroInfo = new HeroInfo(itemId);
                    attributeDic.Add("攻击：", heroInfo.GetHeroProp(ArmyPropertyType.ArmyPropertyType_HeroAttack).ToString());
                    attributeDic.Add("防御：", heroInfo.GetHeroProp(ArmyPropertyType.ArmyPropertyType_HeroDefense).ToString());
                    attributeDic.Add("血量：", heroInfo.GetHeroProp(ArmyPropertyType.ArmyPropertyType_HeroHp).ToString());
                    break;
                case EnumRewardType.RewardType_Equipment:
                    var equipmentCfg = CfgEquipment.Get(itemId);
                    // ProType 1, 2 and 3 map to attack, defense and HP with AddProVal as the
                    // value; any other ProType adds no row. At most one key is added, so Add
                    // cannot meet a duplicate.
                    if (equipmentCfg.ProType == 1)
                        attributeDic.Add("攻击：", equipmentCfg.AddProVal.ToString());
                    else if (equipmentCfg.ProType == 2)
                        attributeDic.Add("防御：", equipmentCfg.AddProVal.ToString());
                    else if (equipmentCfg.ProType == 3)
                        attributeDic.Add("血量：", equipmentCfg.AddProVal.ToString());
                    break;
                case EnumRewardType.RewardType_Synthetic:
                    var syntheticCfg = CfgGoods.Get(itemId);
                    // Synthetic goods show the stats of the equipment at lstSynthetic[1]; goods
                    // whose IsSynthetic is false get no attribute row.
                    if (syntheticCfg.IsSynthetic)
                    {
                        var equipmentId = syntheticCfg.lstSynthetic[1];
                        var equipmentObj = CfgEquipment.Get(equipmentId);
                        if (equipmentObj.ProType == 1)
                            attributeDic.Add("攻击：", equipmentObj.AddProVal.ToString());
                        else if (equipmentObj.ProType == 2)
                            attributeDic.Add("防御：", equipmentObj.AddProVal.ToString());
                        else if (equipmentObj.ProType == 3)
                            attributeDic.Add("血量：", equipmentObj.AddProVal.ToString());
                    }
                    break;
                case EnumRewardType.RewardType_HeadIcon:
                    break;
                case EnumRewardType.RewardType_HeroDNA:
                    break;
                case EnumRewardType.RewardType_Goods:
                    break;
            }
            return attributeDic;
        }

        private void Update()
        {
            // Any left click closes the panel unless a ray from the UI camera, up to 200 units
            // long, hits a collider named Bg. hit.collider is read only after a hit.
            if (Input.GetMouseButtonDown(0))
            {
                var pos = Input.mousePosition;
                pos.z = 0;
                Ray ray = _mMainCam2D.ScreenPointToRay(pos);
                RaycastHit hit;
                var isHit = Physics.Raycast(ray, out hit, 200);
                if ((!isHit) || ((isHit) && !hit.collider.name.Equals("Bg")))
                    ViewManager.Ins.Destroy<AwardTipsPanel>();
            }
        }

        protected override void onDestroy()
        {
            
        }

        /// <summary>
        /// Unity's own OnDestroy message, separate from the ViewManager onDestroy override above,
        /// is what calls RemoveDelegate.
        /// </summary>
        private void OnDestroy()
        {
            RemoveDelegate();
        }
        private void RemoveDelegate()
        {
            
        }
    }
}
