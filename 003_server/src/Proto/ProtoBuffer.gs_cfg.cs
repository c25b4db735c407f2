/*
 * Holds the game's tunable constants: integer keys that name rows of a configuration table, plus
 * static fields that carry working values with built-in defaults. String2Item turns one parsed row
 * into a Consts item holding an id and a content string. GetString looks an item up by id through
 * CfgGenericity<Consts>.Get and formats its content. Init must run after the table's rows are
 * loaded: it reads each key through GetString, parses the text as int, float or string, and
 * overwrites the matching static field. Until Init runs, and for fields Init never touches,
 * callers see the initializer defaults written in this class.
 */
using System;
using System.Collections.Generic;

				namespace cfg
				{
				/// <summary>
				/// Each instance is one table row. Everything else in the class is static and
				/// shared across the process, so Init's writes are visible to every reader of these
				/// fields.
				/// </summary>
				public class Consts : CfgBase
				{
					/// <summary>
					/// Declared const, so the compiler copies this text into every place that
					/// references it.
					/// </summary>
					public const string Path = "ConstsCfg.CSV";

                public const int TXT_NORMAL_DAMAGE_SCALE = 15001;
                public const int TXT_NORMAL_DAMAGE_SCALE1 = 15002;
                public const int TXT_PROPERTY_DIFFERENCE_DAMAGE_SCALE1 = 15003;
                public const int TXT_PROPERTY_DIFFERENCE_DAMAGE_SCALE2 = 15004;
                public const int TXT_PROPERTY_DIFFERENCE_DAMAGE_SCALE3 = 15005;
                public const int TXT_PROPERTY_DIFFERENCE_DAMAGE_SCALE4 = 15006;
                /// <summary>
                /// Init reads these two keys with int.Parse, so their rows must hold whole numbers.
                /// A row such as 95.5 makes Init throw.
                /// </summary>
                public const int TXT_DAMAGE_RAND_MIN = 15007;
                public const int TXT_DAMAGE_RAND_MAX = 15008;
                public const int TXT_GONG_BING_DAMAGE_SCALE = 15009;
                public const int TXT_SKILL_DAMAGE_SCALE = 15010;

                /// <summary>
                /// Init parses the first two of these with int.Parse and only the effect scale with
                /// float.Parse, so the probability rows must be integers.
                /// </summary>
                public const int TXT_BAO_JI_MAX_PROB = 15011;
                public const int TXT_BAO_JI_PROB_FIXED_SCALE = 15012;
                public const int TXT_BAO_JI_EFFECT_FIXED_SCALE = 15013;

                /// <summary>
                /// All five keys are parsed as float into the ZhanLi* fields.
                /// </summary>
                public const int TXT_ZHAN_LI_ATTACK_SCALE = 15014;
                public const int TXT_ZHAN_LI_DEFENSE_SCALE = 15015;
                public const int TXT_ZHAN_LI_ZHI_LI_SCALE = 15016;
                public const int TXT_ZHAN_LI_WU_LI_SCALE = 15017;
                public const int TXT_ZHAN_LI_BING_LI_SCALE = 15018;
                /// <summary>
                /// The four FLOAT_* keys are parsed as floats in Init, straight after the ZhanLi
                /// group.
                /// </summary>
                public const int FLOAT_BUFF_AT_ZHI_LI_SCALE = 15019;
                public const int FLOAT_DEBUFF_AT_ZHI_LI_SCALE = 15020;
                public const int FLOAT_BUFF_MAX_TIME_SCALE = 15021;
                public const int FLOAT_BUFF_MIN_TIME_SCALE = 15022;
                /// <summary>
                /// From here on most keys are static int fields rather than const. They are read at
                /// run time, can be reassigned, and cannot appear in switch case labels or
                /// attribute arguments. Init uses whatever value each field holds when it runs.
                /// </summary>
                public static int ARMYS_START_DISTANCE = 15023;
                public static int ARMYS_INTERVAL = 15024;
                public static int ARMYS_FORWARD_DISTANCE = 15025;
                /// <summary>
                /// Init parses these three with int.Parse, while the army distance keys above are
                /// parsed as float.
                /// </summary>
                public static int MAX_ROW = 15026 ;
                public static int MAX_COL = 15027 ;
                public static int MAX_BACKUP_ROW = 15028 ;
                /// <summary>
                /// Init reads this key together with SHIFT_BANNER_POS_X (15035), one after the
                /// other, even though their keys are six apart.
                /// </summary>
                public static int SHIFT_BANNER_POSY = 15029;
                public static int MODEL_SCALE_PERFORM_SKILL = 15030;
                public static int GENERAL_SCALE = 15031;
                public static int QIANG_BING_SCALE = 15032;
                public static int QI_BING_SCALE = 15033;
                public static int GONG_BING_SCALE = 15034;
                public static int SHIFT_BANNER_POS_X = 15035;
                /// <summary>
                /// Key 15036 is read in Init's damage group, next to the random-range keys, not in
                /// key order.
                /// </summary>
                public static int DAMAGE_MIN_OF_ATTACK = 15036;
                public static int SHI_QI_RECOVER_SPEED = 15037;
                /// <summary>
                /// These two rows are not stored as read. Init passes each parsed float through
                /// PublicFun.Shiqi2Cd and stores the result in CdChangeValueAtNormal and
                /// CdChangeValueAtKill.
                /// </summary>
                public static int SHI_QI_RECOVER_VALUE_AT_ATTACK = 15038;
                public static int SHI_QI_RECOVER_VALUE_AT_KILL = 15039;
                public static int NUMBER_ROLL_TIME = 15040;
                public static int BROADCAST_POS_TWEEN_DELAY = 15041;
                public static int BROADCAST_POS_TWEEN_DURATION = 15042;
                public static int FIRST_BATTLE_HERO_ADD_SHIQI = 15043;
                public static int FIRST_BATTLE_HERO_AS_BACKUP_ADD_SHIQI = 15044;
                /// <summary>
                /// This is the only key in this run that Init keeps as raw text. The row is stored
                /// without parsing, so a missing row leaves the field empty instead of throwing.
                /// </summary>
                public static int OPEN_SAO_DANG_CHAPTER_STAGE = 15045;
                public static int SINGLE_MAX_SAO_DANG_TIMES = 15046;

                /// <summary>
                /// Keys 15047 through 15056 are parsed with int.Parse into the Factory*, Rober and
                /// Rob fields.
                /// </summary>
                public static int MAX_FACTORY_COUNT = 15047;
                public static int MAX_FACTORY_HERO_COUNT = 15048;
                public static int FACTORY_HERO_ADD_FACTOR = 15049;
                public static int FACTORY_OUT_TIME_INTERVAL = 15050;
                public static int FACTORY_ROBBED_PROTECTED_TIME = 15051;
                public static int DAILY_CHANGE_ROBER_FREE_TIMES = 15052;
                public static int CHANGE_ROBER_COST_ENERGY = 15053;
                public static int FACTORY_OUT_LIMIT_HOUR = 15054;
                public static int FACTORY_WORKER_PER_LEVEL = 15055;
                public static int DAILY_FREE_ROB_TIMES = 15056;
                /// <summary>
                /// Key 16023 lies outside the 150xx run, right after IDSaoDangFuCfgId (16022), so
                /// its row sits in the 160xx part of the table.
                /// </summary>
                public static int FACTORY_WIN_REWARD_TIMES = 16023;

                /// <summary>
                /// BATTLE_INTERVAL_LIMIT is parsed as a float, although it sits among integer keys.
                /// </summary>
                public static int BATTLE_INTERVAL_LIMIT = 15057;
                /// <summary>
                /// Init parses this row twice, into MaxArmyLevel and ArmyMaxLevel, so after Init
                /// the two fields hold the same number.
                /// </summary>
                public static int MAX_ARMY_LEVEL = 15058;
                public static int GAO_JI_ZHE_YUE_SINGLE_FREE_TIME = 15059;
                public static int CHU_JI_ZHE_YUE_SINGLE_COST = 15060;
                public static int GAO_JI_ZHE_YUE_SINGLE_COST = 15061;
                /// <summary>
                /// Start and Count describe a run of keys rather than one key. Init reads Start+0
                /// through Start+Count-1, which is 16001 to 16010 with these values, and appends
                /// each parsed int to EquipQualityLevel. ATTACK_FIGHT_FACTOR is 16011, so raising
                /// Count above 10 would make the loop read fight-factor rows as quality levels.
                /// </summary>
                public static int MAX_QUALITY_LEVEL_Start = 16001;
                public static int MAX_QUALITY_LEVEL_Count = 10;

                /// <summary>
                /// Keys 16011 to 16018 are all parsed as float, including BATTLE_RHYTHM_FACTOR.
                /// </summary>
                public static int ATTACK_FIGHT_FACTOR = 16011;
                public static int DEFENCE_FIGHT_FACTOR = 16012;
                public static int HP_FIGHT_FACTOR = 16013;
                public static int SHOT_FIGHT_FACTOR = 16014;
                public static int BAO_JI_FIGHT_FACTOR = 16015;
                public static int DOGE_FIGHT_FACTOR = 16016;
                public static int BAO_JI_SHANG_HAI_FIGHT_FACTOR = 16017;
                public static int BATTLE_RHYTHM_FACTOR = 16018;
                /// <summary>
                /// These three keys feed SaoDangFuCostPerSaoDang, MaNaoShiCfgId and SaoDangFuCfgId,
                /// whose default values are declared near the end of the class.
                /// </summary>
                public static int IDSaoDangCostPerSaoDang = 16020;
                public static int IDMaNaoShiCfgId = 16021;
                public static int IDSaoDangFuCfgId = 16022;

                /// <summary>
                /// Each HELPER_* row is split on '|' by Init. Up to the first three pieces go into
                /// the three-slot array declared right after the key, and any further pieces are
                /// ignored.
                /// </summary>
                public static int HELPER_STATGEID = 17000;
                /// <summary>
                /// Fixed length of 3. Any slot Init does not reach keeps its previous value, which
                /// is 0 before the first run.
                /// </summary>
                public static int[] helperStageID = new int[3];
                public static int HELPER_HEROID = 17001;
                public static int[] helperHeroID = new int[3];
                public static int HELPER_SHOWTIME = 17002;
                /// <summary>
                /// Unlike the int arrays, these slots start as null, so a slot Init never fills
                /// stays null rather than empty.
                /// </summary>
                public static string[] helperTime = new string[3];
                public static int HELPER_SHOWPOS = 17003;
                public static int[] helperPos = new int[3];

                /// <summary>
                /// Conversion rates are parsed with int.Parse. Their defaults are 1, 10 and 100
                /// further down.
                /// </summary>
                public static int COPPERYTOCOIN = 30000;
                public static int EMBLEMTOCOIN = 30001;
                public static int JEWELTOCOIN = 30002;

                /// <summary>
                /// Crystal and energy purchase cost and count rows are parsed as int. The matching
                /// purchase limits use keys 30013 and 30014 below.
                /// </summary>
                public static int CRYSTALBUYCOST = 30003;
                public static int CRYSTALBUYCOUNT = 30004;

                public static int ENERGYBUYCOST = 30005;
                public static int ENERGYBUYCOUNT = 30006;

                /// <summary>
                /// Keys 30007 and 30008 feed SaoDangFuBuyCost and SaoDangFuBuyCount, whose defaults
                /// are 10 and 100.
                /// </summary>
                public static int IDSaoDangFuBuyCost = 30007;
                public static int IDSaoDangFuBuyCount = 30008;

                /// <summary>
                /// Key 30010, between IDSaoDangFuBuyCount and this key, is ROLELEVELLIMITID. It is
                /// declared further down next to RoleLevelLimit.
                /// </summary>
                public static int MAX_FIGHT_TIME = 30011;

                public static int RECOVERENERGYCYCLE = 30012;
                public static int CRYSTALBUYLIMIT = 30013;    //元宝可购买次数
                public static int ENERGYBUYLIMIT = 30014;         //体力可购买次数

                //结婚赠送
                public static int IDMarriageLimitLevel = 40000;
                /// <summary>
                /// Keys 40000 to 40006 are parsed as int into the Marriage* fields, which use the
                /// same names without the ID prefix.
                /// </summary>
                public static int IDMarriageLimitGoodID = 40001;
                public static int IDMarriageSendMoneyCount = 40002;
                public static int IDMarriageSendGoodID = 40003;
                public static int IDMarriageSendGoodCount = 40004;
                public static int IDMarriageDivorcePer = 40005;
                public static int IDMarriageDivorceCost = 40006;

                //结拜赠送
                public static int IDFriendShipLimitLevel = 40050;
                /// <summary>
                /// This block mirrors the marriage keys at an offset of 50: 40050 pairs with 40000,
                /// and so on up to 40056.
                /// </summary>
                public static int IDFriendShipLimitGoodID = 40051;
                public static int IDFriendShipSendMoneyCount = 40052;
                public static int IDFriendShipSendGoodID = 40053;
                public static int IDFriendShipSendGoodCount = 40054;
                public static int IDFriendShipDivorcePer = 40055;
                public static int IDFriendShipDivorceCost = 40056;

                /// <summary>
                /// Keys 70000 to 70020 are the Min rows and 70021 to 70041 the Max rows, in the
                /// same attribute order. Each Max key equals its Min key plus 21; for example,
                /// IDAttackMin is 70000 and IDAttackMax is 70021. Init parses all of them as float.
                /// </summary>
                public static int IDAttackMin = 70000;
                public static int IDDefenseMin = 70001;
                public static int IDHpLimitMin = 70002;
                public static int IDAttackSpeedMin = 70003;
                public static int IDAttackRangeMin = 70004;
                public static int IDMoveSpeedMin = 70005;
                public static int IDShiQiRecoverSpeedMin = 70006;
                public static int IDShotMin = 70007;
                public static int IDDodgeMin = 70008;
                public static int IDBaoJiMin = 70009;
                public static int IDBaoJiShangHaiMin = 70010;
                public static int IDXieXueMin = 70011;
                public static int IDChuShiShiQiMin = 70012;
                public static int IDShangHaiJiaShenMin = 70013;
                public static int IDShangHaiJianMianMin = 70014;
                public static int IDWuShiFangYuMin = 70015;
                public static int IDZhiLiaoZengJiaMin = 70016;
                public static int IDZhiLiaoJianShaoMin = 70017;
                public static int IDZuiZhongShangHaiZengJiaMin = 70018;
                public static int IDZuiZhongShangHaiJianShaoMin = 70019;
                public static int IDFanDanShangHaiMin = 70020;
                public static int IDAttackMax = 70021;
                public static int IDDefenseMax = 70022;
                public static int IDHpLimitMax = 70023;
                public static int IDAttackSpeedMax = 70024;
                public static int IDAttackRangeMax = 70025;
                public static int IDMoveSpeedMax = 70026;
                public static int IDShiQiRecoverSpeedMax = 70027;
                public static int IDShotMax = 70028;
                public static int IDDodgeMax = 70029;
                public static int IDBaoJiMax = 70030;
                public static int IDBaoJiShangHaiMax = 70031;
                public static int IDXieXueMax = 70032;
                public static int IDChuShiShiQiMax = 70033;
                public static int IDShangHaiJiaShenMax = 70034;
                public static int IDShangHaiJianMianMax = 70035;
                public static int IDWuShiFangYuMax = 70036;
                public static int IDZhiLiaoZengJiaMax = 70037;
                public static int IDZhiLiaoJianShaoMax = 70038;
                public static int IDZuiZhongShangHaiZengJiaMax = 70039;
                public static int IDZuiZhongShangHaiJianShaoMax = 70040;
                public static int IDFanDanShangHaiMax = 70041;

                /// <summary>
                /// IDStandardFightTime is the only key here parsed with int.Parse. The other three
                /// are floats.
                /// </summary>
                public static int IDAttackSpeedModifyFactor = 70042;
                public static int IDAttackRangeModifyFactor = 70043;
                public static int IDStandardFightTime = 70044;
                public static int IDSpeedModifyFactor = 70045;
                /// <summary>
                /// Keys 70046 to 70048 feed VibrationFactorX, VibrationFactorY and VibrationFactorZ
                /// as floats.
                /// </summary>
                public static int IDVibrationFactorX = 70046;
                public static int IDVibrationFactorY = 70047;
                public static int IDVibrationFactorZ = 70048;

					/// <summary>
					/// Raw text of the row's second column. GetString treats it as a composite
					/// format string, not plain text.
					/// </summary>
					public string content;

					/// <summary>
					/// Consumes exactly three columns per row, starting at idx: the id, the
					/// content, and a third column that is skipped without being read. idx is
					/// passed by ref so the caller continues at the next row; starting at 0, this
					/// reads strArray[0] and strArray[1] and leaves idx at 3. Convert.ToInt32
					/// throws on a non-numeric id, and an array with too few columns throws
					/// IndexOutOfRangeException.
					/// </summary>
					public override void String2Item (string[] strArray, ref int idx)
					{
						CfgId = Convert.ToInt32(strArray[idx++]);
						this.content = Convert.ToString(strArray[idx++]);
						// Steps over the third column. Removing this would shift every later row
						// by one column.
						idx++;
					}

					// 常量表初始化
					public static void Init()
					{
                        // Init reads every key through GetString, so the table must already be
                        // loaded. Each int.Parse or float.Parse throws FormatException on an empty
                        // or malformed string, which stops Init at that line and leaves all later
                        // fields at their defaults. float.Parse uses the current culture, so a row
                        // like 0.5 may be rejected or misread where the decimal separator is a
                        // comma.
                        NormalDamageScale = float.Parse(GetString(TXT_NORMAL_DAMAGE_SCALE));
                        NormalDamageScale1 = float.Parse(GetString(TXT_NORMAL_DAMAGE_SCALE1));
                        PropertyDifferenceDamageScale1 = float.Parse(GetString(TXT_PROPERTY_DIFFERENCE_DAMAGE_SCALE1));
                        PropertyDifferenceDamageScale2 = float.Parse(GetString(TXT_PROPERTY_DIFFERENCE_DAMAGE_SCALE2));
                        PropertyDifferenceDamageScale3 = float.Parse(GetString(TXT_PROPERTY_DIFFERENCE_DAMAGE_SCALE3));
                        PropertyDifferenceDamageScale4 = float.Parse(GetString(TXT_PROPERTY_DIFFERENCE_DAMAGE_SCALE4));
                        DamageRandMin = int.Parse(GetString(TXT_DAMAGE_RAND_MIN));
                        DamageRandMax = int.Parse(GetString(TXT_DAMAGE_RAND_MAX));
                        // DamageMinOfAttack is read here with the damage values, although its key,
                        // 15036, belongs to the later run.
                        DamageMinOfAttack = float.Parse(GetString(DAMAGE_MIN_OF_ATTACK));
                        GongBingDamageScale = float.Parse(GetString(TXT_GONG_BING_DAMAGE_SCALE));
                        SkillDamageScale = float.Parse(GetString(TXT_SKILL_DAMAGE_SCALE));

                        // Probability and fixed-scale rows must be whole numbers, because
                        // int.Parse rejects any decimal point.
                        BaoJiMaxProb = int.Parse(GetString(TXT_BAO_JI_MAX_PROB));
                        BaoJiProbFixedScale = int.Parse(GetString(TXT_BAO_JI_PROB_FIXED_SCALE));
                        BaoJiEffectFixedScale = float.Parse(GetString(TXT_BAO_JI_EFFECT_FIXED_SCALE));

                        ZhanLiAttackScale = float.Parse(GetString(TXT_ZHAN_LI_ATTACK_SCALE));
                        ZhanLiDefenseScale = float.Parse(GetString(TXT_ZHAN_LI_DEFENSE_SCALE));
                        ZhanLiZhiLiScale = float.Parse(GetString(TXT_ZHAN_LI_ZHI_LI_SCALE));
                        ZhanLiWuLiScale = float.Parse(GetString(TXT_ZHAN_LI_WU_LI_SCALE));
                        ZhanLiBingLiScale = float.Parse(GetString(TXT_ZHAN_LI_BING_LI_SCALE));

                        FloatBuffAtZhiLiScale = float.Parse(GetString(FLOAT_BUFF_AT_ZHI_LI_SCALE));
                        FloatDebuffAtZhiLiScale = float.Parse(GetString(FLOAT_DEBUFF_AT_ZHI_LI_SCALE));
                        FloatBuffMaxTimeScale = float.Parse(GetString(FLOAT_BUFF_MAX_TIME_SCALE));
                        FloatBuffMinTimeScale = float.Parse(GetString(FLOAT_BUFF_MIN_TIME_SCALE));
                        // Army layout values: the three distances are floats, and the row and
                        // column counts below must be integers.
                        ArmysStartDistance = float.Parse(GetString(ARMYS_START_DISTANCE));
                        ArmysInterval = float.Parse(GetString(ARMYS_INTERVAL));
                        ArmysForwardDistance = float.Parse(GetString(ARMYS_FORWARD_DISTANCE));
                        MaxRow = int.Parse(GetString(MAX_ROW));
                        MaxCol = int.Parse(GetString(MAX_COL));
                        MaxBackupRow = int.Parse(GetString(MAX_BACKUP_ROW));

                        ShiftBannerPosY = float.Parse(GetString(SHIFT_BANNER_POSY));
                        ShiftBannerPosX = float.Parse(GetString(SHIFT_BANNER_POS_X));

                        ModelScalePerformSkill = float.Parse(GetString(MODEL_SCALE_PERFORM_SKILL));
                        GeneralScale = float.Parse(GetString(GENERAL_SCALE));
                        QiangBingScale = float.Parse(GetString(QIANG_BING_SCALE));
                        QiBingScale = float.Parse(GetString(QI_BING_SCALE));
                        GongBingScale = float.Parse(GetString(GONG_BING_SCALE));
                        ShiQiRecoverSpeed = float.Parse(GetString(SHI_QI_RECOVER_SPEED));
                        // Shiqi2Cd receives the parsed float, and its return value is what gets
                        // stored. The table value and the field therefore differ by whatever that
                        // conversion does, while ShiQiRecoverSpeed on the line above is stored
                        // unconverted.
                        CdChangeValueAtNormal = PublicFun.Shiqi2Cd(float.Parse(GetString(SHI_QI_RECOVER_VALUE_AT_ATTACK)));
                        CdChangeValueAtKill = PublicFun.Shiqi2Cd(float.Parse(GetString(SHI_QI_RECOVER_VALUE_AT_KILL)));
                        NumberRollTime = float.Parse(GetString(NUMBER_ROLL_TIME));
                        BroadcastPosTweenDelay = float.Parse(GetString(BROADCAST_POS_TWEEN_DELAY));
                        BroadcastPosTweenDuration = float.Parse(GetString(BROADCAST_POS_TWEEN_DURATION));
                        FirstBattleHeroAddShiQi = float.Parse(GetString(FIRST_BATTLE_HERO_ADD_SHIQI));
                        FirstBattleHeroAsbackupAddShiQi = float.Parse(GetString(FIRST_BATTLE_HERO_AS_BACKUP_ADD_SHIQI));

                        // Stored as text with no parse, so this line never throws. A missing row
                        // yields an empty string.
                        OpenSaoDangChapterStage = GetString(OPEN_SAO_DANG_CHAPTER_STAGE);
                        SingleMaxSaoDangTimes = int.Parse(GetString(SINGLE_MAX_SAO_DANG_TIMES));

                        MaxFactoryCount = int.Parse(GetString(MAX_FACTORY_COUNT));
                        MaxFactoryHeroCount = int.Parse(GetString(MAX_FACTORY_HERO_COUNT));
                        FactoryHeroAddFactor = int.Parse(GetString(FACTORY_HERO_ADD_FACTOR));
                        FactoryOutTimeInterval = int.Parse(GetString(FACTORY_OUT_TIME_INTERVAL));
                        FactoryRobbedProtectedTime = int.Parse(GetString(FACTORY_ROBBED_PROTECTED_TIME));
                        DailyChangeRoberFreeTimes = int.Parse(GetString(DAILY_CHANGE_ROBER_FREE_TIMES));
                        ChangeRoberCostEnergy = int.Parse(GetString(CHANGE_ROBER_COST_ENERGY));
                        FactoryOutLimitHour = int.Parse(GetString(FACTORY_OUT_LIMIT_HOUR));
                        FactoryWorkerPerLevel = int.Parse(GetString(FACTORY_WORKER_PER_LEVEL));
                        DailyFreeRobTimes = int.Parse(GetString(DAILY_FREE_ROB_TIMES));
                        // Reads key 16023, the one factory key outside the 150xx run.
                        FactoryWinRewardTimes = int.Parse(GetString(FACTORY_WIN_REWARD_TIMES));

                        MaxArmyLevel = int.Parse(GetString(MAX_ARMY_LEVEL));
                        BattleIntervalLimit = float.Parse(GetString(BATTLE_INTERVAL_LIMIT));

                        // Second read of the MAX_ARMY_LEVEL row. After this line both fields hold
                        // the same value.
                        ArmyMaxLevel = int.Parse(GetString(MAX_ARMY_LEVEL));
                        // The loop appends rather than assigns. The list starts empty and each
                        // Init call adds MAX_QUALITY_LEVEL_Count more entries, so running Init
                        // twice leaves 20 entries, with the fresh values at indexes 10 to 19.
                        for (int i = 0; i < MAX_QUALITY_LEVEL_Count; i++)
                        {
                            EquipQualityLevel.Add(int.Parse(GetString(MAX_QUALITY_LEVEL_Start + i)));
                        }

                        GaoJiZheYueSingleFreeTime = int.Parse(GetString(GAO_JI_ZHE_YUE_SINGLE_FREE_TIME));
                        ChuJiZheYueSingleCost = int.Parse(GetString(CHU_JI_ZHE_YUE_SINGLE_COST));
                        GaoJiZheYueSingleCost = int.Parse(GetString(GAO_JI_ZHE_YUE_SINGLE_COST));

                        AttackFightFactor = float.Parse(GetString(ATTACK_FIGHT_FACTOR));
                        DefenceFightFactor = float.Parse(GetString(DEFENCE_FIGHT_FACTOR));
                        HpFightFator = float.Parse(GetString(HP_FIGHT_FACTOR));
                        ShotFightFactor = float.Parse(GetString(SHOT_FIGHT_FACTOR));
                        BaoJiFightFactor = float.Parse(GetString(BAO_JI_FIGHT_FACTOR));
                        DogeFightFactor = float.Parse(GetString(DOGE_FIGHT_FACTOR));
                        BaoJiShangHaiFightFactor = float.Parse(GetString(BAO_JI_SHANG_HAI_FIGHT_FACTOR));
                        BattleRhythmFactor = float.Parse(GetString(BATTLE_RHYTHM_FACTOR));

                        // Split always yields at least one piece, so an empty or missing row gives
                        // a single empty piece. TryParse then fails and sets slot 0 to 0 without
                        // throwing. Worked example on a first run: "101|102" gives helperStageID
                        // {101, 102, 0}, and "1|2|3|4" fills {1, 2, 3} and ignores the 4.
                        string helpStage = GetString(HELPER_STATGEID);

                        string[] stageIds = helpStage.Split('|');
                        for (int i = 0; i < stageIds.Length; i++)
                        {
                            // This guard caps writes at the array length of 3. Without it, a
                            // fourth piece would throw IndexOutOfRangeException.
                            if(i < 3)
                                int.TryParse(stageIds[i], out helperStageID[i]);
                        }

                        // Same unpacking as the stage ids. A non-numeric piece such as "x" becomes
                        // 0 through TryParse's failure value.
                        string helpHero = GetString(HELPER_HEROID);

                        string[] heroIds = helpHero.Split('|');
                        for (int i = 0; i < heroIds.Length; i++)
                        {
                            if(i < 3)
                                int.TryParse(heroIds[i], out helperHeroID[i]);
                        }

                        // Each piece gets a "0" character appended as text, not multiplied: the
                        // piece "12" becomes "120", and an empty row makes slot 0 the string "0".
                        string helpTime = GetString(HELPER_SHOWTIME);

                        string[] times = helpTime.Split('|');
                        for (int i = 0; i < times.Length; i++)
                        {
                            if(i < 3)
                                helperTime[i] = times[i] + "0";
                        }

                        // Same unpacking as the stage and hero ids, into helperPos.
                        string helpPos = GetString(HELPER_SHOWPOS);

                        string[] positions = helpPos.Split('|');
                        for (int i = 0; i < positions.Length; i++)
                        {
                            if(i < 3)
                                int.TryParse(positions[i], out helperPos[i]);
                        }

                        // Currency conversion rates are parsed as int, overwriting the defaults 1,
                        // 10 and 100.
                        CopperyToCoin = int.Parse(GetString(COPPERYTOCOIN));
                        EmblemToCoin = int.Parse(GetString(EMBLEMTOCOIN));
                        JewelToCoin = int.Parse(GetString(JEWELTOCOIN));

                        CrystalBuyCost = int.Parse(GetString(CRYSTALBUYCOST));
                        CrystalBuyCount = int.Parse(GetString(CRYSTALBUYCOUNT));

                        EnergyBuyCost = int.Parse(GetString(ENERGYBUYCOST));
                        EnergyBuyCount = int.Parse(GetString(ENERGYBUYCOUNT));

                        // Reads keys 30013 and 30014, the purchase limits whose defaults are 20.
                        CrystalBuyLimit = int.Parse(GetString(CRYSTALBUYLIMIT));
                        EnergyBuyLimit = int.Parse(GetString(ENERGYBUYLIMIT));

                        // ROLELEVELLIMITID is a static field declared among the value fields.
                        // Static initialization runs before Init can be called, so key 30010 is
                        // already set when it is read here.
                        RoleLevelLimit = int.Parse(GetString(ROLELEVELLIMITID));

                        MaxFightTime = int.Parse(GetString(MAX_FIGHT_TIME));
                        RecoverEnergyCycle = int.Parse(GetString(RECOVERENERGYCYCLE));

                        // The seven marriage rows are parsed as int in key order, 40000 through
                        // 40006.
                        MarriageLimitLevel = int.Parse(GetString(IDMarriageLimitLevel));
                        MarriageLimitGoodID = int.Parse(GetString(IDMarriageLimitGoodID));
                        MarriageSendMoneyCount = int.Parse(GetString(IDMarriageSendMoneyCount));
                        MarriageSendGoodID = int.Parse(GetString(IDMarriageSendGoodID));
                        MarriageSendGoodCount = int.Parse(GetString(IDMarriageSendGoodCount));
                        MarriageDivorcePer = int.Parse(GetString(IDMarriageDivorcePer));
                        MarriageDivorceCost = int.Parse(GetString(IDMarriageDivorceCost));

                        // The friendship rows follow the same pattern as marriage, keys 40050
                        // through 40056.
                        FriendShipLimitLevel = int.Parse(GetString(IDFriendShipLimitLevel));
                        FriendShipLimitGoodID = int.Parse(GetString(IDFriendShipLimitGoodID));
                        FriendShipSendMoneyCount = int.Parse(GetString(IDFriendShipSendMoneyCount));
                        FriendShipSendGoodID = int.Parse(GetString(IDFriendShipSendGoodID));
                        FriendShipSendGoodCount = int.Parse(GetString(IDFriendShipSendGoodCount));
                        FriendShipDivorcePer = int.Parse(GetString(IDFriendShipDivorcePer));
                        FriendShipDivorceCost = int.Parse(GetString(IDFriendShipDivorceCost));

                        // The league and clan keys (50000 to 50004 and 50006) and the friend and
                        // sex-change keys (60000 and 60050) are declared next to their value
                        // fields further down.
                        LeagueCreateDiamondCost = int.Parse(GetString(IDLeagueCreateCost));
                        ClanHireHeroCount = int.Parse(GetString(IDClanHireHeroCount));
                        ClanHireRewardCount = int.Parse(GetString(IDClanHireRewardCount));
                        ClanJoin = int.Parse(GetString(IDClanJoin));
                        ClanMaxLevel = int.Parse(GetString(IDClanMaxLevel));
                        ClanMasterMaxLeaveDays = int.Parse(GetString(IDClanMasterMaxLeaveDays));

                        FriendMaxNumber = int.Parse(GetString(IDFriendMaxNumber));

                        ChangeSexCost = int.Parse(GetString(IDChangeSexCost));

                        // These keys come from two ranges: 16020 to 16022 for the per-use cost and
                        // the two cfg ids, and 30007 to 30008 for the purchase cost and count.
                        SaoDangFuCostPerSaoDang = int.Parse(GetString(IDSaoDangCostPerSaoDang));
                        MaNaoShiCfgId = int.Parse(GetString(IDMaNaoShiCfgId));
                        SaoDangFuCfgId = int.Parse(GetString(IDSaoDangFuCfgId));
                        SaoDangFuBuyCost = int.Parse(GetString(IDSaoDangFuBuyCost));
                        SaoDangFuBuyCount = int.Parse(GetString(IDSaoDangFuBuyCount));

                        // The 42 Min and Max attribute rows are parsed as float, Min rows first
                        // and then Max rows, in the same attribute order as their keys.
                        AttackMin = float.Parse(GetString(IDAttackMin));
                        DefenseMin = float.Parse(GetString(IDDefenseMin));
                        HpLimitMin = float.Parse(GetString(IDHpLimitMin));
                        AttackSpeedMin = float.Parse(GetString(IDAttackSpeedMin));
                        AttackRangeMin = float.Parse(GetString(IDAttackRangeMin));
                        MoveSpeedMin = float.Parse(GetString(IDMoveSpeedMin));
                        ShiQiRecoverSpeedMin = float.Parse(GetString(IDShiQiRecoverSpeedMin));
                        ShotMin = float.Parse(GetString(IDShotMin));
                        DodgeMin = float.Parse(GetString(IDDodgeMin));
                        BaoJiMin = float.Parse(GetString(IDBaoJiMin));
                        BaoJiShangHaiMin = float.Parse(GetString(IDBaoJiShangHaiMin));
                        XieXueMin = float.Parse(GetString(IDXieXueMin));
                        ChuShiShiQiMin = float.Parse(GetString(IDChuShiShiQiMin));
                        ShangHaiJiaShenMin = float.Parse(GetString(IDShangHaiJiaShenMin));
                        ShangHaiJianMianMin = float.Parse(GetString(IDShangHaiJianMianMin));
                        WuShiFangYuMin = float.Parse(GetString(IDWuShiFangYuMin));
                        ZhiLiaoZengJiaMin = float.Parse(GetString(IDZhiLiaoZengJiaMin));
                        ZhiLiaoJianShaoMin = float.Parse(GetString(IDZhiLiaoJianShaoMin));
                        ZuiZhongShangHaiZengJiaMin = float.Parse(GetString(IDZuiZhongShangHaiZengJiaMin));
                        ZuiZhongShangHaiJianShaoMin = float.Parse(GetString(IDZuiZhongShangHaiJianShaoMin));
                        FanDanShangHaiMin = float.Parse(GetString(IDFanDanShangHaiMin));
                        AttackMax = float.Parse(GetString(IDAttackMax));
                        DefenseMax = float.Parse(GetString(IDDefenseMax));
                        HpLimitMax = float.Parse(GetString(IDHpLimitMax));
                        AttackSpeedMax = float.Parse(GetString(IDAttackSpeedMax));
                        AttackRangeMax = float.Parse(GetString(IDAttackRangeMax));
                        MoveSpeedMax = float.Parse(GetString(IDMoveSpeedMax));
                        ShiQiRecoverSpeedMax = float.Parse(GetString(IDShiQiRecoverSpeedMax));
                        ShotMax = float.Parse(GetString(IDShotMax));
                        DodgeMax = float.Parse(GetString(IDDodgeMax));
                        BaoJiMax = float.Parse(GetString(IDBaoJiMax));
                        BaoJiShangHaiMax = float.Parse(GetString(IDBaoJiShangHaiMax));
                        XieXueMax = float.Parse(GetString(IDXieXueMax));
                        ChuShiShiQiMax = float.Parse(GetString(IDChuShiShiQiMax));
                        ShangHaiJiaShenMax = float.Parse(GetString(IDShangHaiJiaShenMax));
                        ShangHaiJianMianMax = float.Parse(GetString(IDShangHaiJianMianMax));
                        WuShiFangYuMax = float.Parse(GetString(IDWuShiFangYuMax));
                        ZhiLiaoZengJiaMax = float.Parse(GetString(IDZhiLiaoZengJiaMax));
                        ZhiLiaoJianShaoMax = float.Parse(GetString(IDZhiLiaoJianShaoMax));
                        ZuiZhongShangHaiZengJiaMax = float.Parse(GetString(IDZuiZhongShangHaiZengJiaMax));
                        ZuiZhongShangHaiJianShaoMax = float.Parse(GetString(IDZuiZhongShangHaiJianShaoMax));
                        FanDanShangHaiMax = float.Parse(GetString(IDFanDanShangHaiMax));

                        AttackSpeedModifyFactor = float.Parse(GetString(IDAttackSpeedModifyFactor));
                        AttackRangeModifyFactor = float.Parse(GetString(IDAttackRangeModifyFactor));
                        // StandardFightTime uses int.Parse, so a row such as 120.0 throws here,
                        // unlike the float factors around it.
                        StandardFightTime = int.Parse(GetString(IDStandardFightTime));
                        SpeedModifyFactor = float.Parse(GetString(IDSpeedModifyFactor));

                        VibrationFactorX = float.Parse(GetString(IDVibrationFactorX));
                        VibrationFactorY = float.Parse(GetString(IDVibrationFactorY));
                        VibrationFactorZ = float.Parse(GetString(IDVibrationFactorZ));
					}

					/// <summary>
					/// Returns string.Empty when CfgGenericity&lt;Consts&gt;.Get finds no item for
					/// id. Otherwise it formats content with args through string.Format; for
					/// example, content "Lv {0}" with argument 5 returns "Lv 5". With no args,
					/// content is still a format string, so a literal brace must be doubled in the
					/// table and any {0} throws FormatException.
					/// </summary>
					public static string GetString(int id, params object[] args)
					{
						Consts item = CfgGenericity<Consts>.Get(id);
						// Callers that parse the result receive this empty string, which int.Parse
						// and float.Parse reject with FormatException.
						if (item == null)
							return string.Empty;
						return string.Format(item.content, args);
					}

                    /// <summary>
                    /// The defaults below are what every reader sees before Init runs and whenever
                    /// Init stops early. Init overwrites each field it reaches with the table
                    /// value.
                    /// </summary>
                    public static float NormalDamageScale = 0.0125f;
                    public static float NormalDamageScale1 = 0.1f;
                    public static float PropertyDifferenceDamageScale1 = 0.0125f;
                    public static float PropertyDifferenceDamageScale2 = 0.00615f;
                    public static float PropertyDifferenceDamageScale3 = 0.001f;
                    public static float PropertyDifferenceDamageScale4 = 0.0002f;
                    /// <summary>
                    /// Integer defaults 95 and 105, replaced by rows 15007 and 15008.
                    /// </summary>
                    public static int DamageRandMin = 95;
                    public static int DamageRandMax = 105;
                    public static float DamageMinOfAttack = 0.05f;

                    public static float GongBingDamageScale = 0.0125f;
                    public static float SkillDamageScale = 0.0125f;

                    public static int BaoJiMaxProb = 50;
                    public static int BaoJiProbFixedScale = 10;
                    public static float BaoJiEffectFixedScale = 2;
                    public static float ZhanLiAttackScale = 1;
                    public static float ZhanLiDefenseScale = 1;
                    public static float ZhanLiZhiLiScale = 1;
                    public static float ZhanLiWuLiScale = 1;
                    public static float ZhanLiBingLiScale = 1 / 100f;

                    public static float FloatBuffAtZhiLiScale = FLOAT_BUFF_AT_ZHI_LI_SCALE;
                    public static float FloatDebuffAtZhiLiScale = FLOAT_DEBUFF_AT_ZHI_LI_SCALE;
                    public static float FloatBuffMaxTimeScale = FLOAT_BUFF_MAX_TIME_SCALE;
                    public static float FloatBuffMinTimeScale = FLOAT_BUFF_MIN_TIME_SCALE;

                    public static float ArmysStartDistance = 2f;
                    public static float ArmysInterval = 15f;
                    public static float ArmysForwardDistance = 40f;
                    /// <summary>
                    /// Defaults of 3, 5 and 9 until Init parses rows 15026 to 15028.
                    /// </summary>
                    public static int MaxRow = 3;
                    public static int MaxCol = 5;
                    public static int MaxBackupRow = 9;

                    public static float ShiftBannerPosY = 60f;
                    public static float ShiftBannerPosX = 25f;

                    public static float ModelScalePerformSkill = 2f;

                    public static float GeneralScale = 1f;
                    public static float QiangBingScale = 1f;
                    public static float QiBingScale = 1f;
                    public static float GongBingScale = 1f;
                    public static float ShiQiRecoverSpeed = 10;
                    public static float CdChangeValueAtNormal = 10;
                    public static float CdChangeValueAtKill = 10;
                    public static float NumberRollTime = 1;
                    public static float BroadcastPosTweenDelay = 2;
                    public static float BroadcastPosTweenDuration = 10;

                    public static float FirstBattleHeroAddShiQi = 50;
                    public static float FirstBattleHeroAsbackupAddShiQi = 50;

                    /// <summary>
                    /// Empty by default. Init stores the raw row text here, which is also empty
                    /// when the row is missing.
                    /// </summary>
                    public static string OpenSaoDangChapterStage = string.Empty;
                    public static int SingleMaxSaoDangTimes = 10;

                    public static int MaxFactoryCount = 6;
                    public static int MaxFactoryHeroCount = 2;
                    public static int FactoryHeroAddFactor = 400;
                    public static int FactoryOutTimeInterval = 60;
                    public static int FactoryRobbedProtectedTime = 28800;
                    public static int DailyChangeRoberFreeTimes = 20;
                    public static int ChangeRoberCostEnergy = 1;
                    public static int FactoryOutLimitHour = 8;
                    public static int FactoryWorkerPerLevel = 1;
                    public static int DailyFreeRobTimes = 20;
                    public static int FactoryWinRewardTimes = 5;

                    public static int MaxArmyLevel = 100;
                    public static float BattleIntervalLimit = 5;

                    /// <summary>
                    /// Holds the same row as MaxArmyLevel once Init has run.
                    /// </summary>
                    public static int ArmyMaxLevel = 100;

                    /// <summary>
                    /// The argument sets capacity only; the list stays empty until Init appends.
                    /// The capacity reads MAX_QUALITY_LEVEL_Count, a static field declared earlier,
                    /// so textual-order static initialization has already set it to 10.
                    /// </summary>
                    public static List<int> EquipQualityLevel = new List<int>(MAX_QUALITY_LEVEL_Count);

                    public static int GaoJiZheYueSingleFreeTime = 86400;
                    public static int ChuJiZheYueSingleCost = 250;
                    public static int GaoJiZheYueSingleCost = 250;

                    public static float AttackFightFactor = 1f;
                    public static float DefenceFightFactor = 1f;
                    public static float HpFightFator = 1f;
                    public static float ShotFightFactor = 1f;
                    public static float BaoJiFightFactor = 0.05f;
                    public static float DogeFightFactor = 0.05f;
                    public static float BaoJiShangHaiFightFactor = 0.05f;
                    public static float BattleRhythmFactor = 1;

                    public static int CopperyToCoin = 1;
                    public static int EmblemToCoin = 10;
                    public static int JewelToCoin = 100;

                    public static int CrystalBuyCost = CRYSTALBUYCOST;
                    public static int CrystalBuyCount = CRYSTALBUYCOUNT;

                    public static int EnergyBuyCost = ENERGYBUYCOST;
                    public static int EnergyBuyCount = ENERGYBUYCOUNT;

                    /// <summary>
                    /// Defaults of 20 each, replaced from keys 30013 and 30014.
                    /// </summary>
                    public static int CrystalBuyLimit = 20;
                    public static int EnergyBuyLimit = 20;

                    public static int SaoDangFuBuyCost = 10;
                    public static int SaoDangFuBuyCount = 100;

                    /// <summary>
                    /// Key for RoleLevelLimit, in the 300xx range alongside the purchase keys.
                    /// </summary>
                    public static int ROLELEVELLIMITID = 30010;
                    public static int RoleLevelLimit = 1;   //等级必须超过该值

                    public static int MaxFightTime = 120;

                    public static int RecoverEnergyCycle = 5;

                    //结婚赠送
                    public static int MarriageLimitLevel = 1;
                    public static int MarriageLimitGoodID = 1;
                    public static int MarriageSendMoneyCount = 0;
                    public static int MarriageSendGoodID = 0;
                    public static int MarriageSendGoodCount = 0;
                    public static int MarriageDivorcePer = 100;
                    public static int MarriageDivorceCost = 100;

                    //结拜赠送
                    public static int FriendShipLimitLevel = 1;
                    public static int FriendShipLimitGoodID = 1;
                    public static int FriendShipSendMoneyCount = 0;
                    public static int FriendShipSendGoodID = 0;
                    public static int FriendShipSendGoodCount = 0;
                    public static int FriendShipDivorcePer = 100;
                    public static int FriendShipDivorceCost = 100;

                    /// <summary>
                    /// The key and its value are declared together, and Init reads row 60000 into
                    /// FriendMaxNumber.
                    /// </summary>
                    public static int IDFriendMaxNumber = 60000;
                    public static int FriendMaxNumber = 30;   //好友上限

                    /// <summary>
                    /// Init reads row 60050 into ChangeSexCost.
                    /// </summary>
                    public static int IDChangeSexCost = 60050;
                    public static int ChangeSexCost = 100;

                    /// <summary>
                    /// Key 50000 feeds LeagueCreateDiamondCost, and the other keys feed the Clan*
                    /// field with the same suffix.
                    /// </summary>
                    public static int IDLeagueCreateCost = 50000;
                    public static int IDClanHireHeroCount = 50001;
                    public static int IDClanHireRewardCount = 50002;
                    public static int IDClanJoin = 50003;
                    public static int IDClanMaxLevel = 50004;
                    public static int IDClanMasterMaxLeaveDays = 50006;

                    /// <summary>
                    /// Defaults for the league and clan values until Init parses the 500xx rows.
                    /// </summary>
                    public static int LeagueCreateDiamondCost = 500;
                    public static int ClanHireHeroCount = 2;
                    public static int ClanHireRewardCount = 20;
                    public static int ClanJoin = 10;
                    public static int ClanMaxLevel = 10;
                    public static int ClanMasterMaxLeaveDays = 7;

                    /******************阵地争霸试用参数开始*******************/

                    public static int CBSHCount = 16; //阵地争霸展示数量

                    /// <summary>
                    /// Init reads none of the CB* fields in this block. Their values come only from
                    /// these initializers unless other code assigns them.
                    /// </summary>
                    public static int CBMoveCD = 4;   //移动的cd时间

                    public static int CBFastMoveCD = 4;   //付费移动的cd时间

                    public static int CBRefreshMoveCost = 1; //付费立刻移动要花费的钻石

                    public static int CBReviveCD = 10; //复活CD

                    public static int CBRefreshReviveCost = 1; //付费立刻复活需要花费的钻石

                    public static int CBABasePoint = 0; //A国出生地

                    public static int CBARevivePoint = 14; //A国复活地

                    public static int CBBBasePoint = 13; //B国出生地

                    public static int CBBRevivePoint = 15; //B国复活地

                    /// <summary>
                    /// The f suffix makes this a float literal, which widens to the double
                    /// 0.800000011920929 rather than 0.8. A comparison with the double literal 0.8
                    /// sees the two as unequal.
                    /// </summary>
                    public static double CBSHCampChangeValueBase = 0.8f; //阵营百分比基础值

                    /// <summary>
                    /// Computed at compile time in double arithmetic, giving about 0.75.
                    /// </summary>
                    public static double CBSHCampChangeValue = 0.80 - 0.05; //某个阵营人数百分比的增量值

                    public static int CBTiredMaxLevel = 10; //战意最大等级

                    public static int CBTiredReduce = 5; //击杀奖励战意每次减少的值

                    public static double CBAttackContribution = 100; //攻击建筑获取的贡献度

                    public static int CBTotalAttackTaskLinkID = 1000; //当累计击杀达到该值时刷新攻击任务

                    /// <summary>
                    /// A membership set: a kill count of exactly 10, 20 or 30 is contained, while
                    /// 15 or 40 is not.
                    /// </summary>
                    public static HashSet<int> CBKillConBroadcast = new HashSet<int>()
                    {
                        10, 20, 30
                    }; //击杀连击达到一定值时进行广播

                    /******************阵地争霸试用参数结束*******************/

                    public static int SaoDangFuCostPerSaoDang = 1;
                    /// <summary>
                    /// Defaults until Init reads rows 16021 and 16022.
                    /// </summary>
                    public static int MaNaoShiCfgId = 9000;
                    public static int SaoDangFuCfgId = 9001;

                    /// <summary>
                    /// Each Max default below equals its Min default; for example, AttackMin and
                    /// AttackMax are both 10 and DefenseMin and DefenseMax are both 100. Before
                    /// Init, each pair therefore describes a single value.
                    /// </summary>
                    public static float AttackMin = 10;
                    public static float DefenseMin = 100;
                    public static float HpLimitMin = 10;
                    public static float AttackSpeedMin = 100;
                    public static float AttackRangeMin = 10;
                    public static float MoveSpeedMin = 100;
                    public static float ShiQiRecoverSpeedMin = 10;
                    public static float ShotMin = 100;
                    public static float DodgeMin = 10;
                    public static float BaoJiMin = 100;
                    public static float BaoJiShangHaiMin = 10;
                    public static float XieXueMin = 100;
                    public static float ChuShiShiQiMin = 10;
                    public static float ShangHaiJiaShenMin = 100;
                    public static float ShangHaiJianMianMin = 10;
                    public static float WuShiFangYuMin = 100;
                    public static float ZhiLiaoZengJiaMin = 10;
                    public static float ZhiLiaoJianShaoMin = 100;
                    public static float ZuiZhongShangHaiZengJiaMin = 10;
                    public static float ZuiZhongShangHaiJianShaoMin = 100;
                    public static float FanDanShangHaiMin = 100;
                    public static float AttackMax = 10;
                    public static float DefenseMax = 100;
                    public static float HpLimitMax = 10;
                    public static float AttackSpeedMax = 100;
                    public static float AttackRangeMax = 10;
                    public static float MoveSpeedMax = 100;
                    public static float ShiQiRecoverSpeedMax = 10;
                    public static float ShotMax = 100;
                    public static float DodgeMax = 10;
                    public static float BaoJiMax = 100;
                    public static float BaoJiShangHaiMax = 10;
                    public static float XieXueMax = 100;
                    public static float ChuShiShiQiMax = 10;
                    public static float ShangHaiJiaShenMax = 100;
                    public static float ShangHaiJianMianMax = 10;
                    public static float WuShiFangYuMax = 100;
                    public static float ZhiLiaoZengJiaMax = 10;
                    public static float ZhiLiaoJianShaoMax = 100;
                    public static float ZuiZhongShangHaiZengJiaMax = 10;
                    public static float ZuiZhongShangHaiJianShaoMax = 100;
                    public static float FanDanShangHaiMax = 100;

                    /// <summary>
                    /// Defaults until rows 70042 to 70045 are read. Only StandardFightTime is an
                    /// int.
                    /// </summary>
                    public static float AttackSpeedModifyFactor = 1;
                    public static float AttackRangeModifyFactor = 1;
                    public static int StandardFightTime = 120;
                    public static float SpeedModifyFactor = 1;

                    /// <summary>
                    /// Defaults of 1, 3 and 0 until Init reads keys 70046 to 70048.
                    /// </summary>
                    public static float VibrationFactorX = 1;
                    public static float VibrationFactorY = 3;
                    public static float VibrationFactorZ = 0;
				}
				}
