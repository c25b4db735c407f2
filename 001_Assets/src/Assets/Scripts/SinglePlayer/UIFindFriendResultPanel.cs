/*
 * Shows the result of a friend lookup: the found player's icon and name, with a close button and
 * an add button. onShow expects an SFriend as its parameter; if it is null, it shows an error
 * alert and destroys the panel. The add button checks FriendMgr's friend list and
 * AllFriendsAskSort. An existing friend only gets a notice, an id found among the asks is agreed
 * to, and anyone else is sent a new request. The panel subscribes to FriendMgr's add and agree
 * replies in Awake and destroys itself when a reply reports success.
 */
using System;
using Assets.Scripts.Audio;
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;

public class UIFindFriendResultPanel : View
{
    private GameObject Root;
    private GameObject _btnClose;
    private GameObject _btnAdd;
    private GameObject _playerIcon;
    private GameObject _txtPlayerName;
    private long _friendID;
    private SFriend _friendInfo;


    protected override void Awake()
    {
        base.Awake();
        ViewManager.Ins.addView(this);
        Root = base.gameObject;
        _btnClose = Root.FindChildGameObject("buttonBkclose");
        _btnAdd = Root.FindChildGameObject("subd_button_Add/buttonBkLD");
        _playerIcon = Root.FindChildGameObject("subd_PlayerIcon");
        _txtPlayerName = Root.FindChildGameObject("txt_Name");
        EventResgit();
        AddButtonEvent();
    }

    protected override void onDestroy()
    {
        EventRemove();
    }

    protected override void onInit()
    {
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        base.onShow(param, childView);
        // Each show moves the panel another 20 units along negative z, for example from 0 to -20
        // and then to -40.
        base.transform.localPosition += new Vector3(0, 0, -20);
        // This is a direct cast, so a param that is not an SFriend throws InvalidCastException;
        // only null reaches the error branch.
        _friendInfo = (SFriend)param;
        if (_friendInfo == null)
        {
            AlertBox.Show("获取好友ID/信息出错",true);
            ViewManager.Ins.Destroy<UIFindFriendResultPanel>();
            return;
        }
        _friendID = _friendInfo.Id;
        ShowInformation(_friendInfo);
    }

    protected override void onHide(Type childView = null)
    {
        base.onHide(childView);
    }

    protected void EventResgit()
    {
        // Registered in Awake, before any show, so replies are handled for the panel's whole life
        // until EventRemove runs.
        Singleton<FriendMgr>.Instance.SAddFriendEvent += OnSAddFriend;
        Singleton<FriendMgr>.Instance.SAgreeFriendEvent += OnSAgreeFriend;
    }

    protected void EventRemove()
    {
        Singleton<FriendMgr>.Instance.SAddFriendEvent -= OnSAddFriend;
        Singleton<FriendMgr>.Instance.SAgreeFriendEvent -= OnSAgreeFriend;
    }

    //给按钮添加点击事件
    private void AddButtonEvent()
    {
        UIEventListener.Get(_btnClose).onClick = OnClickClose;
        UIEventListener.Get(_btnAdd).onClick = OnClickFriendAdd;
    }
    //在显示UI的时候给变量赋值
    private void ShowInformation(SFriend info)
    {
        FriendMgr.LoadFriendIcon(_playerIcon, info);
        _txtPlayerName.GetComponent<UILabel>().text = info.Name;
    }

    private void OnClickClose(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        // Handlers are removed before destroying; onDestroy removes them again, and for a standard
        // C# event removing an absent handler does nothing.
        EventRemove();
        ViewManager.GetInstance().Destroy<UIFindFriendResultPanel>();
    }

    private void OnClickFriendAdd(GameObject go)
    {
        // If the id is already a friend, only a notice is shown and no request is sent.
        SFriend friend = Singleton<FriendMgr>.Instance.AllFriends.Find(t => t.Id == _friendID);
        if (friend != null)
        {
            AlertBox.Show("对方已经是你好友",  0x36, 0x36, 0x36, 0xff);
            return;
        }
        // If the id is in AllFriendsAskSort, AgreeFriend(id, true) is called instead of AddFriend.
        SFriend fAskInfo = Singleton<FriendMgr>.Instance.AllFriendsAskSort.Find(t => t.Id == _friendID);
        if (fAskInfo != null)
        {
            Singleton<FriendMgr>.Instance.AgreeFriend(fAskInfo.Id, true);
            return;
        }
        Singleton<FriendMgr>.Instance.AddFriend(_friendID);
    }

    /// <summary>
    /// Any successful SAddFriend reply closes the panel; the reply is not matched against
    /// _friendID.
    /// </summary>
    private void OnSAddFriend(SAddFriend msg)
    {
        if (msg.Result)
        {
            AlertBox.Show("请求成功",  0x36, 0x36, 0x36, 0xff);
            ViewManager.Ins.Destroy<UIFindFriendResultPanel>();
        }
    }

    private void OnSAgreeFriend(SAgreeFriend msg)
    {
        // A non-null Details closes the panel with a success notice; a null one leaves the panel
        // open.
        if(msg.Details!=null)
        {
            AlertBox.Show("添加成功",  0x36, 0x36, 0x36, 0xff);
            ViewManager.Ins.Destroy<UIFindFriendResultPanel>();
        }
    }
}
