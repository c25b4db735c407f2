/// <summary>
/// Plain mutable holder of a source panel, several ids, a position and servant type, with no
/// behavior.
/// </summary>
public class HeroExchangeInfo2
{
    public FromWhichPanel FromPanel;

    public long ZhuJiangId;
    public long FuJiangId;

    public int CurHeroPosId;

    public long HeroId;

    public GameServer.Proto.Cfg.Servant.EnumServantType ServantType;
}
