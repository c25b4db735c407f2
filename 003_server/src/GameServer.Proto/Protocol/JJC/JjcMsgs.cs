/*
 * Declares the arena messages. CJjcInfo returns base data, opponents and battle logs together,
 * while CJjcInfoBase, CJjcInfoOpponents and CJjcInfoLogs each ask for one part. Opponent details,
 * ranking pages, purchases of extra chances and badge shop exchanges have their own messages.
 * Lists are initialized empty, so a reply with no entries decodes to an empty list, not null.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol.JJC
{
    [ProtoContract]
    public class CJjcInfo
    {
        /// <summary>
        /// Each arena info request carries a single long Id; only CJjcInfoOpponents adds a refresh
        /// flag.
        /// </summary>
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    [ProtoContract]
    public class SJjcInfo
    {
        /// <summary>
        /// Each part is a nested message and stays null when the server leaves it out.
        /// </summary>
        [ProtoMember(1)]
        public SJjcInfoBase BaseData { get; set; }

        [ProtoMember(2)]
        public SJjcInfoOpponents Opponents { get; set; }

        [ProtoMember(3)]
        public SJjcInfoLogs Logs { get; set; }
    }

    [ProtoContract]
    public class CJjcInfoBase
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    [ProtoContract]
    public class CJjcInfoLogs
    {
        [ProtoMember(1)]
        public long Id { get; set; }
    }

    [ProtoContract]
    public class SJjcInfoLogs
    {
        [ProtoMember(1)]
        public List<SBattleLog> BattleLogs { get; set; } = new List<SBattleLog>();
    }

    [ProtoContract]
    public class CJjcInfoOpponents
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        //true 为换一批
        [ProtoMember(2)]
        public bool IsRefresh { get; set; }
    }

    [ProtoContract]
    public class SJjcInfoOpponents
    {
        [ProtoMember(1)]
        public List<SOpponent> Opponents { get; set; } = new List<SOpponent>();
    }

    [ProtoContract]
    public class SOpponent
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        //主将卡牌
        [ProtoMember(2)]
        public int CfgId { get; set; }

        [ProtoMember(3)]
        public int Points { get; set; }

        [ProtoMember(4)]
        public int Quality { get; set; }

        [ProtoMember(5)]
        public string NickName { get; set; }

        [ProtoMember(6)]
        public int Lv { get; set; }
    }

    //战报
    [ProtoContract]
    public class SBattleLog
    {
        /// <summary>
        /// The log id is a string, the same type as CJjcOpponentIntro.LogId, which names the log
        /// being answered with a fight back.
        /// </summary>
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public long OpponentId { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public int Points { get; set; }

        /// <summary>
        /// IsAttack holds an EnumJjcBattleType value, not a bool.
        /// </summary>
        [ProtoMember(5)]
        public EnumJjcBattleType IsAttack { get; set; }

        [ProtoMember(6)]
        public bool IsWin { get; set; }

        //已经反击过
        [ProtoMember(7)]
        public bool IsFightBackCompleted { get; set; }
    }

    [ProtoContract]
    public class CJjcOpponentIntro
    {
        [ProtoMember(1)]
        public EnumJjcBattleType BattleType { get; set; }

        [ProtoMember(2)]
        public long OpponentId { get; set; }

        //反击时的战报Id
        [ProtoMember(3)]
        public string LogId { get; set; }
    }

    [ProtoContract]
    public class SJjcOpponentIntro
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int Points { get; set; }

        [ProtoMember(4)]
        public int ZhanDouLi { get; set; }

        //上阵武将
        [ProtoMember(5)]
        public List<Intro> Intros { get; set; } = new List<Intro>();

        /// <summary>
        /// Intros is an empty list after construction, never null.
        /// </summary>
        public SJjcOpponentIntro()
        {
            Intros = new List<Intro>();
        }
    }

    [ProtoContract]
    public class Intro
    {
        [ProtoMember(1)]
        public int CfgId { get; set; }

        [ProtoMember(2)]
        public int Quality { get; set; }

        [ProtoMember(3)]
        public int Level { get; set; }
    }

    [ProtoContract]
    public class CRanking
    {
        [ProtoMember(1)]
        public int PageIndex { get; set; }

        [ProtoMember(2)]
        public int PageSize { get; set; }
    }

    [ProtoContract]
    public class SRanking
    {
        [ProtoMember(1)]
        public List<SRankItem> Items { get; set; } = new List<SRankItem>();

        /// <summary>
        /// The player's own row comes in its own field, independent of which page Items holds.
        /// </summary>
        [ProtoMember(2)]
        public SRankItem Self { get; set; }
    }

    [ProtoContract]
    public class SRankItem
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public int Position { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public int Points { get; set; }

        [ProtoMember(5)]
        public float AttackWinRate { get; set; }

        [ProtoMember(6)]
        public float DefendWinRate { get; set; }
    }

    [ProtoContract]
    public class CJjcPurchaseChances
    {
        /// <summary>
        /// Times is the number of chances asked for in one purchase.
        /// </summary>
        [ProtoMember(1)]
        public int Times { get; set; }
    }

    //徽章兑换 HuiZhangShopCfg
    [ProtoContract]
    public class CHuiZhangPurchase
    {
        [ProtoMember(1)]
        public int Id { get; set; }
    }

    [ProtoContract]
    public class SHuiZhangPurchase
    {
        /// <summary>
        /// The reply echoes the shop Id with its success flag, so it can be matched to the request.
        /// </summary>
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public bool IsSuccess { get; set; }
    }
}
