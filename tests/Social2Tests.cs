// Jobs F2 (marriage and sworn friendship, through their halls), F6 (daily and 7-day login rewards) and F7 (tutorial) from JOBS.md, against the stand-in server.
using System.Linq;
using Assets.Scripts.Activities;
using Assets.Scripts.FriendShipMgr;
using Assets.Scripts.Guide;
using Assets.Scripts.Login;
using Assets.Scripts.MarriageMgr;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Public;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Covers marriage, sworn friendship, login rewards and the tutorial. The halls and reward
    /// panels are opened directly through ViewManager.Ins.ShowView, and the partner's answer to
    /// each proposal is given by calling the server from the test.
    /// </summary>
    public class Social2Tests
    {
        [Fact]
        public void F2_MarriageRejectProposeGiftBonusDivorce()
        {
            // Runs a whole marriage in one session: a waiting proposal is rejected, a new one is
            // made and accepted on the server, a gift raises love points, the bonus panel shows
            // them, and a divorce resets both sides.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // me is the only logged-in player. zhang is the second of the other players, and
                // his role id names his row in the accept list.
                GameServerStandIn.Player me = g.Server.Players.Values.Single(), zhang = g.Server.Others.Values.ElementAt(1);
                MarriageMgr mm = MarriageMgr.Instance;
                ViewManager.Ins.ShowView<UIMarriageHall>(100);   // 代码里没有打开婚礼堂的按钮（好友楼的按钮答“暂未开放”）
                // The accept panel appears without a click once the hall opens, because zhang's
                // proposal is already waiting.
                Assert.True(g.RunUntil(() => g.Shows<UIMarriageAccept>()), "UIMarriageAccept\n" + g.Host.Screen());   // 张飞的求婚：拒绝
                g.Click<UIMarriageAccept>("scrollGrid_ZhaoDuiXiang/Grid/" + zhang.Role.Id + "/btn_JuJue");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                // The rejection must close the panel, clear the client's quest list and put zhang
                // back to Single on the server.
                Assert.True(g.RunUntil(() => !g.Shows<UIMarriageAccept>() && mm.QuestList.Count == 0 && zhang.MarriageState == EnumMarriageState.Single), "reject\n" + g.Host.Screen());
                g.Click<UIMarriageHall>("Mid/btn_QiuHun");   // 求婚：可选的第一位异性好友，用一枚钻戒
                Assert.True(g.RunUntil(() => g.Shows<UIMarriageSelectMate>()), "UIMarriageSelectMate\n" + g.Host.Screen());
                // The mate is looked up from GetMateList()[0] before row 0 is clicked, so the
                // later server checks refer to the same player.
                GameServerStandIn.Player mate = g.Server.Find(mm.GetMateList()[0].Id);
                g.Click<UIMarriageSelectMate>("scrollGrid_ZhaoDuiXiang/Grid/0");
                Assert.True(g.RunUntil(() => g.Shows<UIMarriageConfirm>()), "UIMarriageConfirm\n" + g.Host.Screen());
                g.Click<UIMarriageConfirm>("btn_sure");
                Assert.True(g.RunUntil(() => mm.State == EnumMarriageState.ProposalQuest && mate.MarriageQuests.ContainsKey(me.Role.Id)), "propose\n" + g.Host.Screen());
                // Gives the mate's answer while holding a lock on g.Server.
                lock (g.Server) g.Server.AnswerProposal(mate, me, true);   // 对方接受
                Assert.True(g.RunUntil(() => mm.State == EnumMarriageState.MarriageNormal && mm.MarriageID == mate.Role.Id && g.Host.Screen().Contains(mate.Role.Name + "接受")), "accepted\n" + g.Host.Screen());
                // The Yuanbao snapshot is taken after the wedding, so the gift and the divorce are
                // measured from here.
                int diamonds = RoleMgr.Instance.Yuanbao;
                g.Click<UIMarriageHall>("Mid/ZengSong/btn_ZengSong");   // 每日送礼：钻戒（100 钻石，双方 +120）
                Assert.True(g.RunUntil(() => g.Shows<UIMarriageSendGift>()), "UIMarriageSendGift\n" + g.Host.Screen());
                g.Click<UIMarriageSendGift>("ZJEnAiDian2/btn_ZengSongM");
                // Love points reach 240, that is 120 for each side, and 100 diamonds are spent.
                // The gift panel must also have closed.
                Assert.True(g.RunUntil(() => mm.LovePointMarriage == 240 && RoleMgr.Instance.Yuanbao == diamonds - 100 && !g.Shows<UIMarriageSendGift>()), "gift\n" + g.Host.Screen());
                // At 240 points the love level is 2.
                Assert.Equal(2, mm.LoveLevel);
                g.Click<UIMarriageHall>("Mid/btn_ShuXingJiaCheng");   // 夫妻加成
                Assert.True(g.RunUntil(() => g.Shows<UIMarriagePropAdd>() && g.Host.Screen().Contains("当前恩爱点数为[33cd62]240")), "bonus\n" + g.Host.Screen());
                g.Click<UIMarriageHall>("Low/btn_Divorce");   // 离婚（100 钻石）
                Assert.True(g.RunUntil(() => g.Shows<UIMarriageLeaveConfirm>()), "UIMarriageLeaveConfirm\n" + g.Host.Screen());
                g.Click<UIMarriageLeaveConfirm>("btn_sure");
                // The total paid is diamonds − 200: 100 for the gift and 100 for the divorce. Both
                // server records drop MarriageID to 0.
                Assert.True(g.RunUntil(() => mm.State == EnumMarriageState.Single && me.MarriageID == 0 && mate.MarriageID == 0 && RoleMgr.Instance.Yuanbao == diamonds - 200), "divorce\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void F2_FriendshipProposeAgreeGiftBreakUp()
        {
            // Follows the same steps as the marriage test through FriendShipMgr and its own
            // panels, but without a waiting proposal to reject first.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                FriendShipMgr fm = FriendShipMgr.Instance;
                ViewManager.Ins.ShowView<UIFriendshipHall>(100);   // 代码里没有打开结盟堂的按钮（好友楼的按钮答“暂未开放”）
                Assert.True(g.RunUntil(() => g.Shows<UIFriendshipHall>()), "UIFriendshipHall\n" + g.Host.Screen());
                g.Click<UIFriendshipHall>("Mid/btn_QiuHun");   // 结盟：可选的第一位好友
                Assert.True(g.RunUntil(() => g.Shows<UIFriendshipSelectMate>()), "UIFriendshipSelectMate\n" + g.Host.Screen());
                GameServerStandIn.Player mate = g.Server.Find(fm.GetMateList()[0].Id);
                g.Click<UIFriendshipSelectMate>("scrollGrid_ZhaoDuiXiang/Grid/0");
                Assert.True(g.RunUntil(() => g.Shows<UIFriendshipConfirm>()), "UIFriendshipConfirm\n" + g.Host.Screen());
                g.Click<UIFriendshipConfirm>("btn_sure");
                // Waits for the state to become WaitingMarried, for the quest to be stored on the
                // mate, and for the confirm panel to close.
                Assert.True(g.RunUntil(() => fm.State == EnumFriendShipState.WaitingMarried && mate.FriendShipQuests.ContainsKey(me.Role.Id) && !g.Shows<UIFriendshipConfirm>()), "propose\n" + g.Host.Screen());
                lock (g.Server) g.Server.AnswerFriendShip(mate, me, true);   // 对方接受
                Assert.True(g.RunUntil(() => fm.State == EnumFriendShipState.Married && fm.FriendShipID == mate.Role.Id && g.Host.Screen().Contains(mate.Role.Name + "接受")), "accepted\n" + g.Host.Screen());
                Assert.Equal(0L, MarriageMgr.Instance.MarriageID);   // 婚姻数据不受影响
                int diamonds = RoleMgr.Instance.Yuanbao;
                g.Click<UIFriendshipHall>("Mid/ZengSong/btn_ZengSong");   // 每日送礼：宝剑（100 钻石，双方 +120）
                Assert.True(g.RunUntil(() => g.Shows<UIFriendshipSendGift>()), "UIFriendshipSendGift\n" + g.Host.Screen());
                g.Click<UIFriendshipSendGift>("ZJEnAiDian2/btn_ZengSongM");
                // The client's total reaches 240 while the mate's own FriendShipPoint is 120, so
                // the client's figure adds up both sides.
                Assert.True(g.RunUntil(() => fm.LovePointFriendShip == 240 && mate.FriendShipPoint == 120 && RoleMgr.Instance.Yuanbao == diamonds - 100 && !g.Shows<UIFriendshipSendGift>()), "gift\n" + g.Host.Screen());
                // The points label is polled on its own, since it may update after the data.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("txt_EnAiDianShuLiang \"240\"")), "points\n" + g.Host.Screen());
                g.Click<UIFriendshipHall>("Low/btn_Divorce");   // 弃盟（100 钻石）
                Assert.True(g.RunUntil(() => g.Shows<UIFriendshipLeaveConfirm>()), "UIFriendshipLeaveConfirm\n" + g.Host.Screen());
                g.Click<UIFriendshipLeaveConfirm>("btn_sure");
                // The break-up leaves both sides with FriendShipID 0, the client Unmarried, and
                // diamonds − 200 after the gift and the break-up fee.
                Assert.True(g.RunUntil(() => fm.State == EnumFriendShipState.Unmarried && me.FriendShipID == 0 && mate.FriendShipID == 0 && RoleMgr.Instance.Yuanbao == diamonds - 200 && !g.Shows<UIFriendshipLeaveConfirm>()), "break up\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void F6_DailyAndSevenDaysLoginRewards()
        {
            // Collects today's daily login reward and then day one of the seven-day reward,
            // checking client flags, server flags and balances after each.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                ActivitiesMgr am = ActivitiesMgr.Instance;
                // today is 10 plus DayOfWeek, with Sunday as 0; a Wednesday gives 10 + 3 = 13
                // Yuanbao.
                int diamonds = RoleMgr.Instance.Yuanbao, today = 10 + (int)System.DateTime.Now.DayOfWeek;
                long crystal = RoleMgr.Instance.LiangShi;
                ViewManager.Ins.ShowView<DailyLoginRewardUIPanel>();   // 只有 ActivitiesUiPanel 打开它，而主界面的活动按钮答“暂不开放充值”
                Assert.True(g.RunUntil(() => g.Shows<DailyLoginRewardUIPanel>()), "DailyLoginRewardUIPanel\n" + g.Host.Screen());
                g.Click<DailyLoginRewardUIPanel>("BtnPick");   // 今天的奖励：10+星期 元宝、100 水晶
                // The pick must be recorded on the client and on the server, with Yuanbao up by
                // today and LiangShi up by 100.
                Assert.True(g.RunUntil(() => am.IsDailyLoginRewardPicked && me.DailyRewardPicked && RoleMgr.Instance.Yuanbao == diamonds + today && RoleMgr.Instance.LiangShi == crystal + 100), "daily\n" + g.Host.Screen());
                // The button image named YiLingQuAnNiu appearing in the dump shows the picked
                // state.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("YiLingQuAnNiu")), "picked button\n" + g.Host.Screen());
                g.Click<DailyLoginRewardUIPanel>("BtnClose");
                ViewManager.Ins.ShowView<SevenDaysLoginUIPanel>();   // 同上
                Assert.True(g.RunUntil(() => g.Shows<SevenDaysLoginUIPanel>() && g.Host.Screen().Contains("第一天")), "SevenDaysLoginUIPanel\n" + g.Host.Screen());
                g.Click<SevenDaysLoginUIPanel>("Container/Grid/Cell/BtnPick");   // 第一天：10 元宝
                // Day 1 must be in both the client's list and the server's set, and Yuanbao must
                // now be diamonds + today + 10, so both rewards are counted.
                Assert.True(g.RunUntil(() => am.SvDaysLoginRewardPickedList.Contains(1) && me.SvDaysPicked.Contains(1) && RoleMgr.Instance.Yuanbao == diamonds + today + 10), "seven days\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void F7_GuideRunsUnfinishedGroupAndSavesIt()
        {
            // With played: false the game starts with a new role, so every guide group is still
            // unfinished.
            using (TestGame g = new TestGame(played: false))
            {
                g.NewPlayerToNaming();   // 新角色：引导表里的组都未完成
                g.Click<SetPlayerNamePanel>("ibtn_ShaiZi");
                g.Click<SetPlayerNamePanel>("ibtn_QueDing");
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>(), 60f), "MainUIPanel\n" + g.Host.Screen());
                // The new role is the player whose account differs from GameServer.PlayerAccount.
                GameServerStandIn.Player me = g.Server.Players.Values.Single(p => p.Account != GameServerStandIn.GameServer.PlayerAccount);
                Assert.Empty(me.Guides);
                Assert.False(GuideEvent.Instance.IsBuildChuZhengOpen());
                // 出征引导（项 100）：镜头转到出征建筑并标出它；点标记即点了这座建筑
                Transform frame = null;
                // frame is assigned inside the condition, so once RunUntil succeeds it holds the
                // active TipsFrame of the rotate-main guide view.
                Assert.True(g.RunUntil(() => GuideViewManger.Ins.CurView is Guide_B02_RotateMain && (frame = GuideViewManger.Ins.CurView.transform.Find("TipsMsg/TipsFrame")) != null && frame.gameObject.activeInHierarchy), "guide view\n" + g.Host.Screen());
                string path = frame.name;
                // Builds the click path by walking up the parents until UIRootGo, which is left
                // out. For TipsFrame under TipsMsg under a view V, the path is
                // "V/TipsMsg/TipsFrame".
                for (Transform t = frame.parent; t != g.Host.UIRootGo.transform; t = t.parent) path = t.name + "/" + path;
                Assert.True(g.Host.Click(path), path);
                // The finished step is saved as group 1, both on the server and in the client's
                // GuideGroupDic.
                Assert.True(g.RunUntil(() => me.Guides.ContainsKey(1) && GuideMgr.Instance.GuideGroupDic.ContainsKey(1)), "saved\n" + g.Host.Screen());
                Assert.True(GuideEvent.Instance.IsBuildChuZhengOpen());
                Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.Chapter.GuanQiaJieMianPanel>()), "the building's own action\n" + g.Host.Screen());
                // Exactly one group is saved, so the click finished only this group.
                Assert.Single(me.Guides);
            }
        }
    }
}
