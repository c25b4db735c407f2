/*
 * Shows the clan tech tree. Each child under TechTree/Techs is one tech slot, numbered from 1 in
 * child order, and its config row is found through the index config, the role's current level for
 * that skill and ConvClanSkillID. Selecting a slot's toggle fills the detail area and rewires the
 * learn button, which checks the member's remaining contribution and a currency before asking
 * ClanMgr to level the skill. Two subscriptions, added in Awake and removed in onDestroy, react to
 * level-ups: the ClanMgr event reloads the tree and detail on success, and the protocol message
 * re-enables the learn button while the level is below the clan cap. That cap is SkillLevel from
 * the clan config row for the clan's current level.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.League;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using cfg;
using GameServer.Proto.Protocol;
using UnityEngine;
using ClanSkillCfg = cfg.ClanSkillCfg;
using ClanConfigCfg = cfg.ClanConfigCfg;
using ClanSkillUpLevel = GameServer.Proto.Protocol.SClanSkillUpLevel;

public class UILeagueTechPanel : Assets.Scripts.UI.View
{
    GameObject Root;

    #region Private Variables

    GameObject _btnClose;
    GameObject _btnLearn;
    GameObject _techsParent;

    UILabel _txt_TechName;
    UILabel _txt_TechLevel;
    UILabel _txt_CurTech;
    UILabel _txt_NextTech;
    UILabel _txt_Contribute;
    UILabel _txt_CostValue;
    #endregion
    /// <summary>
    /// Looks up the local role's member record by role id on every read, so contribution values are
    /// never cached by this panel.
    /// </summary>
    private MsgItemClanMember _SelfClanInfo
    {
        get { return ClanMgr.Instance.ClanData.Items[RoleMgr.Instance.RoleId]; }
    }
    #region base function
    protected override void onInit()
    {
    }

    protected override void onDestroy()
    {
        EventRemove();
    }

    /// <summary>
    /// Widget references must be found before the buttons and events are wired and before
    /// UpdatePanel reads _techsParent.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Root = gameObject;
        Assets.Scripts.UI.ViewManager.GetInstance().addView(this);

        //Assign variable
        _btnClose = Root.FindChildGameObject("btn_Close");
        _techsParent = Root.FindChildGameObject("TechTree/Techs");
        _txt_TechName = Root.FindChildGameObject("txt_TechName").GetComponent<UILabel>();
        _txt_TechLevel = Root.FindChildGameObject("txt_TechLevel").GetComponent<UILabel>();
        _txt_CurTech = Root.FindChildGameObject("txt_CurTech").GetComponent<UILabel>();
        _txt_NextTech = Root.FindChildGameObject("txt_NextTech").GetComponent<UILabel>();
        _txt_Contribute  = Root.FindChildGameObject("txt_Contribute").GetComponent<UILabel>();
        _txt_CostValue  = Root.FindChildGameObject("txt_CostValue").GetComponent<UILabel>();
        _btnLearn= Root.FindChildGameObject("btn_Learn");

        AddButtonEvent();
        EventRegister();
        UpdatePanel();
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {

    }


    #endregion
    #region sub function
    void AddButtonEvent()
    {
        UIEventListener.Get(_btnClose).onClick = (GameObject btn) =>
        {
            Assets.Scripts.UI.ViewManager.Ins.DestroyThenShowParent(typeof(UILeagueTechPanel));
        };
    }
    #endregion
    #region event

    void EventRegister()
    {
        ClanMgr.Instance.OnClanSkillUpLevelEven += OnLeagueTechUpdate;
        MsgEx<ClanSkillUpLevel>.handler += OnLeagueTechUpdateNotice;
    }
    void EventRemove()
    {
        Singleton<ClanMgr>.Instance.OnClanSkillUpLevelEven -= OnLeagueTechUpdate;
        MsgEx<ClanSkillUpLevel>.handler -= OnLeagueTechUpdateNotice;
    }
    #endregion
    #region Update

    void UpdatePanel()
    {
        LoadTechs();
    }
    /// <summary>
    /// 加载所有科技
    /// </summary>
    void LoadTechs()
    {
        // Slot i maps to index i + 1, so the first child is index 1 in ClanSkillIndexCfg.
        for (int i = 0; i < _techsParent.transform.childCount; i++)
        {
            int index = i + 1;
            GameObject techTemp = _techsParent.transform.GetChild(i).gameObject;
            ClanSkillCfg info = GetSkillCfg(index);
            LoadEachTech(techTemp, info);

            UIToggle toggle = techTemp.GetComponent<UIToggle>();
            List<EventDelegate> eventDelegates = new List<EventDelegate>();
            eventDelegates.Add(new EventDelegate(OnClickTech));
            // The toggle's delegate list is replaced rather than appended to, so reloading after
            // an upgrade leaves exactly one OnClickTech handler per toggle.
            toggle.onChange = eventDelegates;
        }
    }
    /// <summary>
    /// 加载每一项科技
    /// </summary>
    void LoadEachTech(GameObject mitem, ClanSkillCfg info)
    {
        UILabel lab_lev = mitem.FindChildGameObject("txt_Level").GetComponent<UILabel>();
        UISprite _icon = mitem.FindChildGameObject("KJIcon").GetComponent<UISprite>();
        
        var level = info.Level;
        // The label shows the tech's level against the clan-wide cap, e.g. level 3 with a clan
        // config SkillLevel of 5 gives "Lv3/5".
        var maxLevel = CfgGenericity<ClanConfigCfg>.Get(ClanMgr.Instance.ClanData.Level).SkillLevel;

        lab_lev.text = "Lv" + level + "/" + maxLevel;
    }

    #region 科技详情
    void LoadDetail(ClanSkillCfg info)
    {
        var level = info.Level;
        int maxLevel = CfgGenericity<ClanConfigCfg>.Get(ClanMgr.Instance.ClanData.Level).SkillLevel;
        int techMaxLevel =cfg.Consts.ClanMaxLevel;
        // The tech can be learned only below the clan cap; the contribution and cost labels are
        // hidden otherwise.
        bool interactable = level<maxLevel;
        _btnLearn.GetComponent<UIButton>().isEnabled = interactable;

        _txt_Contribute.gameObject.SetActive(interactable);
        _txt_CostValue.gameObject.SetActive(interactable);
        
        //级别已经达到封顶
        if (!interactable)
        {
            _txt_TechName.text = "科技：" + info.Name;
            
            _txt_TechLevel.text = "等级：[33cd62]" + level + "[-]" ;

            _txt_CurTech.text = string.Format("效果：{0}", info.Des);

            // When capped, reaching Consts.ClanMaxLevel gives the max-level text; otherwise the
            // clan cap is the limit, e.g. level 5 with cap 5 and ClanMaxLevel 10 gives the hint to
            // raise the clan level.
            _txt_NextTech.text = level >= techMaxLevel ? "[f0423c]已达最大等级[-]" : "[f0423c]请提升公会等级解锁更高科技等级[-]";
            GameDebug.Log("** 科技:" + info.Name + " ID:" + info.CfgId + " 已经当前最大等级:" + info.Level);
            return;

        }
        // Finds the row with the same TypeID and level + 1; First throws InvalidOperationException
        // if the config holds no such row.
        var nextInfo = cfg.CfgGenericity<cfg.ClanSkillCfg>.AllList.First(t => t.TypeID == info.TypeID && t.Level == level + 1);

        _txt_TechName.text = "科技：" + info.Name;

        _txt_TechLevel.text = "等级：[33cd62]" + level ;

        // Level 0 means the tech is not learned yet, so the current effect shows the none text.
        _txt_CurTech.text = level == 0 ? string.Format("效果：{0}", "无") : string.Format("效果：{0}", info.Des);

        _txt_NextTech.text = string.Format("下一等级：{0}", nextInfo.Des);

        // The remaining contribution uses the warning color tag when it is below this level's
        // contribution cost.
        var color = _SelfClanInfo.SurplusContriBute < info.ClanCtriCost
                    ? "[f0423c]"
                    : "[0bfc31]";
        _txt_Contribute.text = color + _SelfClanInfo.SurplusContriBute + "[-]/" +
                               info.ClanCtriCost;


        _txt_CostValue.text = info.BuyPrice1.ToString();

        //注册按钮事件
        UIEventListener.Get(_btnLearn).onClick = (GameObject btn) =>
        {
            int Contribute = _SelfClanInfo.SurplusContriBute;
            int conCost = info.ClanCtriCost;
            if (conCost > Contribute)
            {
                Assets.Scripts.MsgAlert.AlertBox.Show("贡献不足", true);
                return;
            }
            //每种消耗
            if (RoleMgr.Instance.Properties[(int)info.CurrencyType1] < info.BuyPrice1)
            {
                Assets.Scripts.MsgAlert.AlertBox.Show(CfgGenericity<MoneyDescCfg>.Get((int)info.CurrencyType1).CfgId + "不足", 54, 54, 54, (byte)255);
                return;
            }

            ClanMgr.Instance.QuestCClanSkillUpLevel(info.TypeID);
            _btnLearn.GetComponent<UIButton>().isEnabled =false;
        };
    }

    void OnClickTech()
    {
        // Only toggles in group 2 are considered; with none active, the detail area is left as it
        // is.
        UIToggle activeToggle = UIToggle.GetActiveToggle(2);
        if (activeToggle == null)
        {
            return;
        }
        string activeTogName = activeToggle.gameObject.name;
        int techIndex=1;
        // The tech index is the tenth character of the toggle's name, so only single digits 0–9
        // are possible; if that character is not a digit, TryParse writes 0, replacing the initial
        // 1.
        int.TryParse(activeTogName.Substring(9, 1), out techIndex);
        LoadDetail(GetSkillCfg(techIndex));
    }

    #endregion
    /// <summary>
    /// An index maps to a SkillID, and the role's level for it defaults to 0 when ItemsClanSkill
    /// has no entry. For an unlearned skill this resolves to its level-0 row.
    /// </summary>
    ClanSkillCfg GetSkillCfg(int index)
    {
        int id = FindSkillID(index);
        int currentLevel = 0;



        if (RoleMgr.Instance.ItemsClanSkill.ContainsKey(id))
        {
            currentLevel = RoleMgr.Instance.ItemsClanSkill[id] == 0
                               ? 0
                               : RoleMgr.Instance.ItemsClanSkill[id];
        }
        var info = cfg.CfgGenericity<cfg.ClanSkillCfg>.Get(cfg.ClanSkillCfg.ConvClanSkillID(id, currentLevel));
        return info;
    }
    int FindSkillID(int index)
    {
         int id=CfgGenericity<cfg.ClanSkillIndexCfg>.Get(index).SkillID;
         return id;
    }

    int GetCfgID(int id, int level)
    {
        return ClanSkillCfg.ConvClanSkillID(id, level);
    }
    #endregion
    #region Net Event
    /// <summary>
    /// 升级通知
    /// </summary>
    private void OnLeagueTechUpdateNotice(ClanSkillUpLevel msg)
    {

        // Re-enables learning after a level-up message while the skill's stored level is still
        // below the clan cap.
        var level = RoleMgr.Instance.ItemsClanSkill[msg.IDSkill];
        int maxLevel = CfgGenericity<ClanConfigCfg>.Get(ClanMgr.Instance.ClanData.Level).SkillLevel;
        _btnLearn.GetComponent<UIButton>().isEnabled =level< maxLevel;

    }
    /// <summary>
    /// 升级反馈
    /// </summary>
    private void OnLeagueTechUpdate(object arg)
    {
        // On success the slot labels are reloaded first, and then the detail is shown for the
        // config row of the new level reported in the response. A failed response changes nothing.
        ClanSkillUpLevel response = (ClanSkillUpLevel)arg;
        if (response.bSuccess)
        {
            UpdatePanel();
            int cfgID = ClanSkillCfg.ConvClanSkillID(response.IDSkill, response.level);
            LoadDetail(CfgGenericity<cfg.ClanSkillCfg>.Get(cfgID));
            Assets.Scripts.MsgAlert.AlertBox.Show("升级成功", 54, 54, 54, (byte)255);
        }
    }
    #endregion

}
