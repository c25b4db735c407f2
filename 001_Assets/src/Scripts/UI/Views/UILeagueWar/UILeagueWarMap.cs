/*
 * Shows the league war map: fourteen stronghold nodes cloned from three hidden templates, the
 * player's crystal, contribution and fatigue figures, an event-end countdown and a revive
 * countdown. Every refresh runs UpdateData and then ShowData. UpdateData copies values out of
 * CBMgr.Instance into fields and the mArrayWarNodeData array. ShowData writes those fields to
 * labels and to the node clones in mGoArrayWarData, which share indexes 0 to 13. onShow and the
 * CBMgr notifications subscribed in Awake (self data, node move, common data) all run that same
 * pair, and the subscriptions are removed in onDestroy. Two InvokeRepeating timers tick the
 * countdowns once per second.
 */
using UnityEngine;
using System;
using Assets.Scripts.UI;
using Assets.Scripts.League;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using Assets.Scripts.Role;
using cfg;
using Assets.Scripts.Public;
using Assets.Scripts.Avatar;
using Assets.Scripts.MsgAlert;

public class UILeagueWarMap:View
{

    GameObject mGoBaseLeft;
    GameObject mGoBaseRight;
    GameObject mGoWarNode;
    UILabel mLabelCrystalGet;
    UILabel mLabelCrystalProduce;
    UILabel mLabelLeagueContribution;
    UILabel mLabelFatigueStrength;
    UILabel mLabelDamageReduce;
    UILabel mLabelWarEndCountDown;

    /// <summary>
    /// Node clones indexed 0 to NodeNum-1, where node i sits under the scene child dot{i+1};
    /// NodeNum is static, so it already holds 14 when this instance field is initialised.
    /// </summary>
    GameObject[] mGoArrayWarData=new GameObject[NodeNum];
    public static readonly int NodeNum = 14;
    public static readonly int JusticeBaseIndex = 0;
    public static readonly int RevengeBaseIndex = 13;
    /// <summary>
    /// Both restore ids lie past the last node index; when SelfData.IDStronghold holds one of them,
    /// UpdateData puts the player marker on that camp's base (index 0 or 13) instead.
    /// </summary>
    public static readonly int JusticeRestoreIndex = 14;
    public static readonly int RevengeRestoreIndex = 15;

    int mCrystalPercent;
    int mCrystalProduceNum;
    int mLeagueContribution;

    int mFatigueStrength;
    int mDamageReduce;
    int mWarEndCountDown;

    /// <summary>
    /// Per-node display state rebuilt on every UpdateData; ShowWarNode reads it index for index
    /// alongside mGoArrayWarData.
    /// </summary>
    WarNodeData[] mArrayWarNodeData = new WarNodeData[NodeNum];
    int mRevivingCountDown;
    bool mIsReviving;

    protected override void Awake()
    {
        base.Awake();

        // FindObjs runs before AddDelegate, so every label and node clone exists by the time a
        // CBMgr notification reaches ShowData.
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();

        UITitlePanel.AttachTo(gameObject, OnClickClose);
        gameObject.AddComponent<UIMask>();
    }

    private void AddDelegate()
    {

        // Each handler added here has a matching removal in RemoveDelegate; without it
        // CBMgr.Instance would keep a reference to this view after it is destroyed.
        CBMgr.Instance.OnNotifySelfLeague += OnGetSelfData;
        CBMgr.Instance.OnNotifyNodeMove += OnNodeMove;
        CBMgr.Instance.OnNotifyCommonLeague += OnGetCommonData;
        CBMgr.Instance.OnNotifyRevive += OnRevive;
    }

