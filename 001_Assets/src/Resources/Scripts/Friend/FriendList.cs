/*
 * Shows one friend entry in the UI and opens a friend-info view when its head icon is clicked.
 * Init stores the SFriend, looks up the child widgets, hooks the head click and ChatMgr's
 * OnSGetInfo event, then fills the labels and sprites. A click only sends a user-info request by
 * FriendID. The view opens later, when ChatMgr raises OnSGetInfo with a non-null reply. OnDestroy
 * removes both handlers.
 */
namespace Assets.Scripts.Friend
{
    using Assets.Scripts.Chat;
    using Assets.Scripts.UI;
    using cfg;
    using GameServer.Proto.Protocol.Chat;
    using GameServer.Proto.Protocol.Friends;
    using System;
    using UnityEngine;

    public class FriendList : MonoBehaviour
    {
        /// <summary>
        /// This is the only source for the displayed values and for the read-only properties, and
        /// it is assigned only in Init.
        /// </summary>
        private SFriend _friendInfo;
        private Transform _transform;
        private UISprite _zhuangTai;
        private UILabel _txtJiFenZhi;
        private UILabel _txtWanJiaName;
        private UILabel _txtZhanLiZhi;
        private UISprite _head;

        private void AddDelegate()
        {
            UIEventListener listener = UIEventListener.Get(this._head.gameObject);
            // Delegate.Combine appends to any existing onClick handlers instead of replacing them,
            // so other listeners on the head object keep firing.
            listener.onClick = (UIEventListener.VoidDelegate) Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(this.OnHeadClick));
            // The event keeps a reference to this component until RemoveDelegate unsubscribes it.
            Singleton<ChatMgr>.Instance.OnSGetInfo += new Action<SGetInfo>(this.OnGetInfo);
        }

        private void FindObj()
        {
            this._transform = base.transform;
            // Resets the scale to 1 and moves the row to its parent's origin.
            this._transform.localScale = Vector3.one;
            this._transform.localPosition = Vector3.zero;
            // Each lookup assumes a direct child with this exact name exists and carries the
            // requested component.
            this._txtWanJiaName = this._transform.FindChild("txt_WanJiaName").GetComponent<UILabel>();
            this._txtZhanLiZhi = this._transform.FindChild("txt_ZhanLiZhi").GetComponent<UILabel>();
            this._txtJiFenZhi = this._transform.FindChild("txt_JiFenZhi").GetComponent<UILabel>();
            this._zhuangTai = this._transform.FindChild("ZhuangTai").GetComponent<UISprite>();
            this._head = this._transform.FindChild("Head").GetComponent<UISprite>();
        }

        public void Init(SFriend info)
        {
            this._friendInfo = info;
            // Order matters: FindObj must fill the widget fields before AddDelegate and ShowFriend
            // read them.
            this.FindObj();
            this.AddDelegate();
            this.ShowFriend();
        }

        private void OnGetInfo(SGetInfo msg)
        {
            if (msg != null)
            {
                // The whole reply is passed to the view as its data.
                ViewManager.Ins.ShowView<UICheckFriendInfo>(-1, msg, false);
            }
        }

        private void OnHeadClick(GameObject go)
        {
            // This only sends the request; OnGetInfo opens the view when the reply event arrives.
            Singleton<ChatMgr>.Instance.GetUserInfo(this.FriendID);
        }

        public void OnDestroy()
        {
            // Init must have run first, because RemoveDelegate reads _head.
            this.RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            UIEventListener listener = UIEventListener.Get(this._head.gameObject);
            // A new delegate for the same instance method compares equal, so Delegate.Remove
            // detaches the one added in AddDelegate.
            listener.onClick = (UIEventListener.VoidDelegate) Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(this.OnHeadClick));
            Singleton<ChatMgr>.Instance.OnSGetInfo -= new Action<SGetInfo>(this.OnGetInfo);
        }

        private void ShowFriend()
        {
            this._txtWanJiaName.text = this._friendInfo.Name;
            this._txtZhanLiZhi.text = this._friendInfo.Power.ToString();
            this._txtJiFenZhi.text = this._friendInfo.JjcPoints.ToString();
            // The friend's Avatar id is looked up in AvatarCfg, and its IconUrl is used directly
            // as the sprite name.
            this._head.spriteName = CfgGenericity<AvatarCfg>.Get(this._friendInfo.Avatar).IconUrl;
            if (this._friendInfo.IsOnline)
            {
                this._zhuangTai.spriteName = "ZaiXian";
                this._transform.Find("BK").GetComponent<UISprite>().spriteName = "MeiXuanZhong";
            }
            else
            {
                this._zhuangTai.spriteName = "LiXian";
                // Only offline entries re-apply the head's current sprite through
                // View.SetUISpriteName, with the flags true and false.
                Assets.Scripts.UI.View.SetUISpriteName(this._head.gameObject, this._head.spriteName, true, false);
                this._transform.Find("BK").GetComponent<UISprite>().spriteName = "BuKeXuanZhong";
            }
        }

        public long FriendID
        {
            get
            {
                // This id is what OnHeadClick sends when it requests user info.
                return this._friendInfo.Id;
            }
        }

        public string FriendName
        {
            get
            {
                return this._friendInfo.Name;
            }
        }

        public int FriendZhanLi
        {
            get
            {
                return this._friendInfo.Power;
            }
        }

        public SFriend FriendInfo
        {
            get
            {
                return this._friendInfo;
            }
        }
    }
}
