/*
 * Keeps the client's copy of the player's equipment list and equipment piece counts in step with
 * server messages, and sends equipment requests to the server. Init must run first: it creates the
 * piece dictionary with a zero entry per configured piece and subscribes the private handlers to
 * each incoming message type. Most handlers update _equipments or EquipPieces from the message,
 * may refresh the card of the hero whose troop holds the changed item, and then raise a matching
 * public event, so listeners read state that is already updated. Request methods wrap a protocol
 * message in a network message and hand it to the online manager; their results come back later
 * through the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.Equipment;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.BuZhen;
using Assets.Scripts.NetMsg.Online;
using SAddEquipPieces = GameServer.Proto.Protocol.SAddEquipPieces;
using SAddEquipment = GameServer.Proto.Protocol.SAddEquipment;
using SAllEquipments = GameServer.Proto.Protocol.SAllEquipments;
using SEquipAdvance = GameServer.Proto.Protocol.SEquipAdvance;
using SEquipDismantle = GameServer.Proto.Protocol.SEquipDismantle;
using SEquipRecycle = GameServer.Proto.Protocol.SEquipRecycle;
using SEquipStatusChange = GameServer.Proto.Protocol.SEquipStatusChange;
using SEquipUpgrade = GameServer.Proto.Protocol.SEquipUpgrade;
using SPieceMake = GameServer.Proto.Protocol.SPieceMake;

namespace Assets.Scripts.Equipment {
    #region 装备管理器
    /// <summary>
    /// 装备管理器
    /// </summary>
    public class EquipmentMgr : Singleton<EquipmentMgr>
    {

        /// <summary>
        /// Must run before any message arrives or any piece is looked up, because the handlers
        /// index EquipPieces directly; that is why InitEquipPiece comes before the subscriptions.
        /// Calling Init a second time adds every handler again, so each message would then be
        /// processed twice.
        /// </summary>
        public void Init()
        {
            InitEquipPiece();
            MsgEx<SAllEquipments>.handler += OnSAllEquipments;
            MsgEx<SEquipRecycle>.handler += OnSEquipRecycle;
            MsgEx<SAddEquipment>.handler += OnSAddEquipment;
            MsgEx<SEquipStatusChange>.handler += OnSEquipStatusChangeRecv;
            MsgEx<SPieceMake>.handler += OnSPieceMakeRecv;
            MsgEx<SAddEquipPieces>.handler += OnSAddEquipPiecesRecv;
            MsgEx<SEquipUpgrade>.handler += OnSEquipUpgrade;
            MsgEx<SEquipDismantle>.handler += OnSEquipDismantle;
            MsgEx<SEquipAdvance>.handler += OnSEquipAdvance;
            MsgEx<SEquipRecast>.handler += OnSEquipRecast;

        }
        #region 碎片合成逻辑
        /// <summary>
        /// pinZhi is 1-based: quality 1 reads Consumptions[0]. For example, if NeedNum for that
        /// quality is 10, holding 12 pieces returns true and holding 9 returns false. The piece id
        /// must already be a key of EquipPieces, which InitEquipPiece guarantees for configured
        /// pieces.
        /// </summary>
        public bool CheckSuiPianIsEnough(int equipPieceCfgId, int pinZhi)
        {
            var pieceCfg = cfg.CfgGenericity<cfg.EquipPieceCfg>.Get(equipPieceCfgId);
            var piece = pieceCfg.Consumptions[pinZhi - 1];
            return (EquipPieces[equipPieceCfgId] >= piece.NeedNum);
        }
        /// <summary>
        /// Only a successful make deducts PieceCost from that piece id; the event is raised in both
        /// cases, so listeners also learn about failures.
        /// </summary>
        private void OnSPieceMakeRecv(SPieceMake msg)
        {
            if (msg.IsSuccess) {
                EquipPieces[msg.Id] -= msg.PieceCost;
            }
            
            if (OnSPieceMake != null)
            {
                OnSPieceMake(msg);
            }
        }
        //战斗返回add千片
        private void AddPiece(SBtResult msg)
        {
            // Battle results group their award lists by key, and only debris-type awards count as
            // pieces. Ids that are not yet present are added as new keys instead of being
            // incremented.
            if (msg.AwardItems == null || msg.AwardItems.Count == 0)
            {
                return;
            }
            foreach (var a in msg.AwardItems)
            {
                var n = a.Value;
                foreach (var i in n)
                {
                    if (i.AwardType == EnumRewardType.ET_RType_Debirs)
                    {
                        if (EquipPieces.ContainsKey(i.CfgId))
                        {
                            EquipPieces[i.CfgId] += i.AwardNum;
                        }
                        else
                        {
                            EquipPieces.Add(i.CfgId, i.AwardNum);
                        }
                    }
                }
            }
            
        }
   
        /// <summary>
        /// Raised after the piece count has already been reduced.
        /// </summary>
        public event Action<SPieceMake> OnSPieceMake;
        #endregion

        #region 千片配置表信息处理部分

        /// <summary>
        /// Maps a piece config id to the count held. Every configured id starts at 0, so the
        /// handlers can add with += and CheckSuiPianIsEnough can compare without first checking for
        /// the key.
        /// </summary>
        public Dictionary<int, int> EquipPieces { get;private set; }

        private void InitEquipPiece()
        {
            // A new dictionary is made on each call, so counts stay at zero until SAllEquipments
            // fills them in.
            EquipPieces = new Dictionary<int, int>();
            var pieceAll = cfg.CfgGenericity<cfg.EquipPieceCfg>.GetAllList();
            if (pieceAll == null)
            {
                return;
            }

            pieceAll.ForEach(s => { EquipPieces[s.CfgId] = 0; });
        }

        #endregion

        /// <summary>
        /// The setter replaces the backing list itself. All handlers then change whatever list was
        /// assigned here.
        /// </summary>
        public List<Equipment> Equipments
        {
            get
            {
                return _equipments;
            }
            set
            {
                _equipments = value;
    }
        }

        /// <summary>
        /// Matches on the config's GroupID rather than on the cfg id itself. It returns the first
        /// held item whose config is in the same group, or null when none is held.
        /// </summary>
        public Equipment GetEquipByCfgId(int cfgid)
        {
            cfg.EquipmentCfg tempcfg = cfg.CfgGenericity<cfg.EquipmentCfg>.Get(cfgid);
            Equipment ret = _equipments.Find(t =>
            {
                return t.EquipmentCfg.GroupID == tempcfg.GroupID;
            });
            return ret;
        }

        private void OnSEquipDismantle(SEquipDismantle msg)
        {
            if (msg.IsSuccess)
            {
                // Pieces gained from dismantling are credited before the dismantled items are
                // removed from the list.
                foreach (var piece in msg.PiecesAdd)
                {
                    EquipPieces[piece.Key] += piece.Value;
                }
                // Uses Equips directly when it is already a List<long> and otherwise copies it, so
                // that List.ForEach is available.
                var listids = msg.Equips as List<long> ?? msg.Equips.ToList();
                listids.ForEach(s =>
                {
                    _equipments.RemoveAll(q => { return q.Id == s; });
                });
            }
            // Raised whether or not the dismantle succeeded.
            if (OnSEquipDismantleEvent != null)
            {
                OnSEquipDismantleEvent(msg);
            }
        }

        private void OnSAddEquipPiecesRecv(SAddEquipPieces msg)
        {
            foreach (var item in msg.Items)
            {
                EquipPieces[item.Key] += item.Value;
            }
        }

        /// <summary>
        /// Swaps in the server's copy by removing the item by id and appending the new one, so the
        /// changed item moves to the end of the list.
        /// </summary>
        private void OnSEquipStatusChangeRecv(SEquipStatusChange msg)
        {
            _equipments.RemoveAll(s => { return s.Id == msg.Item.Id; });
            _equipments.Add(new Equipment(msg.Item));
        }

        private void OnSAddEquipment(SAddEquipment msg)
        {
            if (msg == null || msg.Items == null)
            {
                return;
            }
            msg.Items.ForEach(s =>
            {
                // Works as an upsert by id: an existing entry with the same id is dropped before
                // the new one is added, so resent items do not appear twice.
                var equip = _equipments.Find(t => { return t.Id == s.Id; });
                if (equip != null)
                {
                    _equipments.Remove(equip);
                }
                _equipments.Add(new Equipment(s));
            });

            if (SAddEquipmentEvent != null)
            {
                SAddEquipmentEvent(msg);
            }
        }

        /// <summary>
        /// Items are kept in arrival order, and any item that is replaced or changed is appended at
        /// the end.
        /// </summary>
        private List<Equipment> _equipments = new List<Equipment>();
      
        public delegate void UpdateRoleEquipmentsEventHandler(SAllEquipments msg);

		/// <summary>
		/// Called with an object[] that holds the recycle message first and the list of recycled
		/// cfg ids second.
		/// </summary>
		public ObjectDelegate SEquipSellHandler;

        public event UpdateRoleEquipmentsEventHandler SUpdateRoleEquipmentsHandler;

        public event Action<SAddEquipment> SAddEquipmentEvent;

        public delegate void SEquipRecycleEventHandler(SEquipRecycle msg);

        public event SEquipRecycleEventHandler SEquipRecycleHandler;

        public event Action<SEquipUpgrade> OnSEquipUpgradeEvent;
        public event Action<SEquipAdvance> OnSEquipAdvanceEvent;
        public event Action<SEquipRecast> OnSEquipRecastEvent;
        public event Action<SEquipDismantle> OnSEquipDismantleEvent;

        /// <summary>
        /// Full sync. The equipment list is rebuilt only when Items is present. Piece counts are
        /// overwritten key by key, so a piece missing from the message keeps its previous count.
        /// </summary>
        public void OnSAllEquipments(SAllEquipments msg)
        {
            if (msg.Items != null)
            {
                _equipments.Clear();
                msg.Items.ForEach(s =>
                {
                   
                    _equipments.Add(new Equipment(s));
                });
            }
            if (msg.EquipPieces != null)
            {
                foreach (var item in msg.EquipPieces)
                {

                    EquipPieces[item.Key] = item.Value;

                }
            }
            if (SUpdateRoleEquipmentsHandler != null)
            {
                SUpdateRoleEquipmentsHandler(msg);
            }
        }

        /// <summary>
        /// 回收装备
        /// </summary>
        private void OnSEquipRecycle(SEquipRecycle msg)
        {
            List<int> cfgIds = new List<int>();


            if (msg.Ids != null)
            {
                msg.Ids.ForEach(s =>
                {
                    // The cfg ids are collected in a separate pass before removal, because the
                    // items can no longer be found once RemoveAll has run.
                    cfgIds.Add(_equipments.Find(t => { return t.Id == s; }).CfgId);
                });
                msg.Ids.ForEach(s =>
                {
                    _equipments.RemoveAll(t => { return t.Id == s; });
                });
            }
            // Both listeners run after the list has been updated, so they see it with the recycled
            // items already removed.
            if (SEquipRecycleHandler != null)
            {
                SEquipRecycleHandler(msg);
            }
            if (SEquipSellHandler != null)
            {
                SEquipSellHandler(new object[] { msg, cfgIds });
            }
        }

        //装备强化
        private void OnSEquipUpgrade(SEquipUpgrade msg)
        {
            //强化失败 id 不为0 进行等级替换
            if (msg.EquipId != 0)
            {
                // The level from the message replaces the stored level, and then RefreshHero asks
                // the hero wearing the item to refresh its card info.
                var equip = _equipments.Find(s => { return s.Id == msg.EquipId; });
                equip.Level = msg.Lv;
                RefreshHero(msg.EquipId);
                // The event is raised only for a non-zero EquipId; a reply with a zero id changes
                // nothing and notifies no one.
                if (OnSEquipUpgradeEvent != null)
                {
                    OnSEquipUpgradeEvent(msg);
                }
            }

        }
        //装备进阶
        private void OnSEquipAdvance(SEquipAdvance msg)
        {
            //进阶失败 id 不为0 进行替换
            if (msg.EquipId != 0)
            {
                var equip = _equipments.Find(s => { return s.Id == msg.EquipId; });
                equip.CfgId = msg.CfgId;
                // The server supplies the new cfg id, while quality goes up by exactly one
                // locally, for example from 3 to 4.
                equip.Quality = equip.Quality + 1;
            }
            // Runs even when EquipId is 0. In that case a troop is found only if some troop's
            // ItemIds contains 0.
            RefreshHero(msg.EquipId);
            if (OnSEquipAdvanceEvent != null)
            {
                OnSEquipAdvanceEvent(msg);
            }

        }
        private static void RefreshHero(long equipId)
        {
            // Looks for the first troop in the current formation whose ItemIds contains the item.
            // If no troop wears it, no card is refreshed.
            var troop = Singleton<FormationMgr>.Instance.Formation.Troops.Find(s => s.ItemIds != null && s.ItemIds.Contains(equipId));
            if (troop != null) {
                Singleton<HeroMgr>.Instance.GetHero(troop.HeroId).RefreshCardInfo();
            }
        }
        private void OnSEquipRecast(SEquipRecast msg)
        {
            //如果重铸成功
            if (msg.Item.CfgId != 0)
            {
                // A non-zero CfgId on the returned item marks a successful recast; the server's
                // item then replaces the local one by id.
                _equipments.RemoveAll(s => { return s.Id == msg.Item.Id; });
                _equipments.Add(new Equipment(msg.Item));
            }
            RefreshHero(msg.Item.Id);
            if (OnSEquipRecastEvent != null)
            {
                OnSEquipRecastEvent(msg);
            }

        }
        /// <summary>
        /// Changes only local state and sends nothing. When isUse is true, IsUsing, PrivilegeId and
        /// UseHero are cleared; when it is false, they are set from heroId and privilegeSkillId. An
        /// unknown id is only logged.
        /// </summary>
        public void UseEquip(long heroId, long equipId, bool isUse, int privilegeSkillId = 0)
        {
            var equip = _equipments.Find(s => { return s.Id == equipId; });
            if (equip != null)
            {
                if(isUse)
                {
                    equip.IsUsing = false;
                    equip.PrivilegeId = 0;
                    equip.UseHero = 0;
                }
                else
                {
                    equip.IsUsing = true;
                    equip.PrivilegeId = privilegeSkillId;
                    equip.UseHero = heroId;
                }
            }
            else
            {
                UnityEngine.Debug.LogError("UseEquip can't find equip. euipId: " + equipId + ", use:" + isUse + ", skillId:" + privilegeSkillId);
            }
        }

        /// <summary>
        /// Looks up an item by its instance id and returns null when that id is not held.
        /// </summary>
        public Equipment this[long equipmentId]
        {
            get
            {
                return _equipments.Find(s => { return s.Id == equipmentId; });
            }
        }

        /// <summary>
        /// By default only items that are not in use are returned. ET_Item_All keeps list order;
        /// any other type is filtered by type and sorted with the highest quality first.
        /// </summary>
        public IEnumerable<Equipment> GetEquipByType(EnumItemType type,bool isUsing = false)
        {

            if (type == EnumItemType.ET_Item_All) {
                return _equipments.FindAll(s => s.IsUsing == isUsing);
            }
            return _equipments.FindAll(s => s.Type == type && s.IsUsing == isUsing).OrderByDescending(s=>s.Quality);
        }

        /// <summary>
        /// 装备回收
        /// </summary>
        /// <param name="equipmentsIds">要回收的所有装备id列表</param>
        public bool Recycle(IEnumerable<long> equipmentsIds)
        {
            // The input is turned into a list once so it is enumerated only a single time. If any
            // id is not held, nothing is sent and the method returns false; for example, ids {5,
            // 9} with only 5 held returns false. The local list is only trimmed when SEquipRecycle
            // arrives.
            var equipIds = equipmentsIds.ToList();
            if (equipIds.Any(s => !_equipments.Exists(t => t.Id == s)))
            {
                return false;
            }
            NetMsg.Equipment.CEquipRecycle csMsg = new NetMsg.Equipment.CEquipRecycle();
            var recycleMsg = new global::GameServer.Proto.Protocol.CEquipRecycle()
            {
                Ids = new List<long>()
            };

            recycleMsg.Ids.AddRange(equipIds);
            csMsg.SetData(recycleMsg);

            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(csMsg);
            return true;
        }

        /// <summary>
        /// 装备穿戴
        /// </summary>
        /// <param name="heroId">要穿戴的英雄id</param>
        /// <param name="equips">要穿戴的不同装备的装备id</param>
        public void TakeOnEquip(long heroId, IEnumerable<long> equips)
        {
            NetMsg.Equipment.CTakeOnEquip csMsg = new NetMsg.Equipment.CTakeOnEquip();
            var tekeOnEquipMsg = new global::GameServer.Proto.Protocol.CTakeOnEquip()
            {
                HeroId = heroId
            };

            // All the given ids go to the hero in a single request.
            tekeOnEquipMsg.Equips.AddRange(equips);

            csMsg.SetData(tekeOnEquipMsg);

            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(csMsg);
        }
        /// <summary>
        /// 装备下架
        /// </summary>
        /// <param name="heroId">武将id</param>
        /// <param name="equipId">装备id</param>
        public void TakeOffEquip(long heroId, int equipId)
        {
            NetMsg.Equipment.CTakeOffEquip csMsg = new NetMsg.Equipment.CTakeOffEquip();
            var takeOffMsg = new global::GameServer.Proto.Protocol.CTakeOffEquip()
            {
                // The int parameter is widened to the message's long field.
                EquipId = (long)equipId,
                HeroId = heroId
            };
            csMsg.SetData(takeOffMsg);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(csMsg);
        }
        /// <summary>
        /// 获取装备身上的英雄信息
        /// </summary>
        /// <returns>如果未使用则返回null</returns>
        public Troop GetHeroDue2Item(int equipId)
        {
            // The int id is widened to long for the indexer. A troop is returned only when the
            // item is held, flagged IsUsing and listed in some troop's ItemIds of the current
            // formation.
            var equip = this[equipId];
            if (equip == null || !equip.IsUsing)
            {
                return null;
            }
            var formation = FormationMgr.Instance.GetFormation();
            if (formation == null)
            {
                return null;
            }
            return formation.Troops.Find(s => s.ItemIds != null && s.ItemIds.Contains(equip.Id));
        }
        /// <summary>
        /// 装备合成
        /// </summary>
        public void ZhuangBeiHeCheng(int cfgId,int equipId)
        {
            // cfgId goes into the piece Id and equipId into EquipmentCfgId. The reply is handled
            // by OnSPieceMakeRecv, which deducts the pieces.
            var pieceMake=new NetMsg.Equipment.CPieceMake();
            var cpieceMake = new global::GameServer.Proto.Protocol.CPieceMake
            {
                EquipmentCfgId = equipId,
                Id = cfgId
            };
            pieceMake.SetData(cpieceMake);
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(pieceMake);
        }
        /// <summary>
        /// 装备强化
        /// </summary>
        /// <param name="equipId">要升级的装备id</param>
        /// <param name="costIds">用此装备id做为材料来升级</param>
        public void UpgradeEquip(long equipId, IEnumerable<long> costIds)
        {

        }
        /// <summary>
        /// 装备强化 改版强化后用此协议
        /// </summary>
        /// <param name="equipId">要升级的装备id</param>
        /// <param name="uPLevel">要提升的等级</param>
        public void UpgradeEquip(long equipId, int uPLevel)
        {
            // The result arrives through OnSEquipUpgrade, which writes the new level.
            var ea = new NetMsg.Equipment.CEquipUpgrade();
            ea.SetData(new global::GameServer.Proto.Protocol.CEquipUpgrade
            {
                EquipId = equipId,
                UpLevel = uPLevel
            });
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(ea);
        }
        /// <summary>
        /// 装备进阶
        /// </summary>
        /// <param name="equipId">要操作的装备id</param>
        public void EquipAdvance(long equipId)
        {
            var ea = new NetMsg.Equipment.CEquipAdvance();
            ea.SetData(new global::GameServer.Proto.Protocol.CEquipAdvance
            {
                EquipId = equipId
            });
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(ea);
        }
        /// <summary>
        /// 装备拆卸
        /// </summary>
        /// <param name="equips">要操作的装备id</param>
        public void DismantleEquip(IEnumerable<long> equips)
        {
            var ca = new NetMsg.Equipment.CEquipDismantle();
            ca.SetData(new global::GameServer.Proto.Protocol.CEquipDismantle
            {
                EuqipList = equips
            });
            Assets.Scripts.NetMsg.Online.OnlineMgr.Ins.Send(ca);

        }
        /// <summary>
        /// 计算推荐最佳装备
        /// </summary>
        /// <returns>没有则返回-1 </returns>
        public long FindBestEquip(long heroId, EnumItemType equipType)
        {
            // Candidates are unused items of the type whose RequiredLv the hero meets and whose
            // TotalAttrAdd is strictly greater than that of the item currently worn; if nothing is
            // worn, the baseline is 0. For example, if the worn item adds 100 and the candidates
            // add 90, 120 and 150, the id of the 150 item is returned; if none exceed 100, the
            // result is -1.
            int curHeroLevel = Singleton<HeroMgr>.Instance.GetHero(heroId).Level;
            Equipment equip = FormationMgr.Instance.GetEquipmentByWuJiangId(heroId, equipType);
            int curEquipAddValue = 0;
            if (equip != null)
            {
                curEquipAddValue = equip.TotalAttrAdd(heroId);
            }
            var FilteredList = Singleton<EquipmentMgr>.Instance.GetEquipByType(equipType).ToList();
            var findlist= FilteredList.FindAll(t =>
                        t.EquipmentCfg.RequiredLv <= curHeroLevel
                        && t.TotalAttrAdd(heroId) > curEquipAddValue);
            FilteredList = findlist.OrderByDescending(s => s.TotalAttrAdd(heroId)).ToList();
            if (FilteredList.Count > 0)
            {
                return FilteredList[0].Id;
            }
            return -1L;
        }
        /// <summary>
        /// 获取装备属性对应的图标
        /// </summary>
        /// <param name="propType">装备属性</param>
        public static string GetEquipProIconName(int propType)
        {
            // Types 1, 2 and 3 map to their icon names. Any other value falls back to the attack
            // icon and logs an error.
            string name = string.Empty;
            if (propType == 1)
            {
                name = "attack";
            }
            else if (propType == 2)
            {
                name = "defense";
            }
            else if (propType == 3)
            {
                name = "decoration";
            }
            else
            {
                name = "attack";
                UnityEngine.Debug.LogError("wrong equip prop type");
            }
            return name;
        }
        /// <summary>
        /// 装备类型：武器（attack）、防具（defense）、饰品(decoration)
        /// </summary>
        public static string GetEquipmentTypeName(int equipId)
        {
            // Types 1 to 3 map to their display names. Any other type logs an error and returns an
            // empty string.
            var equipmentData = cfg.CfgGenericity<cfg.EquipmentCfg>.Get(equipId);
            int equipType = equipmentData.Type;
            string typeName = string.Empty;
            if (equipType == 1)
            {
                typeName = "武器";
            }
            else if (equipType == 2)
            {
                typeName = "防具";
            }
            else if (equipType == 3)
            {
                typeName = "饰品";
            }
            else
            {
                UnityEngine.Debug.LogError("wrong equip id");
            }
            return typeName;
        }

        /// <summary>
        /// Decides from each hero's equipment in the formation manager, not from the IsUsing flag,
        /// and returns as soon as any hero has an item with the same id.
        /// </summary>
        public bool IsEquipmentUsing(Equipment equip)
        {
            var heroList = Singleton<HeroMgr>.Instance.GetAllList();
            foreach (var hero in heroList)
            {
                var heroEquipList = Singleton<FormationMgr>.Instance.GetEquipByWuJiangId(hero.Id);
                foreach (var heroEquip in heroEquipList)
                {
                    if (heroEquip.Id == equip.Id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
    #endregion
}
