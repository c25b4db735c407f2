/*
 * Serializable reward entry whose type, config ID and amount carry protobuf tags 1 to 3; the copy
 * constructor duplicates all three values into a new instance.
 */
using GameServer.Proto.Commom;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    //奖励子项
    [ProtoContract]
    public class AwardItem
    {
        [ProtoMember(1)]
        public EnumRewardType AwardType; //奖励类型
        [ProtoMember(2)]
        public int CfgId { get; set; } //奖励配置ID
        [ProtoMember(3)]
        public int AwardNum { get; set; } //奖励数量

        public AwardItem()
        {
            
        }

        /// <summary>
        /// Reads the source field by field, so passing null throws NullReferenceException.
        /// </summary>
        public AwardItem(AwardItem CopySour)
        {
            AwardType = CopySour.AwardType;
            CfgId = CopySour.CfgId;
            AwardNum = CopySour.AwardNum;
        }
    }
}
