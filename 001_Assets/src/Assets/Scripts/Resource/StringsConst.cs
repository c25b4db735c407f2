/*
 * Ids of rows in the Strings config table, resolved at run time through Utils.GetString or the int
 * GetString extension; an id with no row logs an error and yields an empty string. Groups start on
 * round tens from 50001. The quality colours from 50021, the campaign weapons from 50161 and the
 * tech tips from 50171 are read by adding an offset to their first id, so the unnamed ids after
 * those starts are in use.
 */
namespace Assets.Scripts.Resource
{
    /// <summary>
    /// 字符串表（StringsCfg.CSV）中客户端用到的条目id
    /// </summary>
    public static class StringsConst
    {
        // 颜色（NGUI颜色标签）
        public const int COLOUR_DEFALT = 50001;
        /// <summary>
        /// Colour rows 50001–50004; 50005–50010 are unassigned.
        /// </summary>
        public const int COLOUR_RED = 50002;
        public const int COLOUR_GREEN = 50003;
        public const int BROADCAST_SYSTEM_COLOUR = 50004;

        // 品质颜色 1-7，连续
        public const int COLOUR_PIN_ZHI_1 = 50011;
        /// <summary>
        /// Quality q from 1 to 7 maps to 50010 + q, e.g. quality 4 gives 50014.
        /// </summary>
        public const int COLOUR_PIN_ZHI_2 = 50012;
        public const int COLOUR_PIN_ZHI_3 = 50013;
        public const int COLOUR_PIN_ZHI_4 = 50014;
        public const int COLOUR_PIN_ZHI_5 = 50015;
        public const int COLOUR_PIN_ZHI_6 = 50016;
        public const int COLOUR_PIN_ZHI_7 = 50017;

        // 品质颜色（按品质偏移取值），连续7条
        public const int COLOUR_INT_PIN_ZHI_1 = 50021;

        // 场景、文件名
        public const int MAIN_SCENE_NAME = 50031;
        /// <summary>
        /// The ids 50022–50027 between this group and the quality colours are taken by the
        /// offset-read colours even though only 50021 has a name.
        /// </summary>
        public const int EMPTY_SCENE_NAME = 50032;
        public const int GAME_FILE_NAME = 50033;

        // 图集
        public const int ATLAS_TELVAREL_JI_CHANG = 50041;
        /// <summary>
        /// HUO_BI sits with the atlas names, while the currency sprite names themselves are at
        /// 50071 and up.
        /// </summary>
        public const int ATLAS_ZHAN_YI = 50042;
        public const int ATLAS_TONG_YONG_SMALL = 50043;
        public const int ATLAS_JI_YI_SUO = 50044;
        public const int HUO_BI = 50045;

        // 品质框 sprite
        public const int SPRITE_BATTLE_HEAD_FRAME_BLACK = 50051;
        /// <summary>
        /// Three frame families of five colours each, in the order black, copper, gold, silver,
        /// white, so each colour is its family's first id plus 0 to 4; e.g. SPRITE_FRAME_GOLD is
        /// 50056 + 2.
        /// </summary>
        public const int SPRITE_BATTLE_HEAD_FRAME_COPPER = 50052;
        public const int SPRITE_BATTLE_HEAD_FRAME_GOLD = 50053;
        public const int SPRITE_BATTLE_HEAD_FRAME_SILVER = 50054;
        public const int SPRITE_BATTLE_HEAD_FRAME_WHITE = 50055;
        public const int SPRITE_FRAME_BLACK = 50056;
        public const int SPRITE_FRAME_COPPER = 50057;
        public const int SPRITE_FRAME_GOLD = 50058;
        public const int SPRITE_FRAME_SILVER = 50059;
        public const int SPRITE_FRAME_WHITE = 50060;
        public const int SPRITE_GENERAL_FRAME_BLACK = 50061;
        public const int SPRITE_GENERAL_FRAME_COPPER = 50062;
        public const int SPRITE_GENERAL_FRAME_GOLD = 50063;
        public const int SPRITE_GENERAL_FRAME_SILVER = 50064;
        public const int SPRITE_GENERAL_FRAME_WHITE = 50065;

        // 货币 sprite
        public const int HUO_BI_JIN_BI = 50071;
        /// <summary>
        /// These seven ids are the rows Utils.GetMoneySpriteName returns, with HUO_BI_JIN_BI as its
        /// fallback.
        /// </summary>
        public const int HUO_BI_JUN_LING = 50072;
        public const int HUO_BI_LIANG_SHI = 50073;
        public const int HUO_BI_MING_WANG = 50074;
        public const int HUO_BI_YIN_BI = 50075;
        public const int HUO_BI_YUAN_BAO = 50076;
        public const int HUO_BI_ZUAN_SHI = 50077;

