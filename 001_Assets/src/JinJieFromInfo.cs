/*
 * Plain data holder grouping a FromWhichPanel value, a HeroInfo and an integer count.
 */
using UnityEngine;
using GameServer.Proto;
using JinJieFrom = FromWhichPanel;


class JinJieFromInfo
{
    public JinJieFrom WhichPanel;
    public HeroInfo WuJiangInfo;
    public int HeroNum;
}
