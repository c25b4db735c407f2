/*
 * Protobuf-net message describing the start of a battle. It carries the attacker's id, and
 * attacker and defender army lists. Each side also has backup army lists, described by a mode byte
 * and a string argument. It further holds a list of integers, the scene and monster ids, and
 * nested stage-selection and start-result messages. The ProtoMember numbers 1 to 14 fix the wire
 * layout, so changing one breaks compatibility with peers built on the old numbers.
 */
using ProtoBuf;
using GameServer.Proto.Commom;
using System.Collections.Generic;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class SBtStart
    {

        [ProtoMember(1)]
        public long AttackerId
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public string AttackerBackupArg
        {
            get;
            set;
        }
        
        /// <summary>
        /// A byte, so only values 0 to 255 can be sent.
        /// </summary>
        [ProtoMember(3)]
        public byte AttackerBackupMode
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public List<BattleArmyInfo> AttackerBackups
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public List<BattleArmyInfo> Attackers
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public string DefenderBackupArg
        {
            get;
            set;
        }

        [ProtoMember(7)]
        public byte DefenderBackupMode
        {
            get;
            set;
        }

        [ProtoMember(8)]
        public List<BattleArmyInfo> DefenderBackups
        {
            get;
            set;
        }

        [ProtoMember(9)]
        public List<BattleArmyInfo> Defenders
        {
            get;
            set;
        }

        /// <summary>
        /// No constructor sets this or the other lists, so each stays null until assigned or filled
        /// by deserialization.
        /// </summary>
        [ProtoMember(10)]
        public List<int> Rands
        {
            get;
            set;
        }

        [ProtoMember(11)]
        public int SceneId
        {
            get;
            set;
        }

        [ProtoMember(12)]
        public SDungeonSelStage DungeonSelStage
        {
            get;
            set;
        }

        [ProtoMember(13)]
        public SCBBtStartResult CBBtStartResult
        {
            get;
            set;
        }

        [ProtoMember(14)]
        public int MonsterId
        {
            get;
            set;
        }
    }

}
