/*
 * Pairs a HeroInfo with two flags, IsGotoBattle and IsValidSelect.
 */
using UnityEngine;

public class CardBattleInfo
{
    public HeroInfo CardInfo;
    public bool IsGotoBattle;
	public bool IsValidSelect;
}
