/*
 * Shows an equipment tooltip next to the item that was clicked. Awake registers the view with
 * ViewManager and caches its child widgets, and onShow stores the EquipTipsInfo parameter. Start
 * then reads that stored info, so onShow must have run first. Start places the tip beside
 * EquipTipsInfo.ClickedTrans and then fills the quality frame, icon, name, first attribute,
 * required level, description and exclusive-hero label. Update closes the tip through ViewManager
 * on any left click that does not land on the collider named EquipTipsBK. GoodsTipsInfo, the
 * parameter type that GoodsTips expects, is declared alongside.
 */
using System;
using Assets.Scripts.Equipment;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using cfg;
using UnityEngine;

#region 类入口

namespace Assets.Scripts.Tips
{
    public class EquipTips : Assets.Scripts.UI.View
    {
        #region 数据对象

        /// <summary>
        /// Root is the tip's own GameObject, and every widget below is found by name as a direct
        /// child of it in FindObjs. If a child is renamed in the prefab, Transform.Find returns
        /// null and the .gameObject access throws.
        /// </summary>
        private GameObject Root;
        private GameObject LanXian;
        private GameObject txt_WujiangMing;         // 武将名
        private GameObject Desc;
        private GameObject AttributeValue;          // 属性值
        private GameObject Attribute;               // 属性文字
        private GameObject Icon;
        private GameObject PinZhiKuang;
        private GameObject ZhuangShuWuJiang;        // “专属”文字
        private GameObject Name;
        private GameObject txt_DengJiShuZi;         // 等级数字

        #endregion

        #region clickArea

        private Camera _mMainCam2D;              // 2dCamera用于射击检测是否点击了UI

        #endregion

        #region 成员

        /// <summary>
        /// Set by onShow from its parameter and read without checks by Start, CountClickPosToUiRoot
        /// and ShowEquipInfo. If onShow gets a null param, this stays unset and Start fails on
        /// ClickedTrans.
        /// </summary>
        private EquipTipsInfo _mTipsInfo;

        #endregion

        #region 系统函数

        //========================================================================================================
        public EquipTips()
        {
        }
        //========================================================================================================
        protected override void Awake()
        {
            base.Awake();
            // Registration lets Update later close this tip with
            // ViewManager.Ins.Destroy<EquipTips>.
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();
        }
        //========================================================================================================
        protected override void onShow(object param = null, Type childView = null)
        {
            // A null param only logs an error and the stored info keeps its previous value. A
            // param of another type makes the explicit cast throw InvalidCastException.
            if (param != null)
            {
                _mTipsInfo = (EquipTipsInfo)param;
            }
            else
            {
                UnityEngine.Debug.LogError("Error:EquipTips.onShow.param is null!");
            }
        }
        //========================================================================================================
        private void FindObjs()
        {
            // Located by absolute path each time the view wakes; if no object exists at that path,
            // GetComponent is called on null and throws.
            _mMainCam2D = GameObject.Find("UI Root/Camera").GetComponent<Camera>();

            Root = gameObject;
            LanXian = Root.transform.Find("LanXian").gameObject;
            txt_WujiangMing = Root.transform.Find("txt_WujiangMing").gameObject;
            Desc = Root.transform.Find("Desc").gameObject;
            AttributeValue = Root.transform.Find("AttributeValue").gameObject;
            Attribute = Root.transform.Find("Attribute").gameObject;
            Icon = Root.transform.Find("Icon").gameObject;
            PinZhiKuang = Root.transform.Find("PinZhiKuang").gameObject;
            ZhuangShuWuJiang = Root.transform.Find("ZhuangShuWuJiang").gameObject;
            Name = Root.transform.Find("Name").gameObject;
            txt_DengJiShuZi = Root.transform.Find("txt_DengJiShuZi").gameObject;
        }

