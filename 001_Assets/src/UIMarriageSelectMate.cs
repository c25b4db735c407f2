/*
 * Shows a scrolling list of marriage candidates from MarriageMgr.GetMateList and opens the
 * marriage confirmation for the one clicked. Rows are clones of a hidden template, each named by
 * its index into mListFriend. OnClickItem parses that name back to find the friend and checks that
 * the friend is still in FriendMgr's list. It then shows UIMarriageConfirm with the friend's id,
 * or an alert.
 */
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Friends;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMarriageSelectMate : View
{
    private UIGrid mGridItems;
    private UIScrollView mScrollView;
    private GameObject mItemTemplate;
    /// <summary>
    /// Snapshot from the last ShowData call. Row names index into it, so it must stay in step with
    /// the rows on screen.
    /// </summary>
    private List<SFriend> mListFriend = new List<SFriend>();

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        this.FindObjs();
        this.AddDelegate();
        base.gameObject.AddComponent<UIMask>();
    }

    private void AddDelegate()
    {
    }

    private void RemoveDelegate()
    {
    }

    protected override void onDestroy()
    {
        this.RemoveDelegate();
    }

    private void FindObjs()
    {
        this.mScrollView = ((Component) base.transform.Find("scrollGrid_ZhaoDuiXiang")).GetComponent<UIScrollView>();
        this.mGridItems = ((Component) base.transform.Find("scrollGrid_ZhaoDuiXiang/Grid")).GetComponent<UIGrid>();
        // Leaves only one grid child, which becomes the hidden row template.
        while (((Component)this.mGridItems).transform.childCount > 1)
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object) ((Component) ((Component) this.mGridItems).transform.GetChild(0)).gameObject);
        this.mItemTemplate = ((Component) this.mGridItems.GetChild(0)).gameObject;
        this.mItemTemplate.SetActive(false);
        // The close button simply destroys this view through ViewManager.
        UIEventListener.Get(((Component) base.transform.Find("btn_Close")).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickClose);
    }

    private void OnClickClose(GameObject go)
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIMarriageSelectMate>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        this.ShowData();
    }

    private void ShowData()
    {
        // The snapshot is replaced before the rows are rebuilt, so the new row indices match it.
        this.mListFriend = Singleton<Assets.Scripts.MarriageMgr.MarriageMgr>.Instance.GetMateList();
        // Removes only active rows, so the inactive template survives and can be cloned again.
        this.ClearItems();
        for (int index = 0; index < this.mListFriend.Count; ++index)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate((UnityEngine.Object) this.mItemTemplate) as GameObject;
            gameObject.SetActive(true);
            ((UnityEngine.Object) gameObject).name = index.ToString();
            gameObject.transform.parent = ((Component) this.mGridItems).transform;
            gameObject.transform.localPosition = UnityEngine.Vector3.zero;
            gameObject.transform.localScale = UnityEngine.Vector3.one;
            // Every row shares one click handler and is told apart only by its name.
            UIEventListener.Get(gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickItem);
            // Avatar is a config id, and its AvatarCfg supplies the atlas and icon names for the
            // portrait.
            cfg.AvatarCfg avatarCfg = cfg.CfgGenericity<cfg.AvatarCfg>.Get(this.mListFriend[index].Avatar);
            Assets.Scripts.UI.View.SetUISpriteName(((Component) gameObject.transform.Find("MHeroIcon/PlayerIcon")).gameObject, avatarCfg.AtlasUrl, avatarCfg.IconUrl, false, false);
            ((Component) gameObject.transform.Find("MHeroIcon/PlayerIconTitle/txt_DengJi")).GetComponent<UILabel>().text = string.Format("{0}", (object) this.mListFriend[index].Level);
            ((Component) gameObject.transform.Find("MHeroIcon/PlayerIconTitle/txt_VIP")).GetComponent<UILabel>().text = string.Format("{0}", (object) this.mListFriend[index].VipLv);
            ((Component) gameObject.transform.Find("Name/txt_PpayerName")).GetComponent<UILabel>().text = this.mListFriend[index].Name;
            ((Component) gameObject.transform.Find("MHeroIcon/XingBie/Man")).gameObject.SetActive(this.mListFriend[index].Sex);
            ((Component) gameObject.transform.Find("MHeroIcon/XingBie/Woman")).gameObject.SetActive(!this.mListFriend[index].Sex);
            ((Component) gameObject.transform.Find("ZDL/txt_ZhanDouLiShuZhi")).GetComponent<UILabel>().text = this.mListFriend[index].Power.ToString();
            ((Component) gameObject.transform.Find("Name/txt_QiuHun")).GetComponent<UILabel>().text = this.mListFriend[index].Sex ? "向她求婚！" : "向他求婚！";
        }
        this.mGridItems.Reposition();
        // Resets the scroll view after the grid is rebuilt, so the list starts from its initial
        // position.
        this.mScrollView.ResetPosition();
    }

    private void OnClickItem(GameObject go)
    {
        // int.Parse throws on a name that is not an integer. Rows built in ShowData always carry
        // their index.
        int index = int.Parse(((UnityEngine.Object) go).name);
        SFriend inParam = this.mListFriend[index];
        // The candidate may have been removed as a friend since the list was built, so the current
        // friend list is checked again. A miss shows an alert, and a match opens UIMarriageConfirm
        // on the alert layer with the friend's id.
        if (Enumerable.FirstOrDefault<SFriend>((IEnumerable<SFriend>) Singleton<Assets.Scripts.Friend.FriendMgr>.Instance.AllFriends, (Func<SFriend, bool>) (s => s.Id == inParam.Id)) == null)
            Assets.Scripts.MsgAlert.AlertBox.Show("对方已经不是你的好友，不能发送结婚请求", (byte) 54, (byte) 54, (byte) 54, byte.MaxValue);
        else
            Assets.Scripts.UI.ViewManager.Ins.ShowView<UIMarriageConfirm>(Assets.Scripts.UI.View.LAYER_ALERT, (object) inParam.Id, false);
    }

    private void ClearItems()
    {
        List<Transform> transformList = new List<Transform>();
        foreach (Transform transform in ((Component) this.mGridItems).transform)
        {
            // Only active children are removed, so the inactive template is kept.
            if (((Component) transform).gameObject.activeSelf)
                transformList.Add(transform);
        }
        foreach (Transform transform in transformList)
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object) ((Component) transform).gameObject);
    }
}
