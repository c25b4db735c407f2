// Stand-in game server: sworn friendship (F2): propose, accept / reject, daily gift, friendship points, break up.
using System;
using Assets.Scripts.NetMsg;
using GameServer.Proto.Public;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        void RegisterFriendShip()
        {
            PackParts.Add((p, pack) => pack.AllFriendShip = new global::GameServer.Proto.Protocol.SFriendShipAllData
            {
                FriendShipID = p.FriendShipID, LastSendGiftTime = p.FriendShipGiftTime, LovePointSelf = p.FriendShipPoint, State = p.FriendShipState,
                CurStateTime = p.FriendShipStateTime, LastProposalID = p.FriendShipProposalID, QuestList = new System.Collections.Generic.Dictionary<long, long>(p.FriendShipQuests),
                LovePointTarget = p.FriendShipID == 0 ? 0 : Find(p.FriendShipID).FriendShipPoint,
            });
            On(new CFriendShipProposal(), (c, m) =>
            {
                Player me = c.Player, t = Find(m.TargetID);
                bool ok = t != null && me.Friends.ContainsKey(m.TargetID) && me.FriendShipState == EnumFriendShipState.EnumFriendShipState_Single && t.FriendShipID == 0;
                SFriendShipProposal r = new SFriendShipProposal { Data = { bSuccess = ok, SourID = me.Role.Id, TargetID = m.TargetID, ProposalTime = DateTime.Now.Ticks } };
                c.Send(r);
                if (!ok) return;
                me.FriendShipState = EnumFriendShipState.EnumFriendShipState_Proposaling;
                me.FriendShipStateTime = r.Data.ProposalTime;
                me.FriendShipProposalID = t.Role.Id;
                t.FriendShipQuests[me.Role.Id] = t.Role.Id;
                Push(t, r);
            });
            On(new CFriendShipProposalAgree(), (c, m) => AnswerFriendShip(c.Player, Find(m.TargetID), true));
            On(new CFriendShipProposalReject(), (c, m) => AnswerFriendShip(c.Player, Find(m.TargetID), false));
            On(new CFriendShipSendGift(), (c, m) =>
            {
                Player me = c.Player, mate = Find(me.FriendShipID);
                string price = CsvCell("FriendShipGiftCfg", m.GiftID, 3);
                bool ok = mate != null && price != null && (DateTime.Now - new DateTime(me.FriendShipGiftTime)).TotalHours > 24 && Spend(c, int.Parse(price));
                if (ok)
                {
                    int add = int.Parse(CsvCell("FriendShipGiftCfg", m.GiftID, 4));
                    me.FriendShipPoint += add;
                    mate.FriendShipPoint += add;
                    me.FriendShipGiftTime = DateTime.Now.Ticks;
                }
                SFriendShipSendGift r = new SFriendShipSendGift { Data = { bSuccess = ok, SourID = me.Role.Id, LastSendGiftTime = me.FriendShipGiftTime } };
                c.Send(r);
                if (!ok) return;
                Push(mate, r);
                SFriendShipUpdateLovePoint u = new SFriendShipUpdateLovePoint { Data = { SourID = me.Role.Id, LovePointSour = me.FriendShipPoint, TargetID = mate.Role.Id, LovePointTarget = mate.FriendShipPoint } };
                c.Send(u);
                Push(mate, u);
            });
            On(new CFriendShipDivorce(), (c, m) =>
            {
                Player me = c.Player, mate = Find(me.FriendShipID);
                bool ok = mate != null && Spend(c, int.Parse(CsvCell("ConstsCfg", 40056, 1)));
                SFriendShipDivorce r = new SFriendShipDivorce { Data = { bSuccess = ok, SourID = me.Role.Id, Time = DateTime.Now.Ticks } };
                if (ok)
                {
                    foreach (Player p in new[] { me, mate }) { p.FriendShipState = EnumFriendShipState.EnumFriendShipState_Single; p.FriendShipID = 0; p.FriendShipStateTime = r.Data.Time; }
                    Push(mate, r);
                }
                c.Send(r);
            });
        }

        /// <summary> answerer 答复 proposer 的结盟请求（接受 / 拒绝）；任一方已结盟时接受失败；双方在线时都收到结果 </summary>
        public void AnswerFriendShip(Player answerer, Player proposer, bool agree)
        {
            bool ok = proposer != null && answerer.FriendShipQuests.Remove(proposer.Role.Id);
            if (ok && agree && (answerer.FriendShipID != 0 || proposer.FriendShipID != 0)) ok = false;
            if (ok)
            {
                proposer.FriendShipProposalID = 0;
                foreach (Player p in new[] { answerer, proposer })
                {
                    p.FriendShipState = agree ? EnumFriendShipState.EnumFriendShipState_Mated : EnumFriendShipState.EnumFriendShipState_Single;
                    p.FriendShipStateTime = agree ? DateTime.Now.Ticks : 0;
                }
                if (agree) { answerer.FriendShipID = proposer.Role.Id; proposer.FriendShipID = answerer.Role.Id; }
            }
            long target = proposer == null ? 0 : proposer.Role.Id;
            Assets.Scripts.NetMsg.Online.Message r = agree
                ? (Assets.Scripts.NetMsg.Online.Message)new SFriendShipProposalAgree { Data = { bSuccess = ok, CurStateTime = answerer.FriendShipStateTime, SourID = answerer.Role.Id, TargetID = target, LovePointSour = answerer.FriendShipPoint, LovePointTarget = proposer == null ? 0 : proposer.FriendShipPoint } }
                : new SFriendShipProposalReject { Data = { bSuccess = ok, SourID = answerer.Role.Id, TargetID = target } };
            Push(answerer, r);
            if (ok) Push(proposer, r);
        }
    }
}
