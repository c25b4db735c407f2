/*
 * Keeps the client's cache of owned heroes, keyed by hero instance id, and answers hero queries
 * for the UI. OnAllHeros rebuilds the cache and then links masters and servants from
 * FormationMgr's formation. Handlers subscribed in Init (and removed in Release) apply each server
 * reply to the cached HeroInfo, refresh it, raise the matching event and often recompute troop
 * power. Servant requests first need CreateExchangeHeroContext, because GetOnServant,
 * GetOffServant and ReplaceServant read ExchangeServantContextObj before sending through
 * OnlineMgr. The other methods combine hero Status, config tables and backpack or equipment counts
 * to decide what can be summoned, advanced, equipped or placed.
 */
using Assets.Scripts;
using GameServer.Proto.Commom;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Protocol.Servant;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.JiYiSuo;
using System.Collections.Generic;
using Assets.Scripts.Resource;
using Assets.Scripts.Equipment;
using Assets.Scripts.Card;
using Assets.Scripts.Role;
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Public;
using Assets.Scripts.Dungeon;
using UnityEngine;
using GameServer.Proto.Public;
using cfg;

public class HeroMgr : Singleton<HeroMgr>
{
    /// <summary>
    /// Pairs how many of an item the backpack holds with how many are required; filled by the DNA
    /// queries and compared as CurNum &gt;= NeedNum.
    /// </summary>
    public class CurNumNeedNumPair
    {
        public int CurNum;
        public int NeedNum;
    }

    /// <summary>
    /// Values chosen by GetHeroTypeByHeroCfgId: ShangZhen for an owned Dapeizhan hero, DaiJi for
    /// any other owned hero, KeZhaoHuan when not owned but enough DNA is held, otherwise ShouJi.
    /// </summary>
    public enum EnumHeroType
    {
        KeZhaoHuan = 0,
        ShangZhen = 1,
        DaiJi = 2,
        ShouJi = 3,
        Invalid = -1,
    }

    /// <summary>
    /// Each event is raised by its handler after the cached HeroInfo has been updated, so
    /// subscribers read the new state.
    /// </summary>
    public event System.Action<SCardShengJi> SCardShengJiEvent;
    public event System.Action<SCardShengPin> SCardShengPinEvent;
    public event System.Action<SUpdateRoleCards> SUpdateRoleCardsEvent;
    public event System.Action<SGetOnServant> OnSGetOnServantEvent;
    public event System.Action<SGetOffServant> OnSGetOffServantEvent;
    public event System.Action<SReplaceServant> OnSReplaceServantEvent;
    public event System.Action<SBuDuiShengJi> OnSArmyUpgradeEvent;

    /// <summary>
    /// Keyed by hero instance id (Hero.HeroId / HeroInfo.Id), not config id; replaced wholesale by
    /// OnAllHeros, grown by OnAddHero and shrunk by OnSCardFenjie.
    /// </summary>
    private readonly Dictionary<long, HeroInfo> _mHeros = new Dictionary<long, HeroInfo>();

    /// <summary>
    /// Set by CreateExchangeHeroContext and cleared by ReleaseExchangeServantContext; the three
    /// servant request methods dereference it, so it must be set before any of them is called.
    /// </summary>
    public ExchangeServantContext ExchangeServantContextObj { get; private set; }
    public List<HeroCellContext> ListHerosContext { get; set; }

    public int CurSelHeroInUI { get; set; }

    /// <summary>
    /// Returns null when the master id is not positive or when the master has no servant in that
    /// slot; the master itself is looked up through GetHero and must be cached.
    /// </summary>
    public HeroInfo GetServant(long masterHeroId, EnumServantType servantType)
    {
        if (masterHeroId <= 0)
        {
            GameDebug.LogError("--->HeroMgr.GetServant ERROR! masterHeroId: " + masterHeroId + ", servantType: " + servantType);
            return null;
        }

        HeroInfo masterHeroInfo = GetHero(masterHeroId);
        HeroInfo servantHeroInfo;
        masterHeroInfo.Servants.TryGetValue(servantType, out servantHeroInfo);

        return servantHeroInfo;
    }

    /// <summary>
    /// Chooses the attack property that matches the slot (sldGongJi, gongGongJi or qiGongJi) and
    /// asks the servant for its base bonus; FuJiangNvJiang uses MaidShiQiBase, and any other slot
    /// type leaves the result at 0.
    /// </summary>
    public float CountServantBaseValue(long servantHeroId, EnumServantType servantType)
    {
        float baseValue = 0f;
        if (servantHeroId <= 0)
        {
            GameDebug.LogError("--->HeroMgr.CountServantBaseValue ERROR! servantHeroId: " + servantHeroId + ", servantType: " + servantType);
            return baseValue;
        }

        var servantHeroInfo = GetHero(servantHeroId);
        switch (servantType)
        {
            case EnumServantType.FuJiangShaBing:
                baseValue = servantHeroInfo.AsServantAddBase(EnumServantType.FuJiangShaBing, ArmyPropertyType.sldGongJi);
                break;

            case EnumServantType.FuJiangGongBing:
                baseValue = servantHeroInfo.AsServantAddBase(EnumServantType.FuJiangGongBing, ArmyPropertyType.gongGongJi);
                break;

            case EnumServantType.FuJiangQiBing:
                baseValue = servantHeroInfo.AsServantAddBase(EnumServantType.FuJiangQiBing, ArmyPropertyType.qiGongJi);
                break;

            case EnumServantType.FuJiangNvJiang:
                baseValue = servantHeroInfo.MaidShiQiBase();
                break;
        }

        return baseValue;
    }

    /// <summary>
    /// Same slot-to-property mapping as CountServantBaseValue, but the bonus also depends on the
    /// master id. The FuJiangNvJiang value goes through Mathf.RoundToInt, which rounds halves to
    /// even, so 12.5 becomes 12 and 13.5 becomes 14.
    /// </summary>
    public float CountServantExtraValue(long masterHeroId, long servantHeroId, EnumServantType servantType)
    {
        float extraValue = 0f;
        if (masterHeroId <= 0 || servantHeroId <= 0)
        {
            GameDebug.LogError("--->HeroMgr.CountServantExtraValue ERROR! masterHeroId: " + masterHeroId + ",servantHeroId: " + servantHeroId + ", servantType: " + servantType);
            return extraValue;
        }

        var servantHeroInfo = GetHero(servantHeroId);
        switch (servantType)
        {
            case EnumServantType.FuJiangShaBing:
                extraValue = servantHeroInfo.AsServantAddExtra(EnumServantType.FuJiangShaBing, ArmyPropertyType.sldGongJi, masterHeroId);
                break;

            case EnumServantType.FuJiangGongBing:
                extraValue = servantHeroInfo.AsServantAddExtra(EnumServantType.FuJiangGongBing, ArmyPropertyType.gongGongJi, masterHeroId);
                break;

            case EnumServantType.FuJiangQiBing:
                extraValue = servantHeroInfo.AsServantAddExtra(EnumServantType.FuJiangQiBing, ArmyPropertyType.qiGongJi, masterHeroId);
                break;

            case EnumServantType.FuJiangNvJiang:
                extraValue = Mathf.RoundToInt(servantHeroInfo.MaidShiQiExtra(masterHeroId));
                break;
        }

        return extraValue;
    }

