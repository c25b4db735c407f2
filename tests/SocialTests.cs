// Jobs F1-F8 and A5 (JOBS.md), each from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Activities;
using Assets.Scripts.Avatar;
using Assets.Scripts.Chat;
using Assets.Scripts.Equipment;
using Assets.Scripts.Role;
using Assets.Scripts.Friend;
using Assets.Scripts.Login;
using Assets.Scripts.Register;
using Assets.Scripts.Mail;
using GameServer.Proto.Commom;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Covers friends, chat, mail, the profile, account registration, gift codes and the timed
    /// energy and day resets. Each fact builds its own TestGame, and several drive the server
    /// directly to play the part of other players.
    /// </summary>
    public class SocialTests
    {
        [Fact]
        public void F1_Friends()
        {
            // Runs the whole friends panel: collect a gift, send gifts, accept a request, search
            // and send a request, view and delete a friend, then spar with one and return.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                // o holds the other players in the server's dictionary order. Indexes 0 to 3 are
                // used as the gift sender, a second friend, the pending asker and the searched
                // player.
                GameServerStandIn.Player[] o = g.Server.Others.Values.ToArray();
                g.Click<MainUIPanel>("QB/btn_Friends");
                Assert.True(g.RunUntil(() => g.Shows<UIFriendBuilding>()), "UIFriendBuilding\n" + g.Host.Screen());
                g.Click<UIFriendBuilding>("Obj/btn_Wedding");   // F2：婚礼堂未开放
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("暂未开放，敬请期待")), "wedding\n" + g.Host.Screen());
                g.Click<UIFriendBuilding>("Obj/btn_Friends");
                Assert.True(g.RunUntil(() => g.Shows<UIFriendMainPanel>()), "UIFriendMainPanel\n" + g.Host.Screen());
                // The wait lets the friend rows be built. Rows are named by role id, which is how
                // row below is addressed.
                g.Wait(0.5f);
                string row = "subd_MainWin/FriendListGrid/" + o[0].Role.Id;
                Assert.Contains("关羽", g.Host.Screen());
                g.Click<UIFriendMainPanel>(row + "/subd_button_btnReceiveGift/buttonBkVD");   // 收取关羽送的军令
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("领取成功")), "collect\n" + g.Host.Screen());
                Assert.Equal(EnumFriendGetState.HasGot, FriendMgr.Instance.AllFriends.Find(f => f.Id == o[0].Role.Id).IsGet);
                // JunLing goes from 60 to 61, and the AcceptJunLing entry of ChongZhi drops to 2.
                Assert.True(g.RunUntil(() => RoleMgr.Instance.JunLing == 60 + 1), "energy");   // 军令到手，今日还可收 2 次
                Assert.Equal(2, RoleMgr.Instance.ChongZhi[(int)EnumResetType.AcceptJunLing]);
                g.Click<UIFriendMainPanel>("subd_MainWin/subd_LowButtons/subd_button_btnAutoGift/buttonBkVD");   // 一键赠送
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("礼物已送出")), "send\n" + g.Host.Screen());
                // After the one-click gift, the entries for me kept by o[0] and o[1] on the server
                // both read eNoGet.
                Assert.True(o[0].Friends[me.Role.Id].Get == EnumFriendGetState.eNoGet && o[1].Friends[me.Role.Id].Get == EnumFriendGetState.eNoGet);
                // 申请列表：同意赵云
                g.Click<UIFriendMainPanel>("subd_MainWin/subd_FriendAdd/subd_button_btnAddFriend/buttonBkLD");
                g.Wait(0.5f);
                g.Click<UIFriendMainPanel>("subd_AddWin/FriendGrid/" + o[2].Role.Id + "/subd_button_Confirm/buttonBkLD");
                // Accepting o[2] takes the list from 2 to 3 friends and leaves no requests.
                Assert.True(g.RunUntil(() => FriendMgr.Instance.AllFriends.Count == 3 && FriendMgr.Instance.AllFriendsAsk.Count == 0), "agree\n" + g.Host.Screen());
                // 按 Id 查找貂蝉并申请
                g.Host.Type(g.PathIn<UIFriendMainPanel>("subd_AddWin/subd_AccountID/txt_ID"), o[3].Role.Id.ToString());
                g.Click<UIFriendMainPanel>("subd_AddWin/subd_button_Find/buttonBkQD");
                Assert.True(g.RunUntil(() => g.Shows<UIFindFriendResultPanel>()), "search\n" + g.Host.Screen());
                Assert.Contains("貂蝉", g.Host.Screen());
                g.Click<UIFindFriendResultPanel>("subd_button_Add/buttonBkLD");
                // The request must reach o[3].FriendAsks on the server, and the localized send-ok
                // text must also appear.
                Assert.True(g.RunUntil(() => o[3].FriendAsks.Contains(me.Role.Id)), "request\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains(Assets.Scripts.Public.Utils.GetString(Assets.Scripts.Resource.StringsConst.FRIEND_REQUEST_SEND_OK))), "request answered\n" + g.Host.Screen());
                // 回到好友列表，选中一行（行上的 UIToggle 属组 10，如预制体）：查看、切磋、删除
                g.Click<UIFriendMainPanel>("btn_Return");
                g.Wait(0.5f);
                Transform grid = g.Host.Find(g.PathIn<UIFriendMainPanel>("subd_MainWin/FriendListGrid")).transform;
                // Picks the second row by sibling order. Because rows are named by role id, its
                // name parses into the id used by the checks that follow.
                GameObject sel = grid.GetChild(1).gameObject;
                g.Host.Click(g.PathIn<UIFriendMainPanel>("subd_MainWin/FriendListGrid/" + sel.name));
                long id = long.Parse(sel.name);
                g.Click<UIFriendMainPanel>("subd_MainWin/subd_LowButtons/subd_button_btnDetail/buttonBkQD");
                Assert.True(g.RunUntil(() => g.Shows<UICheckFriendInfo>()), "info\n" + g.Host.Screen());
                // The detail panel must show that player's name as the server holds it.
                Assert.Contains(g.Server.Find(id).Role.Name, g.Host.Screen());
                g.Click<UIFriendMainPanel>("subd_MainWin/subd_LowButtons/subd_button_btnRemove/buttonBkLD");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                Assert.True(g.RunUntil(() => !FriendMgr.Instance.AllFriends.Exists(f => f.Id == id) && g.Host.Screen().Contains("删除成功")), "delete\n" + g.Host.Screen());
                // The server has dropped the friend from me.Friends, and two friends remain on the
                // client.
                Assert.True(!me.Friends.ContainsKey(id) && FriendMgr.Instance.AllFriends.Count == 2);
                g.Wait(0.5f);
                // After the deletion the list is rebuilt, so the wait comes before o[0]'s row is
                // selected for the spar.
                g.Host.Click(g.PathIn<UIFriendMainPanel>("subd_MainWin/FriendListGrid/" + o[0].Role.Id));
                g.Click<UIFriendMainPanel>("subd_MainWin/subd_LowButtons/subd_button_btnFight/buttonBkQieChuo");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "spar\n" + g.Host.Screen());
                // 切磋（CCanChallenge）打到结算，“下一步”回好友列表
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.GameBattleResult.BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
                string next = g.PathIn<Assets.Scripts.GameBattleResult.BattleResultPanel>("JieSuan/Right/btn_XiaYiBu");
                Assert.True(g.RunUntil(() => g.Host.Find(next).activeInHierarchy, 30f), "buttons\n" + g.Host.Screen());
                g.Host.Click(next);
                // The return must bring back the friend panel with the result panel gone.
                Assert.True(g.RunUntil(() => g.Shows<UIFriendMainPanel>() && !g.Shows<Assets.Scripts.GameBattleResult.BattleResultPanel>(), 30f), "back\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void F1_SearchZeroOrOwnIdIsRefused()
        {
            // Feeds the search field two invalid ids and checks that each one is stopped by a
            // message box and never opens the result panel.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Click<MainUIPanel>("QB/btn_Friends");
                Assert.True(g.RunUntil(() => g.Shows<UIFriendBuilding>()), "UIFriendBuilding\n" + g.Host.Screen());
                g.Click<UIFriendBuilding>("Obj/btn_Friends");
                Assert.True(g.RunUntil(() => g.Shows<UIFriendMainPanel>()), "UIFriendMainPanel\n" + g.Host.Screen());
                g.Click<UIFriendMainPanel>("subd_MainWin/subd_FriendAdd/subd_button_btnAddFriend/buttonBkLD");
                g.Wait(0.5f);
                // Each case pairs an input with its expected message: "0" gets "无效ID" and the
                // player's own RoleId gets "请勿查找自己". Typing replaces the field's text each round.
                foreach (string[] c in new[] { new[] { "0", "无效ID" }, new[] { RoleMgr.Instance.RoleId.ToString(), "请勿查找自己" } })
                {
                    g.Host.Type(g.PathIn<UIFriendMainPanel>("subd_AddWin/subd_AccountID/txt_ID"), c[0]);
                    g.Click<UIFriendMainPanel>("subd_AddWin/subd_button_Find/buttonBkQD");
                    Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>() && g.Host.Screen().Contains(c[1])), c[1] + "\n" + g.Host.Screen());
                    g.Click<MessageBoxShort>("btn_Confirm");
                    g.Wait(0.5f);
                    // After the box is closed and 0.5 has passed, the search result panel must not
                    // be showing.
                    Assert.False(g.Shows<UIFindFriendResultPanel>());
                }
            }
        }

        [Fact]
        public void F3_EmptyChatLineIsRefused()
        {
            // A line of only spaces counts as empty. It is refused, and after 0.5 the world list
            // length is unchanged.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Click<MainUIPanel>("QB/Chat/btn_Chat");
                Assert.True(g.RunUntil(() => g.Shows<UIChatPanel>()), "UIChatPanel\n" + g.Host.Screen());
                int n = ChatMgr.Instance.WorldChatList.Count;
                g.Host.Type(g.PathIn<UIChatPanel>("Input/txt_Input"), "   ");
                g.Click<UIChatPanel>("Input/ibtn_FaSong");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("请输入聊天内容")), "refused\n" + g.Host.Screen());
                g.Wait(0.5f);
                Assert.Equal(n, ChatMgr.Instance.WorldChatList.Count);
            }
        }

        [Fact]
        public void F4_MailReadAndTakeAttachments()
        {
            // Reads a mail, takes its attachment, collects the rest with one click, then deletes a
            // text-only mail and receives a new one.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                // Waits for three mails. On failure the message shows both the server's count and
                // the client's count.
                Assert.True(g.RunUntil(() => MailMgr.Instance.AllMails.Count == 3), "mails " + me.Mails.Count + " " + MailMgr.Instance.AllMails.Count);
                g.Click<MainUIPanel>("UITitlePanel/QB/btn_XiaLa");   // 下拉菜单 → 邮件
                g.Click<MainUIPanel>("UITitlePanel/QB/Border/btn_YJ");
                Assert.True(g.RunUntil(() => g.Shows<UIEmailPanel>()), "UIEmailPanel\n" + g.Host.Screen());
                g.Wait(0.5f);
                // The ids are in server order, so ids[1] and me.Mails[1] are the same mail.
                string[] ids = me.Mails.Select(m => m.Id).ToArray();
                Assert.Contains("讨伐奖励", g.Host.Screen());
                g.Click<UIEmailPanel>("subd_EmailScroll/" + ids[1]);   // 读：内容显示，已读
                Assert.True(g.RunUntil(() => me.Mails[1].Status == EnumMailStatus.ReadOnly && MailMgr.Instance.AllMails.Find(m => m.Id == ids[1]).Status == EnumMailStatus.ReadOnly), "read\n" + g.Host.Screen());
                Assert.Contains("讨伐黄巾有功", g.Host.Screen());
                g.Click<UIEmailPanel>("subd_Left/btn_Get");   // 领这封的附件：物品数量变了
                // Taking this mail's attachment brings item 3002 to 8.
                Assert.True(g.RunUntil(() => BackpackMgr.Instance.Items[3002].Count == 8), "take\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("新手礼包")), "list\n" + g.Host.Screen());
                g.Click<UIEmailPanel>("btn_AutoGet");   // 一键领取：其余附件
                // The one-click collect brings 3001 to 7 and adds 3003, and every server mail with
                // items ends up Received.
                Assert.True(g.RunUntil(() => BackpackMgr.Instance.Items[3001].Count == 7 && BackpackMgr.Instance.Items.ContainsKey(3003)), "take all\n" + g.Host.Screen());
                Assert.True(me.Mails.Where(m => m.Itemses.Count > 0).All(m => m.Status == EnumMailStatus.Received));
                // Reading an already collected mail again leaves its status at Received.
                g.Click<UIEmailPanel>("subd_EmailScroll/" + ids[1]);   // 再读已领过的信：仍是已领取
                g.Wait(0.5f);
                Assert.Equal(EnumMailStatus.Received, MailMgr.Instance.AllMails.Find(m => m.Id == ids[1]).Status);
                // ids[2] has no attachment and is removed once read, taking both lists from 3 to
                // 2.
                g.Click<UIEmailPanel>("subd_EmailScroll/" + ids[2]);   // 无附件的信读后删除
                Assert.True(g.RunUntil(() => MailMgr.Instance.AllMails.Count == 2 && me.Mails.Count == 2), "text mail\n" + g.Host.Screen());
                // The server adds a mail carrying item 3004 ×1, and the client list goes back to
                // 3.
                g.Server.AddMail(me, "补偿", "服务器维护补偿", "系统", GameServer.Proto.Protocol.Mail.MailType.BOSS, 3004, 1);
                Assert.True(g.RunUntil(() => MailMgr.Instance.AllMails.Count == 3), "new mail");
            }
        }

        [Fact]
        public void F5_ProfileChangeNameAvatarAndSex()
        {
            // Changes the name, the avatar and the sex from the settings panel, then switches
            // sound off.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // Every cost in this test is measured from this snapshot, taken before the rename.
                int diamonds = RoleMgr.Instance.Yuanbao;
                g.Click<MainUIPanel>("QB/Up/PlayerIcon/HeadIcon");
                Assert.True(g.RunUntil(() => g.Shows<SettingMainPanel>()), "SettingMainPanel\n" + g.Host.Screen());
                // 改名（子面板上的 UIChangeRoleName）
                g.Click<SettingMainPanel>("subd_yi/subd_button_GHNiCheng/buttonBkGHNiCheng");
                Assert.True(g.Host.Type(g.PathIn<SettingMainPanel>("GaiNiCheng/subd_ShuRu/txt_HaoMa"), "卧龙先生"));
                g.Click<SettingMainPanel>("GaiNiCheng/subd_btn/subd_button_sure/buttonBksure");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                // The rename must show the new name and cost 100.
                Assert.True(g.RunUntil(() => RoleMgr.Instance.RoleName == "卧龙先生" && RoleMgr.Instance.Yuanbao == diamonds - 100), "rename\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("卧龙先生")), "name shown\n" + g.Host.Screen());
                // 换头像：武将头像 2（诸葛亮）
                g.Click<SettingMainPanel>("subd_yi/subd_button_GHTouXiang/buttonBkGHTouXiang");
                g.Click<SettingMainPanel>("GaiTouXiang/subd_yi/ScrollView/Table/HeroHead/subd_HeroIcon/2");
                Assert.True(g.RunUntil(() => AvatarMgr.Instance.AvatarId == 2), "avatar\n" + g.Host.Screen());
                Assert.Equal(2, g.Server.Players.Values.Single().Role.AvatarId);
                // 改性别：第一次免费（确认框显示免费），之后每次 100 钻石
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                // The first pass switches to male and the second to female. The expected balance
                // is diamonds − 100 after the first (the rename only, so this change is free) and
                // diamonds − 200 after the second, which costs 100.
                foreach (bool male in new[] { true, false })
                {
                    g.Click<SettingMainPanel>(male ? "subd_yi/ckb_Checkbox1" : "subd_yi/ckb_Checkbox2");
                    Assert.True(g.RunUntil(() => g.Shows<UIConfirmChangeSex>()), "UIConfirmChangeSex\n" + g.Host.Screen());
                    // Line2/d1 is active only on the first, free change.
                    Assert.Equal(male, g.Host.Find(g.PathIn<UIConfirmChangeSex>("Line2/d1")).activeSelf);
                    g.Click<UIConfirmChangeSex>("ConfirmAndCancel/btn_Confirm");
                    Assert.True(g.RunUntil(() => me.Role.Sex == male && RoleMgr.Instance.Sex == male && RoleMgr.Instance.ChangeFlag == 1), "sex\n" + g.Host.Screen());
                    Assert.True(g.RunUntil(() => RoleMgr.Instance.Yuanbao == diamonds - (male ? 100 : 200)), "cost\n" + g.Host.Screen());
                }
                Assert.Contains("ckb_Checkbox1 (off)", g.Host.Screen());   // 同组的开关随之关掉
                // 系统设置：音效页（子面板上的 UIAudioSetting）按本机设置显示开关；把音效拨到关，存进本机设置
                g.Click<SettingMainPanel>("subd_si/subd_button_system/buttonBk");
                Assert.Contains("subd_YinYue", g.Host.Screen());
                // Sliding the sound slider to 0 must switch sound off both in Settings and in
                // PlayerPrefs.
                Assert.True(g.Host.Slide(g.PathIn<SettingMainPanel>("YinXiaoSheZhi/subd_er/subd_YinXiao/sld_Slider"), 0));
                Assert.False(Singleton<Assets.Scripts.Setting.Settings>.Instance.IsSoundOn());
                Assert.Equal(0, PlayerPrefs.GetInt("KEY_SOUND_ON"));
            }
        }

        [Fact]
        public void F3_ChatWorldPrivateAndReceive()
        {
            // Sends a world line and a private line, receives a line the server sends out for
            // another player, then has that player delete this one over a second connection.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                g.Click<MainUIPanel>("QB/Chat/btn_Chat");
                Assert.True(g.RunUntil(() => g.Shows<UIChatPanel>()), "UIChatPanel\n" + g.Host.Screen());
                g.Host.Type(g.PathIn<UIChatPanel>("Input/txt_Input"), "天下大势，分久必合");   // 世界频道
                g.Click<UIChatPanel>("Input/ibtn_FaSong");
                // The sent line must appear in WorldChatList with me as the sender.
                Assert.True(g.RunUntil(() => ChatMgr.Instance.WorldChatList.Exists(d => d.Content == "天下大势，分久必合" && d.FromUserId == me.Role.Id)), "world\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("天下大势，分久必合")), "world shown\n" + g.Host.Screen());
                g.Click<UIChatPanel>("Tab/ibtn_SiLiao");   // 私聊：第一个好友（频道页签同组，只有它亮着）
                Assert.Contains("ibtn_ShiJie (off)", g.Host.Screen());
                Assert.Contains("ibtn_SiLiao (on)", g.Host.Screen());
                g.Host.Type(g.PathIn<UIChatPanel>("Input/txt_Input"), "云长安好");
                g.Click<UIChatPanel>("Input/ibtn_FaSong");
                Assert.True(g.RunUntil(() => ChatMgr.Instance.AllWhisperDatas.Values.Any(w => w.ChatDatas.Exists(d => d != null && d.Content == "云长安好"))), "private\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("云长安好")), "private shown\n" + g.Host.Screen());
                GameServerStandIn.Player guanYu = g.Server.Others.Values.First();   // 别的玩家在世界频道说话，服务器转发
                // The server sends out a world line from guanYu that carries his snapshot.
                g.Server.Say(new GameServer.Proto.Protocol.Chat.SChatData { Type = EnumChatType.World, FromUserId = guanYu.Role.Id, FromName = guanYu.Role.Name, Content = "酒且斟下，某去便来", Time = System.DateTime.Now, FromAvatarId = guanYu.Role.AvatarId, SenderSnapshot = GameServerStandIn.GameServer.Snapshot(guanYu) });
                Assert.True(g.RunUntil(() => ChatMgr.Instance.WorldChatList.Exists(d => d.Content == "酒且斟下，某去便来")), "receive");
                // 关羽在他自己的客户端上删了我（另一条连接登录他的账号发 CDelFriend）：私聊里他的条目也去掉，私聊页签照常列出张飞
                guanYu.Account = "guanyu";
                guanYu.Pwd = "1";
                // Gives guanYu an account and password and registers him in Players under that
                // account, so a login with those details finds this player.
                g.Server.Players[guanYu.Account] = guanYu;
                // Opens a second TCP connection to the local server's port, separate from the game
                // client's own.
                using (System.Net.Sockets.TcpClient other = new System.Net.Sockets.TcpClient("127.0.0.1", g.Server.Port))
                {
                    Assets.Scripts.NetMsg.Online.Message login = new Assets.Scripts.NetMsg.LoginExt.CLoginExtern { Data = { Account = guanYu.Account, Pwd = guanYu.Pwd } };
                    Assets.Scripts.NetMsg.Online.Message del = new Assets.Scripts.NetMsg.Friend.CDelFriend { Data = { Id = me.Role.Id } };
                    foreach (Assets.Scripts.NetMsg.Online.Message m in new[] { login, del })
                    {
                        // Each message is framed with a CMsgHead carrying its MsgId. The login
                        // frame goes first so the delete is sent as guanYu.
                        byte[] frame = Assets.Scripts.NetMsg.Online.Frame.Pack(new GameServer.Proto.CMsgHead { MsgId = m.MsgId }, m);
                        other.GetStream().Write(frame, 0, frame.Length);
                    }
                    // The client must drop guanYu from both the whisper data and the friend list.
                    Assert.True(g.RunUntil(() => !ChatMgr.Instance.AllWhisperDatas.ContainsKey(guanYu.Role.Id) && !FriendMgr.Instance.AllFriends.Exists(f => f.Id == guanYu.Role.Id)), "removed\n" + g.Host.Screen());
                }
                // Switching to the world tab and back redraws the private list.
                g.Click<UIChatPanel>("Tab/ibtn_ShiJie");
                g.Click<UIChatPanel>("Tab/ibtn_SiLiao");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("张飞")), "private list\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void F3_SparWithAChatSpeaker()
        {
            // Receives a world line from guanYu, spars with him from his chat avatar, and returns
            // to the main screen.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Click<MainUIPanel>("QB/Chat/btn_Chat");
                Assert.True(g.RunUntil(() => g.Shows<UIChatPanel>()), "UIChatPanel\n" + g.Host.Screen());
                GameServerStandIn.Player guanYu = g.Server.Others.Values.First();
                g.Server.Say(new GameServer.Proto.Protocol.Chat.SChatData { Type = EnumChatType.World, FromUserId = guanYu.Role.Id, FromName = guanYu.Role.Name, Content = "酒且斟下，某去便来", Time = System.DateTime.Now, FromAvatarId = guanYu.Role.AvatarId, SenderSnapshot = GameServerStandIn.GameServer.Snapshot(guanYu) });
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("酒且斟下")), "receive\n" + g.Host.Screen());
                // 点发言人的头像 → 切磋（CChallengeOk）→ 布阵 → 开战：守方是关羽的阵容
                g.Click<UIChatPanel>("ScrollView/Table/ChatDialogBoxLeft(Clone)/subd_PlayerIcon/PlayerIcon");
                // The avatar click opens ChatFriendInfo inside the chat panel, and its spar button
                // leads to the formation screen.
                g.Click<UIChatPanel>("ChatFriendInfo/ibtn_QieCuo");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "formation\n" + g.Host.Screen());
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Assets.Scripts.Battle.Battle battle = Singleton<Assets.Scripts.Battle.Battle>.Instance;
                Assert.True(g.RunUntil(() => battle.GetAttackerMainArmies().Count > 0, 60f), "battle\n" + g.Host.Screen());
                // Every one of guanYu's heroes must be on the defending side.
                Assert.All(guanYu.Heroes, h => Assert.False(battle.GetArmy(h.HeroId).IsAttacker));
                Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.GameBattleResult.BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
                // 切磋只分胜负；“下一步”回主界面与聊天
                string next = g.PathIn<Assets.Scripts.GameBattleResult.BattleResultPanel>("JieSuan/Right/btn_XiaYiBu");
                Assert.True(g.RunUntil(() => g.Host.Find(next).activeInHierarchy, 30f), "buttons\n" + g.Host.Screen());
                g.Host.Click(next);
                // The return lands on the main panel with the received line still on screen.
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>() && g.Host.Screen().Contains("酒且斟下"), 30f), "back\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void A5_RegisterReloginAndChangePassword()
        {
            // Registers an account, logs in with it, then changes its password, checking both the
            // server and the local save.
            using (TestGame g = new TestGame(played: false))
            {
                g.StartToLoginButtons();
                g.Click<LoginPanel>("Login/ibtn_ZhuCeZhangHao/Animation/ZhuCe");
                Assert.True(g.RunUntil(() => g.Shows<UserRegisterUiPanel>()), "UserRegisterUiPanel\n" + g.Host.Screen());
                g.Host.Type(g.PathIn<UserRegisterUiPanel>("Register/txt_Account"), "liubei");
                g.Host.Type(g.PathIn<UserRegisterUiPanel>("Register/txt_Pwd"), "taoyuan");
                g.Host.Type(g.PathIn<UserRegisterUiPanel>("Register/txt_PwdAgain"), "taoyuan");
                g.Click<UserRegisterUiPanel>("Register/ibtn_ZhuCe");
                // Registration must create "liubei" on the server and return to LoginPanel.
                Assert.True(g.RunUntil(() => g.Server.Players.ContainsKey("liubei") && g.Shows<LoginPanel>()), "register\n" + g.Host.Screen());
                // 用新账号登录
                g.Click<LoginPanel>("Login/ibtn_ZhuCeZhangHao/Animation/Account");
                Assert.True(g.RunUntil(() => g.Shows<UserRegisterUiPanel>()), "login page\n" + g.Host.Screen());
                // The login page already shows the account, so only the password is typed.
                Assert.Contains("<liubei>", g.Host.Screen());
                g.Host.Type(g.PathIn<UserRegisterUiPanel>("Login/txt_Pwd"), "taoyuan");
                g.Click<UserRegisterUiPanel>("Login/ibtn_DengLu");
                Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.Scenario.ScenarioPanel>(), 60f), "new account: the intro\n" + g.Host.Screen());
                // The new account's role Id is 0 on the server at this point.
                Assert.Equal(0, g.Server.Players["liubei"].Role.Id);
                // 改密码（代码里没有打开这一页的按钮，直接显示该页）
                ViewManager.Ins.ShowView<UserRegisterUiPanel>(-1, ShowIndex.ModifyPwd);
                Assert.True(g.RunUntil(() => g.Shows<UserRegisterUiPanel>()), "modify page\n" + g.Host.Screen());
                g.Host.Type(g.PathIn<UserRegisterUiPanel>("ModifyPwd/txt_OldPwd"), "taoyuan");
                g.Host.Type(g.PathIn<UserRegisterUiPanel>("ModifyPwd/txt_NewPwd"), "jieyi");
                g.Host.Type(g.PathIn<UserRegisterUiPanel>("ModifyPwd/txt_NewPwdAgain"), "jieyi");
                g.Click<UserRegisterUiPanel>("ModifyPwd/ibtn_QueDing");
                // The new password must be stored on the server and in the KxrPwd key of
                // PlayerPrefs.
                Assert.True(g.RunUntil(() => g.Server.Players["liubei"].Pwd == "jieyi" && PlayerPrefs.GetString("KxrPwd") == "jieyi"), "modify\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void F6_GiftCodeRefusedThenRedeemed()
        {
            // Enters an unknown gift code and then a valid one, checking that only the valid code
            // pays out.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Click<MainUIPanel>("QB/Up/PlayerIcon/HeadIcon");
                Assert.True(g.RunUntil(() => g.Shows<SettingMainPanel>()), "SettingMainPanel\n" + g.Host.Screen());
                g.Click<SettingMainPanel>("subd_si/subd_button_giftBag/buttonBk");
                string code = g.PathIn<SettingMainPanel>("DuiHuanLiBao/subd_ShuRu/txt_HaoMa");
                Assert.True(g.Host.Type(code, "NOSUCHCODE"));
                g.Click<SettingMainPanel>("DuiHuanLiBao/subd_btn/subd_button_sure/buttonBksure");
                string error = Assets.Scripts.Public.Utils.GetString(Assets.Scripts.Resource.StringsConst.GIFT_CODE_ERROR);
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains(error)), "refused\n" + g.Host.Screen());
                // The refused code leaves IsLiBaoDuiHuanPicked false.
                Assert.False(ActivitiesMgr.Instance.IsLiBaoDuiHuanPicked);
                // Takes the snapshot before redeeming. Item 3001 may be absent, so its count
                // starts at 0 in that case.
                int diamonds = RoleMgr.Instance.Yuanbao, dna = BackpackMgr.Instance.Items.ContainsKey(3001) ? BackpackMgr.Instance.Items[3001].Count : 0;
                Assert.True(g.Host.Type(code, "SANGUO2026"));
                g.Click<SettingMainPanel>("DuiHuanLiBao/subd_btn/subd_button_sure/buttonBksure");
                Assert.True(g.RunUntil(() => ActivitiesMgr.Instance.IsLiBaoDuiHuanPicked), "redeemed\n" + g.Host.Screen());
                // The server records the redeeming role's id against the code.
                Assert.Equal(g.Server.Players.Values.Single().Role.Id, g.Server.GiftCodes["SANGUO2026"]);
                // 礼包（1*1*100|6*3001*2）随推送到账：钻石 +100，背包里关羽将魂 +2
                Assert.True(g.RunUntil(() => RoleMgr.Instance.Yuanbao == diamonds + 100 && BackpackMgr.Instance.Items.ContainsKey(3001) && BackpackMgr.Instance.Items[3001].Count == dna + 2), "gift\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void F8_RolePushesEnergyAndDailyReset()
        {
            using (TestGame g = new TestGame())
            {
                g.Server.EnergyCycle = System.TimeSpan.FromSeconds(1);   // 启动时的设置（GAMESERVER_ENERGY_CYCLE_SECONDS / GAMESERVER_DAY_SECONDS）
                g.Server.DayLength = System.TimeSpan.FromSeconds(2);
                // The one-second energy cycle and the two-second day are set before entry, so they
                // hold from login onward.
                g.QuickEnter();
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                int energy = RoleMgr.Instance.JunLing;
                // 军令按时钟恢复；客户端从推送的恢复时间倒数（ConstsCfg 30012：5 分钟）
                Assert.True(g.RunUntil(() => RoleMgr.Instance.JunLing > energy && RoleMgr.Instance.JunLing == me[RolePropertysType.JunLing]), "energy");
                // The client's countdown to the next refill must lie between 1 and 300 seconds.
                Assert.InRange(RoleMgr.Instance.mNextJunLingUpdateRemain.TotalSeconds, 1, 300);
                // 新的一天开始后送军令，到下一天自动重置
                long day = me.ResetDay;
                // Waits for the server's day to change, so the sends that follow happen early in a
                // fresh day.
                Assert.True(g.RunUntil(() => me.ResetDay != day), "day change");
                FriendMgr.Instance.FriendJunLing(FriendMgr.Instance.AllFriends.Select(f => f.Id).ToList());   // 今天都送过了
                FriendMgr.Instance.FriendGetJunLing(new System.Collections.Generic.List<long> { g.Server.Others.Values.First().Role.Id });   // 收了关羽送的：今日还可收 2 次
                // Sets the count directly on the server player.
                me.DungeonHookCount = 0;   // 今天三场战役都开过了
                // The sent state must be seen, with no friend able to receive and 2 accepts left,
                // before the next two-second day resets it.
                Assert.True(g.RunUntil(() => FriendMgr.Instance.AllFriends.All(f => !f.CanRecvJunLing) && RoleMgr.Instance.ChongZhi[(int)EnumResetType.AcceptJunLing] == 2), "sent");
                // The next reset makes every friend able to receive again.
                Assert.True(g.RunUntil(() => FriendMgr.Instance.AllFriends.All(f => f.CanRecvJunLing)), "daily reset");
                Assert.True(g.RunUntil(() => RoleMgr.Instance.ChongZhi[(int)EnumResetType.AcceptJunLing] == 3), "AcceptJunLing back to its daily cap");
                // The reset also puts the server's DungeonHookCount back to 3.
                Assert.Equal(3, me.DungeonHookCount);
            }
        }
    }
}
