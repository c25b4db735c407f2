// Stand-in game server: marriage (F2): propose, accept / reject, daily gift, love points, divorce.
using System;
using Assets.Scripts.NetMsg;
using GameServer.Proto.Public;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        void RegisterSocial2()
        {
            Seeders.Add(p =>
            {
                Player zhang = OtherPlayers()[1];   // 张飞（好友）已向新角色求婚
                zhang.MarriageState = EnumMarriageState.EnumMarriageState_Propose;
                zhang.LastProposalID = p.Role.Id;
                p.MarriageQuests[zhang.Role.Id] = p.Role.Id;
                p.Items[int.Parse(CsvCell("ConstsCfg", 40001, 1))] = 1;   // 一枚结婚钻戒
            });
            PackParts.Add((p, pack) => pack.AllMarriage = new global::GameServer.Proto.Protocol.SMarriageAllData
            {
                MarriageID = p.MarriageID, LastSendGiftTime = p.LastSendGiftTime, LovePointSelf = p.LovePoint, State = p.MarriageState,
                CurStateTime = p.MarriageStateTime, LastProposalID = p.LastProposalID, QuestList = new System.Collections.Generic.Dictionary<long, long>(p.MarriageQuests),
                LovePointTarget = p.MarriageID == 0 ? 0 : Find(p.MarriageID).LovePoint,
            });
            On(new CMarriageProposal(), (c, m) =>
            {
                Player me = c.Player, t = Find(m.TargetID);
                bool ok = t != null && me.Friends.ContainsKey(m.TargetID) && me.MarriageState == EnumMarriageState.EnumMarriageState_Single && t.MarriageID == 0;
                SMarriageProposal r = new SMarriageProposal { Data = { bSuccess = ok, SourID = me.Role.Id, TargetID = m.TargetID, ProposalTime = DateTime.Now.Ticks } };
                c.Send(r);
                if (!ok) return;
                me.MarriageState = EnumMarriageState.EnumMarriageState_Propose;
                me.MarriageStateTime = r.Data.ProposalTime;
                me.LastProposalID = t.Role.Id;
                t.MarriageQuests[me.Role.Id] = t.Role.Id;
                Push(t, r);
            });
            On(new CMarriageProposalAgree(), (c, m) => AnswerProposal(c.Player, Find(m.TargetID), true));
            On(new CMarriageProposalReject(), (c, m) => AnswerProposal(c.Player, Find(m.TargetID), false));
            On(new CMarriageSendGift(), (c, m) =>
            {
                Player me = c.Player, mate = Find(me.MarriageID);
                string price = CsvCell("MarriageGiftCfg", m.GiftID, 3);
                bool ok = mate != null && price != null && (DateTime.Now - new DateTime(me.LastSendGiftTime)).TotalHours > 24 && Spend(c, int.Parse(price));
                if (ok)
                {
                    int add = int.Parse(CsvCell("MarriageGiftCfg", m.GiftID, 4));
                    me.LovePoint += add;
                    mate.LovePoint += add;
                    me.LastSendGiftTime = DateTime.Now.Ticks;
                }
                SMarriageSendGift r = new SMarriageSendGift { Data = { bSuccess = ok, SourID = me.Role.Id, LastSendGiftTime = me.LastSendGiftTime } };
                c.Send(r);
                if (!ok) return;
                Push(mate, r);
                SMarriageUpdateLovePoint u = new SMarriageUpdateLovePoint { Data = { SourID = me.Role.Id, LovePointSour = me.LovePoint, TargetID = mate.Role.Id, LovePointTarget = mate.LovePoint } };
                c.Send(u);
                Push(mate, u);
            });
            On(new CMarriageDivorce(), (c, m) =>
            {
                Player me = c.Player, mate = Find(me.MarriageID);
                bool ok = mate != null && Spend(c, int.Parse(CsvCell("ConstsCfg", 40006, 1)));
                SMarriageDivorce r = new SMarriageDivorce { Data = { bSuccess = ok, SourID = me.Role.Id, Time = DateTime.Now.Ticks } };
                if (ok)
                {
                    foreach (Player p in new[] { me, mate }) { p.MarriageState = EnumMarriageState.EnumMarriageState_Single; p.MarriageID = 0; p.MarriageStateTime = r.Data.Time; }
                    Push(mate, r);
                }
                c.Send(r);
            });
        }

        /// <summary> answerer 答复 proposer 的求婚（接受 / 拒绝）；双方在线时都收到结果 </summary>
        public void AnswerProposal(Player answerer, Player proposer, bool agree)
        {
            bool ok = proposer != null && answerer.MarriageQuests.Remove(proposer.Role.Id);
            if (ok && agree && (answerer.MarriageID != 0 || proposer.MarriageID != 0)) ok = false;
            if (ok)
            {
                proposer.LastProposalID = 0;
                foreach (Player p in new[] { answerer, proposer })
                {
                    p.MarriageState = agree ? EnumMarriageState.EnumMarriageState_Married : EnumMarriageState.EnumMarriageState_Single;
                    p.MarriageStateTime = agree ? DateTime.Now.Ticks : 0;
                }
                if (agree) { answerer.MarriageID = proposer.Role.Id; proposer.MarriageID = answerer.Role.Id; }
            }
            long target = proposer == null ? 0 : proposer.Role.Id;
            Assets.Scripts.NetMsg.Online.Message r = agree
                ? (Assets.Scripts.NetMsg.Online.Message)new SMarriageProposalAgree { Data = { bSuccess = ok, CurStateTime = answerer.MarriageStateTime, SourID = answerer.Role.Id, TargetID = target, LovePointSour = answerer.LovePoint, LovePointTarget = proposer == null ? 0 : proposer.LovePoint } }
                : new SMarriageProposalReject { Data = { bSuccess = ok, SourID = answerer.Role.Id, TargetID = target } };
            Push(answerer, r);
            if (ok) Push(proposer, r);
        }
    }
}
