/*
 * Answers a campaign stage selection with a success flag, the remaining idle count and the saved
 * stage progress. The progress holds the stage ID and the current index. It also holds a map of
 * hero snapshots keyed by int, where each snapshot records HeroID and the remaining blood ratio.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 战役选择关卡的回复
    /// </summary>
    [ProtoContract]
    public class SDungeonSelStage
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        //剩余挂机次数
        [ProtoMember(2)]
        public int HookCount { get; set; }

        [ProtoMember(3)]
        public MsgTBattleStageSave StageInfo { get; set; }
    }

    //战役进度：当前关卡与武将血量
    [ProtoContract]
    public class MsgTBattleStageSave
    {
        [ProtoMember(1)]
        public int ID { get; set; }

        [ProtoMember(2)]
        public int IndexCur { get; set; }

        //武将 -> 血量快照
        [ProtoMember(3)]
        public Dictionary<int, MsgTBattleHeroSnapshoot> heros { get; set; } = new Dictionary<int, MsgTBattleHeroSnapshoot>();

        /// <summary>
        /// Creates the hero map again after the initializer has run, so a new save and a
        /// deserialized save both start with an empty, non-null map.
        /// </summary>
        public MsgTBattleStageSave()
        {
            heros = new Dictionary<int, MsgTBattleHeroSnapshoot>();
        }
    }

    [ProtoContract]
    public class MsgTBattleHeroSnapshoot
    {
        [ProtoMember(1)]
        public int HeroID { get; set; }

        //剩余血量比例
        [ProtoMember(2)]
        public float Blood { get; set; }
    }
}
