/*
 * Declares the protobuf messages for profile settings: changing and buying an avatar, the
 * new-avatar notice, showing the formation to others, allowing challenges, renaming and checking a
 * name. Each message carries one field under tag 1. Each C and S pair uses the same field name and
 * type, except the name check.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    //更换头像
    [ProtoContract]
    public class CChangeAvatar
    {
        /// <summary>
        /// Tag numbers define the wire format; changing one breaks decoding against peers built
        /// with the old number.
        /// </summary>
        [ProtoMember(1)]
        public int Id { get; set; }
    }

    [ProtoContract]
    public class SChangeAvatar
    {
        [ProtoMember(1)]
        public int Id { get; set; }
    }

    //购买头像
    [ProtoContract]
    public class CPurchaseAvatar
    {
        [ProtoMember(1)]
        public int Id { get; set; }
    }

    [ProtoContract]
    public class SPurchaseAvatar
    {
        [ProtoMember(1)]
        public int Id { get; set; }
    }

    //获得新头像
    [ProtoContract]
    public class SAddAvatar
    {
        [ProtoMember(1)]
        public int Id { get; set; }
    }

    //是否向他人显示阵容
    [ProtoContract]
    public class CShowFormation
    {
        [ProtoMember(1)]
        public bool IsShow { get; set; }
    }

    [ProtoContract]
    public class SShowFormation
    {
        [ProtoMember(1)]
        public bool IsShow { get; set; }
    }

    //是否允许切磋
    [ProtoContract]
    public class CAllowChallenge
    {
        [ProtoMember(1)]
        public bool Setting { get; set; }
    }

    [ProtoContract]
    public class SAllowChallenge
    {
        [ProtoMember(1)]
        public bool Setting { get; set; }
    }

    //改名
    [ProtoContract]
    public class CChangeName
    {
        [ProtoMember(1)]
        public string NewName { get; set; }
    }

    [ProtoContract]
    public class SChangeName
    {
        [ProtoMember(1)]
        public string NewName { get; set; }
    }

    //检查名字
    [ProtoContract]
    public class CCheckName
    {
        [ProtoMember(1)]
        public string Name { get; set; }
    }

    [ProtoContract]
    public class SCheckName
    {
        /// <summary>
        /// The reply holds only a bool and not the name, so the sender has to match it to the
        /// request it made.
        /// </summary>
        [ProtoMember(1)]
        public bool Available { get; set; }
    }
}
