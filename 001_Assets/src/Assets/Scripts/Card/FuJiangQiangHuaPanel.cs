using Assets.Scripts.Card;
using Assets.Scripts.Dungeon;
using cfg;
using GameServer.Proto.Protocol.Servant;
using Assets.Scripts.Audio;
using UnityEngine;

/// <summary>
/// 副将强化面板
/// </summary>
public class FuJiangQiangHuaPanel : HeroQiangHuaPanel
{
}