    private void RemoveDelegate()
    {
        CBMgr.Instance.OnNotifySelfLeague -= OnGetSelfData;
        CBMgr.Instance.OnNotifyNodeMove -= OnNodeMove;
        CBMgr.Instance.OnNotifyCommonLeague -= OnGetCommonData;
        CBMgr.Instance.OnNotifyRevive -= OnRevive;
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    private void FindObjs()
    {
        // InitWarNode runs first; it hides the three templates, so only the positioned clones stay
        // visible.
        InitWarNode();
        mLabelCrystalGet = transform.Find("Up/txt_ShuTelvarelHuoQu").GetComponent<UILabel>();
        mLabelCrystalProduce = transform.Find("Up/txt_ChanChuLiang").GetComponent<UILabel>();
        mLabelLeagueContribution = transform.Find("LMFangYu/txt_LMGXZhi").GetComponent<UILabel>();
        mLabelFatigueStrength = transform.Find("Up/biaotou/PiLaoDu/txt_PiLaoDu").GetComponent<UILabel>();
        mLabelDamageReduce = transform.Find("Up/biaotou/PiLaoDu/txt_ShangHaiJD").GetComponent<UILabel>();
        mLabelWarEndCountDown = transform.Find("RightLow/txt_JSJiShi").GetComponent<UILabel>();

        UIEventListener.Get(transform.Find("Up/btn_Return").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("Title/btn_TiShi").gameObject).onClick = OnClickDesc;
        UIEventListener.Get(transform.Find("Up/btn_LMZRiZhi").gameObject).onClick = OnClickLog;
        UIEventListener.Get(transform.Find("RightLow/btn_PaiHangBang").gameObject).onClick = OnClickRank;
    }

    private void InitWarNode()
    {
        mGoBaseLeft = transform.Find("DaBenYing/ZhengYi").gameObject;
        mGoBaseRight = transform.Find("DaBenYing/FuChou").gameObject;
        mGoWarNode = transform.Find("DaBenYing/XingXi/ShuangYuZuo").gameObject;
        // Templates are hidden before cloning, and each clone is re-enabled after it is parented,
        // so only the 14 clones show.
        mGoBaseLeft.SetActive(false);
        mGoBaseRight.SetActive(false);
        mGoWarNode.SetActive(false);

        Transform mTransWarRoot = transform.Find("XianLu/Dian");
        for (int i = 0; i < NodeNum; i++)
        {
            GameObject go;
            if (i == JusticeBaseIndex)
            {
                go = Instantiate(mGoBaseLeft) as GameObject;
            }
            else if (i == RevengeBaseIndex)
            {
                go = Instantiate(mGoBaseRight) as GameObject;
            }
            else
            {
                go = Instantiate(mGoWarNode) as GameObject;
            }

            // Scene dots are numbered from dot1, so node i goes under dot{i+1}; e.g. i = 13 lands
            // on dot14 and is cloned from the right base template.
            Transform tParent = mTransWarRoot.Find(string.Format("dot{0}", i + 1));
            go.transform.parent = tParent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            // The click listener sits on the dot parent, not on the clone, so OnClickWarNode
            // receives an object named dotN.
            UIEventListener.Get(tParent.gameObject).onClick = OnClickWarNode;
            mGoArrayWarData[i] = go;
        }
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        UpdateData();
        ShowData();
    }

    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UILeagueWarMap>();
        ViewManager.Ins.ShowView<UILeagueWarMain>();
    }

    private void OnClickDesc(GameObject go)
    {
        ViewManager.GetInstance().ShowModalView<UIWideTip>(View.LAYER_TOPPEST, 6);
    }

    private void OnClickLog(GameObject go)
    {
        ViewManager.Ins.ShowView<UILeagueWarLog>(450);
    }

    private void OnClickRank(GameObject go)
    {
        ViewManager.Ins.ShowView<UILeagueWarRank>(450);
    }

    private void OnClickWarNode(GameObject go)
    {
        string name = "dot";
        // Strips the "dot" prefix and converts back to a 0-based index, e.g. "dot7" -> "7" -> 6,
        // which is passed on to UIWarNodeInfo.
        string cs = go.name.Substring(name.Length, go.name.Length - name.Length);
        int index = int.Parse(cs) - 1;
        ViewManager.Ins.ShowView<UIWarNodeInfo>(450, index);
    }

