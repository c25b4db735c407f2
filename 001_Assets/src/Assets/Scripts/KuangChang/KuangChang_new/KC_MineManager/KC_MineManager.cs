/*
 * Holds references to every widget of the mine manager window, each found by a child path under
 * one root object. Init must run before any field is read; until then every field is null. Init
 * splits the window into an unopened branch and an opened branch and finds each control under its
 * own branch. KC_MineManagerPanel creates one instance in its Awake, calls Init with its own
 * GameObject and copies the fields it needs.
 */
using UnityEngine;

namespace Assets.Scripts.KuangChang
{
    /// <summary>
    /// Has no behaviour apart from Init, and nothing here checks whether a lookup found its node.
    /// </summary>
    public class KC_MineManager
    {
        public GameObject Root;
        public Transform RootTransform;
        public GameObject BtnClose;	// 关闭

        /// <summary>
        /// The panel sets these two windows active with opposite values, so only one state shows at
        /// a time.
        /// </summary>
        public GameObject UnOpenStateWin;						// 未开启状态
        public GameObject IsOpenStateWin;						// 开启状态
        // 资源
        public GameObject IconMine_UnOpen;				// 矿井
        public GameObject IconMineLabel_UnOpen;			// 矿井数值
        public GameObject CrystalCheckBox_UnOpen;		// 使用金币
        public GameObject L_CrystalCost_UnOpen;			// 金币数值
        public GameObject DiamondCheckBox_UnOpen;		// 使用钻石
        public GameObject L_DiamondCost_UnOpen;			// 钻石数值
        public GameObject BtnDevelop;					// 开采 开发
        // 资源
        public GameObject IconMine_IsOpen;				// 矿井
        public GameObject IconMineLabel_IsOpen;			// 矿井数值
        public GameObject StateUp;						// 已开启且高于2级
        public GameObject L_FarmerNum;					// 工人数量
        public GameObject L_ProductPerHour;				// 每小时生产数量
        public GameObject FarmerNumGrid;				// 工人评级
        public GameObject L_ProductMax;					// 最大生产数量
        /// <summary>
        /// The panel shows StateLow and State_MaxLevel in turn, depending on whether a next level
        /// exists in the config.
        /// </summary>
        public GameObject StateLow;						// 已开启且低于等于2级
        public GameObject CrystalCheckBox_IsOpen;		// 使用金币
        public GameObject L_CrystalCost_IsOpen;			// 金币数值
        public GameObject DiamondCheckBox_IsOpen;		// 使用钻石
        public GameObject L_DiamondCost_IsOpen;			// 钻石数值
        public GameObject BtnUpgrade;					// 升级
        public GameObject FarmerNum_Next;				// 下级工人数量
        public GameObject ProductPerH_Next;				// 下级每小时生产数量
        public GameObject ProductMax_Next;				// 下级最大生产数量
        public GameObject State_MaxLevel;				// 已经是最高级别

        /// <summary>
        /// Each path is resolved from the node it is looked up under, so the prefab hierarchy must
        /// match these strings exactly.
        /// </summary>
        public void Init(GameObject root)
        {
            Root = root;
            RootTransform = root.transform;
            BtnClose = RootTransform.FindChildGameObject("BtnClose");
            // These two lookups use Transform.FindChild and .gameObject directly; each later
            // control is found through FindChildGameObject on one of these two windows or their
            // children.
            UnOpenStateWin = RootTransform.FindChild("UnOpenState").gameObject;
            IsOpenStateWin = RootTransform.FindChild("IsOpenState").gameObject;
            // 资源
            IconMine_UnOpen = UnOpenStateWin.FindChildGameObject("Icon_Mine");
            IconMine_UnOpen = UnOpenStateWin.FindChildGameObject("Icon_Mine");
            // This label is looked up under the icon rather than under the window, so its path is
            // relative to Icon_Mine.
            IconMineLabel_UnOpen = IconMine_UnOpen.FindChildGameObject("NumIcon/Label");
            CrystalCheckBox_UnOpen = UnOpenStateWin.FindChildGameObject("Crystal/CrystalSelect");
            L_CrystalCost_UnOpen = UnOpenStateWin.FindChildGameObject("Crystal/L_Value");
            DiamondCheckBox_UnOpen = UnOpenStateWin.FindChildGameObject("Diamond/DiamondSelect");
            L_DiamondCost_UnOpen = UnOpenStateWin.FindChildGameObject("Diamond/L_Value");
            BtnDevelop = UnOpenStateWin.FindChildGameObject("BtnDevelop");
            // 资源
            IconMine_IsOpen = IsOpenStateWin.FindChildGameObject("Icon_Mine");
            IconMineLabel_IsOpen = IconMine_IsOpen.FindChildGameObject("NumIcon/Label");
            StateUp = IsOpenStateWin.FindChildGameObject("State_Up");
            L_FarmerNum = IsOpenStateWin.FindChildGameObject("FarmerNum/L_Value");
            L_ProductPerHour = IsOpenStateWin.FindChildGameObject("ProductPerH/L_Value");
            L_ProductMax = IsOpenStateWin.FindChildGameObject("ProductMax/L_Value");
            FarmerNumGrid = IsOpenStateWin.FindChildGameObject("FarmerNumGrid/Grid");
            StateLow = IsOpenStateWin.FindChildGameObject("State_Low");
            // The opened-state cost toggles and cost labels sit under StateLow, so hiding StateLow
            // at max level also hides the currency choice.
            CrystalCheckBox_IsOpen = StateLow.FindChildGameObject("Crystal/CrystalSelect");
            L_CrystalCost_IsOpen = StateLow.FindChildGameObject("Crystal/L_Value");
            DiamondCheckBox_IsOpen = StateLow.FindChildGameObject("Diamond/DiamondSelect");
            L_DiamondCost_IsOpen = StateLow.FindChildGameObject("Diamond/L_Value");
            // BtnUpgrade and State_MaxLevel hang directly off the opened window, so swapping
            // StateLow for State_MaxLevel leaves them unaffected.
            BtnUpgrade = IsOpenStateWin.FindChildGameObject("BtnUpgrade");
            // The next-level labels also sit under StateLow and are hidden along with it when no
            // next level exists.
            FarmerNum_Next = StateLow.FindChildGameObject("FarmerNum_Next/L_Value");
            ProductPerH_Next = StateLow.FindChildGameObject("ProductPerH_Next/L_Value");
            ProductMax_Next = StateLow.FindChildGameObject("ProductMax_Next/L_Value");
            State_MaxLevel = IsOpenStateWin.FindChildGameObject("State_MaxLevel");
        }
    }
}
