/*
 * Button handlers for the crystal purchase view. Every count change goes through SetBuyNum, which
 * clamps to 1..99 and refreshes the label, so 0 becomes 1 and 100 becomes 99. Buy opens
 * UIShopBuyCurrency for crystals and then destroys this view.
 */
using Assets.Scripts.UI;
using UnityEngine;

//购买水晶界面的按钮：数量增减、最大数量、购买(转到货币购买界面，那里检查花费)、关闭
public partial class UIShopBuyCristal
{
	private const int MaxBuyNum = 99;
	private int mBuyNum = 1;

	private void OnClickClose (GameObject go) {
		ViewManager.Ins.Destroy<UIShopBuyCristal> ();
	}

	private void OnClickNumMinus (GameObject go) {
		SetBuyNum (mBuyNum - 1);
	}

	private void OnClickNumAdd (GameObject go) {
		SetBuyNum (mBuyNum + 1);
	}

	private void OnClickMaxNum (GameObject go) {
		SetBuyNum (MaxBuyNum);
	}

	private void OnClickBuy (GameObject go) {
		ViewManager.Ins.ShowView<UIShopBuyCurrency> (500, UIShopBuyCurrency.CurrencyType.Crystal);
		ViewManager.Ins.Destroy<UIShopBuyCristal> ();
	}

	private void SetBuyNum (int num) {
		mBuyNum = Mathf.Clamp (num, 1, MaxBuyNum);
		mLabelRightBuyNum.text = mBuyNum.ToString ();
	}
}
