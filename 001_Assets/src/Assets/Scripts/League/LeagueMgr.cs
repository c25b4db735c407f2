/*
 * Singleton for league war logic, reached through Singleton<LeagueWarMgr>; Init has an empty body.
 */
using GameServer.Proto;
using static Assets.Scripts.Public.Utils;
using cfg;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using GameServer.Proto.Commom;

public class LeagueWarMgr : Singleton<LeagueWarMgr>
{
    public void Init()
    {
    }


}
