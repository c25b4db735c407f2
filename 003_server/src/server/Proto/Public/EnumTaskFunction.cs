namespace GameServer.Proto.Public
{
    /// <summary>
    /// The values come in separate bands: personal tasks 1 to 12, eGetPower 20, achievements 101 to
    /// 109 and eCBAttackCount 1000. An int from a gap casts to an unnamed value, which
    /// Enum.IsDefined reports as false.
    /// </summary>
    public enum EnumTaskFunction
    {
        // 关卡个人任务
        eCompleteStage = 1,             //完成挺进(数量)
        eChuanSong = 2,                 //完成百夫长/千将
        eHeroUpLevel = 3,               //将领升级(数量)
        eEquipStrengthen = 4,           //强化装备(数量)
        eJJYCount = 5,                  //军演次数(数量)
        eTenLottery = 6,                //十连抽(数量)
        eRobFactory = 7,                //完成抢矿(数量)
        eJoinDungeon = 8,               //完成军资(数量)
        eBuyCrystal = 9,                //完成购买钻石(数量)
        eBuyVitality = 10,              //完成购买体力(数量)
        eCompleteSelStateCount = 11,     //完成挺进某关卡(具体关卡)
        eChuanSongSelLevel = 12,        //完成神话/巅峰传送(具体关)

        /// <summary>
        /// eGetPower is 20 and lies outside both the 1 to 12 and the 101 to 109 bands.
        /// </summary>
        eGetPower = 20,

// 成就任务
        eUserLevel = 101,               //主角等级(将领等级)
        eChongZhi = 102,                //累计充值(累计数量)
        eCompleteSelState = 103,        //挺进关卡(具体关卡)
        eEquipMaxStr = 104,             //装备装备最高强化等级(将领最高强化等级)
        eEquipMaxQuality = 105,         //装备装备最高品质(将领最高品质)
        eHeroUnlockCount = 106,         //课员解锁(解锁课员数量)
        eHeroMaxLevel = 107,            //属下最高等级
        eHeroMaxQuality = 108,          //将领最高品质(某品质将领数量)
        eJJYHisRank = 109,              //历史排名(军演排名)

        /// <summary>
        /// 1000 is kept apart from the achievement band, so new achievements can take 110 and up.
        /// </summary>
        eCBAttackCount = 1000,            //跨服战攻击次数(特别处理)
    }
}
