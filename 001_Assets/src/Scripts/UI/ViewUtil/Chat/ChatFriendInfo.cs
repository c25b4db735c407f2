/*
 * Implements the popup that opens when a chat sender's avatar is clicked, offering to view the
 * sender's profile, challenge them, or add or delete them as a friend. Init binds the buttons,
 * subscribes to ChatMgr response events, stores the message, and shows either the add or the
 * delete button depending on whether the sender's id is in FriendMgr.AllFriends. Each button click
 * sends a request through ChatMgr or FriendMgr, and the matching response handler opens the next
 * view and closes the popup. Close removes the ChatMgr subscriptions and the background handler,
 * so Init must run again every time the popup is reused.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Chat;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;

namespace Assets.Scripts.Chat
{
    public class ChatFriendInfo : MonoBehaviour
    {
        private Transform _transform;
        private GameObject _ibtnChaKanXinXi;
        private GameObject _chuangKouDi;
        private GameObject _ibtnQieCuo;
        private GameObject _ibtnShanChuHaoYou;
        private GameObject _ibtnTianJiaHaoYou;

        private SChatData _friendInfo;

        private void FindObj()
        {
            _transform = transform;
            _ibtnChaKanXinXi = _transform.FindChild("ibtn_ChaKanXinXi").gameObject;
            _chuangKouDi = _transform.FindChild("chuangKouDi").gameObject;
            _ibtnQieCuo = _transform.FindChild("ibtn_QieCuo").gameObject;
            _ibtnShanChuHaoYou = _transform.FindChild("ibtn_ShanChuHaoYou").gameObject;
            _ibtnTianJiaHaoYou = _transform.FindChild("ibtn_TianJiaHaoYou").gameObject;
        }

        public void Init(SChatData info)
        {
            FindObj();
            // Subscribes before _friendInfo is set; this is fine because the handlers only fire
            // later, in response to clicks or server replies.
            AddDelegate();
            _friendInfo = info;
            Show();
        }

        private void Show()
        {

            if (FriendMgr.Instance.AllFriends.Exists(s => s.Id == _friendInfo.FromUserId))
            {
                _ibtnTianJiaHaoYou.SetActive(false);
                _ibtnShanChuHaoYou.SetActive(true);
            }
            else
            {
                _ibtnShanChuHaoYou.SetActive(false);
                _ibtnTianJiaHaoYou.SetActive(true);
            }
        }

        /// <summary>
        /// 查看
        /// </summary>
        private void OnChaKanClick(GameObject btn)
        {
            AudioMgr.Instance.PlayClickButton();
            ChatMgr.Instance.GetUserInfo(_friendInfo.FromUserId);
        }

        /// <summary>
        /// Receives the reply to the GetUserInfo request; a null message leaves the popup open.
        /// </summary>
        private void OnGetInfo(SGetInfo msg)
        {
            if (msg != null)
            {
                // Opens the profile view one depth above this popup's UIPanel so it draws on top;
                // this needs a UIPanel on the same object.
                var depth = gameObject.GetComponent<UIPanel>().depth;
                ViewManager.Ins.ShowModalView<UICheckFriendInfo>(depth+1,msg);
                Close();
            }
        }

        /// <summary>
        /// 切磋
        /// </summary>
        private void OnQieCuoClick(GameObject btn)
        {
            AudioMgr.Instance.PlayClickButton();

            // A sender id of zero is logged, and no challenge request is sent.
            if (_friendInfo.FromUserId == 0)
            {
                UnityEngine.Debug.LogError("好友ID为0");
                return;
            }
            ChatMgr.Instance.CanChallenge(_friendInfo.FromUserId);
        }

        /// <summary>
        /// Receives the reply to CanChallenge. On success it sets up the formation screen and the
        /// battle context as a Chat battle against the sender, using the sender's power from the
        /// message. On refusal it shows a notice at depth 350.
        /// </summary>
        private void OnCanChallengeEvent(SChallengeOk mgr)
        {
            if (mgr.Result)
            {
                var targetId = _friendInfo.FromUserId;
                var targetzhanli = _friendInfo.Power;
                BuZhenContext context = new BuZhenContext();
                context.Type = BuZhenContext.BuZhenType.Chat;
                context.PlayerId = targetId;
                context.ZhanLi = targetzhanli;
                Assets.Scripts.Friend.FirendBattleContext battleData = new Assets.Scripts.Friend.FirendBattleContext();
                battleData.PlayerId = targetId;
                BattleMgr.Instance.Context.UserData = battleData;
                BattleMgr.Instance.Context.Type = BattleContext.BattleType.Chat;

                ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(param: context);

                // Before hiding the panel the player came from, the code records it on a FindObj
                // component attached to that panel's parent; a friend panel stores itself in Obj,
                // while the chat panel only gets the component.
                var friendMainPanel = GameObject.Find("UIFriendMainPanel");
                if (friendMainPanel != null)
                {
                    var mainPanelObj = GameObject.Find("UIFriendMainPanel");
                    if (mainPanelObj.transform.parent.gameObject.GetComponent<FindObj>() == null)
                    {
                        mainPanelObj.transform.parent.gameObject.AddComponent<FindObj>().Obj = mainPanelObj;
                    }
                    else
                    {
                        mainPanelObj.transform.parent.gameObject.GetComponent<FindObj>().Obj = mainPanelObj;
                    }

                    ViewManager.Ins.GetView<UIFriendMainPanel>().SetVisible(false);
                }
                else
                {
                    var chatMainPanel = GameObject.Find("UIChatPanel");
                    if (chatMainPanel.transform.parent.gameObject.GetComponent<FindObj>() == null)
                    {
                        chatMainPanel.transform.parent.gameObject.AddComponent<FindObj>();
                    }
                }
                ViewManager.Ins.GetView<MainUIPanel>().SetVisible(false);
                ViewManager.Ins.GetView<UIChatPanel>().SetVisible(false);
                Close();
            }
            else
            {
                TiShiKuangContext _context = new TiShiKuangContext();
                _context.ShuoMing = Utils.GetString(14207);
                _context.TiShisList = new List<TiShiKuangContext.TiShi>();
                ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350,_context);
                Close();
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        private void OnShanChuClick(GameObject btn)
        {
            AudioMgr.Instance.PlayClickButton();

            // Does nothing when the friend list is empty.
            if (FriendMgr.Instance.AllFriends.Count > 0)
            {
                string color_red = Utils.GetString(StringsConst.COLOUR_RED);
                // Builds the confirmation text: string 14203, then the sender's name in red,
                // closed by the NGUI color terminator "[-]", then string 14204. Literal "\n"
                // sequences are then turned into real line breaks.
                string text =
                    Utils.GetString(
                        Utils.GetString(14203) + color_red + _friendInfo.FromName + "[-]" +
                        Utils.GetString(14204)).Replace("\\n", "\n");

                // Each line becomes its own message box entry; for example, text holding one "\n"
                // yields two entries.
                string[] str = text.Split('\n');

                MessageBoxContext context = new MessageBoxContext();
                context.IsHaveBiaoTi = false;
                context.IsShowWuPin = false;
                context.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();

                for (int i = 0; i < str.Length; i++)
                {
                    var boxContent = new MessageBoxContext.MessageBoxContent();
                    boxContent.TextStr = str[i];
                    context.MessageBoxContentList.Add(boxContent);
                }
                // The deletion request is sent only if the player confirms, through
                // OnRemoveFriendOk.
                MessageBox.Show(context, OnRemoveFriendOk, null, null);
            }
        }

        private void OnRemoveFriendOk()
        {
            AudioMgr.Instance.PlayClickButton();
            FriendMgr.Instance.DelFriend(_friendInfo.FromUserId);
        }

        /// <summary>
        /// Closes the popup once the deletion reply arrives; a null reply leaves it open.
        /// </summary>
        private void OnDelFriend(SDelFriend mgr)
        {
            if (mgr != null)
            {
                Close();
            }
        }

        /// <summary>
        ///添加
        /// </summary>
        private void OnAddClick(GameObject btn)
        {
            AudioMgr.Instance.PlayClickButton();

            // The notice is shown and the popup closed right after the request is sent, without
            // waiting for a server reply.
            FriendMgr.Instance.AddFriend(_friendInfo.FromUserId);
            TiShiKuangContext _context = new TiShiKuangContext();
            _context.ShuoMing = Utils.GetString(14206);
            _context.TiShisList = new List<TiShiKuangContext.TiShi>();
            ViewManager.GetInstance().ShowModalView<TiShiKuangPanel>(350, _context);
            Close();
        }

        private void OnBgClick(GameObject go)
        {
            Close();
        }

        private void Close()
        {
            RemoveDelegate();
            gameObject.SetActive(false);
        }

        private void AddDelegate()
        {
            // The buttons are assigned with "=" rather than "+=", so a repeated Init replaces
            // their handlers instead of stacking them; for that reason Close leaves them in place.
            UIEventListener.Get(_ibtnChaKanXinXi).onClick = OnChaKanClick;
            UIEventListener.Get(_ibtnQieCuo).onClick = OnQieCuoClick;
            UIEventListener.Get(_ibtnShanChuHaoYou).onClick = OnShanChuClick;
            UIEventListener.Get(_ibtnTianJiaHaoYou).onClick = OnAddClick;
            var bgListener = UIEventListener.Get(_chuangKouDi);
            // The background handler is added with "+=", so it relies on Close removing it before
            // the next Init.
            bgListener.onClick += OnBgClick;


            ChatMgr.Instance.OnSGetInfo += OnGetInfo;
            ChatMgr.Instance.OnSChallengeOk += OnCanChallengeEvent;
            ChatMgr.Instance.OnSDelFriend += OnDelFriend;
        }

        private void RemoveDelegate()
        {
            var bgListener = UIEventListener.Get(_chuangKouDi);
            bgListener.onClick -= OnBgClick;

            ChatMgr.Instance.OnSGetInfo -= OnGetInfo;
            ChatMgr.Instance.OnSChallengeOk -= OnCanChallengeEvent;
            ChatMgr.Instance.OnSDelFriend -= OnDelFriend;
        }
    }
}
