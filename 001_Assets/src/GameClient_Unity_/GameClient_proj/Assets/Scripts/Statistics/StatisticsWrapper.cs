/*
 * Declares what the game reports to analytics: setup and release, screen visits, battle results,
 * spending and rewards, role changes and guide progress. It also covers writing CSV reports for
 * stages, shops and guides.
 */
using System;
using GameServer.Proto.Commom;
using Umeng;
using UnityEngine;


namespace Assets.Scripts.Statistics
{
    public interface IStatistics
    {
        void Init();
        void Release();
        void RegisterUmengStatistics();
        void UnRegisterUmengStatistics();

        void EnterUi(String uiName);
        void ExitUi(String uiName);
        void RegisterRoleIdToYouMeng(Int64 roleId);

        /// <summary>
        /// Start and End bracket one stage; End takes isDiff, the stage id and whether the stage
        /// was won.
        /// </summary>
        void StageStatisticsStart();
        void StageStatisticsEnd(bool isDiff, int stageId, bool win);
        void JjcBattleWinStatistics();

        void ModifyRoleName();
        void ModifyRoleHeadProfile(int avatarId);
        /// <summary>
        /// Currency rewards take a role property type and item rewards take an item name; both
        /// carry an amount, a price and a bonus source.
        /// </summary>
        void GainBonusHuoBi(RolePropertysType propertyType, int amount, double price, GA.BonusSource bonusSource);
        void GainBonusDaoJu(string itemName, int amount, double price, GA.BonusSource bonusSource);
        void RecruitCostStatistics(int drunkeryRecruitId);
        void ZhuanShuWuQiHeChengStatistics(int cfgId, int pinZhi);
        void FinishNewerGuide(int guideId);
        void HuiZhangTuiHuanStatistics(cfg.HuiZhangGoodsType huiZhangExchaneType, int cfgId);
        void TelvarelJiChangChanceStatistics();
        void PurchaseStatistics(int purchaseItemCfgId);
        /// <summary>
        /// 点击进入游戏按钮时统计
        /// </summary>
        void ClickIntoGameStatistics();
        
        void ConfirmRoleNameSelectStatistics();
        void ConfirmWuJiangSelectStatistics();

        void MakeStageStatisticsCsv();
        void MakeShopStatisticsCsv();
        void MakeGuideStatisticsCsv();
    }

}
