using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.JiYiSuo;
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Role
{
    /// <summary>
    /// 用来采集玩家信息的变更必须在主玩家创建后才能创建
    /// </summary>
    public static class RoleEvent
    {
        /// <summary>
        /// Passes the whole upgrade message rather than a plain int, unlike the other change
        /// callbacks here.
        /// </summary>
        public delegate void OnJiYiLevelChangedDelegate(SJiYiUpgrade msg);

        /// <summary>
        /// 经验改变
        /// </summary>
        public static IntDelegate ExpChanged;

        /// <summary>
        /// 体力改变
        /// </summary>
        public static IntDelegate NailiChanged;

        /// <summary>
        /// 银币改变
        /// </summary>
        public static IntDelegate YinBiChanged;

        /// <summary>
        /// 兵粮改变
        /// </summary>
        public static LongDelegate FoodChanged;

        /// <summary>
        /// 元宝改变
        /// </summary>
        public static IntDelegate YuanbaoChanged;

        /// <summary>
        /// 金币
        /// </summary>
        public static IntDelegate JinBiChanged;

        /// <summary>
        /// 战神币
        /// </summary>
        public static LongDelegate MoneyChanged;

        /// <summary>
        /// 声望
        /// </summary>
        public static IntDelegate VipChanged;

        /// <summary>
        /// 点击了左上角返回按钮
        /// </summary>
        public static VoidDelegate OnClickBack;

        /// <summary>
        /// 升级
        /// </summary>
        public static IntDelegate LevelChanged;

        /// <summary>
        /// 战功
        /// </summary>
        public static IntDelegate ZhanLiChanged;

        /// <summary>
        /// 魂力
        /// </summary>
        public static IntDelegate HunliChanged;

        /// <summary>
        /// 军令
        /// </summary>
        public static IntDelegate JunLingChanged;

        /// <summary>
        /// 主玩家等级 玩家名称
        /// </summary>
        public static Int2Delegate PlayerLevelName;

        /// <summary>
        /// 义字军等级
        /// </summary>
        public static OnJiYiLevelChangedDelegate JiYiLevelChanged;

        /// <summary>
        /// 徽章数量变化
        /// </summary>
        public static IntDelegate HuiZhangChanged;

        /// <summary>
        /// 将魂碎片变化
        /// type：WujianguanItemType  amount
        /// </summary>
        public static Int2Delegate SuiPianChanged;





        /// <summary>
        /// 挑战卷变化
        /// </summary>
        public static IntDelegate ChuiZiChanged;

        /// <summary>
        /// 竞技场剩余剩余购买次数换了
        /// </summary>
        public static IntDelegate JjcChancesPurchaseTimesChanged;

        /// <summary>
        /// Arguments are the battle type, the win count and the total count.
        /// </summary>
        public delegate void OnBattleInfoChanged(int battleType, int win, int total);

        /// <summary>
        /// These are public static delegate fields, not events: any caller can overwrite one with
        /// =, dropping other subscribers. Each stays null until something subscribes, so check for
        /// null before invoking. Being static, subscribers stay referenced until removed with -=.
        /// </summary>
        public static OnBattleInfoChanged onBattleInfoChanged;

    }
}
