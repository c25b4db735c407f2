/*
 * Declares server notices for a role's level change and fighting power change, each with the value
 * before (Sour, tag 1) and after (Target, tag 2).
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    //玩家升级
    [ProtoContract]
    public class SRoleUpLevel
    {
        [ProtoMember(1)]
        public int LevelSour { get; set; }

        [ProtoMember(2)]
        public int LevelTarget { get; set; }
    }

    //军团战力改变
    [ProtoContract]
    public class SRoleChangeFightingPower
    {
        [ProtoMember(1)]
        public int FightingPowerSour { get; set; }

        [ProtoMember(2)]
        public int FightingPowerTarget { get; set; }
    }
}
