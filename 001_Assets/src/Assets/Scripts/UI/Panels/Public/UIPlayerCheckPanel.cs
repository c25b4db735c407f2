/*
 * Shows another player's profile from an SGetInfo: name, avatar, power, points and troop heads. It
 * also offers friend, private chat and clan-kick actions. The friend button labels and handlers
 * switch on whether the target is already a friend. Which button group appears depends on whether
 * the viewer belongs to a clan, and the kick button appears only when the viewer outranks the
 * target. Actions are sent through FriendMgr and ClanMgr, and their result events come back to
 * handlers subscribed while the panel is shown. A successful add, delete or kick shows an alert
 * and closes the panel back to its parent view.
 */
using System.Linq;
using Assets.Scripts.Chat;
using Assets.Scripts.Friend;
using Assets.Scripts.League;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Chat;
using GameServer.Proto.Protocol.Friends;
using GameServer.Proto.Public;
using UnityEngine;

namespace Assets.Scripts.Friend
{
    public class UIPlayerCheckPanel : View
    {

        /// <summary>
        /// The panel's own GameObject; every child lookup in Awake starts from here.
        /// </summary>
        private GameObject Root;

        private GameObject _RoleIcon;
        private UILabel _RoleName;
        private UILabel _VIP;
        private UILabel _Score;
        private UILabel _Power;

        private UIGrid _headGrid;

        private GameObject _btnClose;


        /// <summary>
        /// Button group shown to clan members; it holds chat, kick and the friend toggle.
        /// </summary>
        private GameObject _buttons01;
        private GameObject _btnChat01;
        private GameObject _btnKick;

        /// <summary>
        /// Button group shown to players outside any clan; it holds only the friend toggle label.
        /// </summary>
        private GameObject _buttons02;

        /// <summary>
        /// The player being viewed. It is set on each onShow, and every action handler reads its
        /// Id.
        /// </summary>
        private SGetInfo _targetInfo;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);

            Root = gameObject;
            _RoleIcon = Root.FindChildGameObject("PlayerIcon");
            _RoleName = Root.FindChildGameObject("txt_Name").GetComponent<UILabel>();
            _VIP = Root.FindChildGameObject("txt_VIP").GetComponent<UILabel>();
            _Score = Root.FindChildGameObject("txt_ShuL").GetComponent<UILabel>();
            _Power = Root.FindChildGameObject("txt_Power").GetComponent<UILabel>();

            _headGrid = Root.FindChildGameObject("Formation/Grid").GetComponent<UIGrid>();

            _btnClose = Root.FindChildGameObject("btn_Close");

            _buttons01 = Root.FindChildGameObject("Buttons01");
            _btnChat01 = _buttons01.FindChildGameObject("btn_SiLiao");

            _btnKick = _buttons01.FindChildGameObject("btn_TiChuLM");

            _buttons02 = Root.FindChildGameObject("Buttons02");


