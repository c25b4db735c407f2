/*
 * Screen for choosing which equipment a hero wears in one slot. onShow takes an InParam and
 * selects the "all" tab. That tab calls ShowData, which clears the old rows and lists the
 * equipment of the slot's type, cloned from a hidden template row. In Change mode an extra unequip
 * row is added. Clicking a row asks EquipmentMgr to take equipment on or off. The server replies
 * arrive through FormationMgr events subscribed in Awake. On success they recalculate troop power,
 * refresh the related panels and destroy this view. onShow relies on the references FindObjs sets
 * in Awake.
 */
using System;
using GameServer.Proto.Commom;
using cfg;
using GameServer.Proto.Public;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Equipment;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.UI;

public class UIEquipChange : View
{
    #region 初始化

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        View.AddComponentIfNotExist<UITitlePanel>(base.gameObject);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    void FindObjs()
    {
        mScrollView = transform.Find("scrollGrid_Equip").GetComponent<UIScrollView>();
        mGridItems = transform.Find("scrollGrid_Equip/Grid").GetComponent<UIGrid>();
        mGoBtnAll = transform.Find("Marginbutton/btn_all").gameObject;
        mGoBtnInstall = transform.Find("Marginbutton/btn_furnished").gameObject;
        mGoBtnUninstall = transform.Find("Marginbutton/btn_unfitted").gameObject;
        // Plain assignment replaces any earlier click handler on these buttons.
        UIEventListener.Get(mGoBtnAll).onClick = OnClickBtnAll;
        UIEventListener.Get(mGoBtnInstall).onClick = OnClickBtnInstall;
        UIEventListener.Get(mGoBtnUninstall).onClick = OnClickBtnUninstall;

        // All grid children but the last are destroyed. The survivor becomes the template, and it
        // is hidden so that ClearEquipItems, which only removes active children, never deletes it.
        while (mGridItems.transform.childCount > 1)
        {
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        }
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);

        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;
    }

    #endregion

    #region 状态切换按钮

    /// <summary>
    /// Resets all three tabs to the unselected look: the btnBk2 highlight is hidden and the base
    /// sprite enabled. Each tab handler then highlights only itself.
    /// </summary>
    void ClearSelectBtn()
    {
        mGoBtnInstall.transform.Find("btnBk2").gameObject.SetActive(false);
        mGoBtnAll.transform.Find("btnBk2").gameObject.SetActive(false);
        mGoBtnUninstall.transform.Find("btnBk2").gameObject.SetActive(false);
        mGoBtnInstall.transform.GetComponent<UISprite>().enabled = true;
        mGoBtnAll.transform.GetComponent<UISprite>().enabled = true;
        mGoBtnUninstall.transform.GetComponent<UISprite>().enabled = true;
    }

    void OnClickBtnUninstall(GameObject go)
    {
        ClearSelectBtn();
        mGoBtnUninstall.transform.Find("btnBk2").gameObject.SetActive(true);
        mGoBtnUninstall.transform.GetComponent<UISprite>().enabled = false;
        mShowType = ShowFilterType.Uninstalled;
        ShowData();
    }

    void OnClickBtnInstall(GameObject go)
    {
        ClearSelectBtn();
        mGoBtnInstall.transform.Find("btnBk2").gameObject.SetActive(true);
        mGoBtnInstall.transform.GetComponent<UISprite>().enabled = false;
        mShowType = ShowFilterType.Installed;
        ShowData();
    }

    void OnClickBtnAll(GameObject go)
    {
        ClearSelectBtn();
        mGoBtnAll.transform.Find("btnBk2").gameObject.SetActive(true);
        mGoBtnAll.transform.GetComponent<UISprite>().enabled = false;
        mShowType = ShowFilterType.All;
        ShowData();
    }

    #endregion

    #region 事件响应

    void AddDelegate()
    {
        Singleton<FormationMgr>.Instance.STakeOnEquipHandler += STakeOnEquip;
        Singleton<FormationMgr>.Instance.STakeOffEquipHandler += STakeOffEquip;
    }

    void RemoveDelegate()
    {
        Singleton<FormationMgr>.Instance.STakeOnEquipHandler -= STakeOnEquip;
        Singleton<FormationMgr>.Instance.STakeOffEquipHandler -= STakeOffEquip;
    }

    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIEquipChange>();
    }

    #endregion

    #region ViewManager

    /// <summary>
    /// Passed to onShow. uiFromType decides whether the unequip row appears, and equipInfo supplies
    /// the hero id, the slot type and the currently worn equipment.
    /// </summary>
    public class InParam
    {
        public UIFromType uiFromType;
        public HeroEquipInfo equipInfo;
        public EnumItemType equipType;
    }

    public enum UIFromType
    {
        Change,
        Add,
    }

    /// <summary>
    /// Name of the unequip row; OnClickItem tells it apart from rows named by number.
    /// </summary>
    const string mXieXia = "XieZai";
    UIGrid mGridItems;
    UIScrollView mScrollView;
    GameObject mItemTemplate;
    GameObject mGoBtnAll, mGoBtnUninstall, mGoBtnInstall;
    List<Equipment> mListEquipment;
    ShowFilterType mShowType;
    InParam inParam;

    protected override void onShow(object param = null, Type childView = null)
    {
        inParam = (InParam)param;
        OnClickBtnAll(null);
    }
    #endregion

    #region 显示数据

    enum ShowFilterType
    {
        All,
        Installed,
        Uninstalled,
    }

    void ShowData()
    {
        ClearEquipItems();
        GetEquipmentData();
        // Only Change mode offers unequipping, since Add has no current equipment to remove.
        if (inParam.uiFromType == UIFromType.Change)
        {
            AddUninstallItem();
        }

        for (int index = 0; index < mListEquipment.Count; index++)
        {
            var equipData = mListEquipment[index];
            if (!IsConditionAvailable(equipData))
            {
                continue;
            }
            var item = Instantiate(mItemTemplate) as GameObject;
            item.SetActive(true);
            // The name is the index in mListEquipment, not the row position. For example, under
            // the Installed filter index 1 may be skipped, leaving rows "0" and "2", and clicking
            // "2" still maps to mListEquipment[2].
            item.name = index.ToString();
            item.transform.parent = mGridItems.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            // The template carries the unequip-row parts, so equipment rows hide them.
            item.transform.Find("txt_xiezai").gameObject.SetActive(false);
            item.transform.Find("txt_xiezaiTip").gameObject.SetActive(false);
            item.transform.Find("equipBk").gameObject.SetActive(false);

            string icon, iconAtlas;
            Common.GetGoodsIcon(EnumRewardType.EQUIP, equipData.CfgId, out icon, out iconAtlas);
            SetUISpriteName(item.transform.Find("equip/equiptIcon").gameObject, icon, iconAtlas);
            item.transform.Find("equip/txt_EqupLevel").GetComponent<UILabel>().text = equipData.Level.ToString();
            // The quality frame sprite is "ZhuangBei" followed by the numeric quality, e.g.
            // quality 3 gives "ZhuangBei3".
            SetUISpriteName(item.transform.Find("equip/quality").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", (int)equipData.Quality));
            item.transform.Find("txt_Title").GetComponent<UILabel>().text = equipData.EquipmentCfg.Name;
            SetUISpriteName(item.transform.Find("Attack/AttackIcon").gameObject, "CommonUIAtlas", EquipmentMgr.GetEquipProIconName(equipData.EquipmentCfg.Type));
            item.transform.Find("Attack/txt_Attackvalue").GetComponent<UILabel>().text = Equipment.PropAtLevel(equipData).ToString();

            // Equipment with Privilege above zero shows its privileged hero's name; all other
            // equipment shows "无".
            if (equipData.EquipmentCfg.Privilege > 0)
            {
                item.transform.Find("heroName/txt_Name").GetComponent<UILabel>().text = equipData.EquipmentCfg.PrivilegeHero.Name;
            }
            else
            {
                item.transform.Find("heroName/txt_Name").GetComponent<UILabel>().text = "无";
            }

            // A non-zero UseHero means a hero is wearing it, which turns on the hero icon, frame
            // and label widgets.
            bool using_this = equipData.UseHero != 0;

            item.transform.Find("txt_furnished").gameObject.SetActive(using_this);
            item.transform.Find("TextBox2").gameObject.SetActive(using_this);
            item.transform.Find("heroIcon").gameObject.SetActive(using_this);
            item.transform.Find("heroQuality").gameObject.SetActive(using_this);

            if (using_this)
            {
                var heroInfo = Singleton<HeroMgr>.Instance.GetHero(equipData.UseHero);
                if (heroInfo == null)
                {
                    UnityEngine.Debug.LogError("wrong hero id");
                    return;
                }
                var heroModelCfg = CfgGenericity<HeroModelCfg>.Get(heroInfo.Cfg.ModelId);
                SetUISpriteName(item.transform.Find("heroIcon").gameObject, heroModelCfg.headAtlas, heroModelCfg.headSprite);
                SetUISpriteName(item.transform.Find("heroQuality").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", heroInfo.Cfg.Quality));
            }
            UIEventListener.Get(item).onClick = OnClickItem;
        }
        // Lays out the newly added rows and scrolls the list back to its start after each filter
        // change.
        mGridItems.Reposition();
        mScrollView.ResetPosition();
    }

    void AddUninstallItem()
    {
        var item = Instantiate(mItemTemplate) as GameObject;
        item.SetActive(true);
        item.name = mXieXia;
        item.transform.parent = mGridItems.transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        item.transform.Find("equip").gameObject.SetActive(false);
        item.transform.Find("Attack").gameObject.SetActive(false);
        item.transform.Find("heroName").gameObject.SetActive(false);
        item.transform.Find("txt_Exclusive").gameObject.SetActive(false);
        item.transform.Find("TextBox2").gameObject.SetActive(false);
        item.transform.Find("txt_furnished").gameObject.SetActive(false);
        item.transform.Find("txt_Title").gameObject.SetActive(false);
        item.transform.Find("heroIcon").gameObject.SetActive(false);
        item.transform.Find("heroQuality").gameObject.SetActive(false);

        item.transform.Find("txt_xiezai").gameObject.SetActive(true);
        item.transform.Find("txt_xiezaiTip").gameObject.SetActive(true);
        item.transform.Find("equipBk").gameObject.SetActive(true);

        UIEventListener.Get(item).onClick = OnClickItem;
    }

    void GetEquipmentData()
    {
        // Only equipment whose Type matches the slot's HeroEquipType is listed. The sort puts
        // equipment in use first, then equipment tied to a privileged hero, then higher
        // PropAtLevel values first.
        mListEquipment = Singleton<EquipmentMgr>.Instance.Equipments.Where(s => s.Type == inParam.equipInfo.HeroEquipType).ToList();
        mListEquipment = mListEquipment.OrderByDescending(s => Singleton<EquipmentMgr>.Instance.IsEquipmentUsing(s))
        .ThenByDescending(s => s.EquipmentCfg.PrivilegeHeroId != 0)
        .ThenByDescending(s => Equipment.PropAtLevel(s)).ToList();
    }

    void ClearEquipItems()
    {
        List<Transform> removeItems = new List<Transform>();
        // Rows are gathered first and destroyed afterwards, because DestroyImmediate inside the
        // loop would shift the child indices.
        for (int i = 0; i < mGridItems.transform.childCount; ++i)
        {
            var item = mGridItems.transform.GetChild(i);
            if (item.gameObject.activeSelf)
            {
                removeItems.Add(item);
            }
        }
        foreach (var i in removeItems)
        {
            DestroyImmediate(i.gameObject);
        }
    }

    #endregion

    #region 条件判定

    /// <summary>
    /// All accepts every item, Installed accepts only equipment in use, and Uninstalled accepts
    /// only the rest. Any other filter value returns false.
    /// </summary>
    bool IsConditionAvailable(Equipment equipData)
    {
        if (mShowType == ShowFilterType.All)
        {
            return true;
        }
        else if (mShowType == ShowFilterType.Installed)
        {
            if (Singleton<EquipmentMgr>.Instance.IsEquipmentUsing(equipData))
            {
                return true;
            }
        }
        else if (mShowType == ShowFilterType.Uninstalled)
        {
            if (!Singleton<EquipmentMgr>.Instance.IsEquipmentUsing(equipData))
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region UDP协议通信

    void OnClickItem(GameObject go)
    {
        // The unequip row sends the hero id with the id of the equipment currently in that slot.
        if (inParam.uiFromType == UIFromType.Change && go.name == mXieXia)
        {
            Singleton<EquipmentMgr>.Instance.TakeOffEquip(inParam.equipInfo.HeroId, (int)inParam.equipInfo.CurEquipInfo.Id);
            return;
        }
        // Every other row is named by its list index (see ShowData), so parsing the name recovers
        // the equipment.
        int index = int.Parse(go.name);
        Equipment equipment = mListEquipment[index];
        List<long> formIds = new List<long>();
        // TakeOnEquip takes a list of ids; this screen always sends exactly one.
        formIds.Add(equipment.Id);
        Singleton<EquipmentMgr>.Instance.TakeOnEquip(inParam.equipInfo.HeroId, formIds);
    }

    /// <summary>
    /// A failed reply is only logged, and the view stays open.
    /// </summary>
    void STakeOnEquip(GameServer.Proto.Protocol.STakeOnEquip msg)
    {
        if (msg.Result)
        {
            Common.UpdateTroopZhanLi();
            if (ViewManager.Ins.GetView<EquipInfoPanel>() != null)
            {
                // Reads back what the hero now wears in this slot so an open EquipInfoPanel shows
                // the new item.
                List<Equipment> equipListTemp =
                    Singleton<FormationMgr>.Instance.GetEquipByWuJiangId(msg.HeroId, inParam.equipInfo.HeroEquipType)
                        .ToList();
                if (equipListTemp.Count > 0)
                {
                    //因为装备的Id是唯一的，所以直接取列表首位即可
                    ViewManager.Ins.GetView<EquipInfoPanel>().InitShow(equipListTemp[0]);
                }
                else
                {
                    Debug.LogError("错误:上装备或替换装备出错,新装备为空!");
                }
            }
            // Expects the formation panel to be open, since its result is used without a null
            // check.
            ViewManager.Ins.GetView<ShangZhenPanel>().ShowAfterEquipTakeOn();
            ViewManager.Ins.Destroy<UIEquipChange>();
        }
        else
        {
            Debug.Log("上装备或替换装备的返回结果为失败!");
        }
    }

    void STakeOffEquip(GameServer.Proto.Protocol.STakeOffEquip msg)
    {
        if (msg.Result)
        {
            Common.UpdateTroopZhanLi();
            // After unequipping there is nothing left for the info panel to show, so it is closed
            // rather than refreshed.
            if (ViewManager.Ins.GetView<EquipInfoPanel>() != null)
            {
                ViewManager.Ins.Destroy<EquipInfoPanel>();
            }
            ViewManager.Ins.GetView<ShangZhenPanel>().ShowAfterEquipTakeOff();
            ViewManager.Ins.Destroy<UIEquipChange>();
        }
        else
        {
            Debug.Log("卸下装备返回结果为失败!");
        }
    }

    #endregion
}
