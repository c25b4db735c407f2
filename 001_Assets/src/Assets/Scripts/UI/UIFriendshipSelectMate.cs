/*
 * Lists candidate mates from FriendShipMgr.GetMateList in a scroll grid and opens
 * UIFriendshipConfirm for the row the player taps. FindObjs cuts the grid down to one hidden
 * template child. ShowData rebuilds the rows from a fresh list on every show. Each row's name
 * holds its index into mListFriend, so OnClickItem can map a click back to the friend. A click is
 * refused with an alert when that friend is no longer in FriendMgr.AllFriends.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Friend;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using Assets.Scripts.FriendShipMgr;
using Assets.Scripts.MsgAlert;

public class UIFriendshipSelectMate : View
{
    private UIGrid      mGridItems;
    private UIScrollView mScrollView;
    private GameObject  mItemTemplate;
    /// <summary>
    /// Holds the list the current rows were built from. Row names index into it, so it may only be
    /// replaced together with a rebuild of the rows.
    /// </summary>
    private List<SFriend> mListFriend = new List<SFriend>();
    #region unity function
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }
    private void AddDelegate()
    {
    }
    private void RemoveDelegate()
    {
    }
    protected override void onDestroy()
    {
        RemoveDelegate();
    }
    #endregion

    #region UI event
    private void FindObjs()
    {
        mScrollView = transform.Find("scrollGrid_ZhaoDuiXiang").GetComponent<UIScrollView>();
        mGridItems = transform.Find("scrollGrid_ZhaoDuiXiang/Grid").GetComponent<UIGrid>();
        // Deletes children from the front until one remains, so the last child in the prefab
        // becomes the template. DestroyImmediate is needed here because a deferred Destroy would
        // leave childCount unchanged and loop forever.
        while (mGridItems.transform.childCount > 1)
        {
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        }
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        // Hidden so that ClearItems, which removes only active children, never deletes it.
        mItemTemplate.SetActive(false);
        UIEventListener.Get(transform.Find("btn_Close").gameObject).onClick = OnClickClose;
    }
    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIFriendshipSelectMate>();
    }
    #endregion

    #region interface
    protected override void onShow(object param = null, System.Type childView = null)
    {
        ShowData();
    }
    #endregion

    private void ShowData()
    {
        mListFriend = Singleton<FriendShipMgr>.Instance.GetMateList();

        ClearItems();
        for (int k = 0; k < mListFriend.Count; ++k)
        {
            var item = Instantiate(mItemTemplate) as GameObject;
            item.SetActive(true);
            // The index stored as the name is parsed back in OnClickItem; for example, the third
            // row is named "2" and maps to mListFriend[2].
            item.name = k.ToString();
            item.transform.parent = mGridItems.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            UIEventListener.Get(item).onClick = OnClickItem;

            var avatarCfg = cfg.CfgGenericity<cfg.AvatarCfg>.Get(mListFriend[k].Avatar);
            SetUISpriteName(item.transform.Find("MHeroIcon/PlayerIcon").gameObject, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
            item.transform.Find("MHeroIcon/PlayerIconTitle/txt_DengJi").GetComponent<UILabel>().text = string.Format("{0}", mListFriend[k].Level);
            item.transform.Find("MHeroIcon/PlayerIconTitle/txt_VIP").GetComponent<UILabel>().text = string.Format("{0}", mListFriend[k].VipLv);
            item.transform.Find("Name/txt_PpayerName").GetComponent<UILabel>().text = mListFriend[k].Name;
            // A Sex of true shows the male icon and false shows the female icon.
            item.transform.Find("MHeroIcon/XingBie/Man").gameObject.SetActive(mListFriend[k].Sex);
            item.transform.Find("MHeroIcon/XingBie/Woman").gameObject.SetActive(!mListFriend[k].Sex);
            item.transform.Find("ZDL/txt_ZhanDouLiShuZhi").GetComponent<UILabel>().text = mListFriend[k].Power.ToString();
            item.transform.Find("Name/txt_QiuHun").GetComponent<UILabel>().text = mListFriend[k].Sex ? "与他结盟！" : "与他结盟！";
        }
        // Reposition lays out the new children, and ResetPosition scrolls back to the start after
        // the rebuild.
        mGridItems.Reposition();
        mScrollView.ResetPosition();
    }

    private void OnClickItem(GameObject go)
    {
        int id = int.Parse(go.name);
        var info = mListFriend[id];
        // Checks the live friend list, since a mate shown in the grid may have stopped being a
        // friend after ShowData ran.
        var friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == info.Id);
        if (friend == null)
        {
            AlertBox.Show("对方已经不是你的好友，不能发送结盟请求", 0x36, 0x36, 0x36, 255);
            return;
        }
        // The friend's id is passed as the confirm panel's parameter.
        ViewManager.Ins.ShowView<UIFriendshipConfirm>(View.LAYER_ALERT, info.Id);
    }

    private void ClearItems()
    {
        // Active children are collected first and destroyed afterward, so the transform is not
        // changed while it is being enumerated.
        List<Transform> removeTs = new List<Transform>();
        foreach (Transform t in mGridItems.transform)
        {
            if (t.gameObject.activeSelf)
            {
                removeTs.Add(t);
            }
        }
        foreach (Transform t in removeTs)
        {
            DestroyImmediate(t.gameObject);
        }
    }
}
