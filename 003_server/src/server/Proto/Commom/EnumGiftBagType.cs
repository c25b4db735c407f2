/*
 * Gift bag kinds: None is 0, and the two bags are 1 and 2.
 */
namespace GameServer.Proto.Commom
{
	public enum EnumGiftBagType
	{
		None,
		NewerGiftBag,
		FirstPayGiftBag,
	}
}
