public enum FromWhichPanel
{
    None = -1,
    ShangZhenPanel = 0,       //从“上阵界面”进入强化界面
    WuJiangPanel = 1,         //从“武将界面”进入强化界面
    HeroInfoPanel = 2,        //從buff詳情】進入強化界面
    FuJiangPanel = 3,         //从“副将更换界面”进入强化界面     
    BackpackPanel = 4,        //從“背包進入”進入強化界面
    MainUIPanel = 5,
    BattleResultPanel = 6,
    GuanQiaJieMianPanel = 7,
    KuangChangPanel = 8,
    BuZhenJieMianPanel = 9,
    LeagueHeroRentPanel = 10,
    UIShop = 11,
    TelvarelJiChangPanel = 12,
    BackpackDNAPanel = 13,
    BackpackEquipPanel = 14,
    DrunkeryCell = 15,
    EquipmentInfoPanel = 16,
    HeroCell = 17,
    SettingMainPanel = 18,
    UIFriendshipConfirm = 19,
    UIFriendshipLevelConfirm = 20,
    UIFriendshipSendGift = 21,
    UILeagueMyPanel = 22,
    UIMarriageConfirm = 23,
    UIMarriageLevelConfirm = 24,
    UIShopMilitary = 25,
    BuZhenJieMainPanel = BuZhenJieMianPanel,
}

public class HeroQiangHuaInfo
{
    public FromWhichPanel FromWhich;
    
    public HeroInfo BaseInfo;
    public int WhichTab;
    public int HeroNum;

    public HeroInfo ZhuInfo;
}