    /// <summary>
    /// Rejects only zero ids, unlike its neighbours which reject any non-positive id; the bond
    /// check itself is delegated to the master's HeroInfo.IsJiBan.
    /// </summary>
    public bool IsJiBan(long masteHeroId, long servantHeroId)
    {
        if (masteHeroId == 0 || servantHeroId == 0)
        {
            GameDebug.LogError("--->HeroMgr.IsJiBan.ERROR! masterHeroId: " + masteHeroId + ", servantHeroId: " + servantHeroId);
            return false;
        }

        var masterHeroInfo = GetHero(masteHeroId);
        var servantHeroInfo = GetHero(servantHeroId);
        return masterHeroInfo.IsJiBan(servantHeroInfo);
    }

    /// <summary>
    /// A slot is open only when the master is Dapeizhan and its level reaches the open level stored
    /// for that slot in config entry 1. With an open level of 20, a level-20 master in formation
    /// gives true and a level-19 one gives false. IsCanOpenFuJiang checks only the level.
    /// </summary>
    public bool OpenFuJiang(long masterHeroId, EnumServantType servantType)
    {
        if (masterHeroId <= 0)
        {
            GameDebug.LogError("--->HeroMgr.OpenFuJiang ERROR! masterHeroId: " + masterHeroId + ", servantType: " + servantType);
            return false;
        }

        var openLevel = CfgGenericity<ServantCommonCfg>.Get(1).OpenLvs[servantType];
        var heroInfo = GetHero(masterHeroId);
        return heroInfo.Status == EnumHeroStatus.Dapeizhan && heroInfo.Level >= openLevel;
    }

    /// <summary>
    /// Remembers the slot, master and candidate servant for the next servant request; GetOffServant
    /// does not send the servant id.
    /// </summary>
    public void CreateExchangeHeroContext(EnumServantType servantType, long masterHeroId, long servantHeroId)
    {
        ExchangeServantContextObj = new ExchangeServantContext()
        {
            ServantType = servantType,
            MasterHeroId = masterHeroId,
            ServantHeroId = servantHeroId
        };
    }

    public void ReleaseExchangeServantContext()
    {
        ExchangeServantContextObj = null;
    }

    /// <summary>
    /// Builds the client wrapper, casts its GetData payload to the protocol command to fill it,
    /// then sends the wrapper; the reply arrives in OnSGetOffServant.
    /// </summary>
    public void GetOffServant()
    {
        var obj = new Assets.Scripts.NetMsg.Servant.CGetOffServant();
        var cmd = (GameServer.Proto.Protocol.Servant.CGetOffServant)obj.GetData();
        cmd.MasterId = ExchangeServantContextObj.MasterHeroId;
        cmd.ServantType = ExchangeServantContextObj.ServantType;
        Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(obj);
    }

    /// <summary>
    /// Reply is handled by OnSGetOnServant, which links the servant only when the server reports
    /// success.
    /// </summary>
    public void GetOnServant()
    {
        var obj = new Assets.Scripts.NetMsg.Servant.CGetOnServant();
        var cmd = (GameServer.Proto.Protocol.Servant.CGetOnServant)obj.GetData();
        cmd.MasterId = ExchangeServantContextObj.MasterHeroId;
        cmd.ServantId = ExchangeServantContextObj.ServantHeroId;
        cmd.ServantType = ExchangeServantContextObj.ServantType;
        Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(obj);
    }

    /// <summary>
    /// Reply is handled by OnSReplaceServant, which swaps the old and new servant locally.
    /// </summary>
    public void ReplaceServant()
    {
        var obj = new Assets.Scripts.NetMsg.Servant.CReplaceServant();
        var cmd = (GameServer.Proto.Protocol.Servant.CReplaceServant)obj.GetData();
        cmd.MasterId = ExchangeServantContextObj.MasterHeroId;
        cmd.ServantId = ExchangeServantContextObj.ServantHeroId;
        cmd.ServantType = ExchangeServantContextObj.ServantType;
        Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(obj);
    }

    /// <summary>
    /// Requests a card advance that spends dnaCost of the DNA item dnaId; the reply is handled by
    /// OnSCardShengPin.
    /// </summary>
    public void JinJieHero(long heroId, int dnaId, int dnaCost)
    {
        var obj = new Assets.Scripts.NetMsg.Hero.CCardShengPin();
        var cmd = (GameServer.Proto.Protocol.CCardShengPin)obj.GetData();
        cmd.Id = heroId;
        cmd.DNAId = dnaId;
        cmd.DNACost = dnaCost;

        Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(obj);
    }

    /// <summary>
    /// Returns the live cache, so any change a caller makes alters the manager's state.
    /// </summary>
    public Dictionary<long, HeroInfo> GetAll()
    {
        return _mHeros;
    }

    /// <summary>
    /// Copies the values into a new list; changing the list leaves the cache alone, but the
    /// HeroInfo objects are shared.
    /// </summary>
    public List<HeroInfo> GetAllList()
    {
        return new List<HeroInfo>(_mHeros.Values);
    }

    /// <summary>
    /// Colors 0 to 4 map to white, black, copper, silver and gold sprites; any other value returns
    /// string.Empty. GetCardFrameName and GetHeadFrameName follow the same mapping with their own
    /// sprite sets.
    /// </summary>
    public static string GetBattleHeadFrameName(int color)
    {
        switch (color)
        {
            case 0:
                return Utils.GetString(StringsConst.SPRITE_BATTLE_HEAD_FRAME_WHITE);

            case 1:
                return Utils.GetString(StringsConst.SPRITE_BATTLE_HEAD_FRAME_BLACK);

            case 2:
                return Utils.GetString(StringsConst.SPRITE_BATTLE_HEAD_FRAME_COPPER);

            case 3:
                return Utils.GetString(StringsConst.SPRITE_BATTLE_HEAD_FRAME_SILVER);

            case 4:
                return Utils.GetString(StringsConst.SPRITE_BATTLE_HEAD_FRAME_GOLD);
        }

        return string.Empty;
    }

