/*
 * Holds the player's formation as a singleton. Server messages update `_formation.Troops` and the
 * position-to-hero map `FormationTroopDic`: SFormation replaces everything, SSetHero places or
 * removes one hero, and STroopChange and the equipment messages patch single troops. After each
 * update, affected hero cards are refreshed and events are raised. `Init` must run before any
 * message is handled, because it builds the map and the upgrade contexts and subscribes the
 * handlers. Most queries also need a prior SFormation, since they read `_formation` without a null
 * check. Static helpers turn a 1-based grid position into cell-centre coordinates and then into UI
 * space, using matrices built in `Init`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BattleView;
using Assets.Scripts.Equipment;
using Assets.Scripts.NetMsg.Formation;
using Assets.Scripts.NetMsg.Online;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using SFormation = GameServer.Proto.Protocol.SFormation;
using SFormationExtraChange = GameServer.Proto.Protocol.SFormationExtraChange;
using SSetHero = GameServer.Proto.Protocol.SSetHero;
using STroopChange = GameServer.Proto.Protocol.STroopChange;
using UnityEngine;

namespace Assets.Scripts.BuZhen
{
    public class FormationMgr : Singleton<FormationMgr>
    {
        /// <summary>
        /// UI size of one grid cell on the own side. It is the scale factor in `CalcTransMe`, just
        /// as `OppCellWidth` is for `CalcTransOpp`.
        /// </summary>
        public static float CellWidth = 64.0f;
        public static float OppCellWidth = 64.0f;
        /// <summary>
        /// Grid size read from config. `PositionToXY`, `XYToPosition`, `LeftTopToLeftDown` and
        /// `LeftToRight` all depend on these two values.
        /// </summary>
        public static int CellCol = cfg.Consts.MaxCol;
        public static int CellRow = cfg.Consts.MaxRow;
        /// <summary>
        /// Number of formation positions. `FormationTroopDic` is seeded with keys 1 to 6 from this
        /// value.
        /// </summary>
        private const int MaxWuJiangCount = 6;
        /// <summary>
        /// These four matrices stay at their default value until `Init` calls `CalcTransMe` and
        /// `CalcTransOpp`, so `BuZhenGetPos` needs `Init` to have run first.
        /// </summary>
        public static Matrix4x4 MeMatCell2UI;
        public static Matrix4x4 MeMatUI2Cell;
        public static Matrix4x4 OppMatCell2UI;
        public static Matrix4x4 OppMatUI2Cell;

        /// <summary>
        /// `OnSSetHero` and `OnSFormationEvent` are raised after the local state has been updated.
        /// `OnSFormationExtraChange` is raised before `MaxHeroNum` and `MaxLv` change.
        /// </summary>
        public event Action<SFormationExtraChange> OnSFormationExtraChange;
        public event Action<SSetHero> OnSSetHero;
        public event Action<SFormation> OnSFormationEvent;

        // 装备装卸
        public delegate void STakeOnEquipEventHandler(STakeOnEquip msg);
        public delegate void STakeOffEquipEventHandler(STakeOffEquip msg);



        /// <summary>
        /// Raised for every equip message, even when the hero has no troop in the formation.
        /// </summary>
        public event STakeOnEquipEventHandler STakeOnEquipHandler;
        public event STakeOffEquipEventHandler STakeOffEquipHandler;

        /// <summary>
        /// Null until the first SFormation arrives. Handlers and several queries use it without a
        /// null check.
        /// </summary>
        private Formation _formation;

        /// <summary>
        /// Maps position id 1 to 6 to a hero id, where 0 means empty. `OnSFormation` rebuilds it
        /// and `OnSSetHeroRecv` updates it. `OnSTroopChangeRecv` changes only the troop list.
        /// </summary>
        public Dictionary<int, long> FormationTroopDic { get; private set; }

        /// <summary>
        /// `CreateExchangeHeroContext` replaces this and `ReleaseExchangeHeroContext` sets it back
        /// to null.
        /// </summary>
        public ExchangeHeroContext ExchangeHeroContextObj { get; private set; }
        public Formation GetFormation()
        {
            return _formation;
        }


        public Formation Formation
        {
            get
            {
                return _formation;
            }
            set
            {
                _formation = value;
            }
        }

        //获取主阵列的Troops
        public List<Troop> GetMainTroops()
        {
            List<Troop> mainTroops = new List<Troop>();
            if (_formation != null)
            {
                // A troop counts as main when `FlagBackup` is 0 (`IsOurBackUp` treats 1 as
                // backup). With no formation the result is an empty list.
                mainTroops.AddRange(_formation.Troops.Where(troop => troop.FlagBackup == 0));
            }
            return mainTroops;
        }

        public int GetFormationHeroNum()
        {
            // Counts main and backup troops together.
            return _formation != null ? _formation.Troops.Count : 0;

        }

        public HashSet<long> GetHerosInFormation()
        {
            // A set, so a hero id appearing in two troops is counted once.
            HashSet<long> fromationHeros = new HashSet<long>();
            if (_formation != null)
            {
                foreach (var troop in _formation.Troops)
                {
                    fromationHeros.Add(troop.HeroId);
                }
            }
            
            return fromationHeros;
        }

        //获取主将Id
        public long GetMainHeroId()
        {
            // Returns the hero of the first troop flagged `IsMain`. It returns 0 when there is no
            // formation or no main troop.
            if (_formation != null)
            {
                foreach (var troop in _formation.Troops)
                {
                    if (troop.IsMain)
                        return troop.HeroId;
                }
            }
            return 0;
        }
        //获取主将Id
        public int GetMainHeroTypeId()
        {
            if (_formation != null)
            {
                foreach (var troop in _formation.Troops)
                {
                    // Gives the config type id of the main troop, not its hero instance id.
                    if (troop.IsMain)
                        return troop.CfgId;
                }
            }
            return 0;
        }

        /// <summary>
        /// 没上阵武将返回0
        /// </summary>
        /// <param name="heroId"></param>
        /// <returns></returns>
        public int GetPostionIdByHeroId(long heroId)
        {
            // Linear scan that returns the first match. The fallback 0 is not one of the position
            // keys 1 to 6.
            for (var i = 0; i < _formation.Troops.Count; i++)
            {
                if (heroId == _formation.Troops[i].HeroId)
                    return _formation.Troops[i].PositionId;
            }
            return 0;
        }

        public long GetHeroIdByPostionId(int posId)
        {
            // The range is checked by hand, so out-of-range ids return 0 instead of failing the
            // dictionary lookup.
            if (posId < 1 || posId > 6)
                return 0;
            return FormationTroopDic[posId];
        }

        public Troop GetTroopByHeroId(long heroId)
        {
            if (_formation != null)
            {
                return _formation.Troops.FirstOrDefault(troop => troop.HeroId == heroId);
            }
            return null;
        }

        /// <summary>
        /// 获取阵型中，从最左侧开始第一个非空的武将的heroid。
        /// </summary>
        /// <returns></returns>
        public long GetFirstPlaceHeroId()
        {
            // Scans positions 1 upward. For example, with positions 1 and 2 empty and position 3
            // holding hero 77, it returns 77 (and `GetFirstPlacePosId` returns 3). It returns 0
            // when all six are empty.
            for (int i = 1; i <= MaxWuJiangCount; i++)
            {
                if (FormationTroopDic[i] != 0)
                {
                    return FormationTroopDic[i];
                }
            }

            return 0;
        }

        /// <summary>
        /// 获取阵型中，从最左侧开始第一个非空的武将的postionId。
        /// </summary>
        /// <returns></returns>
        public int GetFirstPlacePosId()
        {
            for (int i = 1; i <= MaxWuJiangCount; i++)
            {
                if (FormationTroopDic[i] != 0)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// 获取阵型中，从最右侧开始第一个非空的武将的postionId。
        /// </summary>
        /// <returns></returns>
        public int GetLastPlacePosId()
        {
            // Same scan as `GetFirstPlacePosId` but from position 6 down, so it finds the highest
            // occupied position.
            for (int i = MaxWuJiangCount; i >= 1; i--)
            {
                if (FormationTroopDic[i] != 0)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// 从右往左检查是否有空余位置
        /// </summary>
        /// <returns></returns>
        public bool HasEmptyPosForShangZhen()
        {
            // Only positions 1 to `MaxHeroNum` are checked, meaning the unlocked slots. For
            // example, with `MaxHeroNum` 4 and positions 1 to 4 filled, it returns false even if 5
            // and 6 are empty. With `MaxHeroNum` 0 it returns false.
            int count = MaxHeroNum;
            for (var i = count; i >= 1; i--)
            {
                if (FormationTroopDic[i] == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both values come from the SFormation extra data and are changed by
        /// `OnSFormationExtraChangeRecv`.
        /// </summary>
        public int MaxLv { get; set; }
        public int MaxHeroNum { get; set; }

        /// <summary>
        /// Set to `Upgrade` true with the new level whenever an extra-change message alters
        /// `MaxLv`. Nothing in this class clears the flag. It is null after `OnCloseSession` until
        /// `Init` runs again.
        /// </summary>
        public UpgradeWuJiangLevelContext _UpgradeWuJiangLevelContext;

        public class UpgradeWuJiangLevelContext
        {
            public bool Upgrade;
            public int Level;
        }

        /// <summary>
        /// Works like the level context, but for `MaxHeroNum`. It has the same null-after-close
        /// behaviour.
        /// </summary>
        public UpgradeWuJiangNumContext _UpgradeWuJiangNumContext;

        public class UpgradeWuJiangNumContext
        {
            public bool Upgrade;
            public int Number;
        }

        public void Release()
        {

        }

        public void Init()
        {
            // The matrices are computed first, so position helpers work as soon as `Init` returns.
            CalcTransMe();
            CalcTransOpp();

            _UpgradeWuJiangLevelContext = new UpgradeWuJiangLevelContext ();
            _UpgradeWuJiangNumContext   = new UpgradeWuJiangNumContext();

            Singleton<cfg.FormationCfg>.Instance.Init();

            MsgEx<SFormation>.handler += OnSFormation;
            MsgEx<SSetHero>.handler += OnSSetHeroRecv;

            // The six slots are pre-seeded with 0. This lets the first/last/empty-slot scans index
            // positions 1 to 6 before any SFormation arrives.
            FormationTroopDic = new Dictionary<int, long>();
            for (int i = 0; i < MaxWuJiangCount; i++)
            {
                FormationTroopDic[i + 1] = 0;
            }

            OnlineEvent.OnCloseSession += OnCloseSession;
            OnlineEvent.OnLoginFinished += OnLoginFinished;

            MsgEx<STakeOnEquip>.handler += OnSTakeOnEquip;
            MsgEx<STakeOffEquip>.handler += OnSTakeOffEquip;
            Singleton<BattleMgr>.Instance.OnSFormationExtraChange += OnSFormationExtraChangeRecv;

            MsgEx<SHeroEquipsChange>.handler += OnSHeroEquipsChangeRecv;

            MsgEx<STroopChange>.handler += OnSTroopChangeRecv;

            MsgEx<SEquipUpgrade>.handler += OnSEquipmentUpgrade;
        }

        public bool IsHeroInFormation(long heroId)
        {
            return _formation != null && _formation.Troops.Any(troop => troop.HeroId == heroId);
        }

        private void OnCloseSession()
        {
            _UpgradeWuJiangLevelContext = null;
            _UpgradeWuJiangNumContext = null;
        }

        private void OnLoginFinished()
        {

        }
        private void OnSTroopChangeRecv(STroopChange msg)
        {
            // Replaces the troop by hero id: the old entry is removed and the new one appended.
            // The updated troop therefore moves to the end of the list.
            _formation.Troops.RemoveAll((s) =>
            {
                return s.HeroId == msg.Troop.HeroId;
            });

            _formation.Troops.Add(msg.Troop);
        }

        //请求布阵，初始化阵型初始数据
        public void OnSFormation(SFormation msg)
        {
            // All six slots are cleared first, so any position missing from the message ends up
            // empty. If two troops share a position, the later one in the list wins.
            for (int i = 0; i < MaxWuJiangCount; i++)
            {
                FormationTroopDic[i + 1] = 0;
            }
            foreach (var troop in msg.Formation.Troops)
            {
                FormationTroopDic[troop.PositionId] = troop.HeroId;
                GameDebug.Log("--->FormationMgr.OnSFormation.armyId: " + troop.HeroId + " ,heroId: " + troop.CfgId + " ,posId: " + troop.PositionId + " ,pos: " + troop.PositionBuZhen + " ,zhanFa: " + troop.ZhanFa);
            }
            // The message's formation object is stored by reference. Later handlers change its
            // `Troops` list in place.
            _formation = msg.Formation;
            MaxLv = msg.Extra.MaxLv;
            MaxHeroNum = msg.Extra.MaxNum;
            // Raised only after the troops, the map and both limits have been updated.
            if (OnSFormationEvent != null)
                OnSFormationEvent(msg);
        }

        private void OnSHeroEquipsChangeRecv(SHeroEquipsChange msg)
        {
            if (msg.Items != null)
            {
                // Replaces the whole item list of the troop at the message's position. It does
                // nothing when the message has no items.
                _formation.Troops.Find(s => s.PositionId == msg.PositionId).ItemIds = msg.Items;
            }
        }

        /***
         * 战斗系统分布式的调用同一个方法
         * 以buzhen模块调用为准
         * 进入战斗时触发
         * 扫荡时也触发
         */
        private void OnSFormationExtraChangeRecv(SFormationExtraChange msg)
        {
            // A message with both limits at 0 is ignored entirely. If only one field is 0, that 0
            // is still applied as the new limit below.
            if (msg.CurrentMaxHeroNum == 0 && msg.CurrentMaxLv == 0)
            {
                return;
            }

            // Listeners run before the fields change, so they can still read the old `MaxHeroNum`
            // and `MaxLv`.
            if (OnSFormationExtraChange != null)
                OnSFormationExtraChange(msg);
            // Any difference, up or down, sets the flag. For example, `MaxHeroNum` 3 and a message
            // value of 4 give `Number` 4 with `Upgrade` true.
            if (msg.CurrentMaxHeroNum != MaxHeroNum)
            {
                MaxHeroNum = msg.CurrentMaxHeroNum;
                _UpgradeWuJiangNumContext.Upgrade = true;
                _UpgradeWuJiangNumContext.Number = MaxHeroNum;
            }
            if (msg.CurrentMaxLv != MaxLv)
            {
                MaxLv = msg.CurrentMaxLv;
                _UpgradeWuJiangLevelContext.Upgrade = true;
                _UpgradeWuJiangLevelContext.Level = MaxLv;
            }
        }

        /// <summary>
        /// 创建或修改阵型上下文对象
        /// </summary>
        public void CreateExchangeHeroContext(int posId, long upHeroId, long downHeroId)
        {
            ExchangeHeroContextObj = new ExchangeHeroContext()
            {
                PostionId = posId,
                DownHeroId = downHeroId,
                UpHeroId = upHeroId,
            };
        }

        /// <summary>
        /// 释放阵型上下文对象
        /// </summary>
        public void ReleaseExchangeHeroContext()
        {
            ExchangeHeroContextObj = null;
        }

        public void ExchangeHero(int posId, long heroId)
        {
            Assets.Scripts.NetMsg.Formation.CSetHero csSetHero = new Assets.Scripts.NetMsg.Formation.CSetHero();
            // `GetData` returns the protocol payload, which is filled in place before the wrapper
            // is sent. Local state changes only when the matching SSetHero reply reaches
            // `OnSSetHeroRecv`.
            var param = (GameServer.Proto.Protocol.CSetHero)csSetHero.GetData();
            param.PositionId = posId;
            param.HeroId = heroId;
            OnlineMgr.Ins.Send(csSetHero, true);
        }

        /// <summary>
        /// 过来N个消息包，只要更新自己英雄位阵型位置即可
        /// </summary>
        private void OnSSetHeroRecv(SSetHero msg)
        {
            // Only the packet flagged `bFirst` is applied, so a change sent as several packets
            // updates local state once.
            if (!msg.bFirst)
                return;

            // A non-null `NewTroop` places a hero, possibly replacing `OriginalHeroId`. A null
            // `NewTroop` removes `OriginalHeroId` from the formation.
            if (msg.NewTroop != null)
            {
                //V3.0 如果oldheroId不为0 则说明是武将替换，移除旧武将
                if (msg.OriginalHeroId != 0)
                {
                    //移除阵型里的旧武将
                    _formation.Troops.RemoveAll((s) =>
                    {
                        return s.HeroId == msg.OriginalHeroId;
                    });

                    //保存旧武将阵型上场时的军师信息
                    var oldHero = Singleton<HeroMgr>.Instance.GetHero(msg.OriginalHeroId);
                    var newHero = Singleton<HeroMgr>.Instance.GetHero(msg.HeroId);
                    List<EnumServantType> needDel = new List<EnumServantType>();
                    // Hands over servants. If the new troop has no servant map, every servant of
                    // the old hero is released. Otherwise, servant types the new troop lists are
                    // copied to the new hero and the rest are released. For example, old {A, B}
                    // with new troop {A} gives A to the new hero and releases B.
                    if (msg.NewTroop.Servants == null)
                    {
                        needDel.AddRange(oldHero.Servants.Select(s => s.Key));
                    }
                    else
                    {
                        //复制武将军师信息到新武将
                        foreach (var kv in oldHero.Servants)
                        {
                            if (msg.NewTroop.Servants.ContainsKey(kv.Key))
                            {
                                newHero.Servants[kv.Key] = kv.Value;
                            }
                            else
                            {
                                needDel.Add(kv.Key);
                            }
                        }
                    }
                    // Released servants get `Status` 0 and no `Master`. The old hero's map is then
                    // emptied completely, including entries that were passed to the new hero.
                    needDel.ForEach(s =>
                    {
                        oldHero.Servants[s].Status = 0;
                        oldHero.Servants[s].Master = null;
                    });
                    oldHero.Servants.Clear();
                }
                //添加到阵型里
                _formation.Troops.Add(msg.NewTroop);

                //更新
                FormationTroopDic[msg.NewTroop.PositionId] = msg.NewTroop.HeroId;
            }
            else//表示下阵
            {
                // The position is looked up before the troop is removed. `GetPostionIdByHeroId`
                // reads `Troops`, so the reverse order would get 0.
                FormationTroopDic[GetPostionIdByHeroId(msg.OriginalHeroId)] = 0;
                _formation.Troops.RemoveAll((s) =>
                {
                    return s.HeroId == msg.OriginalHeroId;
                });
            }
            //刷新武将卡牌上的阵型信息
            RefreshCard(msg.HeroId);
            RefreshCard(msg.OriginalHeroId);

            //刷新阵型里的所有武将
            foreach (var troop in _formation.Troops)
            {
                RefreshCard(troop.HeroId);
            }

            // Listeners and the formation-changed callback run after all state and cards are
            // updated. `Common.UpdateTroopZhanLi` runs last.
            if (OnSSetHero != null)
                OnSSetHero(msg);
            if (FormationEvent.OnFormationChanged != null)
                FormationEvent.OnFormationChanged();

            Common.UpdateTroopZhanLi();
        }

        private void RefreshCard(long heroId)
        {
            var hero = Singleton<HeroMgr>.Instance.GetHero(heroId);
            if (hero == null)
                return;
            hero.RefreshCardInfo();
        }

        /// <summary>
        /// 根据武将ID获取装备
        /// </summary>
        public IEnumerable<Assets.Scripts.Equipment.Equipment> GetEquipByWuJiangId(long wujiangId, EnumItemType equipType = 0)
        {
            // Item ids are resolved through `EquipmentMgr`, and ids it cannot resolve are dropped.
            // `equipType` 0 returns every item. A hero without a troop or items gets an empty
            // list.
            List<Assets.Scripts.Equipment.Equipment> equipments = new List<Assets.Scripts.Equipment.Equipment>();
            var troop = GetTroopByHeroId(wujiangId);
            if (troop != null && troop.ItemIds != null)
            {
                equipments.AddRange(troop.ItemIds.Select(s => Singleton<EquipmentMgr>.Instance[s]).Where(s => s != null));
            }

            return equipType == 0 ? equipments : equipments.FindAll(s => s.Type == equipType);
        }

        /// <summary>
        /// 根据武将ID和装备类型获取武将身上的装备
        /// </summary>
        public Assets.Scripts.Equipment.Equipment GetEquipmentByWuJiangId(long wujiangId, EnumItemType equipType)
        {
            List<Assets.Scripts.Equipment.Equipment> equipments = new List<Assets.Scripts.Equipment.Equipment>();
            var troop = GetTroopByHeroId(wujiangId);
            if (troop != null && troop.ItemIds != null)
            {
                equipments.AddRange(troop.ItemIds.Select(s => Singleton<EquipmentMgr>.Instance[s]).Where(s => s != null));
            }
            // Returns the first equipped item of the type, or null when none matches.
            return equipments.Find(s => s.Type == equipType);
        }

        // 通过武将ID取装备特权
        public IEnumerable<int> GetPrivilege(long wujiangId)
        {
            // Keeps only non-zero privilege ids and builds the list right away.
            return GetEquipByWuJiangId(wujiangId).Select(s => s.PrivilegeId).Where(s => s != 0).ToList();
        }

        private void OnSTakeOnEquip(STakeOnEquip msg)
        {
            var troop = GetTroopByHeroId(msg.HeroId);
            if (troop != null)
            {
                // Removals are applied before additions. The item list is created here only if the
                // message carries removals.
                if (msg.TakeOffEquips != null)
                {
                    if (troop.ItemIds == null)
                        troop.ItemIds = new List<long>();
                    msg.TakeOffEquips.ForEach(s =>
                    {
                        Singleton<EquipmentMgr>.Instance.UseEquip(msg.HeroId, s, true);
                    });
                }
                if (msg.TakeOnEquips != null)
                {
                    // An added item with no `PassSkills` is skipped. An item with three pass
                    // skills calls `UseEquip` three times, once per skill.
                    msg.TakeOnEquips.ForEach(s =>
                    {
                        if (s.PassSkills == null) return;
                        s.PassSkills.ForEach(t =>
                        {
                            Singleton<EquipmentMgr>.Instance.UseEquip(msg.HeroId, s.Id, false, t);
                        });
                    });
                }

                var hero = Singleton<HeroMgr>.Instance.GetHero(msg.HeroId);
                hero.RefreshCardInfo();
            }

            if (STakeOnEquipHandler != null)
                STakeOnEquipHandler(msg);

        }

        private void OnSTakeOffEquip(STakeOffEquip msg)
        {
            var troop = GetTroopByHeroId(msg.HeroId);
            if (troop != null)
            {
                // Removes the single equip named in the message, then refreshes the hero card.
                Singleton<EquipmentMgr>.Instance.UseEquip(msg.HeroId, msg.EquipId, true);

                var hero = Singleton<HeroMgr>.Instance.GetHero(msg.HeroId);
                hero.RefreshCardInfo();
            }

            if (STakeOffEquipHandler != null)
                STakeOffEquipHandler(msg);
        }

        private void OnSEquipmentRecast(SEquipRecast msg)
        {
            RefreshTroop(msg.Item.Id);
        }

        private void OnSEquipmentUpgrade(SEquipUpgrade msg)
        {
            RefreshTroop(msg.EquipId);
        }

        void RefreshTroop(long equipId)
        {
            // Refreshes the card of the first troop holding the item and does nothing when no
            // troop holds it.
            var troop = _formation.Troops.Find(s => s.ItemIds != null && s.ItemIds.Contains(equipId));
            if (troop == null)
                return;
            var hero = Singleton<HeroMgr>.Instance.GetHero(troop.HeroId);
            hero.RefreshCardInfo();
        }

        public bool IsOurBackUp(long armyId)
        {
            // True only for a backup troop (`FlagBackup` 1) with this hero id.
            return _formation.Troops.Any(s => s.FlagBackup == 1 && s.HeroId == armyId);
        }

        private void DumpInfo()
        {
            foreach (var it in _formation.Troops)
            {
                GameDebug.LogError("troop id: " + it.HeroId);
            }
        }

        public static void PositionToXY(int position, ref float X, ref float Y)
        {
            // Positions are 1-based and row-major, and the result is the cell centre. With
            // `CellCol` 3, position 5 gives Y = 4/3 + 0.5 = 1.5 (integer division) and X = 4%3 +
            // 0.5 = 1.5.
            Y = (position - 1) / CellCol + 0.5f;
            X = (position - 1) % CellCol + 0.5f;
        }
        public static void XYToPosition(ref int position, float X, float Y)
        {
            // Inverse of `PositionToXY`. With `CellCol` 3, (1.5, 1.5) gives (1.0 × 3) + 1.5 + 0.5
            // = 5, which truncates to 5.
            position = (int)((Y - 0.5f) * CellCol + X + 0.5f);
        }
        public static int LeftTopToLeftDown(int position)
        {
            int result = 0;
            float x = 0, y = 0;
            PositionToXY(position, ref x, ref y);
            // Mirrors the row while keeping the column. With 2 rows and 3 columns, position 5 at y
            // 1.5 becomes y 0.5 and maps to position 2.
            y = CellRow - y;
            XYToPosition(ref result, x, y);
            return result;
        }

        public static Vector3 BuZhenGetDuiChenPos(int position)
        {
            Vector3 pos = BuZhenGetPos(position);
            // Point-reflects the own-side UI position through the origin in x and y and keeps z.
            return new Vector3(-pos.x, -pos.y, pos.z);
        }

        public static Vector3 BuZhenGetPos(int position)
        {
            // The row is flipped before mapping, then the cell centre goes through the own-side
            // matrix only. z is forced to -3.
            position = LeftTopToLeftDown(position);
            float x, y;
            x = 0; y = 0;
            PositionToXY(position, ref x, ref y);

            Vector3 uiPos = MeMatCell2UI.MultiplyPoint(new Vector3(x, y, 0));
            uiPos.z = -3;
            return uiPos;
        }

        private void CalcTransMe()
        {
            Vector3 pos = new Vector3(-343, 18, 0);
            Quaternion temp1 = Quaternion.AngleAxis(-34, Vector3.forward);
            Quaternion temp2 = Quaternion.AngleAxis(180, Vector3.right);
            Quaternion qua = temp1 * temp2;
            Vector3 scale = new Vector3(CellWidth, CellWidth, 1);
            // Composes TRS × shear. A cell point is first sheared, with x gaining tan(-23°) times
            // y, then scaled by `CellWidth`. It is then flipped about X (temp2 applies before
            // temp1 in the product), rotated -34° about Z, and moved to (-343, 18). The inverse
            // converts UI points back to cells.
            Matrix4x4 tRS = Matrix4x4.TRS(pos, qua, scale);
            Matrix4x4 shear = Matrix4x4.identity;
            shear.m01 = Mathf.Tan(-Mathf.Deg2Rad * 23f);
            MeMatCell2UI = tRS * shear;
            MeMatUI2Cell = MeMatCell2UI.inverse;
        }
        private void CalcTransOpp()
        {
            // Same construction as `CalcTransMe`, but with the opponent origin (227, 400) and
            // `OppCellWidth`.
            Vector3 pos = new Vector3(227f, 400f, 0f);
            Quaternion temp1 = Quaternion.AngleAxis(-34, Vector3.forward);
            Quaternion temp2 = Quaternion.AngleAxis(180, Vector3.right);
            Quaternion qua = temp1 * temp2;
            Vector3 scale = new Vector3(OppCellWidth, OppCellWidth, 1);
            Matrix4x4 tRS = Matrix4x4.TRS(pos, qua, scale);
            Matrix4x4 shear = Matrix4x4.identity;
            shear.m01 = Mathf.Tan(-Mathf.Deg2Rad * 23f);
            OppMatCell2UI = tRS * shear;
            OppMatUI2Cell = OppMatCell2UI.inverse;
        }
        public static int LeftToRight(int position)
        {
            int result = 0;
            float x = 0, y = 0;
            PositionToXY(position, ref x, ref y);
            // Mirrors the column while keeping the row. With `CellCol` 3, position 1 at x 0.5
            // becomes x 2.5 and maps to position 3.
            x = CellCol - x;
            XYToPosition(ref result, x, y);
            return result;
        }
    }
}
