using ProtoBuf;
using GameServer.Proto.Public;

namespace GameServer.Proto.Protocol
{
    //拒绝申请
    [ProtoContract]
    public class CClanRejectJion
    {
        /// <summary>
        /// C types go to the server and the matching S types come back. Keep every tag number as it
        /// is, since the client decodes by number.
        /// </summary>
        [ProtoMember(1)]
        public long UserTarget { get; set; }
    }

    [ProtoContract]
    public class SClanRejectJion
    {
        /// <summary>
        /// false is the default and is not sent, so a reply with no bSuccess reads as failure.
        /// </summary>
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long UserTarget { get; set; }
    }

    //同意申请
    [ProtoContract]
    public class SClanAgreeJoin
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long UserTarget { get; set; }
    }

    //踢出成员
    [ProtoContract]
    public class CClanRemove
    {
        [ProtoMember(1)]
        public long UserTarget { get; set; }
    }

    [ProtoContract]
    public class SClanRemove
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long UserTarget { get; set; }

        [ProtoMember(3)]
        public string strName { get; set; }

        [ProtoMember(4)]
        public string strNameSour { get; set; }
    }

    //任命官职
    [ProtoContract]
    public class CClanChangeOfficial
    {
        [ProtoMember(1)]
        public long UserTarget { get; set; }

        /// <summary>
        /// Enums travel as their integer value. Adding members is harmless, but renumbering
        /// existing ones changes their meaning on the other side.
        /// </summary>
        [ProtoMember(2)]
        public EnumClanOfficial EClanOfficial { get; set; }
    }

    [ProtoContract]
    public class SClanChangeOfficial
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long UserTarget { get; set; }

        [ProtoMember(3)]
        public EnumClanOfficial EClanOfficial { get; set; }
    }

    //联盟设置
    [ProtoContract]
    public class CClanChangeSetup
    {
        /// <summary>
        /// The reply SClanChangeSetup carries the same three settings, each one tag higher, to
        /// leave tag 1 for bSuccess.
        /// </summary>
        [ProtoMember(1)]
        public EnumClanJoinCondition LimitAllowApply { get; set; }

        [ProtoMember(2)]
        public int LimitLevel { get; set; }

        [ProtoMember(3)]
        public int ClanImageID { get; set; }
    }

    [ProtoContract]
    public class SClanChangeSetup
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public EnumClanJoinCondition LimitAllowApply { get; set; }

        [ProtoMember(3)]
        public int LimitLevel { get; set; }

        [ProtoMember(4)]
        public int ClanImageID { get; set; }
    }

    //公告
    [ProtoContract]
    public class CClanNotice
    {
        [ProtoMember(1)]
        public string strNotice { get; set; }
    }

    [ProtoContract]
    public class SClanNotice
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public string strNotice { get; set; }
    }

    //联盟邮件
    [ProtoContract]
    public class CClanSendMail
    {
        [ProtoMember(1)]
        public string strTitle { get; set; }

        [ProtoMember(2)]
        public string strContent { get; set; }
    }

    [ProtoContract]
    public class SClanSendMail
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }
    }

    //捐献
    [ProtoContract]
    public class CClanDonate
    {
        [ProtoMember(1)]
        public int IDDonate { get; set; }
    }

    [ProtoContract]
    public class SClanDonate
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long UserTarget { get; set; }

        [ProtoMember(3)]
        public int CurContriBute { get; set; }

        [ProtoMember(4)]
        public int HisContriBute { get; set; }

        [ProtoMember(5)]
        public int SurplusContriBute { get; set; }

        /// <summary>
        /// These times are plain longs, unlike the DateTime in SChatData, so both sides must agree
        /// on the unit.
        /// </summary>
        [ProtoMember(6)]
        public long LastContributeTime { get; set; }

        [ProtoMember(7)]
        public int ClanMoney { get; set; }
    }

    //解散
    [ProtoContract]
    public class CClanDissolve
    {
    }

    /// <summary>
    /// CClanDissolve above has no fields and serializes to zero bytes. The request is told apart by
    /// its type alone, as with CClanLeaveClan and CClanUpLevel.
    /// </summary>
    [ProtoContract]
    public class SClanDissolve
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }
    }

    //退出
    [ProtoContract]
    public class CClanLeaveClan
    {
    }

    [ProtoContract]
    public class SClanLeaveClan
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long UserTarget { get; set; }
    }

    //转让盟主
    [ProtoContract]
    public class CClanTransferMaster
    {
        [ProtoMember(1)]
        public long UserTarget { get; set; }
    }

    [ProtoContract]
    public class SClanTransferMaster
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public long UserTarget { get; set; }

        [ProtoMember(3)]
        public long UserSour { get; set; }
    }

    //联盟日志
    [ProtoContract]
    public class CClanGetClanLog
    {
        /// <summary>
        /// 0 is the default, so it is left off the wire and read back as 0.
        /// </summary>
        [ProtoMember(1)]
        public long LastLogTime { get; set; }
    }

    //派遣武将
    [ProtoContract]
    public class CClanRentOut
    {
        [ProtoMember(1)]
        public long IDCard { get; set; }
    }

    [ProtoContract]
    public class SClanRentOut
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        /// <summary>
        /// The reply carries the whole hire snapshot. A null Item is not written and arrives as
        /// null.
        /// </summary>
        [ProtoMember(2)]
        public MsgItemCardSnapshotHire Item { get; set; }
    }

    //召回武将
    [ProtoContract]
    public class CClanRegain
    {
        [ProtoMember(1)]
        public long IDCard { get; set; }
    }

    [ProtoContract]
    public class SClanRegain
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public MsgItemCardSnapshotHire Item { get; set; }
    }

    //某玩家的某张卡
    [ProtoContract]
    public class MsgItemCardPertain
    {
        /// <summary>
        /// A card is named by the pair IDUser and IDCard, the same pair as tags 1 and 2 of
        /// MsgItemCardSnapshotHire.
        /// </summary>
        [ProtoMember(1)]
        public long IDUser { get; set; }

        [ProtoMember(2)]
        public long IDCard { get; set; }
    }

    //雇佣
    [ProtoContract]
    public class CClanHire
    {
        [ProtoMember(1)]
        public MsgItemCardPertain Item { get; set; }
    }

    [ProtoContract]
    public class SClanHire
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public MsgItemCardPertain Item { get; set; }
    }

    //联盟升级
    [ProtoContract]
    public class CClanUpLevel
    {
    }

    [ProtoContract]
    public class SClanUpLevel
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public int Money { get; set; }

        [ProtoMember(3)]
        public int level { get; set; }

        [ProtoMember(4)]
        public long LastUpLevelTime { get; set; }
    }

    //联盟科技
    [ProtoContract]
    public class CClanSkillUpLevel
    {
        [ProtoMember(1)]
        public int IDSkill { get; set; }
    }

    [ProtoContract]
    public class SClanSkillUpLevel
    {
        [ProtoMember(1)]
        public bool bSuccess { get; set; }

        [ProtoMember(2)]
        public int IDSkill { get; set; }

        [ProtoMember(3)]
        public int level { get; set; }
    }

    //成员数据更新
    [ProtoContract]
    public class SClanMemData
    {
        /// <summary>
        /// Item is declared as the subtype. protobuf-net still writes it through
        /// MsgItemUserSnapshot, with the member fields nested under that base's tag 100.
        /// </summary>
        [ProtoMember(1)]
        public MsgItemClanMember Item { get; set; }
    }

    //申请列表更新
    [ProtoContract]
    public class SClanUpdateQuestList
    {
        /// <summary>
        /// A false bAdd is not sent, so a message without it reads as false.
        /// </summary>
        [ProtoMember(1)]
        public bool bAdd { get; set; }

        [ProtoMember(2)]
        public long UserId { get; set; }

        [ProtoMember(3)]
        public MsgItemUserSnapshot item { get; set; }
    }

    //好友/盟友属性变化
    [ProtoContract]
    public class SUpdateRelationData
    {
        [ProtoMember(1)]
        public long UserId { get; set; }

        /// <summary>
        /// Both value fields exist in every message. Whichever is left at 0 or null is simply not
        /// written.
        /// </summary>
        [ProtoMember(2)]
        public EnumPropertyType eType { get; set; }

        [ProtoMember(3)]
        public long LongValue { get; set; }

        [ProtoMember(4)]
        public string StringValue { get; set; }
    }
}
