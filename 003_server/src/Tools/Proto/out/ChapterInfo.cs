/*
 * Protobuf contracts for chapter progress. Each chapter holds an open flag, its current stage, a
 * map from chest key to claimed flag, and a list of per-stage records with daily clears, rate,
 * resets, first pass and daily reward tracking.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 一个章节的进度
    /// </summary>
    [ProtoContract]
    public class ChapterInfo
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public bool Open { get; set; }

        //当前关卡
        [ProtoMember(3)]
        public int Stage { get; set; }

        //宝箱是否已领取
        [ProtoMember(4)]
        public Dictionary<int, bool> BonusRewarded { get; set; } = new Dictionary<int, bool>();

        [ProtoMember(5)]
        public List<ChapterStageInfo> Stages { get; set; } = new List<ChapterStageInfo>();

        /// <summary>
        /// Re-creates both collections, so an instance never starts with null ones.
        /// </summary>
        public ChapterInfo()
        {
            BonusRewarded = new Dictionary<int, bool>();
            Stages = new List<ChapterStageInfo>();
        }
    }

    //章节中一个关卡的进度
    [ProtoContract]
    public class ChapterStageInfo
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        //今日通关次数
        [ProtoMember(2)]
        public int Kill { get; set; }

        [ProtoMember(3)]
        public int Rate { get; set; }

        //已重置次数
        [ProtoMember(4)]
        public int ResetedNum { get; set; }

        [ProtoMember(5)]
        public bool FirstPass { get; set; }

        /// <summary>
        /// Unlike the long tick fields in other messages, this is a DateTime, which protobuf-net
        /// writes in its own DateTime encoding.
        /// </summary>
        [ProtoMember(6)]
        public DateTime dtLastReward { get; set; }

        [ProtoMember(7)]
        public int dayRewardCount { get; set; }
    }
}
