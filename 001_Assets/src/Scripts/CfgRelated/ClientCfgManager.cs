/*
 * Builds the table that maps each config CSV file name to the callback that loads it. For each
 * config class, GetAll creates a new CfgGenericity of that type and stores that instance's Load
 * method under the class's Path constant. Whatever runs the load tasks can then look up a file's
 * loader by name. Each value is a LoadTask.OnLoaded delegate bound to its own CfgGenericity
 * instance, and a fresh dictionary is built on every call.
 */
using System.Collections.Generic;
using cfg;
using GameServer.Proto.Cfg;
using GameServer.Proto.Cfg.Servant;
using Assets.Scripts.ClientCfg;
using Assets.Scripts.Load;

namespace Assets.Scripts.ClientCfg
{
    /// <summary>
    /// Has no state. Its only member is the static GetAll.
    /// </summary>
    public class CfgManager
    {
        /// <summary>
        /// Returns a new dictionary each time, so a caller may change it without affecting later
        /// calls. The result holds one entry per config class listed below.
        /// </summary>
        public static Dictionary<string, LoadTask.OnLoaded> GetAll()
        {
            // Keys are the Path constants. For the classes shown here, these are plain file names
            // ending in .CSV, such as "GuideItemCfg.CSV".
            Dictionary<string, LoadTask.OnLoaded> dict = new Dictionary<string, LoadTask.OnLoaded>();
            // Dictionary.Add throws ArgumentException on a key that is already present. Two
            // classes sharing the same Path would therefore stop GetAll before it returns
            // anything, so a new config class needs a unique Path and one line here.
            dict.Add(RushStrategy.Path, (new CfgGenericity<RushStrategy>()).Load);
            // Each line creates its own CfgGenericity instance, and the delegate keeps that
            // instance alive for as long as the dictionary holds it.
            dict.Add(NpcCfg.Path, (new CfgGenericity<NpcCfg>()).Load);
            // Lookups are by Path, so the order of these lines does not matter for finding a
            // loader. Dictionary does not promise that enumeration follows insertion order.
            dict.Add(MonsterCfg.Path, (new CfgGenericity<MonsterCfg>()).Load);
            dict.Add(BattleEffectCfg.Path, (new CfgGenericity<BattleEffectCfg>()).Load);
            dict.Add(PassiveSkillCfg.Path, (new CfgGenericity<PassiveSkillCfg>()).Load);
            dict.Add(ActiveSkillCfg.Path, (new CfgGenericity<ActiveSkillCfg>()).Load);
            dict.Add(NormalSkillCfg.Path, (new CfgGenericity<NormalSkillCfg>()).Load);
            dict.Add(DropCfg.Path, (new CfgGenericity<DropCfg>()).Load);
            dict.Add(DropGroupCfg.Path, (new CfgGenericity<DropGroupCfg>()).Load);
            dict.Add(DrunkeryRecruitCfg.Path, (new CfgGenericity<DrunkeryRecruitCfg>()).Load);
            dict.Add(PropertyDesCfg.Path, (new CfgGenericity<PropertyDesCfg>()).Load);
            dict.Add(TerrainCfg.Path, (new CfgGenericity<TerrainCfg>()).Load);
            dict.Add(Name3Cfg.Path, (new CfgGenericity<Name3Cfg>()).Load);
            dict.Add(Name1Cfg.Path, (new CfgGenericity<Name1Cfg>()).Load);
            dict.Add(ChapterBaoXiangRewardsCfg.Path, (new CfgGenericity<ChapterBaoXiangRewardsCfg>()).Load);
            dict.Add(ChapterCfg.Path, (new CfgGenericity<ChapterCfg>()).Load); 
            dict.Add(FirstPassStageRewardsCfg.Path, (new CfgGenericity<FirstPassStageRewardsCfg>()).Load);
            dict.Add(StageCfg.Path, (new CfgGenericity<StageCfg>()).Load); 
            dict.Add(TipsCfg.Path, (new CfgGenericity<TipsCfg>()).Load); 
            dict.Add(ScenarioCfg.Path, (new CfgGenericity<ScenarioCfg>()).Load);
            dict.Add(HeroModelCfg.Path, (new CfgGenericity<HeroModelCfg>()).Load);
            dict.Add(HeroCfg.Path, (new CfgGenericity<HeroCfg>()).Load);
            dict.Add(EquipmentCfg.Path, (new CfgGenericity<EquipmentCfg>()).Load);
            dict.Add(Name2Cfg.Path, (new CfgGenericity<Name2Cfg>()).Load);
            dict.Add(WuJiangShengJiCfg.Path, (new CfgGenericity<WuJiangShengJiCfg>()).Load);
            dict.Add(WuJiangShengPinCfg.Path, (new CfgGenericity<WuJiangShengPinCfg>()).Load);
            dict.Add(JiYiCfg.Path, (new CfgGenericity<JiYiCfg>()).Load);
            dict.Add(JiYiLevelLimitCfg.Path, (new CfgGenericity<JiYiLevelLimitCfg>()).Load);
            dict.Add(JjcPurchaseCfg.Path, (new CfgGenericity<JjcPurchaseCfg>()).Load);
            dict.Add(ShopDetailsCfg.Path, (new CfgGenericity<ShopDetailsCfg>()).Load);
            dict.Add(ShopTabsCfg.Path, (new CfgGenericity<ShopTabsCfg>()).Load);
            dict.Add(FirstHeroCfg.Path, (new CfgGenericity<FirstHeroCfg>()).Load);
            dict.Add(AvatarCfg.Path, (new CfgGenericity<AvatarCfg>()).Load);
            dict.Add(ChangeNameCfg.Path, (new CfgGenericity<ChangeNameCfg>()).Load);
            dict.Add(BattlePresetCfg.Path, (new CfgGenericity<BattlePresetCfg>()).Load);
            dict.Add(AudioCfg.Path, (new CfgGenericity<AudioCfg>()).Load);
            dict.Add(EquipPieceCfg.Path, (new CfgGenericity<EquipPieceCfg>()).Load);
            dict.Add(RoleResetsCfg.Path, (new CfgGenericity<RoleResetsCfg>()).Load);
            dict.Add(ZhanYiCfg.Path, (new CfgGenericity<ZhanYiCfg>()).Load);
            // MoneyIconCfg keeps its three string columns exactly as they appear in the row,
            // without trimming.
            dict.Add(MoneyIconCfg.Path, (new CfgGenericity<MoneyIconCfg>()).Load);
            // WuJiangShuXingCfg rows hold only an id, a name and a description.
            dict.Add(WuJiangShuXingCfg.Path, (new CfgGenericity<WuJiangShuXingCfg>()).Load);
            dict.Add(MaxLvCfg.Path, (new CfgGenericity<MaxLvCfg>()).Load);
            // JinJieLimitCfg.Path is "JinJieLimitCfg.CSV", the key under which its loader is
            // found.
            dict.Add(JinJieLimitCfg.Path, (new CfgGenericity<JinJieLimitCfg>()).Load);
            dict.Add(JjcRewardsCfg.Path, (new CfgGenericity<JjcRewardsCfg>()).Load);
            dict.Add(HuiZhangShopCfg.Path, (new CfgGenericity<HuiZhangShopCfg>()).Load);
            dict.Add(ChatCfg.Path, (new CfgGenericity<ChatCfg>()).Load);
            // GuideItemCfg.Get looks entries up through the static
            // CfgGenericity<GuideItemCfg>.Get, not through the instance created on this line.
            dict.Add(GuideItemCfg.Path, (new CfgGenericity<GuideItemCfg>()).Load);
            // GuideGroupCfg is declared in this file's own namespace, Assets.Scripts.ClientCfg,
            // while most other classes shown here come from cfg.
            dict.Add(GuideGroupCfg.Path, (new CfgGenericity<GuideGroupCfg>()).Load);
            dict.Add(DailyLoginRewardCfg.Path, (new CfgGenericity<DailyLoginRewardCfg>()).Load);
            dict.Add(SevenDaysLoginRewardsCfg.Path, (new CfgGenericity<SevenDaysLoginRewardsCfg>()).Load);
            // The ActivitiesIconPositionCfg parser reads eight consecutive columns from the row
            // array.
            dict.Add(ActivitiesIconPositionCfg.Path, (new CfgGenericity<ActivitiesIconPositionCfg>()).Load);
            // MoneyDescCfg parses its second column as a RolePropertysType value.
            dict.Add(MoneyDescCfg.Path, (new CfgGenericity<MoneyDescCfg>()).Load);
            dict.Add(ServantAddsCfg.Path, (new CfgGenericity<ServantAddsCfg>()).Load);
            dict.Add(ServantCommonCfg.Path, (new CfgGenericity<ServantCommonCfg>()).Load);
            dict.Add(ServantTieCfg.Path, (new CfgGenericity<ServantTieCfg>()).Load);
            // GmGongGaoCfg builds its display text when it is read, so loading stores only raw
            // strings and integers.
            dict.Add(GmGongGaoCfg.Path,(new CfgGenericity<GmGongGaoCfg>()).Load);
            dict.Add(StageStarRankRewardsCfg.Path, (new CfgGenericity<StageStarRankRewardsCfg>()).Load);
            dict.Add(ItemDayMaxOutputCfg.Path, (new CfgGenericity<ItemDayMaxOutputCfg>()).Load);
            dict.Add(BuDuiShengJiCfg.Path, (new CfgGenericity<BuDuiShengJiCfg>()).Load);
            dict.Add(BuDuiShengJiYueShuCfg.Path, (new CfgGenericity<BuDuiShengJiYueShuCfg>()).Load);
            dict.Add(BuDuiGuiMoShengJiCfg.Path, (new CfgGenericity<BuDuiGuiMoShengJiCfg>()).Load);
            dict.Add(DuiHuan.Path, (new CfgGenericity<DuiHuan>()).Load);
            dict.Add(FactoryCfg.Path, (new CfgGenericity<FactoryCfg>()).Load);
            dict.Add(RobTimesPurchaseCfg.Path, (new CfgGenericity<RobTimesPurchaseCfg>()).Load);
            dict.Add(SuccessRobTenTimesRewardsCfg.Path, (new CfgGenericity<SuccessRobTenTimesRewardsCfg>()).Load);
            dict.Add(GoodsCfg.Path, (new CfgGenericity<GoodsCfg>()).Load);
            dict.Add(TabsCfg.Path, (new CfgGenericity<TabsCfg>()).Load);
            dict.Add(EquipUpgradeCfg.Path, (new CfgGenericity<EquipUpgradeCfg>()).Load); 
            dict.Add(OpenBoxGiftEffectCfg.Path, (new CfgGenericity<OpenBoxGiftEffectCfg>()).Load);
            dict.Add(ShopCommonCfg.Path, (new CfgGenericity<ShopCommonCfg>()).Load);
            dict.Add(ShopMunitionsDiscountCfg.Path, (new CfgGenericity<ShopMunitionsDiscountCfg>()).Load);
            dict.Add(ShopMunitionsGoodCfg.Path, (new CfgGenericity<ShopMunitionsGoodCfg>()).Load);
            dict.Add(ShopMunitionsPrizeCfg.Path, (new CfgGenericity<ShopMunitionsPrizeCfg>()).Load);
            dict.Add(ShopMunitionsRefreshTimeCfg.Path, (new CfgGenericity<ShopMunitionsRefreshTimeCfg>()).Load);
            dict.Add(ShopMunitionsTeamCfg.Path, (new CfgGenericity<ShopMunitionsTeamCfg>()).Load);
            dict.Add(DungeonCfg.Path, (new CfgGenericity<DungeonCfg>()).Load);
            dict.Add(TaskLinkCfg.Path, (new CfgGenericity<TaskLinkCfg>()).Load);
            dict.Add(TaskCfg.Path, (new CfgGenericity<TaskCfg>()).Load);
            dict.Add(InterfaceDescCfg.Path, (new CfgGenericity<InterfaceDescCfg>()).Load);
            dict.Add(RoleUpLevelCfg.Path,(new CfgGenericity<RoleUpLevelCfg>()).Load);
            dict.Add(MarriageLevel.Path, (new CfgGenericity<MarriageLevel>()).Load);
            dict.Add(MarriageGift.Path, (new CfgGenericity<MarriageGift>()).Load);
            dict.Add(FriendShipGift.Path, (new CfgGenericity<FriendShipGift>()).Load);
            dict.Add(ClanConfigCfg.Path, (new CfgGenericity<ClanConfigCfg>()).Load);
            dict.Add(ClanDonate.Path, (new CfgGenericity<ClanDonate>()).Load);
            dict.Add(ClanHireCfg.Path, (new CfgGenericity<ClanHireCfg>()).Load);
            dict.Add(ClanSkillIndexCfg.Path, (new CfgGenericity<ClanSkillIndexCfg>()).Load);
            dict.Add(ClanSkillCfg.Path, (new CfgGenericity<ClanSkillCfg>()).Load);
            dict.Add(CClanStrongholdCfg.Path, (new CfgGenericity<CClanStrongholdCfg>()).Load);
            dict.Add(ClanBattleTimeCfg.Path, (new CfgGenericity<ClanBattleTimeCfg>()).Load);
            // GetAll itself calls no Load method. It only creates the instances and hands back
            // their delegates.
            return dict;
        }
    }
}
