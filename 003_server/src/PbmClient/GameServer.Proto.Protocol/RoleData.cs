/*
 * Carries the role data sent at login: identity, avatar, sex and level, login time, clan
 * membership and contributions, clan skill levels, reset times and values, the rename flag, owned
 * avatars, an indexed property array, and the challenge and formation visibility flags. Reset data
 * arrives in two maps. SRoleResetTime maps an int reset key to a DateTime, while RoleResets maps
 * its key to an int value. Reset pairs one Id with one Val.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 登录时下发的角色数据
    /// </summary>
    [ProtoContract]
    public class RoleData
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int AvatarId { get; set; }

        [ProtoMember(4)]
        public bool Sex { get; set; }

        [ProtoMember(5)]
        public int Lv { get; set; }

        //登录时间(Ticks)
        [ProtoMember(6)]
        public long LoginTime { get; set; }

        [ProtoMember(7)]
        public long ClanID { get; set; }

        //上次离开联盟的时间
        [ProtoMember(8)]
        public long ClanLastLeave { get; set; }

        [ProtoMember(9)]
        public int SurplusContriBute { get; set; }

        [ProtoMember(10)]
        public int HisClanContriBute { get; set; }

        //联盟技能：技能ID -> 等级
        [ProtoMember(11)]
        public Dictionary<int, int> ItemsClanSkill { get; set; } = new Dictionary<int, int>();

        [ProtoMember(12)]
        public SRoleResetTime AllResetTime { get; set; }

        //改名标记
        [ProtoMember(13)]
        public int ChangeFlag { get; set; }

        [ProtoMember(14)]
        public List<int> AllAvatar { get; set; } = new List<int>();

        //角色属性，下标为 RolePropertysType
        [ProtoMember(15)]
        public int[] Propertys { get; set; }

        [ProtoMember(16)]
        public bool IsAllowChallenge { get; set; }

        [ProtoMember(17)]
        public bool IsShowFormation { get; set; }

        //每日重置数据：EnumResetType -> 值
        [ProtoMember(18)]
        public Dictionary<int, int> RoleResets { get; set; } = new Dictionary<int, int>();
    }

    //各类重置的时间
    [ProtoContract]
    public class SRoleResetTime
    {
        [ProtoMember(1)]
        public Dictionary<int, DateTime> ResetTime { get; set; } = new Dictionary<int, DateTime>();

        /// <summary>
        /// Creates the map again, so it starts empty rather than null.
        /// </summary>
        public SRoleResetTime()
        {
            ResetTime = new Dictionary<int, DateTime>();
        }
    }

    //一项重置数据
    [ProtoContract]
    public class Reset
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public int Val { get; set; }
    }
}
