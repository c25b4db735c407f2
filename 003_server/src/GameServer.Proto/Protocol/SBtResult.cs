/*
 * Carries the outcome of a finished battle back to the client: battle type, win flag, commander
 * experience, star rating, the per-condition rating flags and rewards grouped by reward type. It
 * also nests level-up details, stage information, daily reward data and the formation cap change.
 * These nested objects have no initializers, so each one is null unless the sender fills it in.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Commom;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 战斗结算结果
    /// </summary>
    [ProtoContract]
    public class SBtResult
    {
        [ProtoMember(1)]
        public EnumBattleType Type { get; set; }

        [ProtoMember(2)]
        public bool IsWin { get; set; }

        //获得的指挥官经验
        [ProtoMember(3)]
        public int RoleExp { get; set; }

        //评星
        [ProtoMember(4)]
        public int Rate { get; set; }

        //各项评星条件是否达成
        [ProtoMember(5)]
        public bool[] RateSource { get; set; }

        //奖励：类型 -> 奖励列表
        [ProtoMember(6)]
        public Dictionary<EnumRewardType, List<AwardItem>> AwardItems { get; set; } = new Dictionary<EnumRewardType, List<AwardItem>>();

        /// <summary>
        /// Null unless set, so readers must check it before looking at the level fields.
        /// </summary>
        [ProtoMember(7)]
        public RoleLevelUpContext RoleLevelUpContext { get; set; }

        /// <summary>
        /// Null unless set; readers check it before use, as with the other nested objects.
        /// </summary>
        [ProtoMember(8)]
        public StageInfoes StageInfo { get; set; }

        //上次获得每日奖励的时间
        [ProtoMember(9)]
        public DateTime dtLastReward { get; set; }

        [ProtoMember(10)]
        public int dayRewardCount { get; set; }

        //阵容上限变化
        [ProtoMember(11)]
        public SFormationExtraChange ExtraChange { get; set; }
    }

    //指挥官升级信息
    [ProtoContract]
    public class RoleLevelUpContext
    {
        [ProtoMember(1)]
        public bool IsLevelUp { get; set; }

        [ProtoMember(2)]
        public int OldLevel { get; set; }

        [ProtoMember(3)]
        public int NewLevel { get; set; }
    }
}