        //========================================================================================================
        private void AddDelegate()
        {
        }
        //========================================================================================================
        protected override void Start()
        {
            base.Start();

            // Picks a corner from the signs of the clicked item's summed offset and places the tip
            // on the opposite side in each axis. Example: an item at (120, -40) takes the last
            // branch, offset (-176.7, 117.3), which is left of and above it. If either coordinate
            // is exactly zero, no branch matches and the tip keeps its position.
            Vector3 pos = CountClickPosToUiRoot();
            if (pos.x > 0 && pos.y > 0)
            {
                // Parenting to the clicked transform for a moment lets localPosition be given as
                // an offset from it. Restoring the old parent keeps the resulting world position,
                // because Unity's parent setter preserves world position.
                Transform temp = Root.transform.parent;
                Root.transform.parent = _mTipsInfo.ClickedTrans;
                Root.transform.localPosition = new Vector3(-176.7f, -155.7f, -100);
                Root.transform.parent = temp;
            }
            else if (pos.x < 0 && pos.y > 0)
            {
                Transform temp = Root.transform.parent;
                Root.transform.parent = _mTipsInfo.ClickedTrans;
                Root.transform.localPosition = new Vector3(209.36f, -155.7f, -100);
                Root.transform.parent = temp;
            }
            else if (pos.x < 0 && pos.y < 0)
            {
                Transform temp = Root.transform.parent;
                Root.transform.parent = _mTipsInfo.ClickedTrans;
                Root.transform.localPosition = new Vector3(209.36f, 117.3f, -100);
                Root.transform.parent = temp;
            }
            else if (pos.x > 0 && pos.y < 0)
            {
                Transform temp = Root.transform.parent;
                Root.transform.parent = _mTipsInfo.ClickedTrans;
                Root.transform.localPosition = new Vector3(-176.7f, 117.3f, -100);
                Root.transform.parent = temp;
            }

            // Filled only after positioning; each Show helper reads the runtime equipment held in
            // _mTipsInfo.EuipInfo.
            ShowEquipInfo(_mTipsInfo.EuipInfo);
        }
        /// <summary>
        /// 计算点击转国历UIRoot的距离
        /// </summary>
        /// <returns></returns>
        private Vector3 CountClickPosToUiRoot()
        {
            // Adds up localPosition along the parent chain, stopping below the object named UI
            // Root or at the scene root. Parent scale and rotation are ignored. Example: an item
            // at (100, -50) under a panel at (20, 10) whose parent is UI Root gives (120, -40).
            Transform curTransform = _mTipsInfo.ClickedTrans;
            Vector3 distance = curTransform.localPosition;
            while (curTransform.parent != null && !curTransform.parent.name.Equals("UI Root"))
            {
                distance += curTransform.parent.localPosition;
                curTransform = curTransform.parent;
            }
            return distance;
        }
        //========================================================================================================
        protected override void onInit()
        {
        }
        //========================================================================================================
        private void Update()
        {
            // Acts only on the frame the left button goes down.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 clickPos = Input.mousePosition;
                clickPos.z = 0;
                Ray ray = _mMainCam2D.ScreenPointToRay(clickPos);
                RaycastHit hit;
                // The ray from the UI camera is cast at most 200 units and only hits 3D colliders.
                bool isHit = Physics.Raycast(ray, out hit, 200);
                // A click that misses every collider, or hits one not named EquipTipsBK, destroys
                // the tip; a click on that background collider leaves it open.
                if (!isHit || (isHit && !hit.collider.name.Equals("EquipTipsBK")))
                {
                    ViewManager.Ins.Destroy<EquipTips>();
                }
            }
        }

        #endregion

        #region 函数

