/*
 * Protobuf contract holding everything about the clan a player belongs to: identity, level, funds,
 * join rules, notice, members and pending applicants keyed by long ids, and the clan-battle camp.
 * The ProtoMember numbers are the wire tags, so changing or reusing one breaks decoding of
 * messages built with the old layout.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Public;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 玩家所在联盟的全部数据
    /// </summary>
    [ProtoContract]
    public class SClanAllData
    {
        //0 表示没有联盟
        [ProtoMember(1)]
        public long ClanID { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int Level { get; set; }

        //联盟资金
        [ProtoMember(4)]
        public int Money { get; set; }

        [ProtoMember(5)]
        public int ImageID { get; set; }

        [ProtoMember(6)]
        public EnumClanJoinCondition LimitAllowApply { get; set; }

        [ProtoMember(7)]
        public int LimitLevel { get; set; }

        [ProtoMember(8)]
        public string StrNotice { get; set; }

        //上次升级时间(Ticks)
        [ProtoMember(9)]
        public long LastUpLevelTime { get; set; }

        //成员
        [ProtoMember(10)]
        public Dictionary<long, MsgItemClanMember> Items { get; set; } = new Dictionary<long, MsgItemClanMember>();

        //申请加入列表
        [ProtoMember(11)]
        public Dictionary<long, MsgItemUserSnapshot> QuestList { get; set; } = new Dictionary<long, MsgItemUserSnapshot>();

        //联盟战阵营
        [ProtoMember(12)]
        public EnumCBCamp CBCamp { get; set; }

        [ProtoMember(13)]
        public long CBLastBattleID { get; set; }

        /// <summary>
        /// Re-creates both maps after the initializers, so a fresh instance always has empty,
        /// non-null member and applicant maps.
        /// </summary>
        public SClanAllData()
        {
            Items = new Dictionary<long, MsgItemClanMember>();
            QuestList = new Dictionary<long, MsgItemUserSnapshot>();
        }
    }
}
