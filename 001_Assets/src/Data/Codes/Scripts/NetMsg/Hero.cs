/*
 * Declares hero and card messages. Each of the three card operations pairs a request with a reply
 * one code apart: ShengJi 10292/10293, ShengPin 10294/10295 and FenJie 10296/10297.
 */
namespace Assets.Scripts.NetMsg.Hero
{
    public class CCardFenJie : MsgEx<GameServer.Proto.Protocol.CCardFenJie> { public CCardFenJie() { _type = 10296; } }
    public class CCardShengJi : MsgEx<GameServer.Proto.Protocol.CCardShengJi> { public CCardShengJi() { _type = 10292; } }
    public class CCardShengPin : MsgEx<GameServer.Proto.Protocol.CCardShengPin> { public CCardShengPin() { _type = 10294; } }
    /// <summary>
    /// SAddHero 10300 and SUpdateRoleCards 10301 follow the card block as S-only messages.
    /// </summary>
    public class SAddHero: MsgEx<GameServer.Proto.Protocol.SAddHero> { public SAddHero() { _type = 10300; } }
    /// <summary>
    /// SAllHeroes at 10372 directly follows the SetHero pair 10370/10371 declared with the
    /// formation messages, and SHeroEquipsChange 10251 sits next to STroopChange 10252, so codes
    /// are not grouped by file.
    /// </summary>
    public class SAllHeroes : MsgEx<GameServer.Proto.Protocol.SAllHeroes> { public SAllHeroes() { _type = 10372; } }
    public class SCardFenJie : MsgEx<GameServer.Proto.Protocol.SCardFenJie> { public SCardFenJie() { _type = 10297; } }
    public class SCardShengJi : MsgEx<GameServer.Proto.Protocol.SCardShengJi> { public SCardShengJi() { _type = 10293; } }
    public class SCardShengPin : MsgEx<GameServer.Proto.Protocol.SCardShengPin> { public SCardShengPin() { _type = 10295; } }
    public class SHeroEquipsChange : MsgEx<GameServer.Proto.Protocol.SHeroEquipsChange> { public SHeroEquipsChange() { _type = 10251; } }
    public class SUpdateRoleCards : MsgEx<GameServer.Proto.Protocol.SUpdateRoleCards> { public SUpdateRoleCards() { _type = 10301; } }
}
