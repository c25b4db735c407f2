using UnityEngine;
using Assets.Scripts.Public;
using GameServer.Proto.Protocol.Friends;
using System.Collections.Generic;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using Assets.Scripts.Role;

using System;

namespace Assets.Scripts.Friend
{
    public class FriendAddPanel : MonoBehaviour
    {
        private Transform _transform;
        private GameObject _txtHaoYouShu;
        private GameObject _friendAddList;
        private GameObject _ibtnQuanBuTongYi;
        private GameObject _ibtnQuanBuJuJue;
        private GameObject _ibtnSouSuo;
        private UIInput _txtSouSuoInput;
        private GameObject _souSuoKuangObj;
        private GameObject _grid;
        private GameObject _mFriendAdd;
        TiShiKuangContext _context = new TiShiKuangContext();

        /// <summary>
        /// 控件初始化
        /// </summary>
        void FindObj()
        {
            _transform = transform;
            _txtHaoYouShu = _transform.FindChild("FriendCount/txt_HaoYouShu").gameObject;
            _friendAddList = _transform.FindChild("FriendAddList").gameObject;
            _ibtnQuanBuTongYi = _transform.FindChild("ibtn_QuanBuTongYi").gameObject;
            _ibtnQuanBuJuJue = _transform.FindChild("ibtn_QuanBuJuJue").gameObject;
            _ibtnSouSuo = _transform.FindChild("ibtn_SouSuo").gameObject;
            _txtSouSuoInput = _transform.FindChild("txt_ID").GetComponent<UIInput>();
            _souSuoKuangObj = _transform.FindChild("SouSuoJieMian").gameObject;
            _souSuoKuangObj.AddComponent<FriendSouSuoKuang>();
            _grid = _transform.FindChild("FriendAddList/Grid").gameObject;
            _mFriendAdd = Resources.Load("UI/FriendAdd") as GameObject;
        }

        /// <summary>
        /// 初始化FriendAddPanel
        /// </summary>
        public void Init()
        {
            FindObj();
            AddDelegate();
            ShowFriendCount();
            ShowFriendAddList();
            ButtonChange();
        }

        /// <summary>
        /// 显示好友数量
        /// </summary>
        private void ShowFriendCount()
        {
            int num = FriendMgr.Instance.AllFriends.Count;
            int max = FriendMgr.Instance.FriendsMax;
            _txtHaoYouShu.GetComponent<UILabel>().text = num + "/" + max;
        }

        /// <summary>
        /// 显示好友添加列表
        /// </summary>
        private void ShowFriendAddList()
        {
            UIGrid gridList = _grid.GetComponent<UIGrid>();
            gridList.sorting = UIGrid.Sorting.Vertical;
            View.DestroyAllChildren(gridList.gameObject);

            foreach (SFriend friend in Singleton<FriendMgr>.Instance.AllFriendsAsk)
            {
                var activeMail = Instantiate(_mFriendAdd) as GameObject;
                if (activeMail != null)
                {
                    gridList.AddChild(activeMail.transform);
                    FriendAddList addList = activeMail.AddComponent<FriendAddList>();
                    addList.Init(friend);
                }
            }
            gridList.Reposition();
        }

        private void ButtonChange()
        {
            UIButton agree = _ibtnQuanBuTongYi.GetComponent<UIButton>();
            UIButton refuse = _ibtnQuanBuJuJue.GetComponent<UIButton>();
            if (Singleton<FriendMgr>.Instance.AllFriendsAsk.Count > 0)
            {
                agree.isEnabled = true;
                refuse.isEnabled = true;
                agree.normalSprite = "ibtn_QuanBuTongYi_hover";
                refuse.normalSprite = "ibtn_QuanBuJuJue_hover";
            }
            else
            {
                agree.isEnabled = false;
                refuse.isEnabled = false;
            }
        }
        #region 按钮控制

        /// <summary>
        /// 全部同意按钮点击
        /// </summary>
        void OnConsentAllClick()
        {
            AudioMgr.Instance.PlayClickButton();
            List<long> friendList = new List<long>();
            foreach (SFriend friend in Singleton<FriendMgr>.Instance.AllFriendsAsk)
            {
                friendList.Add(friend.Id);
            }
            FriendMgr.Instance.AgreeFriendList(friendList, true);
            OnDestroy();
            Init();
        }

