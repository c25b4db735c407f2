using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using GameServer.Proto.Protocol.Friends;
using System.Collections.Generic;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using Assets.Scripts.Role;
using System;
using UnityEngine;

namespace Assets.Scripts.Friend
{
    public class FriendJunLingUIPanel : View
    {

        private Transform _transform;
        private GameObject _ibtnGuanBi;
        private GameObject _ibtnZengSongJunLing;
        private UILabel _txtJinRiShouLiCiShu;
        private GameObject _friendList;
        private UILabel txt_FriendShip;
        private UILabel txt_FriendCount;
        private UILabel txt_NeedFriendShip;
        private GameObject _backgroundObj;
        private GameObject _mFriendJunLing;


        //玩家选中值数组
        private List<Int64> _xuanZhong = new List<long>();
        public List<Int64> XuanZhong
        {
            get { return _xuanZhong; }
            set { _xuanZhong = value; }
        }

        TiShiKuangContext _context = new TiShiKuangContext();
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
        }
        protected override void Start()
        {
            FindObj();
            AddDelegate();
            Init();
        }
        protected override void onDestroy()
        { 
        }
        protected override void onInit()
        {
        }

        /// <summary>
        /// 控件初始化
        /// </summary>
        void FindObj()
        {
            _transform = transform;
            _ibtnGuanBi = _transform.FindChild("ibtn_GuanBi").gameObject;
            _ibtnZengSongJunLing = _transform.FindChild("ibtn_ZengSongJunLing").gameObject;
            _txtJinRiShouLiCiShu = _transform.FindChild("TodayGifts/txt_JinRiShouLiCiShu").GetComponent<UILabel>();
            _friendList = _transform.FindChild("FriendList").gameObject;
            txt_FriendShip = _transform.FindChild("txt/txt_FriendShip").GetComponent<UILabel>();
            txt_FriendCount = _transform.FindChild("txt/txt_FriendCount").GetComponent<UILabel>();
            txt_NeedFriendShip = _transform.FindChild("txt/txt_NeedFriendShip").GetComponent<UILabel>();
            _backgroundObj = _transform.FindChild("spr/BackgroundObj").gameObject;
            _mFriendJunLing = Resources.Load("UI/FriendJunLing") as GameObject;
        }

        /// <summary>
        /// 初始化Display
        /// </summary>
        public void Init()
        {
            ShowTodayGiftsCount();
            ShowFriend();
            ShowButtonChange();
            
        }

        /// <summary>
        /// 界面属性初始化界面显示
        /// </summary>
        void ShowTodayGiftsCount()
        {

            _txtJinRiShouLiCiShu.text = FriendMgr.Instance.RecvedJunLingNum + "/" + FriendMgr.MaxRecvJunLing;
            txt_FriendShip.text = RoleMgr.Instance.FriendShipVal.ToString();

        }

        private void ShowButtonChange()
        {
            int msg = RoleMgr.Instance.FriendShipVal;
            UIButton youSongLi = _ibtnZengSongJunLing.GetComponent<UIButton>();
            if (msg < XuanZhong.Count * 50 || XuanZhong.Count == 0)
            {
                youSongLi.isEnabled = false;
                youSongLi.normalSprite = "ibtn_ZengSongJunLingdisabled";
            }
            else
            {

                youSongLi.isEnabled = true;
                youSongLi.normalSprite = "ibtn_ZengSongJunLing_idle";
            }
        }


        /// <summary>
        /// 初始化可赠送的
        /// </summary>
        private void ShowFriend()
        {
            UIGrid gridList = _friendList.transform.FindChild("Grid").GetComponent<UIGrid>();
            View.DestroyAllChildren(gridList.gameObject);

            foreach (SFriend friend in FriendMgr.Instance.SendList())
            {
                var activeMail = Instantiate(_mFriendJunLing) as GameObject;
                if (activeMail != null)
                {
                    gridList.AddChild(activeMail.transform);
                    FriendJunLingList junLingList = activeMail.AddComponent<FriendJunLingList>();
                    junLingList.Init(friend, base.gameObject);
                }
            }
            gridList.Reposition();
        }

