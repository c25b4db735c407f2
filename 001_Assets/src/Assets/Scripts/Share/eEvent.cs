/// <summary>
/// EventCenter 的事件键
/// </summary>
public enum eEvent
{
    /// <summary>
    /// None is zero, the default value of any unset eEvent field.
    /// </summary>
    None = 0,
    LevelChange = 1,
    ExpChange = 2,
    EnergyChange = 3,
    CrystalChange = 4,
    DiamondChange = 5,
    HeroSkillFull = 6,
    BattleEnd = 7,
    OnSaveFinishGroupToSever = 8,
}
