/*
 * Purchase kinds: crystal 0, energy 1 and sweep token 2. Gold reads as 0.
 */
namespace GameServer.Proto.Public
{
   public enum EnumBuyOther
    {
       eCrystal = 0,     //购买钻石
       Energy = 1,      //购买体力
       SaoDangFu = 2,   //购买扫荡符
       BUY_OTHER_DIAMOND = eCrystal, Gold = eCrystal, BUY_OTHER_ENERGY = Energy, Engergy = Energy, BUY_OTHER_SWEEP = SaoDangFu,
    }
}