    void UpdateData()
    {
        mCrystalPercent = GetCrystalAddPercent();
        mCrystalProduceNum = CBMgr.Instance.GetCrystalProduceNum();
        mLeagueContribution = CBMgr.Instance.SelfData.CBContribution;
        mFatigueStrength = CBMgr.Instance.SelfData.TiredLevel;
        // Each fatigue level is shown as 10% damage reduction, e.g. level 3 -> 30%.
        mDamageReduce = mFatigueStrength * 10;
        // The end countdown restarts from 3600 seconds on every refresh; the timer is cancelled
        // before being restarted, so repeated refreshes never stack two ticking timers.
        mWarEndCountDown = 3600;

        if (mWarEndCountDown > 0)
        {
            CancelInvoke("OnWarEndCountDownTimer");
            InvokeRepeating("OnWarEndCountDownTimer", 1, 1);
        }
        else
        {
            CancelInvoke("OnWarEndCountDownTimer");
        }

        // The loop below indexes itemsStronghold[0..13] directly, so a list whose length differs
        // from CBSHCount stops the refresh here, leaving node data and revive state unchanged.
        if (CBMgr.Instance.CBAllData.itemsStronghold.Count != cfg.Consts.CBSHCount)
        {
            Debug.LogError("wrong count");
            return;
        }
        for (int i = 0; i < NodeNum;i++ )
        {
            MsgItemCBStronghold node = CBMgr.Instance.CBAllData.itemsStronghold[i];
            WarNodeData warnode = new WarNodeData();
            if (node.eCamp == GameServer.Proto.Public.EnumCBCamp.ECBC_JUSTICE)
            {
                warnode.campType = NodeType.Justice;
            }else if (node.eCamp == GameServer.Proto.Public.EnumCBCamp.ECBC_REVENGE)
            {
                warnode.campType = NodeType.Revenge;
            }
            else
            {
                warnode.campType = NodeType.Empty;
            }
            warnode.isFighting = false;
            // Maps the player's stronghold id to a node; e.g. IDStronghold 15 (the revenge restore
            // id) marks only node 13, and an id of 4 marks node 4.
            if (CBMgr.Instance.SelfData.IDStronghold == JusticeRestoreIndex)
            {
                warnode.isPlayerHere = (i == JusticeBaseIndex);
            }else if (CBMgr.Instance.SelfData.IDStronghold == RevengeRestoreIndex)
            {
                warnode.isPlayerHere = (i == RevengeBaseIndex);
            }
            else
            {
                warnode.isPlayerHere = (i == CBMgr.Instance.SelfData.IDStronghold);
            }
            warnode.isSelected = false;
            mArrayWarNodeData[i] = warnode;
        }
        // Only the dead state starts the revive countdown; otherwise mIsReviving keeps the base
        // revive labels hidden in ShowRevivingCountDown.
        mIsReviving = (CBMgr.Instance.SelfData.eState == GameServer.Proto.Public.EnumCBActorState.ECBAS_DEAD);
        if (mIsReviving)
        {
            // LastDieTime is read as DateTime ticks; the remaining time is CBReviveCD minus the
            // seconds since death, e.g. a 30-second cooldown and a death 12 seconds ago leave 18.
            DateTime lastDt = new DateTime(CBMgr.Instance.SelfData.LastDieTime);
            int dieSecond = (int)(DateTime.Now - lastDt).TotalSeconds;
            mRevivingCountDown = cfg.Consts.CBReviveCD - dieSecond;
            if (mRevivingCountDown > 0)
            {
                CancelInvoke("OnDieRevivingCountDown");
                InvokeRepeating("OnDieRevivingCountDown", 1, 1);
            }
            else
            {
                // If the cooldown already ran out, e.g. while the view was closed, a revive is
                // requested straight away instead of starting the timer.
                CancelInvoke("OnDieRevivingCountDown");
                CBMgr.Instance.CCBRevive(false);
            }
        }
    }

    private int GetCrystalAddPercent()
    {
        int addPercent = 0;
        for (int i = 0; i < NodeNum; i++)
        {
            // Adds up the config Rate of every stronghold owned by the player's camp; config ids
            // are 1-based, so node i uses id i+1. E.g. owning nodes 0 and 5 with rates 10 and 5
            // gives 15.
            if (CBMgr.Instance.GetSelfCamp() == CBMgr.Instance.CBAllData.itemsStronghold[i].eCamp)
            {
                addPercent += cfg.CfgGenericity<cfg.CClanStrongholdCfg>.Get(i + 1).Rate;
            }
        }
        return addPercent;

    }