        /// <summary>
        /// 全部拒绝按钮点击
        /// </summary>
        void OnRefuseAllClick()
        {
            AudioMgr.Instance.PlayClickButton();
            List<long> friendList = new List<long>();
            foreach (SFriend friend in Singleton<FriendMgr>.Instance.AllFriendsAsk)
            {
                friendList.Add(friend.Id);
            }
            FriendMgr.Instance.AgreeFriendList(friendList, false);
            OnDestroy();
            Init();

        }

        /// <summary>
        /// 搜索按钮点击
        /// </summary>
        void OnSouSuoClick()
        {
            AudioMgr.Instance.PlayClickButton();
            if (_txtSouSuoInput.value.Length == 0)
            {
                _context.ShuoMing = Utils.GetString(14201);
                _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, _context);
            }
            else
            {
                FriendMgr.Instance.SearchFriend(long.Parse(_txtSouSuoInput.value));
            }
            
        }
        //回包消息
        void OnSouSuoMgr(SSearchFriend mgr)
        {
            if (mgr.Friend != null)
            {
                //是否好友
                if(Singleton<FriendMgr>.Instance.AllFriends.Exists(s=>s.Id == mgr.Friend.Id))
                {
                    _context.ShuoMing = Utils.GetString(14205);
                    _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                    ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, _context);
                    return;
                }
                //是否自己
                if (mgr.Friend.Id == RoleMgr.Instance.RoleId)
                {
                    _context.ShuoMing = Utils.GetString(14208);
                    _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                    ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, _context);
                    return;
                }

                _souSuoKuangObj.SetActive(true);
                FriendSouSuoKuang souSuo = _souSuoKuangObj.GetComponent<FriendSouSuoKuang>();
                souSuo.Init(mgr);
            }
            else
            {
                _context.ShuoMing = Utils.GetString(14202);
                _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, _context);
            }
        }

        void OnFriendsChange(SNewFriend mgr)
        {
            if (mgr!= null)
            {
                OnDestroy();
                Init();
            }
        }
        void OnFriendAskChange(SFriendAsk mgr)
        {
            if (mgr!= null)
            {
                OnDestroy();
                Init();
            }
        }
        #endregion

        /// <summary>
        /// 添加事件监听
        /// </summary>
        void AddDelegate()
        {
                    List<EventDelegate> onConsentAllClickCallback = new List<EventDelegate>();
                    onConsentAllClickCallback.Add(new EventDelegate(OnConsentAllClick));
                    PublicFunExt.AttachButtonAnimation(_ibtnQuanBuTongYi, onConsentAllClickCallback);
                    List<EventDelegate> onRefuseAllClickCallback = new List<EventDelegate>();
                    onRefuseAllClickCallback.Add(new EventDelegate(OnRefuseAllClick));
                    PublicFunExt.AttachButtonAnimation(_ibtnQuanBuJuJue, onRefuseAllClickCallback);
                    List<EventDelegate> onSouSuoClickCallback = new List<EventDelegate>();
                    onSouSuoClickCallback.Add(new EventDelegate(OnSouSuoClick));
                    PublicFunExt.AttachButtonAnimation(_ibtnSouSuo, onSouSuoClickCallback);
                    _txtSouSuoInput.onSubmit = onSouSuoClickCallback;

            FriendMgr.Instance.SSearchFriendEvent += OnSouSuoMgr;

            FriendMgr.Instance.SNewFriendEvent += OnFriendsChange;
            FriendMgr.Instance.SFriendAskEvent += OnFriendAskChange;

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
                        List<EventDelegate> onConsentAllClickCallback = new List<EventDelegate>();
                        onConsentAllClickCallback.Remove(new EventDelegate(OnConsentAllClick));
                        List<EventDelegate> onRefuseAllClickCallback = new List<EventDelegate>();
                        onRefuseAllClickCallback.Remove(new EventDelegate(OnRefuseAllClick));
                        List<EventDelegate> onSouSuoClickCallback = new List<EventDelegate>();
                        onSouSuoClickCallback.Remove(new EventDelegate(OnSouSuoClick));


            FriendMgr.Instance.SSearchFriendEvent -= OnSouSuoMgr;

            FriendMgr.Instance.SNewFriendEvent -= OnFriendsChange;
            FriendMgr.Instance.SFriendAskEvent -= OnFriendAskChange;
        }

        
    }

    public class FirendBattleContext
    {
        public Int64 PlayerId;
    }
}
