/*
 * Plain data holder pairing a config id with a HuiZhangGoodsType.
 */
namespace Assets.Scripts.JJC
{
	public class JjcHuiZhangExchangeContext
	{
		public int CfgId;
		public cfg.HuiZhangGoodsType GoodsType;
	}
}
