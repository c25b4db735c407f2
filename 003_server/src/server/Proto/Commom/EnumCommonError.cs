namespace GameServer.Proto.Commom
{
    /// <summary>
    /// The values are implicit, from None (0) to OverTheMaxLv (10). Append new errors, because
    /// inserting one renumbers everything after it.
    /// </summary>
    public enum EnumCommonError
    {
        /* 无错误 */
        None,
        /* 军令不足 */
        LackOfJunLing,
        /* 消耗不足 */
        LackOfCost,
        /* 不符合关卡需求 */
        NoRequireStage,
        /* 没有开启的章. */
        NoExsitsChapter,
        /* 已经领取 */
        AlreadyGet,
        /* 星星数量不足 */
        LackOfStars,
        /* 已达最大值 */
        OverTheMax,
        /* 卡牌已在阵型 */
        CardExistsInFormation,
        /* 不存在的卡牌 - 不存在该英雄,地图不应该出现该英雄的 */
        CardNoExists,
        /* 超过等级上限 */
        OverTheMaxLv,
    }
}
