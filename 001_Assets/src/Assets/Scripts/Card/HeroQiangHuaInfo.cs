/// <summary>
/// Carries what the hero strengthening panel needs to open: the screen it was opened from, which
/// decides where closing returns to; the hero's info; the starting tab as a HeroQiangHuaType value;
/// and a formation slot number.
/// </summary>
public enum FromWhichPanel
{
    None = -1,
    ShangZhenPanel = 0,       //从“上阵界面”进入强化界面
    WuJiangPanel = 1,         //从“武将界面”进入强化界面
    HeroInfoPanel = 2,        //從buff詳情】進入強化界面
    FuJiangPanel = 3,         //从“副将更换界面”进入强化界面     
    BackpackPanel = 4,        //從“背包進入”進入強化界面
    //其他界面
    MainUIPanel, KuangChangPanel, GuanQiaJieMianPanel, BattleResultPanel, BuZhenJieMianPanel, UIShop, LeagueHeroRentPanel, UIMarriageLevelConfirm, TelvarelJiChangPanel, BackpackEquipPanel, BackpackDNAPanel, UIShopMilitary, UIMarriageConfirm, UILeagueMyPanel, UIFriendshipSendGift, UIFriendshipLevelConfirm, UIFriendshipConfirm, SettingMainPanel, HeroCell, EquipmentInfoPanel, DrunkeryCell,
    /// <summary>
    /// Alias with the same value as BuZhenJieMianPanel, so the two names compare equal.
    /// </summary>
    BuZhenJieMainPanel = BuZhenJieMianPanel,
}

//强化界面的页签 (WhichTab)
public enum HeroQiangHuaType
{
    ShengJi = 1,    //升级
    JinJie = 2,     //进阶
    FuJiang = 3,    //副将
}

public class HeroQiangHuaInfo
{
    public FromWhichPanel FromWhich;
    
    public HeroInfo BaseInfo;
    /// <summary>
    /// Holds a HeroQiangHuaType value as an int. Tab clicks overwrite it.
    /// </summary>
    public int WhichTab;
    public int HeroNum;

    public HeroInfo ZhuInfo;
}