        /// <summary>
        /// 显示装备详情
        /// </summary>
        /// <param name="equipInfo"></param>
        void ShowEquipInfo(Equipment.Equipment equipInfo)
        {
            // The helpers do not depend on each other; each reads either the runtime equipment or
            // its EquipmentCfg looked up by CfgId.
            ShowPinZhiKuang(equipInfo);
            ShowIcon(equipInfo);
            ShowName(equipInfo);
            ShowAttrInfo(equipInfo);
            ShowNeedLevel(equipInfo);
            ShowDesc(equipInfo);
            ShowHeroName(equipInfo);
        }
        /// <summary>
        /// 显示品质框
        /// </summary>
        /// <param name="equipInfo"></param>
        private void ShowPinZhiKuang(Equipment.Equipment equipInfo)
        {
            // ReSharper disable once InconsistentNaming
            int _tempQua = (int)equipInfo.Quality;
            // The frame sprite name is ZhuangBei followed by the quality's integer value, e.g.
            // quality 3 gives ZhuangBei3, taken from HeadFrameAtlas.
            string name = string.Format("ZhuangBei{0}", _tempQua);
            SetUISpriteName(PinZhiKuang, HeadFrameAtlas, name);
        }
        /// <summary>
        /// 显示Ｉcon
        /// </summary>
        /// <param name="equipInfo">装备数据</param>
        private void ShowIcon(Equipment.Equipment equipInfo)
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            EquipmentCfg _equipInfo = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);
            // The icon name comes from the config entry, not from the runtime equipment.
            SetUISpriteName(Icon, _equipInfo.IconName);
        }
        /// <summary>
        /// 显示装备名
        /// </summary>
        /// <param name="equipInfo"></param>
        private void ShowName(Equipment.Equipment equipInfo)
        {
            // ReSharper disable once InconsistentNaming
            // ReSharper disable once UseObjectOrCollectionInitializer
            EquipmentCfg _ConfigInfo = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);
            // The name is coloured by the config's Quality, whereas the frame above uses the
            // runtime equipment's Quality.
            Common.ShowTextAsPinZhi(Name.GetComponent<UILabel>(), _ConfigInfo.Name, _ConfigInfo.Quality);

        }
        /// <summary>
        /// 显示属性
        /// </summary>
        /// <param name="equipInfo"></param>
        private void ShowAttrInfo(Equipment.Equipment equipInfo)
        {
            // Only the first ItemProperties entry is shown, and an empty list throws here. A colon
            // is appended, e.g. "Attack" becomes "Attack:".
            string attrName = Utils.GetAttrName(equipInfo.ItemProperties[0].Type) + ":";
            SetLabelText(Attribute, attrName);
            string attrValue = GetAttrValue(equipInfo);
            SetLabelText(AttributeValue, attrValue);
        }
        /// <summary>
        /// 获取装备属性的值
        /// </summary>
        /// <param name="equipInfo"></param>
        /// <returns></returns>
        private string GetAttrValue(Equipment.Equipment equipInfo)
        {
            return equipInfo.ItemProperties[0].Amount.ToString();
        }
        /// <summary>
        /// 显示等级
        /// </summary>
        /// <param name="equipInfo"></param>
        private void ShowNeedLevel(Equipment.Equipment equipInfo)
        {
            // The required level comes from the config entry found by CfgId.
            int needLevel = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId).RequiredLv;
            SetLabelText(txt_DengJiShuZi, needLevel.ToString());
        }
        /// <summary>
        /// 显示描述
        /// </summary>
        /// <param name="equipInfo"></param>
        private void ShowDesc(Equipment.Equipment equipInfo)
        {
            string desc = equipInfo.Desc;
            SetLabelText(Desc, desc);
        }
        /// <summary>
        /// 显示武将专属的名字
        /// </summary>
        /// <param name="equipInfo"></param>
        private void ShowHeroName(Equipment.Equipment equipInfo)
        {
            string heroName = equipInfo.PrivilegeHeroName;
            // An empty hero name falls back to three localized strings joined by id. A null name
            // is not equal to string.Empty, so it is passed through unchanged.
            if (heroName != string.Empty)
            {
                SetLabelText(txt_WujiangMing, heroName);
            }
            else
            {
                string str = Utils.GetString(11902)
                    + Utils.GetString(11904)
                    + Utils.GetString(11903);
                SetLabelText(txt_WujiangMing, str);
            }
        }
        //========================================================================================================
        protected override void onDestroy()
        {
            RemoveDelegate();
        }
        //========================================================================================================
        private void RemoveDelegate()
        {
        }

        #endregion
    }

    /// <summary>
    /// Parameter for GoodsTips.onShow. It carries the goods config to display and the clicked
    /// transform that GoodsTips uses as the anchor for positioning.
    /// </summary>
    public class GoodsTipsInfo
    {
        public cfg.GoodsCfg GoodsCfg;
        public Transform ClickedTrans;
    }
}
#endregion
