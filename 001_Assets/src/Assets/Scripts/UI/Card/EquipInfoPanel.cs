/*
 * Shows the detail popup for one piece of equipment: its frame, icon, name, level and stat bonus.
 * When the equipment's config has a positive Privilege, it also shows a section on the hero the
 * item is bound to and that hero-specific passive skill. The payload arrives through onShow as an
 * EquipInfoFromInfo, whose WhichPanel records the caller, and Begin then fills the view. Init,
 * InitShow and Refresh let other panels redraw it in place, as EquipPanel does after a successful
 * equip. Closing hands control back to ShangZhenPanel or EquipBagPanel according to WhichPanel,
 * and the translucent backdrop closes the popup only when it came from ZhanYi.
 */
using cfg;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Card;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using Assets.Scripts.Public;
using Assets.Scripts.Equipment;


public class EquipInfoPanel : View
{
    /// <summary>
    /// Set only by onShow; its WhichPanel drives both the close path and whether the backdrop is
    /// activated, so Init, Refresh and both click handlers need onShow to have run first.
    /// </summary>
    private EquipInfoFromInfo _mFromInfo;

    private Equipment _mCurEquipInfo = null;                                    //当前显示装备信息

    private Transform _mCurPanelTrans = null;                                   // 当前面板Transform

    private GameObject _mCloseObj = null;                                       // 关闭按钮
    private GameObject _mBanTouMingObj = null;                                 // 半透明区块

    /// <summary>
    /// Shown in place of the TeXing section when the equipment config's Privilege is not positive.
    /// </summary>
    private GameObject _mNoZhuanShuObj = null;

    private UISprite _mEquipKuang = null;                                       //当前装备边框
    private UISprite _mEquipIcon = null;                                        //当前装备图标
    private UILabel _mEquipName = null;                                       //当前装备名称      
    private UILabel _mEquipLevel = null;                                       //当前装备级数        
    private UISprite _mEquipPropIcon = null;                                    //当前装备属性图标            
    private UILabel _mEquipPropValue = null;                                  //当前装备属性增加值

    private GameObject _mTeXingObj = null;                                      //特性物体触发区

