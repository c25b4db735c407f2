namespace GameServer.Proto.Public
{
    //主物品类型
    public enum EnumGoodTypeMain
    {
        /// <summary>
        /// The values are as follows. NULL is 0, common 1, notUseGoods 2, dna 3 and material 4.
        /// Then equip 5, gift 6, box 7, hero 8, crystal 9, YuanBao 10, energy 11 and currency 12.
        /// </summary>
        NULL = 0,

        /// <summary>
        /// 普通物品
        /// </summary>
        common,

        /// <summary>
        /// 不可使用物品
        /// </summary>
        notUseGoods,

        /// <summary>
        /// 英雄DNA
        /// </summary>
        dna,

        /// <summary>
        /// 材料
        /// </summary>
        material,

        /// <summary>
        /// 装备
        /// </summary>
        equip,

        /// <summary>
        /// 礼包
        /// </summary>
        gift,

        /// <summary>
        /// 宝箱
        /// </summary>
        box,

        /// <summary>
        /// 英雄
        /// </summary>
        hero,

        /// <summary>
        /// 钻石
        /// </summary>
        crystal,

        YuanBao,

        /// <summary>
        /// 体力
        /// </summary>
        energy,

        /// <summary>
        /// 货币类型
        /// </summary>
        currency,

        //其他版本的名字
        None = NULL, HuoBi = currency, Dna = dna, ShengHunShi = dna, Suipian = material, Rune = material,
        /// <summary>
        /// Gold resolves to YuanBao (10), and Diamond resolves to crystal (9).
        /// </summary>
        GoodsEquip = equip, HeroCard = hero, Diamond = crystal, Gold = YuanBao,
        //矿石
        Mineral = currency + 1,
        //货币物品
        GoodsMoney,
    }
}