    /// <summary>
    /// 死亡后倒计时
    /// </summary>
    void OnDieRevivingCountDown()
    {
        // Runs once a second; at zero the timer stops and a revive is requested, and the label is
        // still redrawn with the final value.
        mRevivingCountDown -= 1;
        if (mRevivingCountDown <= 0)
        {
            CancelInvoke("OnDieRevivingCountDown");
            CBMgr.Instance.CCBRevive(false);
        }
        ShowRevivingCountDown();
    }

    void OnRevive()
    {
        // Stops the local countdown when CBMgr reports the revive; mIsReviving itself is only
        // reset by the next UpdateData.
        CancelInvoke("OnDieRevivingCountDown");
        AlertBox.Show("已复活");
    }

    /// <summary>
    /// 活动结束倒计时
    /// </summary>
    void OnWarEndCountDownTimer()
    {
        // When the count reaches zero the timer stops, and ShowWarEndCountDown switches to the
        // finished text.
        mWarEndCountDown -= 1;
        if (mWarEndCountDown <= 0)
        {
            CancelInvoke("OnWarEndCountDownTimer");
        }
        ShowWarEndCountDown();
    }

    void ShowWarEndCountDown()
    {
        if (mWarEndCountDown > 0)
        {
            // The largest non-zero unit leads the text, e.g. 3725 seconds -> 1 hour 2 minutes 5
            // seconds via the hours branch, while 90061 seconds takes the days branch.
            TimeSpan dt = TimeSpan.FromSeconds(mWarEndCountDown);
            if (dt.Days > 0)
            {
                mLabelWarEndCountDown.text = string.Format("结束倒计时：[f0423c]{0}天{1}小时{2}分{3}秒[-]", dt.Days, dt.Hours, dt.Minutes, dt.Seconds);
            }else if (dt.Days==0&&dt.Hours>0)
            {
                mLabelWarEndCountDown.text = string.Format("结束倒计时：[f0423c]{0}小时{1}分{2}秒[-]", dt.Hours, dt.Minutes, dt.Seconds);
            }else if (dt.Days==0 && dt.Hours==0 && dt.Minutes>0)
            {
                mLabelWarEndCountDown.text = string.Format("结束倒计时：[f0423c]{0}分{1}秒[-]", dt.Minutes, dt.Seconds);
            }
            else if (dt.Days == 0 && dt.Hours == 0 && dt.Minutes == 0&&dt.Seconds>0)
            {
                mLabelWarEndCountDown.text = string.Format("结束倒计时：[f0423c]{0}秒[-]", dt.Seconds);
            }
        }
        else
        {
            mLabelWarEndCountDown.text = "联盟争霸活动已结束";
        }
    }

    void ShowRevivingCountDown()
    {
        // Both base labels are hidden first, and then only the own camp's base shows the remaining
        // seconds, so the other base's label never stays on.
        mGoArrayWarData[JusticeBaseIndex].transform.Find("txt_FuHuoShiJian").gameObject.SetActive(false);
        mGoArrayWarData[RevengeBaseIndex].transform.Find("txt_FuHuoShiJian").gameObject.SetActive(false);
        if (CBMgr.Instance.GetSelfCamp() == GameServer.Proto.Public.EnumCBCamp.ECBC_JUSTICE)
        {
            mGoArrayWarData[JusticeBaseIndex].transform.Find("txt_FuHuoShiJian").gameObject.SetActive(mIsReviving);
            if (mIsReviving)
            {
                mGoArrayWarData[JusticeBaseIndex].transform.Find("txt_FuHuoShiJian").GetComponent<UILabel>().text = string.Format("{0}秒后复活", mRevivingCountDown);
            }
        }else if (CBMgr.Instance.GetSelfCamp() == GameServer.Proto.Public.EnumCBCamp.ECBC_REVENGE)
        {
            mGoArrayWarData[RevengeBaseIndex].transform.Find("txt_FuHuoShiJian").gameObject.SetActive(mIsReviving);
            if (mIsReviving)
            {
                mGoArrayWarData[RevengeBaseIndex].transform.Find("txt_FuHuoShiJian").GetComponent<UILabel>().text = string.Format("{0}秒后复活", mRevivingCountDown);
            }
        }
    }