    /// <summary>
    /// Registers with ViewManager, then caches child objects; FindObjs must come before AddDelegate
    /// because the delegates attach to the cached close button and backdrop.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        if (null != param)
        {
            // The direct cast throws InvalidCastException if a caller passes anything other than
            // EquipInfoFromInfo; a null param is only logged and the view keeps its prefab state.
            _mFromInfo = (EquipInfoFromInfo)param;
            _mCurEquipInfo = _mFromInfo.EquipInfo;
            Begin();
        }
        else
        {
            Debug.LogError("Error:EquipInfoPanel.onShow.param is null!");
        }

    }

    /// <summary>
    /// Child paths are fixed to the prefab layout; a renamed child makes Find return null and the
    /// following GetComponent or gameObject access throws.
    /// </summary>
    private void FindObjs()
    {
        _mCurPanelTrans = transform;
        _mCloseObj = _mCurPanelTrans.Find("Close").gameObject;
        _mEquipKuang = _mCurPanelTrans.Find("Equip/Kuang").GetComponent<UISprite>();
        _mEquipIcon = _mCurPanelTrans.Find("Equip/Icon").GetComponent<UISprite>();
        _mEquipName = _mCurPanelTrans.Find("Equip/Name").GetComponent<UILabel>();
        _mEquipLevel = _mCurPanelTrans.Find("Equip/Level").GetComponent<UILabel>();
        _mEquipPropIcon = _mCurPanelTrans.Find("Equip/Prop/Icon").GetComponent<UISprite>();
        _mEquipPropValue = _mCurPanelTrans.Find("Equip/Prop/Value").GetComponent<UILabel>();
        _mTeXingObj = _mCurPanelTrans.Find("TeXing").gameObject;
        _mBanTouMingObj = _mCurPanelTrans.Find("BanTouMing").gameObject;
        _mNoZhuanShuObj = _mCurPanelTrans.Find("NoZhuanShu").gameObject;
    }

    private void AddDelegate()
    {
        List<EventDelegate> tempClickCloseEventList = new List<EventDelegate>();
        tempClickCloseEventList.Add(new EventDelegate(OnClick_Close));
        // The close button gets its click animation and OnClick_Close through PublicFunExt, while
        // the backdrop gets a plain NGUI click listener.
        PublicFunExt.AttachButtonAnimation(_mCloseObj, tempClickCloseEventList);
        UIEventListener listenerBanTouMing = UIEventListener.Get(_mBanTouMingObj);
        listenerBanTouMing.onClick += OnClick_BanTouMing;

    }

    protected override void Start()
    {
        base.Start();
    }

    #region 初始数据

    private void Begin()
    {
        InitShow(_mCurEquipInfo);
        InitBanTouMing();
    }

    #endregion

    /// <summary>
    /// Redraws with new equipment but keeps the existing _mFromInfo, so the backdrop rule still
    /// follows the panel that first opened this view.
    /// </summary>
    public void Init(Equipment equipInfo)
    {
        _mCurEquipInfo = equipInfo;
        InitShow(_mCurEquipInfo);
        InitBanTouMing();

    }


    public void InitShow(Equipment equipInfo)
    {
        ShowBase(equipInfo);
        EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);
        // A positive Privilege doubles as the passive skill id read by ShowTeXingName and
        // ShowTeXingDesc; the two sections are toggled so exactly one of them is visible.
        if (equipmentCfg.Privilege > 0)
        {
            _mTeXingObj.SetActive(true);
            ShowTeXing(equipInfo);
            _mNoZhuanShuObj.SetActive(false);
        }
        else
        {
            _mNoZhuanShuObj.SetActive(true);
            _mTeXingObj.SetActive(false);
        }
    }

    public void InitBanTouMing()
    {
        // Only switches the backdrop on; for other sources it is left as the prefab set it.
        if (_mFromInfo.WhichPanel == EquipInfoFrom.ZhanYi)
        {
            _mBanTouMingObj.SetActive(true);
        }

    }

    #region 按钮监听

    private void OnClick_Close()
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        // ShangZhen and EquipBag callers are told to restore their own state before this view is
        // destroyed; a ZhanYi caller needs nothing restored, and any other WhichPanel leaves the
        // popup open.
        if (EquipInfoFrom.ShangZhen == _mFromInfo.WhichPanel)
        {
            ViewManager.Ins.GetView<ShangZhenPanel>().GetComponent<ShangZhenPanel>().ShowAfterEquipInfo();
            ViewManager.Ins.Destroy<EquipInfoPanel>();
        }
        else if (EquipInfoFrom.EquipBag == _mFromInfo.WhichPanel)
        {
            ViewManager.Ins.GetView<EquipBagPanel>().GetComponent<EquipBagPanel>().ShowAfterEquipInfo();
            ViewManager.Ins.Destroy<EquipInfoPanel>();
        }
        else if (EquipInfoFrom.ZhanYi == _mFromInfo.WhichPanel)
        {
            ViewManager.Ins.Destroy<EquipInfoPanel>();
        }
    }

    private void OnClick_BanTouMing(GameObject clickObj)
    {
        // Backdrop clicks close the popup only for the ZhanYi source, matching InitBanTouMing,
        // which activates the backdrop only in that case.
        if (EquipInfoFrom.ZhanYi == _mFromInfo.WhichPanel)
        {
            ViewManager.Ins.Destroy<EquipInfoPanel>();
        }
    }

    #endregion

    #region 显示数据

    /// <summary>
    /// 显示装备基础信息(图标，名称，边框颜色)
    /// </summary>
    /// <param name="equipInfo"></param>
    private void ShowBase(Equipment equipInfo)
    {
        EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);
        _mEquipKuang.atlas = ViewManager.GetInstance().GetAtlas(HeadFrameAtlas);
        // The frame sprite is picked by quality, e.g. Quality 3 gives "ZhuangBei3" in the
        // head-frame atlas.
        _mEquipKuang.spriteName = "ZhuangBei" + equipmentCfg.Quality.ToString();
        SetUISpriteName(_mEquipIcon.gameObject, "WuPinTuBiao", equipmentCfg.IconName, false, false);
        _mEquipIcon.Invalidate(true);
        Common.ShowTextAsPinZhi(_mEquipName, equipmentCfg.Name, equipmentCfg.Quality);
        _mEquipLevel.text = equipInfo.Level.ToString();
        SetUiSpriteName(_mEquipPropIcon, "CommonUIAtlas", GetEquipPropIcon(equipmentCfg.ProType));
        // The shown bonus is the base AddProVal plus, from level 1 up, the Add of the upgrade
        // entry indexed by the current level; e.g. Level 2 with UpgradeCfgs[2].Add 30 and
        // AddProVal 100 shows 130, while Level 0 shows just 100.
        int addValue = 0;
        if (equipInfo.Level > 0)
        {
            addValue += equipInfo.EquipmentCfg.UpgradeCfgs[equipInfo.Level].Add;
        }
        addValue += equipInfo.EquipmentCfg.AddProVal;
        _mEquipPropValue.text = addValue.ToString();
    }

    /// <summary>
    /// Maps the config's ProType 1, 2 and 3 to CommonUIAtlas sprite names; any other value logs an
    /// error and returns string.Empty.
    /// </summary>
    private string GetEquipPropIcon(int propType)
    {
        string iconName = string.Empty;
        if (1 == propType)
        {
            iconName = "attack";
        }
        else if (2 == propType)
        {
            iconName = "defense";
        }
        else if (3 == propType)
        {
            iconName = "decoration";
        }
        else
        {
            Debug.LogError("wrong equip prop type");
        }

        return iconName;
    }

    /// <summary>
    /// Each helper looks up its own child under _mTeXingObj and its own config rows, so none
    /// depends on another's output.
    /// </summary>
    private void ShowTeXing(Equipment equipInfo)
    {
        ShowHeroHead(equipInfo);
        ShowHeroStarLevel(equipInfo);
        ShowHeroName(equipInfo);
        ShowTeXingName(equipInfo);
        ShowTeXingDesc(equipInfo);
        ShowZhuanShuDesc(equipInfo);
    }

    private void ShowHeroHead(Equipment equipInfo)
    {
        EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);
        int heroCfgID = equipmentCfg.PrivilegeHeroId;
        // Resolves the head sprite in two steps: the privilege hero's card config gives a model
        // id, and the model config gives the sprite name.
        string headSpriteName = CfgGenericity<HeroModelCfg>.Get(CardsCfg.Get(heroCfgID).ModelId).headSprite;
        UISprite sHeadUISprite = _mTeXingObj.transform.Find("Hero/Head").GetComponent<UISprite>();
        sHeadUISprite.spriteName = headSpriteName;
    }

    private void ShowHeroStarLevel(Equipment equipInfo)
    {
        EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);
        int heroCfgID = equipmentCfg.PrivilegeHeroId;
        int heroStarLevel = CardsCfg.Get(heroCfgID).StarLevel;
        StarSet starSet = _mTeXingObj.transform.Find("Hero/StarLevel").GetComponent<StarSet>();
        starSet.SetNum(heroStarLevel);
    }

    private void ShowHeroName(Equipment equipInfo)
    {
        UILabel lHeroName = _mTeXingObj.transform.Find("HeroName").GetComponent<UILabel>();
        lHeroName.text = equipInfo.PrivilegeHeroName;
    }

    private void ShowTeXingName(Equipment equipInfo)
    {
        EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);
        // The as cast yields null when the skill id is not a passive skill, and the label then
        // keeps whatever text it already had; the name is coloured by the skill's level where
        // ShowBase passes quality.
        PassiveSkillCfg psCfg = SkillCfgs.Get(equipmentCfg.Privilege) as PassiveSkillCfg;
        if (null != psCfg)
        {
            int level =psCfg.Level;            
            UILabel lTeXingName = _mTeXingObj.transform.Find("Name").GetComponent<UILabel>();
            Common.ShowTextAsPinZhi(lTeXingName, psCfg.Name, level);
        }
    }

    private void ShowTeXingDesc(Equipment equipInfo)
    {
        EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);
        PassiveSkillCfg psCfg = SkillCfgs.Get(equipmentCfg.Privilege) as PassiveSkillCfg;
        if (null != psCfg)
        {
            string teXingDesc = psCfg.Desc;
            UILabel lTeXingDesc = _mTeXingObj.transform.FindChild("TeXingDesc").GetComponent<UILabel>();
            lTeXingDesc.text = "专属效果:" + teXingDesc;
        }
    }

    private void ShowZhuanShuDesc(Equipment equipInfo)
    {

        // Builds the text from two localized strings around the hero name and the extra percent;
        // the int cast truncates, so ExtraAttributePercent 0.155 becomes 15.5 and then 15%.
        string zsDesc = Utils.GetString(11501) + equipInfo.PrivilegeHeroName + Utils.GetString(11502) + ((int)(CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId).ExtraAttributePercent * 100)).ToString() + '%';
        UILabel lZsDesc = _mTeXingObj.transform.FindChild("ZhuanShuDesc").GetComponent<UILabel>();
        lZsDesc.text = zsDesc;
    }

    #endregion

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    private void RemoveDelegate()
    {
        List<EventDelegate> tempClickCloseEventList = new List<EventDelegate>();
        tempClickCloseEventList.Remove(new EventDelegate(OnClick_Close));
        UIEventListener listenerBanTouMing = UIEventListener.Get(_mBanTouMingObj);
        // Unsubscribing the backdrop listener stops clicks on that object from reaching this
        // destroyed view.
        listenerBanTouMing.onClick -= OnClick_BanTouMing;
    }

    /// <summary>
    /// Reruns Begin, so it redraws from _mCurEquipInfo and _mFromInfo as they stand.
    /// </summary>
    public void Refresh()
    {
        Begin();
    }

}
