/*
 * Carries the battle result the client reports at the end of a fight: every skill release with its
 * time and targets, the winner, remaining blood and death counts per side, and the battle type. It
 * also has fields used only by some battle kinds, such as stage id, arena opponent and type, rob
 * target, dungeon stage save and alliance target.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 战斗结束，客户端上报结果
    /// </summary>
    [ProtoContract]
    public class CBtResult
    {
        [ProtoMember(1)]
        public List<RunSkillInfo> RunSkillInfos { get; set; } = new List<RunSkillInfo>();

        [ProtoMember(2)]
        public bool AttackerWin { get; set; }

        //剩余血量百分比
        [ProtoMember(3)]
        public float AttackerBlood { get; set; }

        [ProtoMember(4)]
        public float DefenderBlood { get; set; }

        /// <summary>
        /// The death counts are plain ints per side, kept separate from the blood percentages
        /// above.
        /// </summary>
        [ProtoMember(5)]
        public int AttackerDie { get; set; }

        [ProtoMember(6)]
        public int DefenderDie { get; set; }

        [ProtoMember(7)]
        public EnumBattleType BattleType { get; set; }

        [ProtoMember(8)]
        public int StageId { get; set; }

        [ProtoMember(9)]
        public EnumJjcBattleType JjcBattleType { get; set; }

        [ProtoMember(10)]
        public long OpponentId { get; set; }

        [ProtoMember(11)]
        public EnumRobFactoryType RobFactoryType { get; set; }

        [ProtoMember(12)]
        public long RobeeId { get; set; }

        /// <summary>
        /// Nested messages stay null unless set, so readers must check them before use.
        /// </summary>
        [ProtoMember(13)]
        public CDungeonResult msgDungeonResult { get; set; }

        [ProtoMember(14)]
        public CCBBattleResult CBResult { get; set; }
    }

    //一次技能释放
    [ProtoContract]
    public class RunSkillInfo
    {
        [ProtoMember(1)]
        public long Releaser { get; set; }

        [ProtoMember(2)]
        public int SkillId { get; set; }

        [ProtoMember(3)]
        public float Time { get; set; }

        /// <summary>
        /// Targets starts empty, so a release with no targets still has a list.
        /// </summary>
        [ProtoMember(4)]
        public List<long> Targets { get; set; } = new List<long>();
    }

    //战役结果：武将剩余血量
    [ProtoContract]
    public class CDungeonResult
    {
        [ProtoMember(1)]
        public MsgTBattleStageSave StageInfo { get; set; }
    }

    [ProtoContract]
    public class CCBBattleResult
    {
        [ProtoMember(1)]
        public long IDTarget { get; set; }
    }
}
