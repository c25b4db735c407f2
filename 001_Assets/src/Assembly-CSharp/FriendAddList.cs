using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Audio;
using Assets.Scripts.Friend;

using GameServer.Proto.Protocol.Friends;
using Assets.Scripts.Public;
using cfg;

public class FriendAddList : MonoBehaviour
{
    private Transform _transform;
    private SFriend _friendInfo;
    private UILabel _txtWanJiaName;
    private UILabel _txtZhanLiZhi;
    private UILabel _txtJiFenZhi;
    private UISprite _head;
    private GameObject _consent;
    private GameObject _Refuse;
    private FriendAddPanel _friendAddPanel;

    /// <summary>
    /// 控件初始化
    /// </summary>
    void FindObj()
    {
        _transform = transform;
        _transform.localScale = Vector3.one;
        _transform.localPosition = Vector3.zero;
        _txtWanJiaName = _transform.Find("txt_WanJiaName").GetComponent<UILabel>();
        _txtZhanLiZhi = _transform.Find("txt_ZhanLiZhi").GetComponent<UILabel>();
        _txtJiFenZhi = _transform.Find("txt_JifenZhi").GetComponent<UILabel>();
        _head = _transform.Find("Head").GetComponent<UISprite>();
        _consent = _transform.Find("ibtn_TongYi").gameObject;
        _Refuse = _transform.Find("ibtn_JuJue").gameObject;
        _friendAddPanel = _transform.parent.parent.parent.GetComponent<FriendAddPanel>();
    }

    /// <summary>
    /// 初始化display
    /// </summary>
    /// <param name="info"></param>
    public void Init(SFriend info)
    {
        _friendInfo = info;
        FindObj();
        AddDelegate();
        ShowFriendAddList();
    }
    /// <summary>
    /// 数据显示初始化
    /// </summary>
    private void ShowFriendAddList()
    {
         _txtWanJiaName.text = _friendInfo.Name;
        _txtZhanLiZhi.text = _friendInfo.Power.ToString();
        _txtJiFenZhi.text = _friendInfo.JjcPoints.ToString();
        _head.spriteName = CfgGenericity<AvatarCfg>.Get(_friendInfo.Avatar).IconUrl;


    }

    #region 按钮控制

    /// <summary>
    /// 同意添加好友按钮点击
    /// </summary>
    void OnConsentClick()
    {
        AudioMgr.Instance.PlayClickButton();
        FriendMgr.Instance.AgreeFriend(_friendInfo.Id, true);
    }

    /// <summary>
    /// 拒绝添加好友按钮点击
    /// </summary>
    void OnRefuseClick()
    {
        AudioMgr.Instance.PlayClickButton();
        FriendMgr.Instance.AgreeFriend(_friendInfo.Id, false);
    }
    //回包消息
    void OnAgreeFriend(SAgreeFriend mgr)
    {
        OnDestroy();
        _friendAddPanel.OnDestroy();
        _friendAddPanel.Init();
    }
    #endregion

    /// <summary>
    /// 添加事件监听
    /// </summary>
    void AddDelegate()
    {
        List<EventDelegate> onRefuseClickCallback = new List<EventDelegate>();
        onRefuseClickCallback.Add(new EventDelegate(OnRefuseClick));
                PublicFunExt.AttachButtonAnimation(_Refuse, onRefuseClickCallback);
                List<EventDelegate> onConsentClickCallback = new List<EventDelegate>();
                onConsentClickCallback.Add(new EventDelegate(OnConsentClick));
                PublicFunExt.AttachButtonAnimation(_consent, onConsentClickCallback);
        FriendMgr.Instance.SAgreeFriendEvent += OnAgreeFriend;
    }

    /// <summary>
    /// 卸载 无用的物体
    /// </summary>
    public void OnDestroy()
    {
        RemoveDelegate();
    }

    /// <summary>
    /// 移除事件监听
    /// </summary>
    void RemoveDelegate()
    {
    List<EventDelegate> onRefuseClickCallback = new List<EventDelegate>();
        onRefuseClickCallback.Remove(new EventDelegate(OnRefuseClick));
        List<EventDelegate> onConsentClickCallback = new List<EventDelegate>();
        onConsentClickCallback.Remove(new EventDelegate(OnConsentClick));
        FriendMgr.Instance.SAgreeFriendEvent -= OnAgreeFriend;
    }
}
