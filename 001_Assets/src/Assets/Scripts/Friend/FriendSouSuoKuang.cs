/*
 * Fills one friend search result entry from an SSearchFriend reply and handles its apply and
 * cancel buttons. Init must be called first: it stores the reply, looks up the child widgets,
 * binds both buttons and fills in the avatar, name, power and arena points. Applying sends a
 * friend request through FriendMgr, hides the entry and opens a TiShiKuangPanel notice. Cancelling
 * only hides the entry.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol.Friends;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Friend
{
    public class FriendSouSuoKuang : MonoBehaviour
    {
        private Transform _transform = null;
        private GameObject _ibtnShenQing = null;
        private GameObject _ibtnQuXiao = null;
        private GameObject _friendObj = null;
        private UISprite _head = null;
        private UILabel _txtWanJiaName;
        private UILabel _txtZhanLiZhi;
        private UILabel _txtJiFenZhi;

        private SSearchFriend _friendInfo = null;

        /// <summary>
        /// Child paths are fixed. If a child is missing, FindChild returns null and the following
        /// .gameObject or GetComponent call throws.
        /// </summary>
        private void FindObj()
        {
            this._transform = base.transform;
            this._ibtnShenQing = this._transform.FindChild("ibtn_ShenQing").gameObject;
            this._ibtnQuXiao = this._transform.FindChild("ibtn_QuXiao").gameObject;
            this._friendObj = this._transform.FindChild("Friend").gameObject;
            this._head = _friendObj.transform.FindChild("Head").GetComponent<UISprite>();
            this._txtWanJiaName = this._friendObj.transform.FindChild("txt_WanJiaName").GetComponent<UILabel>();
            this._txtZhanLiZhi = this._friendObj.transform.FindChild("txt_ZhanLiZhi").GetComponent<UILabel>();
            this._txtJiFenZhi = this._friendObj.transform.FindChild("txt_JiFenZhi").GetComponent<UILabel>();
        }

        /// <summary>
        /// Order matters: FindObj must run before AddDelegate and ShowFriendInfo, because both use
        /// the fields it sets.
        /// </summary>
        public void Init(SSearchFriend info)
        {
            this._friendInfo = info;
            FindObj();
            AddDelegate();
            this.ShowFriendInfo();
        }

        private void ShowFriendInfo()
        {
            // Only the sprite name is changed, not the atlas, so the icon must exist in the atlas
            // the sprite already uses.
            this._head.spriteName = CfgGenericity<AvatarCfg>.Get(this._friendInfo.Friend.Avatar).IconUrl;
            this._txtWanJiaName.text = this._friendInfo.Friend.Name;
            this._txtZhanLiZhi.text = this._friendInfo.Friend.Power.ToString();
            this._txtJiFenZhi.text = this._friendInfo.Friend.JjcPoints.ToString();
        }

        private void OnShenQingClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // The request is sent by friend id, and the entry hides right away without waiting for
            // a server reply.
            Singleton<FriendMgr>.Instance.AddFriend(_friendInfo.Friend.Id);
            this.gameObject.SetActive(false);

            TiShiKuangContext context = new TiShiKuangContext();

            context.ShuoMing = Utils.GetString(14206);

            // The notice gets an explanation string and an empty list of tips.
            context.TiShisList = new List<TiShiKuangContext.TiShi>();

            ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, context);

            // OnDestroy is called directly here; the GameObject is only deactivated, not
            // destroyed.
            OnDestroy();
        }

        private void OnQuXiaoClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            this.gameObject.SetActive(false);
            OnDestroy();
        }

        /// <summary>
        /// Each button is bound through AttachButtonAnimation with a one-item list that holds its
        /// click handler.
        /// </summary>
        private void AddDelegate()
        {
            List<EventDelegate> list = new List<EventDelegate>();
            list.Add(new EventDelegate(OnShenQingClick));
            _ibtnShenQing.AttachButtonAnimation(list);

            List<EventDelegate> list2 = new List<EventDelegate>();
            list2.Add(new EventDelegate(OnQuXiaoClick));
            _ibtnQuXiao.AttachButtonAnimation(list2);
        }

        public void OnDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {
            List<EventDelegate> list = new List<EventDelegate>();
            list.Remove(new EventDelegate(OnShenQingClick));
            List<EventDelegate> list2 = new List<EventDelegate>();
            list2.Remove(new EventDelegate(OnQuXiaoClick));
        }
    }
}
