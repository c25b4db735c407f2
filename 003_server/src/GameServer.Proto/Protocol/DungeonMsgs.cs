/*
 * Declares the ZhanYi dungeon messages. An empty request fetches the full state. The answer holds
 * refresh cost counters, the remaining hook count, in-progress dungeons and the history of every
 * dungeon, the last two both keyed by int. The cancel, result and plan-update messages then carry
 * single items of the same types.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// There are no fields: the message type alone is the request.
    /// </summary>
    [ProtoContract]
    public class CDungeonGetList
    {
    }

    [ProtoContract]
    public class SDungeonGetList
    {
        [ProtoMember(1)]
        public int CostRefreeshCount { get; set; }

        [ProtoMember(2)]
        public long CostRefreeshTime { get; set; }

        //剩余挂机次数
        [ProtoMember(3)]
        public int HookCount { get; set; }

        //进行中的战役
        [ProtoMember(4)]
        public Dictionary<int, MsgTBattleStageSave> Items { get; set; } = new Dictionary<int, MsgTBattleStageSave>();

        //所有战役的历史进度
        [ProtoMember(5)]
        public Dictionary<int, MsgTBattleStageInfo> AllStagePlan { get; set; } = new Dictionary<int, MsgTBattleStageInfo>();

        /// <summary>
        /// The constructor leaves both dictionaries empty rather than null, even when a reply
        /// carries no entries.
        /// </summary>
        public SDungeonGetList()
        {
            Items = new Dictionary<int, MsgTBattleStageSave>();
            AllStagePlan = new Dictionary<int, MsgTBattleStageInfo>();
        }
    }

    [ProtoContract]
    public class MsgTBattleStageInfo
    {
        [ProtoMember(1)]
        public int ID { get; set; }

        //打到过的最高关卡
        [ProtoMember(2)]
        public int IndexHis { get; set; }

        [ProtoMember(3)]
        public bool bPass { get; set; }
    }

    //CDungeonSelStage 在 CBtStart.cs (branch battle)

    //放弃(重置)战役
    [ProtoContract]
    public class CDungeonCancel
    {
        [ProtoMember(1)]
        public int ID { get; set; }
    }

    [ProtoContract]
    public class SDungeonCancel
    {
        [ProtoMember(1)]
        public int ID { get; set; }
    }

    //战斗后的战役进度
    [ProtoContract]
    public class SDungeonResult
    {
        /// <summary>
        /// StageInfo holds the same MsgTBattleStageSave type as the values in
        /// SDungeonGetList.Items.
        /// </summary>
        [ProtoMember(1)]
        public MsgTBattleStageSave StageInfo { get; set; }
    }

    [ProtoContract]
    public class SDungeonUpdatePlan
    {
        /// <summary>
        /// Plan is one MsgTBattleStageInfo, the same type as the AllStagePlan values.
        /// </summary>
        [ProtoMember(1)]
        public MsgTBattleStageInfo Plan { get; set; }
    }
}
