using GameServer.Proto;
using Assets.Scripts.Proto;
using static Assets.Scripts.Public.Utils;
using cfg;
using Assets.Scripts.Role;
using Assets.Scripts.Item;
using Assets.Scripts.Item.Archive;
using Assets.Scripts.Battle.BattleData;
using Assets.Scripts.Battle.BattleUtils;
using Assets.Scripts.Hero;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using Assets.Scripts.Multiplayer;
using Assets.Scripts.Multiplayer.Protocol.P2P;
using GameServer.Proto.Commom;
using Assets.Scripts.Const;

public class LeagueWarMgr : Singleton<LeagueWarMgr>
{
    public void Init()
    {
    }


}