        // 货币文字
        public const int HUO_BI_WEN_ZI_CHUI_ZI = 50081;
        /// <summary>
        /// Ids follow the alphabetical order of the constant names, as in the frame and prompt
        /// groups.
        /// </summary>
        public const int HUO_BI_WEN_ZI_HUI_ZHANG = 50082;
        public const int HUO_BI_WEN_ZI_JIN_BI = 50083;
        public const int HUO_BI_WEN_ZI_JUN_LING = 50084;
        public const int HUO_BI_WEN_ZI_LIANG_SHI = 50085;
        public const int HUO_BI_WEN_ZI_MING_WANG = 50086;
        public const int HUO_BI_WEN_ZI_TELVAREL_JI_CHANG_JI_FEN = 50087;
        public const int HUO_BI_WEN_ZI_YIN_BI = 50088;
        public const int HUO_BI_WEN_ZI_YUAN_BAO = 50089;
        public const int HUO_BI_WEN_ZI_ZUAN_SHI = 50090;

        // 货币提示
        public const int TIPS_JUN_LING = 50091;
        /// <summary>
        /// Currency shortage prompts, 50091–50093.
        /// </summary>
        public const int TIPS_LIANG_SHI = 50092;
        public const int TIPS_YUAN_BAO = 50093;

        // 更新
        public const int IF_UPDATE_NEW_APK = 50101;
        /// <summary>
        /// Update and quit prompts, 50101–50106; the next group starts at 50111.
        /// </summary>
        public const int IF_UPDATE_APK_PATCH = 50102;
        public const int UPDATE_APK_PATCH_SUCCESS = 50103;
        public const int UPDATE_APK_PATCH_FAIL = 50104;
        public const int DOWNLOAD_ERROR_AND_EXIT_GAME = 50105;
        public const int IF_QUIT_GAME = 50106;

        // 提示文字
        public const int ADD_SOMEONE_AS_FRIEND = 50111;
        /// <summary>
        /// Prompt ids run alphabetically from 50111 to 50152; 50125 is not assigned.
        /// </summary>
        public const int BU_ZHEN_HELP_CONTENT = 50112;
        public const int CAN_NOT_SAO_DANG_UNTIL_PASS_STAGE = 50113;
        public const int CAN_NOT_SAO_DANG_ZERO_TIMES = 50114;
        public const int CHAPTER_NOT_OPEN = 50115;
        public const int CHAPTER_OPEN_ON_LEVEL = 50116;
        public const int EXIT_ROB_FACTORY_AS_FAILURE = 50117;
        public const int FRIEND_REQUEST_SEND_OK = 50118;
        public const int GIFT_CODE_CAN_NOT_BE_NULL = 50119;
        public const int GIFT_CODE_ERROR = 50120;
        public const int GIFT_CODE_PASS_DATE = 50121;
        public const int GIFT_CODE_USED = 50122;
        public const int GIFT_HAVE_BEEN_PICKED = 50123;
        public const int IS_ADDED_AS_FRIEND = 50124;
        public const int JJC_CANNOT_REFRESH = 50126;
        public const int JJC_FAIL = 50127;
        public const int JJC_HUI_ZHANG_DUI_HUAN = 50128;
        public const int JJC_HUI_ZHANG_DUI_HUAN_FAIL = 50129;
        public const int JJC_HUI_ZHANG_DUI_HUAN_NOT_ENOUGH = 50130;
        public const int JJC_WIN = 50131;
        public const int JUN_LING_CAN_SAO_DANG_TIMES = 50132;
        public const int JUN_LING_NOT_ENNOUGH = 50133;
        public const int LIMIT_JJC_BUY_TIMES = 50134;
        public const int PICK_GIFT_SUCCESS = 50135;
        public const int RUSH_FINISH_MIN_VER_DISTANCE = 50136;
        public const int SAO_DANG_FU_CAN_SAO_DANG_TIMES = 50137;
        public const int SELF_IS_REQUESTED_AS_FRIEND = 50138;
        public const int SELF_REQUEST_FRIEND = 50139;
        public const int SINGLE_MAX_SAO_DANG_TIMES = 50140;
        public const int TELVAREL_JI_CHANG_PAI_HANG_BANG_BANG_WAI = 50141;
        public const int UPGRADE_WUJIANG_LEVEL = 50142;
        public const int UPGRADE_WUJIANG_NUMBER = 50143;
        public const int UP_TO_MAX_DAY_WINS = 50144;
        public const int USER_RANK_INDEX = 50145;
        public const int USER_RANK_RANGE = 50146;
        public const int WU_QI_SUI_PIAN_HE_CHENG = 50147;
        public const int WU_QI_SUI_PIAN_HE_CHENG_FAIL = 50148;
        public const int WU_QI_SUI_PIAN_HE_CHENG_NOT_ENOUGH = 50149;
        public const int YOU_NOT_IN_RANK_PLEASE_HARRY_UP = 50150;
        public const int YUAN_BAO_CHONG_ZHI_NOT_OPEN = 50151;
        /// <summary>
        /// Last prompt id; from 50161 the ids are read by campaign index, so the range up to the
        /// tech tips at 50171 is not free.
        /// </summary>
        public const int ZHAN_YI_ZHAN_LI_NOT_FIT = 50152;

        // 战役掉落武器名（按战役序号偏移取值），连续
        public const int ZHAN_YI_ZHAN_CHU_WU_QI = 50161;

        // 科技说明（按科技类型偏移取值），连续8条
        public const int JI_YI_TIPS_TONG_YONG_TONG_SHUAI = 50171;
    }
}
