/*
 * Statistics entry point whose only implementation records nothing. _statistics is created with
 * the singleton and never replaced; Init forwards to it, and GetStatistics returns that same
 * instance on every call. NoStatistics implements every IStatistics method with an empty body, so
 * callers can invoke any tracking method with no effect. Switching to a real implementation means
 * changing the field's initializer.
 */
using System;
using GameServer.Proto.Commom;
using Umeng;

namespace Assets.Scripts.Statistics
{
    /// <summary>
    /// 统计入口。桌面版不接友盟统计：GetStatistics 返回什么都不做的实现
    /// </summary>
    public class GlobalStatisticsMgr : Singleton<GlobalStatisticsMgr>
    {
        /// <summary>
        /// The field is readonly, so every caller of GetStatistics gets the same object for the
        /// singleton's lifetime.
        /// </summary>
        private readonly IStatistics _statistics = new NoStatistics();

        public void Init()
        {
            _statistics.Init();
        }

        public IStatistics GetStatistics()
        {
            return _statistics;
        }

        /// <summary>
        /// Every member is empty, including the csv makers, so none of them writes files or sends
        /// data.
        /// </summary>
        private class NoStatistics : IStatistics
        {
            public void Init() { }
            public void Release() { }
            public void RegisterUmengStatistics() { }
            public void UnRegisterUmengStatistics() { }
            public void EnterUi(String uiName) { }
            public void ExitUi(String uiName) { }
            public void RegisterRoleIdToYouMeng(Int64 roleId) { }
            public void StageStatisticsStart() { }
            public void StageStatisticsEnd(bool isDiff, int stageId, bool win) { }
            public void JjcBattleWinStatistics() { }
            public void ModifyRoleName() { }
            public void ModifyRoleHeadProfile(int avatarId) { }
            public void GainBonusHuoBi(RolePropertysType propertyType, int amount, double price, GA.BonusSource bonusSource) { }
            public void GainBonusDaoJu(string itemName, int amount, double price, GA.BonusSource bonusSource) { }
            public void RecruitCostStatistics(int drunkeryRecruitId) { }
            public void ZhuanShuWuQiHeChengStatistics(int cfgId, int pinZhi) { }
            public void FinishNewerGuide(int guideId) { }
            public void HuiZhangTuiHuanStatistics(cfg.HuiZhangGoodsType huiZhangExchaneType, int cfgId) { }
            public void TelvarelJiChangChanceStatistics() { }
            public void PurchaseStatistics(int purchaseItemCfgId) { }
            public void ClickIntoGameStatistics() { }
            public void ConfirmRoleNameSelectStatistics() { }
            public void ConfirmWuJiangSelectStatistics() { }
            public void MakeStageStatisticsCsv() { }
            public void MakeShopStatisticsCsv() { }
            public void MakeGuideStatisticsCsv() { }
        }
    }
}
