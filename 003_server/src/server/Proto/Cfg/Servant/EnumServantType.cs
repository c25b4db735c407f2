/*
 * Four servant types with implicit values 0 to 3. The alias rows map each alternative name onto
 * one of them.
 */
namespace GameServer.Proto.Cfg.Servant
{
    using global::System;

    public enum EnumServantType
    {

        General,

        Pioneer,

        Adviser,
        Maid,

        //其他版本的名字 (攻击/防御/生命/士气)
        EnumServantType_Sword = General, QuanShu = General, ShenYi = General, FuJiangShaBing = General,
        /// <summary>
        /// Pioneer is 1, so every name on this row reads as 1.
        /// </summary>
        EnumServantType_Bow = Pioneer, WuSheng = Pioneer, XunNv = Pioneer, FuJiangGongBing = Pioneer,
        EnumServantType_Horse = Adviser, ZhiMou = Adviser, ZhongCheng = Adviser, FuJiangQiBing = Adviser,
        EnumServantType_Strategy = Maid, ShiQi = Maid, ShiNv = Maid, FuJiangNvJiang = Maid,
    }
}