    public static string GetCardFrameName(int color)
    {
        switch (color)
        {
            case 0:
                return Utils.GetString(StringsConst.SPRITE_FRAME_WHITE);

            case 1:
                return Utils.GetString(StringsConst.SPRITE_FRAME_BLACK);

            case 2:
                return Utils.GetString(StringsConst.SPRITE_FRAME_COPPER);

            case 3:
                return Utils.GetString(StringsConst.SPRITE_FRAME_SILVER);

            case 4:
                return Utils.GetString(StringsConst.SPRITE_FRAME_GOLD);
        }

        return string.Empty;
    }

    public static string GetHeadFrameName(int color)
    {
        switch (color)
        {
            case 0:
                return Utils.GetString(StringsConst.SPRITE_GENERAL_FRAME_WHITE);

            case 1:
                return Utils.GetString(StringsConst.SPRITE_GENERAL_FRAME_BLACK);

            case 2:
                return Utils.GetString(StringsConst.SPRITE_GENERAL_FRAME_COPPER);

            case 3:
                return Utils.GetString(StringsConst.SPRITE_GENERAL_FRAME_SILVER);

            case 4:
                return Utils.GetString(StringsConst.SPRITE_GENERAL_FRAME_GOLD);
        }

        return string.Empty;
    }

    /// <summary>
    /// The troop list is copied so RemoveAll leaves the formation untouched. The slot held by
    /// selectHeroId is excluded and the name tested is heroId's, so for replacing A with B it is
    /// true when another troop already holds a hero named like B.
    /// </summary>
    public bool HaveSameNameInTroops(long selectHeroId, long heroId)
    {
        HeroInfo selectHeroInfo = this.GetHero(heroId);
        List<Troop> allTroopsList = new List<Troop>(Singleton<FormationMgr>.Instance.GetFormation().Troops);
        allTroopsList.RemoveAll(t => t.HeroId == selectHeroId);
        for (int i = 0; i < allTroopsList.Count; i++)
        {
            HeroInfo iheroInfo = this.GetHero(allTroopsList[i].HeroId);
            if (selectHeroInfo.Name == iheroInfo.Name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when the id is not cached; many callers here dereference the result without
    /// checking.
    /// </summary>
    public HeroInfo GetHero(long id)
    {
        HeroInfo heroInfo = null;
        _mHeros.TryGetValue(id, out heroInfo);
        return heroInfo;
    }

    /// <summary>
    /// Refreshes derived card data on every cached hero; used after a JiYi level change, which can
    /// affect all of them.
    /// </summary>
    private void ReshAllCardInfo()
    {
        foreach (HeroInfo v in _mHeros.Values)
        {
            v.RefreshCardInfo();
        }
    }

    /// <summary>
    /// Release removes exactly these subscriptions; calling Init twice without Release would add
    /// each handler twice, so each message would be handled twice.
    /// </summary>
    public void Init()
    {
        MsgEx<SAllHeroes>.handler += OnAllHeros;
        MsgEx<SAddHero>.handler += OnAddHero;
        RoleEvent.JiYiLevelChanged += OnJiYiLevelUpgrade;
        MsgEx<SCardShengPin>.handler += OnSCardShengPin;
        MsgEx<SUpdateRoleCards>.handler += this.OnSUpdateRoleCards;
        MsgEx<SCardShengJi>.handler += this.OnSCardShengJi;
        MsgEx<SCardFenJie>.handler += OnSCardFenjie;
        MsgEx<SGetOnServant>.handler += OnSGetOnServant;
        MsgEx<SGetOffServant>.handler += OnSGetOffServant;
        Singleton<FormationMgr>.Instance.OnSSetHero += OnSSetHero;
        MsgEx<SReplaceServant>.handler += OnSReplaceServant;
        MsgEx<SBuDuiShengJi>.handler += OnSBuDuiShengJi;
        MsgEx<SArmyPeopelCountUpLevel>.handler += OnSArmyPeopelCountUpLevel;
    }


    public void Release()
    {
        MsgEx<SAllHeroes>.handler -= OnAllHeros;
        MsgEx<SAddHero>.handler -= OnAddHero;
        RoleEvent.JiYiLevelChanged -= OnJiYiLevelUpgrade;
        MsgEx<SCardShengPin>.handler -= OnSCardShengPin;
        MsgEx<SUpdateRoleCards>.handler -= this.OnSUpdateRoleCards;
        MsgEx<SCardShengJi>.handler -= this.OnSCardShengJi;
        MsgEx<SCardFenJie>.handler -= OnSCardFenjie;
        MsgEx<SGetOnServant>.handler -= OnSGetOnServant;
        MsgEx<SGetOffServant>.handler -= OnSGetOffServant;
        Singleton<FormationMgr>.Instance.OnSSetHero -= OnSSetHero;
        MsgEx<SReplaceServant>.handler -= OnSReplaceServant;
        MsgEx<SBuDuiShengJi>.handler -= OnSBuDuiShengJi;
        MsgEx<SArmyPeopelCountUpLevel>.handler -= OnSArmyPeopelCountUpLevel;
    }

    /// <summary>
    /// Rebuilds statuses and master-servant links from FormationMgr's current formation. It runs at
    /// the end of OnAllHeros, because the links point to HeroInfo objects created there. A missing
    /// master is logged and skipped, while servant ids go through the indexer and must be cached.
    /// </summary>
    void OnSFormation()
    {
        List<Troop> troopsList = Singleton<FormationMgr>.Instance.GetFormation().Troops;
        troopsList.ForEach(s =>
        {
            HeroInfo mastHeroInfo;
            _mHeros.TryGetValue(s.HeroId, out mastHeroInfo);
            if (mastHeroInfo == null)
            {
                GameDebug.LogError(string.Format("Can't get hero:{0}.Maybe U Should Init Heros after Formation", s.HeroId));
                return;
            }
            mastHeroInfo.Status = EnumHeroStatus.Dapeizhan;

            if (s.Servants != null)
            {
                foreach (var servant in s.Servants)
                {
                    // Sets both directions of the link: the master's slot entry, and the servant's
                    // Master and Fujiang status.
                    HeroInfo servantHeroInfo = _mHeros[servant.Value];
                    mastHeroInfo.Servants[servant.Key] = servantHeroInfo;
                    servantHeroInfo.Master = mastHeroInfo;
                    servantHeroInfo.Status = EnumHeroStatus.Fujiang;
                }
            }
            mastHeroInfo.RefreshCardInfo();
        });
    }

    /// <summary>
    /// Applies the same linking as the parameterless overload, but reads the troops from the
    /// message's formation rather than from FormationMgr.
    /// </summary>
    void OnSFormation(SFormation msg)
    {
        msg.Formation.Troops.ForEach(s =>
        {
            HeroInfo mastHeroInfo = _mHeros[s.HeroId];
            if (mastHeroInfo == null)
            {
                GameDebug.LogError(string.Format("Can't get hero:{0}.Maybe U Should Init Heros after Formation", s.HeroId));
                return;
            }
            mastHeroInfo.Status = EnumHeroStatus.Dapeizhan;

            if (s.Servants != null)
            {
                foreach (var servant in s.Servants)
                {
                    HeroInfo servantHeroInfo = _mHeros[servant.Value];
                    mastHeroInfo.Servants[servant.Key] = servantHeroInfo;
                    servantHeroInfo.Master = mastHeroInfo;
                    servantHeroInfo.Status = EnumHeroStatus.Fujiang;
                }
            }
            mastHeroInfo.RefreshCardInfo();
        });
    }

    /// <summary>
    /// 设置布阵 武将上阵
    //newTroop != null 表示上阵
    // newTroop == null 表示下阵
    /// </summary>
    /// <param name="msg"></param>
    void OnSSetHero(SSetHero msg)
    {
        // Triggered by FormationMgr's OnSSetHero event; msg.HeroId is read through the indexer, so
        // that hero must already be cached.
        HeroInfo newHeroInfo = _mHeros[msg.HeroId];
        HeroInfo originalHeroInfo = null;
        _mHeros.TryGetValue(msg.OriginalHeroId, out originalHeroInfo);
        // When placing a hero, the hero it replaces (if cached) goes back to Xiazhen; removing a
        // hero also returns all its servants to Xiazhen and empties its slots.
        if (msg.NewTroop != null)  //上阵
        {
            if (originalHeroInfo != null)
            {
                originalHeroInfo.Status = EnumHeroStatus.Xiazhen;
            }
            newHeroInfo.Status = EnumHeroStatus.Dapeizhan;
        }
        else   //下阵
        {
            if (newHeroInfo == null)
            {
                GameDebug.LogError(string.Format("Can't get hero:{0}.Maybe U Should Init Heros after Formation", msg.HeroId));
                return;
            }
            newHeroInfo.Status = EnumHeroStatus.Xiazhen;
            foreach (var servant in newHeroInfo.Servants)
            {
                servant.Value.Status = EnumHeroStatus.Xiazhen;
            }
            newHeroInfo.Servants.Clear();
        }
    }

    /// <summary>
    /// 上服将
    /// </summary>
    /// <param name="msg"></param>
    void OnSGetOnServant(SGetOnServant msg)
    {
        // The event and the troop power update run even on failure, so listeners can react to a
        // rejected request.
        if (msg.IsSuccess)
        {
            HeroInfo masterHeroInfo = _mHeros[msg.MasterId];
            HeroInfo servantHeroInfo = _mHeros[msg.ServantId];
            masterHeroInfo.Servants[msg.ServantType] = servantHeroInfo;
            servantHeroInfo.Status = EnumHeroStatus.Fujiang;
            servantHeroInfo.Master = masterHeroInfo;
            servantHeroInfo.RefreshCardInfo();
            masterHeroInfo.RefreshCardInfo();
        }
        if (OnSGetOnServantEvent != null)
        {
            OnSGetOnServantEvent(msg);
        }
        Common.UpdateTroopZhanLi();
    }

    /// <summary>
    /// 下服将
    /// </summary>
    /// <param name="msg"></param>
    void OnSGetOffServant(SGetOffServant msg)
    {
        if (msg.IsSuccess)
        {
            // The servant is unlinked before its slot is removed, because afterwards it can no
            // longer be found through the master.
            HeroInfo servantHeroInfo = _mHeros[msg.MasterId].Servants[msg.ServantType];
            servantHeroInfo.Status = EnumHeroStatus.Xiazhen;
            servantHeroInfo.Master = null;
            _mHeros[msg.MasterId].Servants.Remove(msg.ServantType);
            _mHeros[msg.MasterId].RefreshCardInfo();
        }

        if (OnSGetOffServantEvent != null)
        {
            OnSGetOffServantEvent(msg);
        }
        Common.UpdateTroopZhanLi();
    }

    void OnJiYiLevelUpgrade(GameServer.Proto.Protocol.JiYiSuo.SJiYiUpgrade msg)
    {
        // Failed upgrades change nothing, so the refresh is skipped.
        if (!msg.ActionResult) return;

        ReshAllCardInfo();
    }

    /// <summary>
    /// Removes decomposed cards by instance id; a null list is ignored, and Dictionary.Remove
    /// simply returns false for ids that are not cached.
    /// </summary>
    void OnSCardFenjie(GameServer.Proto.Protocol.SCardFenJie msg)
    {
        if (msg.Ids == null)
        {
            return;
        }
        msg.Ids.ForEach(s =>
        {
            _mHeros.Remove(s);
        });
    }

    void OnSCardShengJi(SCardShengJi msg)
    {
        // A failure or an unknown id returns before the event, so SCardShengJiEvent fires only for
        // level-ups that were applied.
        if (!msg.IsSuccess) return;

        HeroInfo heroInfo;
        _mHeros.TryGetValue(msg.Id, out heroInfo);
        if (heroInfo == null) return;

        heroInfo.Level = msg.Lv;
        heroInfo.RefreshCardInfo();

        if (SCardShengJiEvent != null)
        {
            SCardShengJiEvent(msg);
        }
        Common.UpdateTroopZhanLi();
	}

    /// <summary>
    /// Stores the new army level; the event fires only on success with a cached hero.
    /// </summary>
    void OnSBuDuiShengJi(SBuDuiShengJi msg)
    {
        if (!msg.IsSuccess) return;

        HeroInfo heroInfo = GetHero(msg.Id);
        if(null == heroInfo)
        {
            Debug.LogError("wrong id");
            return;
        }
        heroInfo.ArmyLevel = msg.Lv;

        if (OnSArmyUpgradeEvent != null)
            OnSArmyUpgradeEvent(msg);
    }

    /// <summary>
    /// Only the jianshaBing and ladaoQiGongJi property types are accepted; anything else is logged
    /// and nothing is sent. The type goes out as its int value.
    /// </summary>
    public void QuestBuDuiShengJi(int nHeroId, int nBuDuiShengJi, RolePropertysType type)
    {
        if(type != RolePropertysType.jianshaBing && type != RolePropertysType.ladaoQiGongJi)
        {
            Debug.LogError("wrong type");
            return;
        }
        var obj = new Assets.Scripts.NetMsg.Hero.CBuDuiShengJi();
        var cmd = (GameServer.Proto.Protocol.CBuDuiShengJi)obj.GetData();
        cmd.Id = nHeroId;
        cmd.Lv = nBuDuiShengJi;
        cmd.RolePropertysType = (int)type;
        Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(obj);
	}

    void OnSArmyPeopelCountUpLevel(SArmyPeopelCountUpLevel msg)
    {
        if (!msg.IsSuccess)
            return;
    }

    /// <summary>
    /// Sent without any local check; the reply is handled by OnSArmyPeopelCountUpLevel.
    /// </summary>
    public void QuestArmyPeopelCountUpLevel(int nHeroId, int nUpdateLevel)
    {
		var obj = new Assets.Scripts.NetMsg.Hero.CArmyPeopelCountUpLevel();
		var cmd = (GameServer.Proto.Protocol.CArmyPeopelCountUpLevel)obj.GetData();
		cmd.Id = nHeroId;
        cmd.Lv = nUpdateLevel;
		Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(obj);
    }

    /// <summary>
    /// The advanced hero is unlocked and refreshed before SCardShengPinEvent, and troop power is
    /// then recomputed.
    /// </summary>
    void OnSCardShengPin(SCardShengPin msg)
    {
        HeroInfo heroInfo = this.GetHero(msg.Id);
        heroInfo.IsLock = false;
        heroInfo.RefreshCardInfo();

        if (SCardShengPinEvent != null)
        {
            SCardShengPinEvent(msg);
        }
        Common.UpdateTroopZhanLi();
    }

    /// <summary>
    /// Copies exp, level, type id, skills and army levels onto each listed hero through
    /// RefreshCardInfo; the event fires even when Heroes is null.
    /// </summary>
    void OnSUpdateRoleCards(SUpdateRoleCards msg)
    {
        if (msg.Heroes != null)
        {
            msg.Heroes.ForEach(s =>
            {
                HeroInfo heroInfo = _mHeros[s.HeroId];
                if (heroInfo != null)
                    heroInfo.RefreshCardInfo(s.Exp, s.Level, s.TypeId, s.Skills, s.ArmyLevel, s.ArmyPeopleCountLevel);
            });
        }

        if (SUpdateRoleCardsEvent != null)
            SUpdateRoleCardsEvent(msg);
    }

    /// <summary>
    /// Dictionary.Add throws if the id is already cached. HeroEvent.addHero runs before
    /// RefreshCardInfo, so its subscribers see the card before that refresh.
    /// </summary>
    void OnAddHero(SAddHero msg)
    {
        HeroInfo heroInfo = new HeroInfo(msg.Hero);
        _mHeros.Add(heroInfo.Id, heroInfo);
        if (HeroEvent.addHero != null)
        {
            HeroEvent.addHero(heroInfo);
        }
        heroInfo.RefreshCardInfo();
    }

    /// <summary>
    /// 替换服将，不管有没有成功都要通知界面去更新
    /// </summary>
    /// <param name="msg"></param>
    void OnSReplaceServant(SReplaceServant msg)
    {
        // A MasterId of 0 means no local slot changes; the three ids must otherwise be cached,
        // because the indexer is used.
        if (msg.MasterId != 0)  //需要改变服将的状态 和主将 的 Servants
        {
            var masterHeroInfo = _mHeros[msg.MasterId];
            var newServantHeroInfo = _mHeros[msg.NewServantId];
            var oldServantHeroInfo = _mHeros[msg.OldServantId];
            newServantHeroInfo.Status = EnumHeroStatus.Fujiang;
            oldServantHeroInfo.Status = EnumHeroStatus.Xiazhen;
            masterHeroInfo.Servants[msg.ServantType] = newServantHeroInfo;
            oldServantHeroInfo.Master = null;
            newServantHeroInfo.Master = masterHeroInfo;
            masterHeroInfo.RefreshCardInfo();
        }
        if (OnSReplaceServantEvent != null)
        {
            OnSReplaceServantEvent(msg);
        }
        Common.UpdateTroopZhanLi();
    }

    /// <summary>
    /// Clears and refills the cache, then links servants from the current formation; a duplicate
    /// HeroId in the message would make Add throw.
    /// </summary>
    public void OnAllHeros(SAllHeroes msg)
    {
        _mHeros.Clear();
        foreach (Hero hero in msg.Heroes)
        {
            HeroInfo heroInfo = new HeroInfo(hero);
            _mHeros.Add(hero.HeroId, heroInfo);
        }
        OnSFormation();
    }

    /// <summary>
    /// Compares only the master's level with the slot's open level; it does not require the master
    /// to be in formation.
    /// </summary>
    public bool IsCanOpenFuJiang(long masterHeroId, EnumServantType servantType)
    {
        int mastLv = this.GetHero(masterHeroId).Level;
        var openLv = CfgGenericity<ServantCommonCfg>.Get(1).OpenLvs[servantType];
        return mastLv >= openLv;
    }

    /// <summary>
    /// For the FuJiangNvJiang slot only heroes whose config Gender is 0 count; for other slots any
    /// hero counts. In both cases the hero must be Xiazhen, so servants and placed heroes are
    /// excluded.
    /// </summary>
    public bool HasNotUseHero(EnumServantType servantType)
    {
        if (servantType == EnumServantType.FuJiangNvJiang)
        {
            List<HeroInfo> maidList = GetAllList().FindAll(s => s.Cfg.Gender == 0).FindAll(t => t.Status == EnumHeroStatus.Xiazhen).ToList();
            return maidList.Count > 0;
        }
        else
        {
            List<HeroInfo> heroList = GetAllList().FindAll(t => t.Status == EnumHeroStatus.Xiazhen).ToList();
            return heroList.Count > 0;
        }
    }

    /// <summary>
    /// Tries the servant types whose underlying values are 0, 1 and 2, and returns true as soon as
    /// one slot passes CheckServant.
    /// </summary>
    public bool IsCanFuJiang(long masterHeroId)
    {
        for (int i = 0; i < 3; i++)
        {
            if (CheckServant(masterHeroId, (EnumServantType)i))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A slot qualifies when the master's level opens it, it is empty, and a free hero of a
    /// suitable kind exists.
    /// </summary>
    bool CheckServant(long masterHeroId, EnumServantType servantType)
    {
        var servants = Singleton<HeroMgr>.Instance.GetHero(masterHeroId).Servants;
        return IsCanOpenFuJiang(masterHeroId, servantType)
            && !servants.ContainsKey(servantType)
            && HasNotUseHero(servantType);
    }

    /// <summary>
    /// Used for a red-dot hint when the hero has nothing in this slot: it returns true if any
    /// listed equipment's required level is at or below the hero's level. For a level-10 hero,
    /// items requiring 12 and 8 give true on the second.
    /// </summary>
    public bool IsHasTypeEquip(long heroId, EnumItemType equipType)
    {
        Equipment curEquipment = Singleton<FormationMgr>.Instance.GetEquipmentByWuJiangId(heroId, equipType);
        if (curEquipment != null)  //已经装备过就返回false 不再提示出红点
        {
            return false;
        }
        List<Equipment> allSpecifiedEquipForAllTypeHero = Singleton<EquipmentMgr>.Instance.GetEquipByType(equipType, false).ToList();
        int count = allSpecifiedEquipForAllTypeHero.Count;
        if (count <= 0)
        {
            return false;
        }
        int heroLv = Singleton<HeroMgr>.Instance.GetHero(heroId).Level;
        for (int i = 0; i < count; i++)
        {
            int equipLv = CfgGenericity<EquipmentCfg>.Get(allSpecifiedEquipForAllTypeHero[i].CfgId).RequiredLv;
            if (heroLv >= equipLv)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs an item already worn in the slot; it is true only when a wearable listed item gives
    /// this hero a strictly larger TotalAttrAdd, so an equal total is not better.
    /// </summary>
    public bool IsHasBetterEquip(long heroId, EnumItemType equipType)
    {
        Equipment curEquipment = Singleton<FormationMgr>.Instance.GetEquipmentByWuJiangId(heroId, equipType);
        if (curEquipment == null)  //没有装备就返回false
        {
            return false;
        }
        List<Equipment> allSpecifiedEquipForAllTypeHero = Singleton<EquipmentMgr>.Instance.GetEquipByType(equipType, false).ToList();
        int count = allSpecifiedEquipForAllTypeHero.Count;
        if (count <= 0)
        {
            return false;
        }

        int curHeroLevel = Singleton<HeroMgr>.Instance.GetHero(heroId).Level;
        int curEquipAddValue = curEquipment.TotalAttrAdd(heroId);
        return allSpecifiedEquipForAllTypeHero.Exists(t => t.EquipmentCfg.RequiredLv <= curHeroLevel && t.TotalAttrAdd(heroId) > curEquipAddValue);
    }

    /// <summary>
    /// Dapeizhan heroes whose config is visible; GetFormationHeros returns the HeroInfo objects
    /// without the visibility filter.
    /// </summary>
    public List<long> GetFormationHeroIds()
    {
        return _mHeros.Where(s => s.Value.Status == EnumHeroStatus.Dapeizhan).Where(r => r.Value.Cfg.IsVisible).Select(t => t.Key).ToList(); ;
    }

    public List<HeroInfo> GetFormationHeros()
    {
        return _mHeros.Where(s => s.Value.Status == EnumHeroStatus.Dapeizhan).Select(t => t.Value).ToList();
    }

    /// <summary>
    /// Counts only Dapeizhan and Xiazhen heroes, so servants and JianZaoChang heroes are left out.
    /// </summary>
    public List<long> GetGottenHeros()
    {
        return _mHeros.Where(s => s.Value.Status == EnumHeroStatus.Dapeizhan || s.Value.Status == EnumHeroStatus.Xiazhen).Select(t => t.Key).ToList();
    }

    /// <summary>
    /// Everything not Dapeizhan that is visible, so servants and JianZaoChang heroes are included.
    /// </summary>
    public List<long> GetNotFormationHeros()
    {
        return _mHeros.Where(s => s.Value.Status != EnumHeroStatus.Dapeizhan).Where(r => r.Value.Cfg.IsVisible).Select(t => t.Key).ToList();
    }

    /// <summary>
    /// Returns the same ids as the Dapeizhan filter in GetFormationHeros.
    /// </summary>
    public List<long> GetServantHeros()
    {
        return _mHeros.Where(s => s.Value.Status == EnumHeroStatus.Dapeizhan).Select(t => t.Key).ToList(); ;
    }

    public List<long> GetFactoryManagerHeros()
    {
        List<long> tmpLongs = _mHeros.Where(s => s.Value.Status == EnumHeroStatus.JianZaoChang).Select(t => t.Key).ToList(); ;
        return tmpLongs;
    }

    //当前可招募武将
    public List<int> GetCanSummonedHeros()
    {
        // Collects hero config ids from synthetic goods with MainType 3, where lstSynthetic[1] is
        // the hero config id and lstSynthetic[2] the needed count. An entry needing 30 counts when
        // the backpack holds 30. Heroes already owned (compared at lowest quality) and invisible
        // ones are then removed.
        List<int> tmpInts = new List<int>();
        //可合成可以招募武将
        List<GoodsCfg> goodsList = CfgGenericity<GoodsCfg>.AllList;
        goodsList.ForEach(s =>
        {
            if (s.IsSynthetic && s.MainType == 3)
            {
                int dnaCfgId = s.CfgId;
                int heroCfgId = s.lstSynthetic[1];
                int needNum = s.lstSynthetic[2];
                int haveNum = 0;
                ItemBase item = new ItemBase(dnaCfgId);
                // On a miss TryGetValue sets item to null, replacing the new ItemBase, so the null
                // check below yields a count of 0.
                Singleton<BackpackMgr>.Instance.Items.TryGetValue(dnaCfgId, out item);
                haveNum = item == null ? 0 : item.Count;
                if (haveNum >= needNum)
                {
                    tmpInts.Add(heroCfgId);
                }
            }
        });

        //去掉已拥有的武将
        foreach (var pair in _mHeros)
        {
            int haveCfgId = HeroCfg.GetLowestQualityCfgId(pair.Value.CfgId);
            tmpInts.RemoveAll(t => t == haveCfgId);
        }
        tmpInts.RemoveAll(t => !CardsCfg.Get(t).IsVisible);
        return tmpInts;
    }

    //待收集的武将
    public List<int> GetCollectingHeros()
    {
        //未拥有武将 Cfg 的最低品质武将
        List<int> tmpInts = CfgGenericity<HeroCfg>.AllList
            .Where(s => s.Quality == 1)
            .Select(t => t.CfgId)
            .ToList();
        foreach (var pair in _mHeros)
        {
            int haveCfgId = HeroCfg.GetLowestQualityCfgId(pair.Value.CfgId);
            tmpInts.RemoveAll(t => t == haveCfgId);
        }
        //已经可以合成的武将
        List<int> canHeros = GetCanSummonedHeros();
        canHeros.ForEach(s =>
        {
            tmpInts.RemoveAll(t => t == s);
        });
        tmpInts.RemoveAll(r => !CardsCfg.Get(r).IsVisible);
        return tmpInts;
    }

    //获取英雄专属装备Cfg 比如关羽的 青龙刀
    public List<int> GetHeroZhuanShuEquipment(int heroCfgId)
    {
        // Keeps equipment configs whose PrivilegeHeroGroupId equals the hero's GroupId, reduced to
        // their lowest-quality config id and de-duplicated in config order.
        HeroCfg heroInfo = CfgGenericity<HeroCfg>.Get(heroCfgId);
        int heroGroupId = heroInfo.GroupId;
        List<int> tmpInts = new List<int>();  //专属装备CfgIds
        List<EquipmentCfg> equipCfgList = CfgGenericity<EquipmentCfg>.AllList;
        equipCfgList.ForEach(s =>
        {
            if (s.PrivilegeHeroGroupId == heroGroupId)
            {
                int cfgIdId = EquipmentCfg.GetLowestQualityCfgId(s.CfgId);
                if (!tmpInts.Contains(cfgIdId))
                {
                    tmpInts.Add(cfgIdId);
                }
            }
        });
        return tmpInts;
    }

    public bool IsHeroGot(int heroCfgId)
    {
        // Matches by GroupId, so owning any quality of the hero counts as owning it.
        HeroCfg herocfg = CfgGenericity<HeroCfg>.Get(heroCfgId);
        var result = _mHeros.Any(s => s.Value.Cfg.GroupId == herocfg.GroupId);
        return result;
    }

    public CurNumNeedNumPair GetDnaCurNumNeedNumPair(int heroCfgId)
    {
        // A missing backpack item counts as 0. Holding 25 of a DNANum of 30 gives {25, 30}.
        HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(heroCfgId);
        int curNum = 0;
        ItemBase item = new ItemBase(heroCfg.DNAId);
        Singleton<BackpackMgr>.Instance.Items.TryGetValue(heroCfg.DNAId, out item);
        curNum = item == null ? 0 : item.Count;
        int needNum = heroCfg.DNANum;
        return new CurNumNeedNumPair { CurNum = curNum, NeedNum = needNum };
    }

    /// <summary>
    /// Same as GetDnaCurNumNeedNumPair, but for the config one quality above heroCfgId.
    /// </summary>
    public CurNumNeedNumPair GetNextQualityHeroDnaCurNumNeedNumPair(int heroCfgId)
    {
        int nextCfgId = HeroCfg.GetNextQualityHeroCfgId(heroCfgId);
        HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(nextCfgId);
        int curNum = 0;
        ItemBase item = new ItemBase(heroCfg.DNAId);
        Singleton<BackpackMgr>.Instance.Items.TryGetValue(heroCfg.DNAId, out item);
        curNum = item == null ? 0 : item.Count;
        int needNum = heroCfg.DNANum;
        return new CurNumNeedNumPair { CurNum = curNum, NeedNum = needNum };
    }

    public long GetHeroIdByHeroCfgId(int heroCfgId)
    {
        // Matches by GroupId and keeps the last match in dictionary enumeration order; returns 0
        // when no owned hero matches.
        long tmpId = 0;
        foreach (KeyValuePair<long, HeroInfo> p in _mHeros)
        {
            if (p.Value.Cfg.GroupId == CfgGenericity<HeroCfg>.Get(heroCfgId).GroupId)
            {
                tmpId = p.Key;
            }
        }
        return tmpId;
    }

    public EnumHeroType GetHeroTypeByHeroCfgId(int heroCfgId)
    {
        // Uses the same GroupId search as GetHeroIdByHeroCfgId. An id of 0 is not cached, so
        // GetHero then returns null and the not-owned branch runs.
        EnumHeroType type = EnumHeroType.ShouJi;
        long tmpId = 0;
        foreach (KeyValuePair<long, HeroInfo> p in _mHeros)
        {
            if (p.Value.Cfg.GroupId == CfgGenericity<HeroCfg>.Get(heroCfgId).GroupId)
            {
                tmpId = p.Key;
            }
        }
        HeroInfo heroInfo = GetHero(tmpId);
        if (heroInfo != null)
        {
            if (heroInfo.Status == EnumHeroStatus.Dapeizhan)
            {
                type = EnumHeroType.ShangZhen;
            }
            else
            {
                type = EnumHeroType.DaiJi;
            }
        }
        else
        {
            //可以招募需要满足两个条件：本身未拥有这个武将且有足够个数的DNA
            int lowestCfgId = HeroCfg.GetLowestQualityCfgId(heroCfgId);
            CurNumNeedNumPair pair = GetDnaCurNumNeedNumPair(lowestCfgId);
            if (pair.CurNum >= pair.NeedNum)
            {
                type = EnumHeroType.KeZhaoHuan;
            }
            else
            {
                type = EnumHeroType.ShouJi;
            }
        }
        return type;
    }

    public void DumpInfo()
    {
        // Builds one log string with a line per hero and strips the last character, the trailing
        // newline, before logging it at error level.
        string str = Utils.GetColorLog("---  Hero Mgr ---\n", Color.yellow);
        foreach (KeyValuePair<long, HeroInfo> pair in _mHeros)
        {
            str += pair.Value.GetPrintInfo() + "\n";
        }
        if (str.Length > 1) str = str.Substring(0, str.Length - 1);
        Debug.LogError(str);

    }

    /// <summary>
    /// Returns the hero config's skills after the first one.
    /// </summary>
    public IEnumerable<int> GetHeroPassiveSkills(int heroCfgId)
    {
        HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(heroCfgId);
        return heroCfg.Skills.Skip(1);
    }


    // 根据战力选出最强武将
    sealed class HeroCmp : IComparer<HeroInfo>
    {
        /// <summary>
        /// Orders ascending by combat power truncated to int, by subtraction.
        /// </summary>
        public int Compare(HeroInfo x, HeroInfo y)
        {
            return (int)x.getValue(ArmyPropertyType.zhanDouLi) - (int)y.getValue(ArmyPropertyType.zhanDouLi);
        }
    }

    /// <summary>
    /// Scans visible formation heroes and keeps the first with the strictly highest power: for
    /// powers 500, 800, 800 it returns the second id. Returns 0 when the list is empty or no power
    /// is above 0.
    /// </summary>
    internal long GetMaxPowerfulHero()
    {
        long maxPowerfulVal = 0;
        long resultHeroId = 0;
        List<long> heroIds = GetFormationHeroIds();
        foreach (long heroId in heroIds)
        {
            int zhanDouli = (int)GetHero(heroId).GetHeroProp(ArmyPropertyType.zhanDouLi);
            if (maxPowerfulVal < zhanDouli)
            {
                maxPowerfulVal = zhanDouli;
                resultHeroId = heroId;
            }
        }
        return resultHeroId;
    }

    /// <summary>
    /// Saved stage data is keyed by CurSelWarIndex + 1, so index 0 reads key 1. The result is 1
    /// when there is no saved stage or the hero is absent, otherwise the snapshot's Blood.
    /// </summary>
    public static float GetHeroInWarBloodProgress(int heroId)
    {
        float result = 1f;
        if (!Singleton<DungeonMgr>.Instance.Items.ContainsKey(Singleton<DungeonMgr>.Instance.CurSelWarIndex + 1))
        {
            return result;
        }
        GameServer.Proto.Protocol.MsgTBattleStageSave battleStageAllData = Singleton<DungeonMgr>.Instance.Items[Singleton<DungeonMgr>.Instance.CurSelWarIndex + 1];
        foreach (KeyValuePair<int, GameServer.Proto.Protocol.MsgTBattleHeroSnapshoot> pair in battleStageAllData.heros)
        {
            if (heroId == pair.Value.HeroID)
            {
                result = pair.Value.Blood;
                break;
            }
        }
        return result;
    }

    public bool IsHeroCanAdvance(HeroInfo heroInfo)
    {
        // Quality 7 is the top; otherwise the target is the next quality. The DNA check uses that
        // quality's config, and the level minimum comes from JinJieLimitCfg keyed by the target
        // quality; both must pass.
        if (heroInfo.Cfg.Quality == 7) // 最高品质
            return false;

        int targetQuality = heroInfo.Cfg.Quality + 1;
        HeroCfg advanceCfg = Common.GetAdvanceCfg(heroInfo.CfgId, targetQuality);
        
        HeroMgr.CurNumNeedNumPair pair = Singleton<HeroMgr>.Instance.GetDnaCurNumNeedNumPair(advanceCfg.CfgId);
        bool dnaEnough = pair.CurNum >= pair.NeedNum;
            
        bool cardLevelMeet = heroInfo.Level >= CfgGenericity<JinJieLimitCfg>.Get(targetQuality).MinLevel;

        return dnaEnough && cardLevelMeet;
    }


    public bool IsHeroUIOptAvailable()
    {
        // Returns on the first available action: summonable heroes, then advances for formation
        // heroes, then for the other visible heroes, skipping ids that are not cached.
        if (GetCanSummonedHeros().Count > 0) return true;
        List<HeroInfo> herosFormation = GetFormationHeros();
        foreach (var hero in herosFormation)
        {
            if (IsHeroCanAdvance(hero)) return true;
        }
        List<long> herosNotFormation = GetNotFormationHeros();

        foreach (var heroId in herosNotFormation)
        {
            HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(heroId);
            if (hero == null)
                continue;
            if (IsHeroCanAdvance(hero)) return true;
        }

        return false;
    }

    public bool IsOneHeroOptAvailable(HeroInfo heroInfo)
    {
        bool hasCardLevelUp = false;
        bool hasNewEquip = false;

        // The hero can level up while below the level cap set by the role level.
        int team_level_limit = CfgGenericity<RoleUpLevelCfg>.Get(Singleton<RoleMgr>.Instance.Level).HeroLevelLimit;
        hasCardLevelUp = heroInfo.Level < team_level_limit;

        // 是否有可装备的装备
        for (int i = 0; i < 6; i++)
        {
            if (Singleton<HeroMgr>.Instance.IsHasTypeEquip(heroInfo.Id, (EnumItemType)(i + 1)))
            {
                hasNewEquip = true;
                break;
            }
        }

        bool hasHeroAdvance = IsHeroCanAdvance(heroInfo);
        // Only the weapon, amour and horse slots are checked for a worn item that can level up or
        // advance.
        Equipment armorEquip = Singleton<FormationMgr>.Instance.GetEquipmentByWuJiangId(heroInfo.Id, EnumItemType.weapon);
        Equipment clothEquip = Singleton<FormationMgr>.Instance.GetEquipmentByWuJiangId(heroInfo.Id, EnumItemType.amour);
        Equipment horseEquip = Singleton<FormationMgr>.Instance.GetEquipmentByWuJiangId(heroInfo.Id, EnumItemType.horse);
        bool hasEquipLevelUpgrade = false;
        hasEquipLevelUpgrade |= armorEquip != null && (armorEquip.CanAddLevel || armorEquip.CanAdvance);
        hasEquipLevelUpgrade |= clothEquip != null && (clothEquip.CanAddLevel || clothEquip.CanAdvance);
        hasEquipLevelUpgrade |= horseEquip != null && (horseEquip.CanAddLevel || horseEquip.CanAdvance);
        return hasCardLevelUp || hasNewEquip || hasHeroAdvance || hasEquipLevelUpgrade;
    }

    /// <summary>
    /// 布阵中武将可以升级/升阶装备/是否有可以升级的装备
    /// </summary>
    /// <returns></returns>
    public bool IsAnyHeroOptAvailable()
    {
        bool enableFormationLvUp = false;
        // ORs IsOneHeroOptAvailable over every hero in the formation; ids that are not cached are
        // logged and skipped.
        List<long> heroIds = Singleton<FormationMgr>.Instance.GetHerosInFormation().ToList();

        foreach (int heroId in heroIds)
        {
            HeroInfo heroInfo = GetHero(heroId);
            if (heroInfo == null)
            {
                UnityEngine.Debug.LogError("wrong hero id");
                continue;
            }
            enableFormationLvUp |= IsOneHeroOptAvailable(heroInfo);
        }
        return enableFormationLvUp;
    }

    public bool IsCanAddHero()
    {
        bool isCanAdd = false;
        // A position whose id is not cached counts as empty. It allows adding when the position is
        // within BattleHeroCount for the role level and more heroes are owned than troops exist.
        // For example, empty position 2 with a limit of 3, 4 owned heroes and 3 troops gives true.
        foreach (var pair in Singleton<FormationMgr>.Instance.FormationTroopDic)
        {
            var pos = pair.Key;
            var curHeroId = pair.Value;
            var heroInfo = Singleton<HeroMgr>.Instance.GetHero(curHeroId);
            if (heroInfo == null)
            {
                if (pos <= CfgGenericity<RoleUpLevelCfg>.Get(Singleton<Assets.Scripts.Role.RoleMgr>.Instance.Level).BattleHeroCount
                    && Singleton<HeroMgr>.Instance.GetGottenHeros().Count > Singleton<FormationMgr>.Instance.Formation.Troops.Count)
                {
                    isCanAdd = true;
                    break;
                }
            }
        }
        return isCanAdd;
    }
}