    void ShowWarNode()
    {
        for (int i = 0; i < mGoArrayWarData.Length; i++)
        {
            // Exactly one of the three background children is enabled per node, chosen by
            // campType; Empty gets the third.
            if (mArrayWarNodeData[i].campType == NodeType.Justice)
            {
                mGoArrayWarData[i].transform.Find("WenZiBkL").gameObject.SetActive(true);
                mGoArrayWarData[i].transform.Find("WenZiBkH").gameObject.SetActive(false);
                mGoArrayWarData[i].transform.Find("WenZiBkZQ").gameObject.SetActive(false);
            }
            else if (mArrayWarNodeData[i].campType == NodeType.Revenge)
            {
                mGoArrayWarData[i].transform.Find("WenZiBkL").gameObject.SetActive(false);
                mGoArrayWarData[i].transform.Find("WenZiBkH").gameObject.SetActive(true);
                mGoArrayWarData[i].transform.Find("WenZiBkZQ").gameObject.SetActive(false);
            }
            else
            {
                mGoArrayWarData[i].transform.Find("WenZiBkL").gameObject.SetActive(false);
                mGoArrayWarData[i].transform.Find("WenZiBkH").gameObject.SetActive(false);
                mGoArrayWarData[i].transform.Find("WenZiBkZQ").gameObject.SetActive(true);
            }
            mGoArrayWarData[i].transform.Find("MHeroIcon").gameObject.SetActive(mArrayWarNodeData[i].isPlayerHere);
            if (mArrayWarNodeData[i].isPlayerHere)
            {
                // The marker shows the current avatar's icon, taken from AvatarMgr and not from
                // the node data.
                AvatarCfg avatarCfg = CfgGenericity<AvatarCfg>.Get(AvatarMgr.Instance.AvatarId);
                SetUISpriteName(mGoArrayWarData[i].transform.Find("MHeroIcon/PlayerIcon").gameObject, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
            }
            mGoArrayWarData[i].transform.Find("JiaoZhan").gameObject.SetActive(mArrayWarNodeData[i].isFighting);
            // Node names come from the same 1-based stronghold config that supplies the crystal
            // rates.
            mGoArrayWarData[i].transform.Find("txt_Name").GetComponent<UILabel>().text = CfgGenericity<CClanStrongholdCfg>.Get(i + 1).Name;
        }
    }

    /// <summary>
    /// Reads only the fields and node array filled by UpdateData, so it has to run after
    /// UpdateData, as every caller here does.
    /// </summary>
    void ShowData()
    {
        mLabelCrystalGet.text = string.Format("[d5f9ff]获取[-][33cd62]({0}%)[-]", mCrystalPercent);
        mLabelCrystalProduce.text = string.Format("{0}/[d5f9ff]分钟[-]",mCrystalProduceNum);

        mLabelLeagueContribution.text = mLeagueContribution.ToString();

        mLabelFatigueStrength.text = string.Format("疲劳度：{0}级", mFatigueStrength);
        mLabelDamageReduce.text = string.Format("伤害降低：{0}%", mDamageReduce);

        ShowWarEndCountDown();
        ShowWarNode();
        ShowRevivingCountDown();
    }

    void OnGetSelfData()
    {
        UpdateData();
        ShowData();
    }

    void OnNodeMove()
    {
        UpdateData();
        ShowData();
    }

    void OnGetCommonData()
    {
        UpdateData();
        ShowData();

        // The refresh runs first; if the event state is closed, a notice is shown and this view is
        // destroyed.
        if (CBMgr.Instance.CBAllData.eState == GameServer.Proto.Public.EnumCBState.ECBS_CLOSE)
        {
            AlertBox.Show("联盟争霸已关闭，请下次再来参加");
            ViewManager.Ins.Destroy<UILeagueWarMap>();
        }
    }

    /// <summary>
    /// Display state for one node, rebuilt from server data on each refresh; UpdateData sets
    /// isFighting and isSelected to false on every pass.
    /// </summary>
    public class WarNodeData
    {
        public NodeType campType;
        public bool isSelected;
        public bool isPlayerHere;
        public bool isFighting;
    }

    public enum NodeType
    {
        Empty,
        Justice,
        Revenge,
    }
}
