namespace GameServer.Proto.Public
{
   public enum EnumBuyOther
    {
       eCrystal = 0,     //购买钻石
       Energy = 1,      //购买体力
       SaoDangFu = 2,   //购买扫荡符
    }
}
