/*
 * Purchase popup for a single shop item. Awake registers the view with the ViewManager, caches the
 * icon, name, description, quantity and price widgets under the QB node, and binds the close,
 * quantity minus/plus, max and buy buttons. onShow calls ShowData, and onDestroy calls
 * RemoveDelegate, which pairs with the AddDelegate call made in Awake.
 */
using cfg;
using GameServer.Proto;
using UnityEngine;
using Assets.Scripts.UI;

public partial class UIShopBuyCristal : Assets.Scripts.UI.View {

	private UISprite mSpriteRightIcon;              //右侧头像
	private UILabel mLabelRightName;                //右侧名字
	private UILabel mLabelRightDesc;                //右侧描述
	private UILabel mLabelRightBuyNum;              //右侧购买数量
	private UISprite mSpriteRightCurrencyType;      //右侧价格标签图标
	private UILabel mLabelRihgtPrice;               //右侧总价

	protected override void Awake () {
		
		base.Awake ();
		
		// The view registers itself with the ViewManager before the widget lookups run.
		ViewManager.GetInstance ().addView (this);
		
		FindObjs ();
		AddDelegate ();
	}
	
	protected override void onDestroy () {
		RemoveDelegate ();
	}
	
	private void FindObjs () {
		//right find
		mSpriteRightIcon = transform.Find ("QB/Up/GoodsIcon/GoodsIcon").GetComponent<UISprite> ();
		mLabelRightName = transform.Find ("QB/Up/txt_Name").GetComponent<UILabel> ();
		mLabelRightDesc = transform.Find ("QB/Mid/txt_JieSao").GetComponent<UILabel> ();
		// These path strings, including their embedded spaces, must match the child object names
		// exactly. Otherwise Transform.Find returns null and the GetComponent call throws.
		mLabelRightBuyNum = transform.Find ("QB/Mid1/ZengJia/txt_Number ").GetComponent<UILabel> ();
		mSpriteRightCurrencyType = transform.Find ("QB/Low/JiGe2 /ZuanShilIcon").GetComponent<UISprite> ();
		mLabelRihgtPrice = transform.Find ("QB/Low/JiGe2 /txt_ShuZhi").GetComponent<UILabel> ();
		
		//关闭按钮
		UIEventListener.Get (transform.Find ("BJ/bnt_close ").gameObject).onClick = OnClickClose;
		
		//数量减少
		UIEventListener.Get (transform.Find ("QB/Mid1/ZengJia/bnt_minus").gameObject).onClick = OnClickNumMinus;
		
		//数量增加
		UIEventListener.Get (transform.Find ("QB/Mid1/ZengJia/bnt_add").gameObject).onClick = OnClickNumAdd;
		
		//最大数量
		UIEventListener.Get (transform.Find ("QB/Mid1/bnt_Max/txt_max").gameObject).onClick = OnClickMaxNum;
		
		//购买按钮
		UIEventListener.Get (transform.Find ("QB/Low/bnt_GouMai/txt_GouMai").gameObject).onClick = OnClickBuy;
	}
	
	private void AddDelegate () {
	}
	
	private void RemoveDelegate () {
	}
	
	private void OnClose (GameObject go) {

	}
	
	protected override void onShow (object param = null, System.Type childView = null) {
		ShowData ();
	}
	
	private void ShowData () {
		
	}

}
