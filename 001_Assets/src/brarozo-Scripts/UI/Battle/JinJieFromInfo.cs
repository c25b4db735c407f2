using UnityEngine;
using GameServer.Proto;


class JinJieFromInfo
{
    public JinJieFrom WhichPanel;
    public HeroInfo WuJiangInfo;
    public int HeroNum;
}
