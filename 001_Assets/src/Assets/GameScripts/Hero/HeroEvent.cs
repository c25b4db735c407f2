/*
 * Static callbacks for hero property changes and newly obtained heroes.
 */
using System;

/// <summary>
/// 武将事件：属性变化、获得新武将
/// </summary>
public static class HeroEvent
{
    public static Action<HeroInfo> heroPropsChanged;
    public static Action<HeroInfo> addHero;
}