            AddButtonEvent();
            // Subscribes once here. onShow subscribes again only after removing, so a handler is
            // never attached twice.
            EventResgit();
        }


        protected override void onShow(object param = null, System.Type childView = null)
        {
            base.onShow(param, childView);
            // Removing first makes the re-registration idempotent; C# delegate removal does
            // nothing when the handler is not attached.
            EventRemove();
            EventResgit();
            // With a null argument the previous _targetInfo and display are kept.
            if (param != null)
            {
                _targetInfo = (SGetInfo) param;
                ShowData(_targetInfo);
            }
        }

        protected override void onHide(System.Type childView = null)
        {
            base.onHide(null);
            EventRemove();
        }

        protected override void onDestroy()
        {
            base.onDestroy();
            EventRemove();
        }

        protected override void onInit()
        {
            base.onInit();
        }


        /// <summary>
        /// Handlers registered here react to any friend add, delete or clan kick result that the
        /// managers raise while the panel is subscribed.
        /// </summary>
        protected void EventResgit()
        {
            FriendMgr.Instance.SAddFriendEvent += OnSAddFriend;
            FriendMgr.Instance.SDelFriendEvent += OnDelFriend;

            ClanMgr.Instance.OnClanKickOthersEven += OnKickOtherEnven;
        }

        protected void EventRemove()
        {
            FriendMgr.Instance.SAddFriendEvent -= OnSAddFriend;
            FriendMgr.Instance.SDelFriendEvent -= OnDelFriend;

            ClanMgr.Instance.OnClanKickOthersEven -= OnKickOtherEnven;
        }


        private void AddButtonEvent()
        {
            UIEventListener.Get(_btnChat01).onClick = OnChatFriend;
            UIEventListener.Get(_btnKick).onClick = OnKickMember;

            UIEventListener.Get(_btnClose).onClick = btn => { ViewManager.Ins.DestroyThenShowParent(typeof (UIPlayerCheckPanel)); };
        }

        /// <summary>
        /// Opens this panel as a child of view type T at depth 200, so closing it through
        /// DestroyThenShowParent returns to T.
        /// </summary>
        public static void ShowView<T>(SGetInfo info)
        {
            ViewManager.Ins.ShowChildView<UIPlayerCheckPanel>(typeof (T), 200, info);
        }

        private void ShowData(SGetInfo info)
        {
            _RoleName.text = info.Name;
            LoadTargetPlayerIcon(CfgGenericity<AvatarCfg>.Get(info.AvatarId));

            _Power.text = string.Format("战斗力: {0}", info.Power);
            _Score.text = info.JjcPoints.ToString();

            //添加或删除好友
            var isFriend = FriendMgr.Instance.AllFriends.Any(t => t.Id == info.Id);
            UILabel l01 = _buttons01.FindChildGameObject("txt_SCHaoYou").GetComponent<UILabel>();
            UILabel l02 = _buttons02.FindChildGameObject("txt_TJHaoYou").GetComponent<UILabel>();

            if (isFriend)
            {
                l01.text = "删除好友";
                l02.text = "删除好友";

                // The handler goes on the label's parent, which is taken to be the clickable
                // button. Both groups are set the same way, so the toggle works whichever group is
                // visible.
                UIEventListener.Get(l01.transform.parent.gameObject).onClick = OnClickDelFriend;
                UIEventListener.Get(l02.transform.parent.gameObject).onClick = OnClickDelFriend;
            }
            else
            {
                l01.text = "添加好友";
                l02.text = "添加好友";

                UIEventListener.Get(l01.transform.parent.gameObject).onClick = OnClickAddFriend;
                UIEventListener.Get(l02.transform.parent.gameObject).onClick = OnClickAddFriend;
            }

            //获取入盟人的权限
            var selfOfficial = ClanMgr.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official;
            _buttons01.SetActive(selfOfficial != EnumClanOfficial.NotMember);
            _buttons02.SetActive(selfOfficial == EnumClanOfficial.NotMember);

            _btnKick.SetActive(CanShowBtnKick());

            //英雄
            ShowListInGrid<Troop>(_headGrid.gameObject, info.Troops, LoadTroopIcon);
        }

        private void LoadTargetPlayerIcon(AvatarCfg info)
        {
            UISprite _icon = _RoleIcon.FindChildGameObject("Icon").GetComponent<UISprite>();
            SetUiSpriteName(_icon, info.AtlasUrl, info.IconUrl);
        }

        private void LoadTroopIcon(GameObject mitem, Troop info)
        {
            UISprite HeroIcon = mitem.FindChildGameObject("HeroIcon").GetComponent<UISprite>();
            UISprite Frame = mitem.FindChildGameObject("Frame").GetComponent<UISprite>();
            UIGrid StarGrid = mitem.FindChildGameObject("StarGrid").GetComponent<UIGrid>();
            UILabel Level = mitem.FindChildGameObject("txt_Level").GetComponent<UILabel>();

            HeroCfg _HeroCfg = CfgGenericity<HeroCfg>.Get(info.CfgId);
            SetUiSpriteName(HeroIcon, _HeroCfg.HeroModelCfg.headAtlas, _HeroCfg.HeroModelCfg.headSprite);
            SetUiSpriteName(Frame, HeadFrameAtlas, GetHeroQualityFrame(_HeroCfg.Quality));
            for (int i = 0; i < 5; i++)
            {
                // Shows the first StarLevel of the five star slots; for example, StarLevel 3
                // activates slots 0 to 2 and hides 3 and 4. The grid needs at least five children.
                StarGrid.transform.GetChild(i).gameObject.SetActive(i < _HeroCfg.StarLevel);
            }
            Level.text = info.Level.ToString();
        }


        private bool CanShowBtnKick()
        {
            //检查自己的权限
            var canKick = ClanMgr.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official !=
                     EnumClanOfficial.NotMember;
            // Compares the enum values numerically, so the target's rank must be strictly lower
            // than the viewer's. Equal ranks hide the button, and the target must also be in the
            // clan's Items.
            canKick = canKick && ClanMgr.Instance.ClanData.Items[_targetInfo.Id].Official <
                 ClanMgr.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official;
            return canKick;
        }

        // 添加为好友
        private void OnClickAddFriend(GameObject go)
        {
            FriendMgr.Instance.AddFriend(_targetInfo.Id);
        }

        //删除好友
        private void OnClickDelFriend(GameObject go)
        {
            FriendMgr.Instance.DelFriend(_targetInfo.Id);
        }

        //聊天
        private void OnChatFriend(GameObject go)
        {
            Audio.AudioMgr.Instance.PlayClickButton();
            long friendId = _targetInfo.Id;
            // An Id of 0 is logged and the chat panel is not opened.
            if (friendId == 0)
            {
                UnityEngine.Debug.LogError("好友ID为0");
                return;
            }
            ChatContext context = new ChatContext();
            context.IsFromFriend = true;
            context.FriendId = friendId;
            context.Chat = EnumChat.SiLiao;
            // The chat panel is placed 10 units nearer in z and 10 depth levels above this panel
            // so it draws on top. This panel is then destroyed outright rather than returning to
            // its parent.
            context.zAxis = transform.localPosition.z - 10f;
            ViewManager.Ins.ShowModalView<UIChatPanel>(gameObject.GetComponent<UIPanel>().depth + 10, context);
            ViewManager.Ins.Destroy<UIPlayerCheckPanel>();
        }

        //踢出成员
        private void OnKickMember(GameObject go)
        {
            ClanMgr.Instance.QuestCClanRemove(_targetInfo.Id);
        }

        #region 回调处理

        private void OnSAddFriend(SAddFriend msg)
        {
            // Only a successful result closes the panel; a failed request leaves it open with no
            // message.
            if (msg.Result)
            {
                AlertBox.Show("请求成功", 54, 54, 54, 255);
                ViewManager.Ins.DestroyThenShowParent(typeof (UIPlayerCheckPanel));
            }
        }

        private void OnDelFriend(GameServer.Proto.Protocol.Friends.SDelFriend msg)
        {
            // A nonzero Id is treated as a completed deletion; an Id of 0 is ignored.
            if (msg.Id != 0)
            {
                AlertBox.Show("删除成功", true);
                ViewManager.Ins.DestroyThenShowParent(typeof (UIPlayerCheckPanel));
            }
        }

        private void OnKickOtherEnven(object arg)
        {
            // The event argument is cast to SClanRemove, and a different type throws here.
            var info = (SClanRemove) arg;

            AlertBox.Show(info.strName + "已被踢出联盟", 54, 54, 54, 255);
            ViewManager.Ins.DestroyThenShowParent(typeof (UIPlayerCheckPanel));
        }

        #endregion
    }
}
