/*
 * Declares the battle-start request, which has one nested message per battle kind: chapter stage,
 * elite stage, arena, friend, ZhanYi dungeon, alliance stronghold and factory rob. Each nested
 * type carries only what its kind needs. For example, stages carry a stage id, backup id and auto
 * flag, the arena carries an opponent and type, and the dungeon carries the saved stage state.
 */
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 请求开战：只填一种战斗，部队由服务器按已保存的布阵给出
    /// </summary>
    [ProtoContract]
    public class CBtStart
    {
        /// <summary>
        /// protobuf-net leaves unset nested messages null, so the receiver can tell the battle kind
        /// by which field is non-null.
        /// </summary>
        [ProtoMember(1)]
        public StageBt StageBt { get; set; }

        [ProtoMember(2)]
        public DifficultStage DifficultStage { get; set; }

        [ProtoMember(3)]
        public JjcBt JjcBt { get; set; }

        [ProtoMember(4)]
        public FriendBt FriendBt { get; set; }

        [ProtoMember(5)]
        public ZhanYi ZhanYi { get; set; }

        [ProtoMember(6)]
        public MsgCBtStartCB CBBt { get; set; }

        [ProtoMember(7)]
        public FactoryRobBt RobFactory { get; set; }
    }

    //章节关卡
    [ProtoContract]
    public class StageBt
    {
        [ProtoMember(1)]
        public int StageId { get; set; }

        //援军(好友)id, 0为无
        [ProtoMember(2)]
        public long BackUpId { get; set; }

        [ProtoMember(3)]
        public bool IsAuto { get; set; }
    }

    //精英关卡
    [ProtoContract]
    public class DifficultStage
    {
        [ProtoMember(1)]
        public int StageId { get; set; }

        [ProtoMember(2)]
        public long BackUpId { get; set; }

        [ProtoMember(3)]
        public bool IsAuto { get; set; }
    }

    [ProtoContract]
    public class JjcBt
    {
        [ProtoMember(1)]
        public long OpponentId { get; set; }

        /// <summary>
        /// This is the same EnumJjcBattleType that CBtResult.JjcBattleType carries.
        /// </summary>
        [ProtoMember(2)]
        public EnumJjcBattleType Type { get; set; }
    }

    [ProtoContract]
    public class FriendBt
    {
        [ProtoMember(1)]
        public long FriendId { get; set; }
    }

    //战役
    [ProtoContract]
    public class ZhanYi
    {
        /// <summary>
        /// SelStage wraps the same MsgTBattleStageSave type that CDungeonResult and SDungeonResult
        /// carry.
        /// </summary>
        [ProtoMember(1)]
        public CDungeonSelStage SelStage { get; set; }

        [ProtoMember(2)]
        public int Id { get; set; }

        [ProtoMember(3)]
        public long BackUpId { get; set; }

        [ProtoMember(4)]
        public bool IsAutoBackUp { get; set; }
    }

    [ProtoContract]
    public class CDungeonSelStage
    {
        [ProtoMember(1)]
        public MsgTBattleStageSave StageInfo { get; set; }
    }

    //联盟战据点
    [ProtoContract]
    public class MsgCBtStartCB
    {
        [ProtoMember(1)]
        public long IDTarget { get; set; }
    }

    //抢矿
    [ProtoContract]
    public class FactoryRobBt
    {
        [ProtoMember(1)]
        public long RobeeId { get; set; }

        /// <summary>
        /// These are the same two fields, RobeeId and RobFactoryType, that CBtResult reports back
        /// after the fight.
        /// </summary>
        [ProtoMember(2)]
        public EnumRobFactoryType RobFactoryType { get; set; }
    }
}