        /// <summary>
        /// 玩家改变选中好友
        /// </summary>
        public void PublicFriendShipChange()
        {
            NeedFriendShipChange();

        }

        /// <summary>
        /// 当玩家选中情况改变后，改变需要的 友情点，选中玩家数量
        /// </summary>
        void NeedFriendShipChange()
        {
            txt_FriendCount.text = XuanZhong.Count.ToString();
            txt_NeedFriendShip.text = (XuanZhong.Count * 50).ToString();
            ShowButtonChange();
        }

        #region 按钮控制
        /// <summary>
        /// 关闭率界面按钮 点击处理事件
        /// </summary>
        void OnCloseClick()
        {
            AudioMgr.Instance.PlayClickButton();
            ViewManager.Ins.Destroy<FriendJunLingUIPanel>();
        }

        void OnBackgroundClick(GameObject go)
        {
            ViewManager.Ins.Destroy<FriendJunLingUIPanel>();
        }



        /// <summary>
        /// 赠送军令按钮 点击处理事件
        /// </summary>
        void OnJunLingClick()
        {
            AudioMgr.Instance.PlayClickButton();
            FriendMgr.Instance.FriendJunLing(_xuanZhong);
        }

        void OnSSendJunLingEvent(SSendJunLing mgr)
        {
            if (mgr.IsSuccess)
            {
                ViewManager.Ins.Destroy<FriendJunLingUIPanel>();
                _context.ShuoMing = Utils.GetString(14210);
                _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(LAYER_ALERT, _context);
            }
            else
            {
                foreach (Int64 fails in mgr.Fails)
                {
                    //显示这些失败的名字
                    SFriend friend = FriendMgr.Instance.AllFriends.Find(s => s.Id == fails);
                    _context.ShuoMing = Utils.GetString(friend.Name + Utils.GetString(14209));
                    _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                    ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(LAYER_ALERT, _context);
                }
            }
        }
        void OnSAsyncRecvJunLing(SAsyncRecvJunLing mgr)
        {
            if (mgr != null)
                Init();
        }

        #endregion
        /// <summary>
        /// 添加事件监听
        /// </summary>
        void AddDelegate()
        {
                    List<EventDelegate> onCloseClickCallback = new List<EventDelegate>();
                    onCloseClickCallback.Add(new EventDelegate(OnCloseClick));
                    PublicFunExt.AttachButtonAnimation(_ibtnGuanBi, onCloseClickCallback);
                    List<EventDelegate> onJunLingClickCallback = new List<EventDelegate>();
                    onJunLingClickCallback.Add(new EventDelegate(OnJunLingClick));
                    PublicFunExt.AttachButtonAnimation(_ibtnZengSongJunLing, onJunLingClickCallback);
            UIEventListener listener = UIEventListener.Get(_backgroundObj);
            listener.onClick += OnBackgroundClick;
            FriendMgr.Instance.OnSSendJunLing += OnSSendJunLingEvent;
            FriendMgr.Instance.OnSAsyncRecvJunLing += OnSAsyncRecvJunLing;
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
                    List<EventDelegate> onCloseClickCallback = new List<EventDelegate>();
                    onCloseClickCallback.Remove(new EventDelegate(OnCloseClick));
                    List<EventDelegate> onJunLingClickCallback = new List<EventDelegate>();
                    onJunLingClickCallback.Remove(new EventDelegate(OnJunLingClick));
            UIEventListener listener = UIEventListener.Get(_backgroundObj);
            listener.onClick += OnBackgroundClick;
            FriendMgr.Instance.OnSSendJunLing -= OnSSendJunLingEvent;
            FriendMgr.Instance.OnSAsyncRecvJunLing -= OnSAsyncRecvJunLing;
        }
    }
}
