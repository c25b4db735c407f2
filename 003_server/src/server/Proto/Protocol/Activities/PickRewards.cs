using ProtoBuf;

namespace GameServer.Proto.Protocol.Activities
{
    // 领取每日登录奖励
    [ProtoContract]
    public class CPickDaliyLogin
    {
    }

    [ProtoContract]
    public class SPickDaliyLogin
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }
    }

    // 领取七日登录奖励
    [ProtoContract]
    public class CPick7DaysRewards
    {
    }

    [ProtoContract]
    public class SPick7DaysRewards
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }
        [ProtoMember(2)]
        public SvDaysRewardsInfo Info { get; set; }
    }

    // 礼包兑换码
    [ProtoContract]
    public class CPickLiBaoDuiHuan
    {
        [ProtoMember(1)]
        public string Code { get; set; }
    }

    [ProtoContract]
    public class SPickLiBaoDuiHuan
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }
        [ProtoMember(2)]
        public ActivationCodeError FailCode { get; set; }
    }
}
