/*
 * Clan ranks from eShiBing 0 to eJiangJun 3, with Max 4 counting them. NotMember is -1, outside
 * that range, and several leader names read as 3.
 */
namespace GameServer.Proto.Public
{
    public enum EnumClanOfficial
    {
        eShiBing = 0,
        eWeiGuan,
        eXiaoGuan,
        eJiangJun,
        Max,

        //客户端用的名字
        NotMember = -1, Memeber0 = eShiBing, EnumClanOfficial_Normal = eShiBing, WarOfficial = eShiBing, WarChear = eWeiGuan,
        WarMinister = eXiaoGuan, ViceCaptain = eXiaoGuan, Marshal = eJiangJun, General = eJiangJun, ClanGenerals = eJiangJun, Leader3 = eJiangJun
    }
}
