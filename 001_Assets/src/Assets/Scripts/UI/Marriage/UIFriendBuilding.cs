/*
 * A menu screen with three buttons: Friends, Wedding and League. Only the Friends button opens
 * another screen; the other two show a "not open yet" alert. A red dot on Friends shows whether
 * any friend requests are waiting.
 */
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using UI = Assets.Scripts.UI;

public class UIFriendBuilding : UI.View
{
	private GameObject _friendRedDot;
    protected override void Awake()
    {
        base.Awake();
        // The view registers itself with ViewManager before it looks up children and wires its
        // clicks.
        ViewManager.GetInstance().addView(this);
		AddComponentIfNotExist<UITitlePanel>(gameObject);
        FindObjs();
		AddDelegate();

        gameObject.AddComponent<UIMask>();
    }

    void AddDelegate()
    {
    }

    void RemoveDelegate()
    {
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }
   
    void FindObjs()
    {
		_friendRedDot = PublicFunExt.FindChildGameObject(gameObject, "Obj/btn_Friends/RedDot");
		UIEventListener.Get(transform.Find("Obj/btn_Friends").gameObject).onClick = OnClickFriend;
		UIEventListener.Get(transform.Find("Obj/btn_Wedding").gameObject).onClick = OnClickWeddingHall;
		UIEventListener.Get(transform.Find("Obj/btn_League").gameObject).onClick = OnClickLeague;
		UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;
    }
    protected override void onShow(object param = null, System.Type childView = null)
    {
		ShowData();
    }

    private void ShowData()
    {
		// The red dot is set only when the view is shown, from the count in
		// FriendMgr.AllFriendsAskSort. It does not change while the view stays open.
		_friendRedDot.SetActive(FriendMgr.Instance.AllFriendsAskSort.Count > 0);
    }
    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIFriendBuilding>();
    }
    private void OnClickLeague(GameObject go)
    {
        AlertBox.Show("暂未开放，敬请期待");
    }

    private void OnClickWeddingHall(GameObject go)
    {
        AlertBox.Show("暂未开放，敬请期待");
    }

    private void OnClickFriend(GameObject go)
    {
        // The friend panel is opened first. This view is then destroyed and the main UI hidden.
        ViewManager.Ins.ShowView<UIFriendMainPanel>();
        ViewManager.Ins.Destroy<UIFriendBuilding>();
        ViewManager.Ins.HideView<MainUIPanel>();
    }
}
