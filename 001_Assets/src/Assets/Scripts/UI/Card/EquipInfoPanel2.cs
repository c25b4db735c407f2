/*
 * Shows a compact equipment card with the item's icon, quality frame, level and name. Beside it
 * are the head sprite and description of the hero that the equipment config names as its privilege
 * hero. Equipment comes either through onShow before Start, which then renders it, or through Init
 * and InitShow, which render immediately. The close button destroys the panel through ViewManager.
 */
using Assets.Scripts.Equipment;
using cfg;
using System;
using UnityEngine;


public partial class EquipInfoPanel2 : Assets.Scripts.UI.View
{
    /// <summary>
    /// These nested private types shadow the global EquipInfoFromInfo and EquipInfoFrom inside this
    /// class, which is why onShow names the global type explicitly.
    /// </summary>
    private class EquipInfoFromInfo
    {
        public EquipInfoFrom WhichPanel;                                   // 来自哪个Panel
        public Equipment EquipInfo;                                         // 装备信息
    }

    private enum EquipInfoFrom
    {
        ShangZhen = 0,                                                      // 上阵页面
        EquipBag = 1,                                                       // 装备包页面
        ZhanYi = 2,                                                         // 战役页面
    }

    private Equipment _mCurEquipInfo = null;                                //当前显示装备信息
    private static UIEventListener.VoidDelegate zb;

    private void FixedUpdate()
    {

    }

    private void Update()
    {
    }


    protected override void Awake()
    {
        base.Awake();
        Assets.Scripts.UI.ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
    }

    private void FindObjs()
    {
        // Assigning with = replaces any handler already on the close button instead of adding to
        // it.
        UIEventListener.Get(transform.Find("Close").gameObject).onClick = (GameObject go) =>
       {
           Assets.Scripts.UI.ViewManager.Ins.Destroy<EquipInfoPanel2>();
       };      
    }

    //关闭按钮已在 FindObjs 中注册，本面板没有其他按钮
    private void AddDelegate()
    {
    }

    protected override void Start()
    {
        base.Start();
        // Renders in Start so that equipment delivered earlier through onShow is shown, since
        // onShow itself does not redraw; _mCurEquipInfo must be set by then or UpdateDisplay
        // dereferences null.
        UpdateDisplay();
    }


    public void Init(Equipment equipInfo)
    {
        _mCurEquipInfo = equipInfo;
        UpdateDisplay();

    }

    private void UpdateDisplay()
    {
        EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(_mCurEquipInfo.CfgId);
        transform.Find("EquipInfo/Equip/Icon").GetComponent<UISprite>().spriteName = equipmentCfg.IconName;
        transform.Find("EquipInfo/Equip/Quality").GetComponent<UISprite>().spriteName = "ZhuangBei" + equipmentCfg.Quality.ToString();
        transform.Find("EquipInfo/Equip/Level").GetComponent<UILabel>().text = _mCurEquipInfo.Level.ToString();
        transform.Find("EquipInfo/Equip/Name").GetComponent<UILabel>().text = equipmentCfg.Name;
        // The hero head resolves through the privilege hero's card config to its model config; the
        // description on the next line comes from the same card config.
        transform.Find("HeroInfo/Icon").GetComponent<UISprite>().spriteName = CfgGenericity<HeroModelCfg>.Get(CardsCfg.Get(equipmentCfg.PrivilegeHeroId).ModelId).headSprite;
        transform.Find("HeroInfo/Description").GetComponent<UILabel>().text = CardsCfg.Get(equipmentCfg.PrivilegeHeroId).Desc;
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        if (null != param)
        {
            global::EquipInfoFromInfo equipInfoFromInfo = (global::EquipInfoFromInfo)param;
            _mCurEquipInfo = equipInfoFromInfo.EquipInfo;
        }
        else
        {
            Debug.LogError("Error:EquipInfoPanel.onShow.param is null!");
        }

    }

    internal void InitShow(Assets.Scripts.Equipment.Equipment equipment)
    {
        _mCurEquipInfo = equipment;
        UpdateDisplay();
    }
}
