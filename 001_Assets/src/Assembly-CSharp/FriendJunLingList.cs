using Assets.Scripts.Public;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using Assets.Scripts.Role;
using Assets.Scripts.Friend;
using Assets.Scripts.UI;
using Assets.Scripts.MsgAlert;
using cfg;

namespace Assets.Scripts.Friend
{
    public class FriendJunLingList : MonoBehaviour
    {
        private const string TouXiangKuang = "TouXiangDi";
        private const string HuiTouXiangKuang = "TouXiangDi";
        private const string SongLi = "SongLi";
        private const string HuiLi = "HuiLi";


        private Transform _transform;
        private SFriend _friendInfo;
        private UISprite _touXiang;
        private UISprite _touXiangKuang;
        private UILabel _wenzi;
        private UISprite _xuanZhong;
        private FriendJunLingUIPanel _friendJunLingUiPanel;
        private UISprite _songLi;



        /// <summary>
        /// 控件初始化
        /// </summary>
        void FindObj()
        {
            _transform = transform;
            _touXiang = _transform.FindChild("TouXiang").GetComponent<UISprite>();
            _touXiangKuang = _transform.FindChild("TouXiangKuang").GetComponent<UISprite>();
            _wenzi = _transform.FindChild("Wenzi").GetComponent<UILabel>();
            _xuanZhong = _transform.FindChild("XuanZhong").GetComponent<UISprite>();
            _songLi = _transform.FindChild(SongLi).GetComponent<UISprite>();
            _transform.localScale = Vector3.one;
            _transform.localPosition = Vector3.zero;
        }
        /// <summary>
        /// 初始化FriendJunLingList
        /// </summary>
        public void Init(SFriend info, GameObject go)
        {
            FindObj();
            AddDelegate();
            _friendInfo = info;
            _friendJunLingUiPanel = go.GetComponent<FriendJunLingUIPanel>();
            InitShowFriends();
        }

        /// <summary>
        /// 界面属性初始化界面显示
        /// </summary>
        void InitShowFriends()
        {
            _touXiang.spriteName = CfgGenericity<AvatarCfg>.Get(_friendInfo.Avatar).IconUrl;
            _wenzi.text = _friendInfo.Name;
            if (_friendInfo.IsOnline)
            {
                _touXiangKuang.spriteName = TouXiangKuang;
                View.SetUISpriteName(_xuanZhong.gameObject, "WeiXuanZhong");
            }
            else
            {
                _touXiangKuang.spriteName = TouXiangKuang;
                View.SetUISpriteName(_touXiang.gameObject, _touXiang.spriteName, true);
                View.SetUISpriteName(_xuanZhong.gameObject, "BuKeXuanZhong");
            }
            if (_friendInfo.IsRecv)
            {
                _songLi.spriteName = HuiLi;
            }
            else
            {
                _songLi.spriteName = SongLi;
            }
            
        }
        void OnFriendClick(GameObject go)
        {
            if (!_friendJunLingUiPanel.XuanZhong.Contains(_friendInfo.Id))
            {
                _friendJunLingUiPanel.XuanZhong.Add(_friendInfo.Id);
                _xuanZhong.spriteName = "XuanZhong";
                _friendJunLingUiPanel.PublicFriendShipChange();
            }
            else
            {
                _friendJunLingUiPanel.XuanZhong.Remove(_friendInfo.Id);
                if (_friendInfo.IsOnline)
                {
                    _xuanZhong.spriteName = "WeiXuanZhong";
                }
                else
                {
                    _xuanZhong.spriteName = "BuKeXuanZhong";
                }
                _xuanZhong.Update();
                _friendJunLingUiPanel.PublicFriendShipChange();
            }
        }
        /// <summary>
        /// 添加事件监听
        /// </summary>
        void AddDelegate()
        {
            UIEventListener listener = UIEventListener.Get(base.gameObject);
            listener.onClick += OnFriendClick;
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
            UIEventListener listener = UIEventListener.Get(base.gameObject);
            listener.onClick -= OnFriendClick;
        }
    }
}
