/*
 * Configuration enums and two plain structs shared across the server. Many enums add alias names
 * equal to an existing member, so every alias parses to the same number. Converting such a number
 * back to text returns one of its names, and which one is not fixed.
 */
namespace cfg {
public enum AudioMode {
    Mode2D,
    Mode3D,
    /// <summary>
    /// AUDIO_MODE_3D is 1, the same value as Mode3D.
    /// </summary>
    AUDIO_MODE_3D = Mode3D,
}
}

namespace cfg {
public enum AudioType {
    Music,
    Sound,
    HeroSound,
    AUDIO_TYPE_MUSIC = Music,
    AUDIO_TYPE_SOUND = Sound,
    AUDIO_TYPE_HERO_SOUND = HeroSound,
}
}

namespace cfg {
public enum BackupsAppearMode
{
    None, // 没有BOSS的小怪副本
    Remain,  // 打死所有J不出现BOSS
    Time,    // 时间一到BOSS出现
    /// <summary>
    /// HasDead is 1, the same value as Remain, so the two cannot be told apart once stored.
    /// </summary>
    HasDead = Remain, // 己方剩余不多于参数时援军出现
}
}

namespace cfg {
public enum BuffType
{
    Buff     = 0,
    Debuff   = 1,
    BUFF = Buff, UNBUFF = Debuff,
}
}

namespace cfg {
public enum ERushStrategy
{
    ERushStrategyLeft, // 从左边进攻
    ERushStrategyNormal, // 从中间进攻
    ERushStrategyRight, // 从右边进攻
    /// <summary>
    /// ERushStrategyTotalNum is 3, the count of the three strategies before it, and can serve as an
    /// array size or loop bound.
    /// </summary>
    ERushStrategyTotalNum, // 进攻策略的总数
}
}

namespace cfg {
public enum EnumAvatarQuality {
    /// <summary>
    /// Normal is 1, so the default value 0 has no name here.
    /// </summary>
    Normal = 1, //普通
}
}

namespace cfg {
public enum EnumMailType
{
    Jjc     = 0,    // 竞技场
}
}

namespace cfg {
public struct GroupProbability
{
    public int GroupId;
    public int DropProbability;
}
}

namespace cfg {
public enum HuiZhangGoodsType
{
    Hero        = 1,
    Equipment   = 2,
    Others      = 3,
    HUI_ZHANG_GOODS_TYPE_WUJIANG = Hero, HUIZHANG_CARD = Hero,
    HUI_ZHANG_GOODS_TYPE_ZHUANGBEI = Equipment, HUIZHANG_EQUIPMENT = Equipment,
    HUI_ZHANG_GOODS_TYPE_QITA = Others, HUIZHANG_TOKEN = Others,
    CARD = Hero, IMG_CARD = Hero, Equip = Equipment, IMG_WEAPON = Equipment, BAG_ITEM = Others, IMG_EQUIP = Others,
}
}

namespace cfg {
public enum PlayerLevelType
{
    XinShou,
    ChengZhu,
    ZhouMu,
    ZhuHou,
    WangHou,
    BaWang,
}
}

namespace cfg {
public struct RewardRank
{
    public int   StartIndex;        // 奖励开始排名
    public int   EndIndex;          // 奖励结束排名
    public int   Amount;            // 道具数量
}
}

namespace cfg {
public enum SkillActionEffect
{
    Normal      = 0,    // 正常模式
    Flick       = 1,    // 布丁拉伸效果
    Pull        = 2,    // 反布丁压缩效果
    FlickerAttack = Flick, PullAttack = Pull,
}
}

// 技能品质
namespace cfg {
public enum SkillQuality
{
    QUALITY_0,
    QUALITY_1,
    QUALITY_2,
    QUALITY_3,
}
}

namespace cfg {
public enum SkillRangeType
{
    Single,     //单体
    Sector,     //扇形
    Rectangle,     //矩形
    Circle,     //圆形
    Ring,   //环形
    // 战斗代码的叫法: CIRCLE/One/None=单体, RING=以目标为圆心的圆, ANNULAR=环
    None = Single, One = Single, CIRCLE = Single, kSelf = Single, SECTOR = Sector,
    RECT = Rectangle, RectangleArea = Rectangle, RANGE_TYPE_RECTANGLE = Rectangle, LineY = Rectangle,
    /// <summary>
    /// RING maps to Circle (3) and ANNULAR maps to Ring (4), as the naming note above describes.
    /// </summary>
    RING = Circle, ANNULAR = Ring,
}
}

namespace cfg {
// 技能作用目标类型
public enum SkillTargetArmyType
{
    Hero     = 0,  // 英雄
    Soldier  = 1,  // 士兵
    All      = 2,  // 英雄+士兵
    HERO = Hero, SOLDIER = Soldier, ALL = All,
}
}

namespace cfg {
public enum BulletTypeEnum
{
    //子弹1
    //子弹的特点:
    //1.从天而降
    //2.有跨武将的距离
    //3.弹着点不确定，有分攻击和跟踪两种
    BulletTypeNormal1 = 1,
    /// <summary>
    /// BulletTypeNormalMax is 2, the same value as BulletTypeNormal2, so value 2 carries both
    /// names.
    /// </summary>
    BulletTypeNormalMax = 2,//普通子弹类型数量
    //子弹2
    //子弹的特点:
    //1.不是从天而降的距离我们是让子弹轨迹是一条水平滚落的衔线x
    //2.不跨武将
    //3.有追踪也有不追踪
    BulletTypeNormal2 = 2,
    //子弹从地面出现然后钻出地面
    //1.子弹和2类似
    BulletTypeNormal3 = 3,
    //子弹是激光
    BulletTypeNormal4 = 4,
    //子弹是从天而降的星星
    BulletTypeNormal5 = 5,
    //特效
    BulletTypeNormal6 = 6,
    /// <summary>
    /// Each underscore alias equals the bullet type with the same digit; for example, _3 is 3.
    /// </summary>
    _1 = BulletTypeNormal1, _2 = BulletTypeNormal2, _3 = BulletTypeNormal3, _4 = BulletTypeNormal4, _5 = BulletTypeNormal5, _6 = BulletTypeNormal6,
}
}

namespace cfg {
public enum EnumUseType {
    /// <summary>
    /// noUse is 0, so an unset value means the item cannot be used.
    /// </summary>
    noUse = 0,          // 非可使用道具
    addMoney = 1,       // 使用道具加货币
    useBox = 2,         // 使用宝箱
    useGift = 3,        // 使用礼包
}
}
