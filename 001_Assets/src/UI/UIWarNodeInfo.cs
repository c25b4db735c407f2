using System;
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.Common;
using Assets.Scripts.Item;
using Assets.Scripts.League;
using static Assets.Scripts.Public.Utils;
using GameServer.Proto;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.League.Network;
using Assets.Scripts.Util;
using GameServer.Proto.Public;
using GameServer.Proto.Lobby;

public class UIWarNodeInfo : Assets.Scripts.UI.View
{
    private enum ReviveFor
    {
        Move,
        Attack
    }

    private UILabel mLabelNodeName;
    private UILabel mLabelCrystalProduce;
    private UILabel mLabelRevengeLeagueNum;
    private UILabel mLabelJusticeLeagueNum;
    private GameObject mGoRevengeOccupy;
    private GameObject mGoJusticeOccupy;
    private UILabel mLabelMoveCDTime;
    private GameObject mGoMoveBtn;
    private GameObject mGoAttack;
    private GameObject mGoWatchJustice;
    private GameObject mGoWatchRevenge;
    
    private int mNodeIndex;
    private long mMoveCDRemaining = 0;
    private bool mIsInMoveCD = false;
    private ReviveFor mReviveFor = ReviveFor.Move;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);

        FindObjs();
        AddDelegate();

        gameObject.AddComponent<UIMask>();
    }

    private void AddDelegate()
    {
    }

    private void RemoveDelegate()
    {
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    private void FindObjs()
    {
        mLabelNodeName = transform.Find("Up/txt_Title").GetComponent<UILabel>();
        mLabelCrystalProduce = transform.Find("Up/txt_SJChanLiang").GetComponent<UILabel>();
        mLabelRevengeLeagueNum = transform.Find("scrollGrid_LMQuYu/LMQuYu/FuChouLM/txt_RenShu").GetComponent<UILabel>();
        mLabelJusticeLeagueNum = transform.Find("scrollGrid_LMQuYu/LMQuYu/ZhengYiLM/txt_RenShu").GetComponent<UILabel>();
        mGoRevengeOccupy = transform.Find("scrollGrid_LMQuYu/LMQuYu/FuChouLM/ZhanLingJun").gameObject;
        mGoJusticeOccupy = transform.Find("scrollGrid_LMQuYu/LMQuYu/ZhengYiLM/ZhanLingJun").gameObject;
        mLabelMoveCDTime = transform.Find("Low/btn_YiDong/txt_YiDong").GetComponent<UILabel>();
        mGoMoveBtn = transform.Find("Low/btn_YiDong").gameObject;
        mGoAttack = transform.Find("Low/btn_GongJi").gameObject;
        mGoWatchRevenge = transform.Find("scrollGrid_LMQuYu/LMQuYu/FuChouLM/btn_ChaKan").gameObject;
        mGoWatchJustice = transform.Find("scrollGrid_LMQuYu/LMQuYu/ZhengYiLM/btn_ChaKan").gameObject;


        UIEventListener.Get(transform.Find("Up/btn_close").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("scrollGrid_LMQuYu/LMQuYu/FuChouLM/btn_ChaKan").gameObject).onClick = OnClickRevengeInfo;
        UIEventListener.Get(transform.Find("scrollGrid_LMQuYu/LMQuYu/ZhengYiLM/btn_ChaKan").gameObject).onClick = OnClickJusticeInfo;
        UIEventListener.Get(transform.Find("Low/btn_YiDong").gameObject).onClick = OnClickMove;
        UIEventListener.Get(transform.Find("Low/btn_GongJi").gameObject).onClick = OnClickAttack;
    }

    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIWarNodeInfo>();
    }

    private void OnClickAttack(GameObject go)
    {
        if (Singleton<CBMgr>.Instance.SelfData.eState == EnumCBActorState.DEAD)
        {
            MessageBoxShort.Show(string.Format("是否花费{0}钻石复活？", cfg.Consts.CBRefreshReviveCost),()=>
            {
                mReviveFor = ReviveFor.Attack;
                Singleton<CBMgr>.Instance.CCBRevive(true);
                ViewManager.Ins.Destroy<UIWarNodeInfo>();
            }, true);
            return;
        }

        DoAttack();
    }

    private void DoAttack()
    {
        if (IsRivalBase(mNodeIndex))
        {
            DateTime lastTime = new DateTime(Singleton<CBMgr>.Instance.LastStateChangeTime);
            TimeSpan span = DateTime.Now - lastTime;
            if (span.TotalMinutes < 10f)
            {
                AlertBox.Show("开战后十分钟内不能攻击对方大本营");
                return;
            }
        }

        UILeagueWarSelectRival.InParam inParam = new UILeagueWarSelectRival.InParam();
        inParam.fromType = UILeagueWarSelectRival.FromType.SelRival;
        if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.JUSTICE)
        {
            inParam.campType = CampType.Revenge;
        }
        else
        {
            inParam.campType = CampType.Justice;
        }
        inParam.nodeIndex = mNodeIndex;
        ViewManager.Ins.ShowView<UILeagueWarSelectRival>(500, inParam);
        ViewManager.Ins.Destroy<UIWarNodeInfo>();
    }

    private void OnClickMove(GameObject go)
    {
        if (Singleton<CBMgr>.Instance.SelfData.eState == EnumCBActorState.DEAD)
        {
            MessageBoxShort.Show(string.Format("是否花费{0}钻石复活？", cfg.Consts.CBRefreshReviveCost), () =>
            {
                mReviveFor = ReviveFor.Move;
                Singleton<CBMgr>.Instance.CCBRevive(true);
                ViewManager.Ins.Destroy<UIWarNodeInfo>();
            }, true);
            return;
        }
		DoMove();
	}

    private void DoMove()
    {
        if (!IsMoveValid(mNodeIndex))
        {
            AlertBox.Show("该路径不能移动");
            return;
        }

        if (mIsInMoveCD)
        {
            MessageBoxShort.Show(string.Format("是否花费{0}钻石再次移动？", cfg.Consts.CBRefreshMoveCost), () =>
            {
                ViewManager.Ins.Destroy<UIWarNodeInfo>();
                Singleton<CBMgr>.Instance.CCBMove(mNodeIndex, true);
            }, true);
            return;
        }

        ViewManager.Ins.Destroy<UIWarNodeInfo>();
        Singleton<CBMgr>.Instance.CCBMove(mNodeIndex, false);
    }

    private bool IsMoveValid(int mNodeIndex)
    {
        int clientPos = GetClientPosFromServerPos(Singleton<CBMgr>.Instance.SelfData.IDStronghold);
        int targetClientPos = mNodeIndex;
        int moveIdEx = (int)targetClientPos + 1;

        bool isMoveValid = false;
        foreach (int nodeIndex in cfg.CfgGenericity<cfg.CClanStrongholdCfg>.Get(clientPos + 1).MoveId)
        {
            if (nodeIndex == moveIdEx)
            {
                isMoveValid = true;
                break;
            }
        }

        bool nodeCanMove = true;
        if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.JUSTICE)
        {
            if (Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[clientPos].eCamp == EnumCBCamp.REVENGE
                && Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[targetClientPos].eCamp == EnumCBCamp.REVENGE)
            {
                nodeCanMove = false;
            }
        }
        else if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.REVENGE)
        {
            if (Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[clientPos].eCamp == EnumCBCamp.JUSTICE
                && Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[targetClientPos].eCamp == EnumCBCamp.JUSTICE)
            {
                nodeCanMove = false;
            }
        }

        return isMoveValid && nodeCanMove;
    }

    private void OnClickJusticeInfo(GameObject go)
    {
        UILeagueWarSelectRival.InParam inParam = new UILeagueWarSelectRival.InParam();
        inParam.fromType = UILeagueWarSelectRival.FromType.Watch;
        inParam.campType = CampType.Justice;
        inParam.nodeIndex = mNodeIndex;
        ViewManager.Ins.ShowView<UILeagueWarSelectRival>(500, inParam);
    }

    private void OnClickRevengeInfo(GameObject go)
    {
        UILeagueWarSelectRival.InParam inParam = new UILeagueWarSelectRival.InParam();
        inParam.fromType = UILeagueWarSelectRival.FromType.Watch;
        inParam.campType = CampType.Revenge;
        inParam.nodeIndex = mNodeIndex;
        ViewManager.Ins.ShowView<UILeagueWarSelectRival>(500, inParam);
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        mNodeIndex = (int)param;
        ShowData();
    }

    private void ShowData()
    {
        mLabelNodeName.text = cfg.CfgGenericity<cfg.CClanStrongholdCfg>.Get(mNodeIndex + 1).Name;
        mLabelCrystalProduce.text = string.Format("产量：{0}[d5f9ff]/分钟[-]", Singleton<CBMgr>.Instance.GetCrystalProduceNum());
        mLabelJusticeLeagueNum.text = Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[mNodeIndex].ItemsCamp[(int)EnumCBCamp.JUSTICE].Items.Count.ToString();
        mLabelRevengeLeagueNum.text = Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[mNodeIndex].ItemsCamp[(int)EnumCBCamp.REVENGE].Items.Count.ToString();

        mGoJusticeOccupy.SetActive(false);
        mGoRevengeOccupy.SetActive(false);
        if (Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[mNodeIndex].eCamp == EnumCBCamp.JUSTICE)
        {
            mGoJusticeOccupy.SetActive(true);
        }
        else if (Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[mNodeIndex].eCamp == EnumCBCamp.REVENGE)
        {
            mGoRevengeOccupy.SetActive(true);
        }

        ShowMoveBtnData();
        ShowAttackBtnData();
        ShowWatchBtnData();
    }

    private void ShowWatchBtnData()
    {
        mGoWatchJustice.SetActive(true);
        mGoWatchRevenge.SetActive(true);

        bool isNotSelfNode = Singleton<CBMgr>.Instance.SelfData.IDStronghold != mNodeIndex;
        bool isNotSameCamp = Singleton<CBMgr>.Instance.GetSelfCamp() != Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[Singleton<CBMgr>.Instance.SelfData.IDStronghold].eCamp;
        if (isNotSelfNode || isNotSameCamp)
        {
            if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.JUSTICE)
            {
                mGoWatchRevenge.SetActive(false);   
            }
            else if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.REVENGE)
            {
                mGoWatchJustice.SetActive(false);
            }
        }
    }

    private void ShowAttackBtnData()
    {
        bool isSelSelfNode = Singleton<CBMgr>.Instance.SelfData.IDStronghold == mNodeIndex;
        bool isHasEnermy = ((Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.JUSTICE &&
            Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[mNodeIndex].ItemsCamp[(int)EnumCBCamp.REVENGE].Items.Count > 0)
            ||
            (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.REVENGE &&
            Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[mNodeIndex].ItemsCamp[(int)EnumCBCamp.JUSTICE].Items.Count > 0));
        if (isSelSelfNode && isHasEnermy)
        {
            mGoAttack.SetActive(true);
        }
        else
        {
            mGoAttack.SetActive(false);
        }
    }

    private void ShowMoveBtnData()
    {
        if (!IsMoveValid(mNodeIndex))
        {
            mGoMoveBtn.SetActive(false);
            return;
        }
        else
        {
            mGoMoveBtn.SetActive(true);
        }

        bool isFastMove = false;
        isFastMove = IsNodeSameCamp(mNodeIndex);

        int cd = isFastMove ? cfg.Consts.CBFastMoveCD : cfg.Consts.CBMoveCD;

        Action action = () =>
            {
                CDTimer.RemoveCDTime(this.gameObject, "MoveCDTime");
                mLabelMoveCDTime.text = "移动";
                mIsInMoveCD = false;
            };

        Action<int> actionCDTimeUpdate = (int t) =>
        {
            TimeSpan sp = new TimeSpan(0, 0, t);

            if (sp.Minutes == 0)
            {
                mLabelMoveCDTime.text = string.Format("移动[f0423c]({0}秒)[-]", sp.Seconds);
            }
            else
            {
                mLabelMoveCDTime.text = string.Format("移动[f0423c]({0}分:{1}秒)[-]", sp.Minutes, sp.Seconds);
            }
        };

        int cdTimeRemaining = CDTimer.GetCDTimeRemaining(Singleton<CBMgr>.Instance.SelfData.LastMove, cd);
        if (cdTimeRemaining > 0)
        {
            mIsInMoveCD = true;
            CDTimer.AddCDTime(this.gameObject, "MoveCDTime", cdTimeRemaining,
                (int t) => {
                    actionCDTimeUpdate(t);
                }, action);
        }
        else
        {
            action();
        }
    }

    private bool IsNodeSameCamp(int nodeIndex)
    {
        if (Singleton<CBMgr>.Instance.GetSelfCamp() == Singleton<CBMgr>.Instance.CBAllData.itemsStronghold[nodeIndex].eCamp)
        {
            return true;
        }
        return false;
    }
    
    private bool IsRivalBase(int nodeIndex)
    {
        if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.JUSTICE)
        {
            if (nodeIndex == UILeagueWarMap.RevengeBaseIndex)
            {
                return true;
            }
        }
        else if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.REVENGE)
        {
            if (nodeIndex == UILeagueWarMap.JusticeBaseIndex)
            {
                return true;
            }
        }

        return false;
    }

    private int GetClientPosFromServerPos(int nodeIndex)
    {
        if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.JUSTICE)
        {
            if (nodeIndex == UILeagueWarMap.JusticeRestoreIndex)
            {
                return UILeagueWarMap.JusticeBaseIndex;
            }
        }
        else if (Singleton<CBMgr>.Instance.GetSelfCamp() == EnumCBCamp.REVENGE)
        {
            if (nodeIndex == UILeagueWarMap.RevengeRestoreIndex)
            {
                return UILeagueWarMap.RevengeBaseIndex;
            }
        }

        return nodeIndex;
    }
}
