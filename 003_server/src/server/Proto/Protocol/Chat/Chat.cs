using ProtoBuf;

namespace GameServer.Proto.Protocol.Chat
{
    // 系统消息
    public enum SysMsgType
    {
        /// <summary>
        /// The values are 0 to 5 in order. SummonHero is an alias of SoummonHero (3).
        /// </summary>
        PickCard, // 召唤卡牌
        UpgradeCard, // 卡牌升级
        LinShiGongGao, // 临时公告, 不发了吧.
        SoummonHero, // 招募英雄
        ZhuangBeiHeCheng, // 装备合成
        ZhuangBeiJinJie, // 装备进阶

        //客户端用的名字
        JinJieCard = UpgradeCard, SummonHero = SoummonHero
    }
}
