/*
 * Base class for the league (clan) screens, plus static helpers that route the player to the right
 * league screen, fill one clan row in a list, and check whether the player may join a clan. On
 * show a screen makes the ViewManager's BeiTelvarel element visible, moves itself to z = -1 and
 * calls EventRegister. On hide or destroy it calls EventRemove, so subclasses subscribe and
 * unsubscribe in matching pairs. Join checks read shared singleton state: ClanMgr's current clan
 * and cached clan list, and RoleMgr's level and last clan leave time. Leave time is compared with
 * the current time using a day that starts at 05:00.
 */
using Assets.Scripts.Chat;
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Chat;
using GameServer.Proto.Public;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.League
{
    /// <summary>
    /// Subclasses override EventRegister and EventRemove rather than onShow and onHide, so that
    /// subscriptions follow the view's visibility.
    /// </summary>
    public abstract class LeagueMainView:View
    {
        #region - method - R -

        protected LeagueMainView() { }

        #endregion - method - R -

        #region - method - 显示与关闭 -

        /// <summary>
        /// The base call is skipped here, so whatever View.onShow does is not run for league
        /// screens.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            transform.localPosition = new Vector3(0, 0, -1);

            EventRegister();
        }

        /// <summary>
        /// Removal runs on both hide and destroy, so EventRemove must tolerate being called for
        /// handlers that are already detached.
        /// </summary>
        protected override void onHide(Type childView = null)
        {
            EventRemove();
        }

        protected override void onDestroy()
        {
            EventRemove();
        }

        protected override void onInit()
        {
        }

        protected virtual void EventRegister()
        { }

        protected virtual void EventRemove()
        { }

        #endregion

        #region - method - static S -

        /// <summary>
        /// Clears every league panel first, so only one league screen is alive after the call,
        /// whichever branch runs.
        /// </summary>
        static public void ShowView()
        {
            ViewManager.Ins.Destroy<UILeagueInMainPanel>();
            ViewManager.Ins.Destroy<UILeagueMainPanel>();
            ViewManager.Ins.Destroy<UILeagueMyPanel>();
            // A ClanID of 0 means the player belongs to no clan. That player gets the clan list; a
            // member gets their own clan's panel.
            if (Singleton<ClanMgr>.Instance.ClanData.ClanID == 0)
            {
                ViewManager.Ins.ShowView<UILeagueMainPanel>();
            }
            else
            {
                ViewManager.Ins.ShowView<UILeagueMyPanel>();
            }
        }

        /// <summary>
        /// Fills one list row from a clan snapshot. The row GameObject is renamed to the clan ID,
        /// so it can later be found or identified by name.
        /// </summary>
        static protected void LoadGridElement(GameObject mitem, MsgClanSnapshot info)
        {
            mitem.name = info.ClanID.ToString();

            UILabel txt_JoinCondition = mitem.FindChildGameObject("txt_JoinCondition").GetComponent<UILabel>();

            UILabel txt_MemberNum = mitem.FindChildGameObject("txt_MemberNum").GetComponent<UILabel>();

            UILabel txt_LevelLimit = mitem.FindChildGameObject("txt_LevelLimit").GetComponent<UILabel>();

            UILabel txt_Announcement = mitem.FindChildGameObject("txt_Announcement").GetComponent<UILabel>();

            UILabel txt_LeagueLevel = mitem.FindChildGameObject("txt_LeagueLevel").GetComponent<UILabel>();

            UILabel txt_LeagueName = mitem.FindChildGameObject("txt_LeagueName").GetComponent<UILabel>();
            UISprite spr_ClanIcon = mitem.FindChildGameObject("Icon").GetComponent<UISprite>();
            GameObject Frame = mitem.FindChildGameObject("Frame");

            GameObject btn_Join = mitem.FindChildGameObject("btn_Join");
            GameObject btn_JoinRequest = mitem.FindChildGameObject("btn_JoinRequest");

            mitem.name = info.ClanID.ToString();
            txt_JoinCondition.text = ApplyLimitToString(info.LimitAllowApply);
            // Capacity comes from the ClanConfigCfg entry for the clan's level, for example 12
            // members in a level-3 clan whose config allows 30 shows "12/30".
            txt_MemberNum.text = info.CurMemberCount.ToString() + "/" + CfgGenericity<ClanConfigCfg>.Get(info.Level).LimitItemsCount.ToString();
            txt_LevelLimit.text = "需要指挥官" + info.LimitLevel + "级";
            txt_Announcement.text = info.StrNotice;

            txt_LeagueLevel.text = "[c4dadf]等级：[-]" + info.Level.ToString();
            txt_LeagueName.text = info.Name;

            // A zero image ID falls back to config ID 1001, so the AvatarCfg lookup always has a
            // non-zero key.
            int cid = info.ImageID;
            if (cid == 0)
            {
                cid = 1001;
            }
            AvatarCfg IconInfo = CfgGenericity<AvatarCfg>.Get(cid);
            View.SetUiSpriteName(spr_ClanIcon, IconInfo.AtlasUrl, IconInfo.IconUrl);
            // At most one join button is visible: allowApply shows btn_Join, needApply shows
            // btn_JoinRequest, and refuse shows neither.
            btn_Join.SetActive(info.LimitAllowApply == EnumClanJoinCondition.EnumClanJoinCondition_allowApply);
            btn_JoinRequest.SetActive(info.LimitAllowApply == EnumClanJoinCondition.EnumClanJoinCondition_needApply);

            // Both buttons run the same checks and send the same QuestCClanQuestJoin request. The
            // captured snapshot is used only for the member count check.
            UIEventListener.Get(btn_Join).onClick = (btn) =>
            {
                if (!CheckJoinCondition(info))
                {
                    return;
                }

                if (info.CurMemberCount >= CfgGenericity<ClanConfigCfg>.Get(info.Level).LimitItemsCount)
                {
                    AlertBox.Show("联盟人数已满");
                    return;
                }

                long id = info.ClanID;
                Singleton<ClanMgr>.Instance.QuestCClanQuestJoin(id);
            };

            UIEventListener.Get(btn_JoinRequest).onClick = (btn) =>
            {
                if (!CheckJoinCondition(info))
                {
                    return;
                }

                if (info.CurMemberCount >= CfgGenericity<ClanConfigCfg>.Get(info.Level).LimitItemsCount)
                {
                    AlertBox.Show("联盟人数已满");
                    return;
                }

                long id = info.ClanID;
                Singleton<ClanMgr>.Instance.QuestCClanQuestJoin(id);
            };
        }

        /// <summary>
        /// Maps the join condition to its display text. An unknown value logs an error and returns
        /// an empty string.
        /// </summary>
        static protected string ApplyLimitToString(EnumClanJoinCondition enumType)
        {
            string rs = string.Empty;
            switch (enumType)
            {
                case EnumClanJoinCondition.EnumClanJoinCondition_allowApply:
                    {
                        rs = "允许加入";
                    }
                    break;

                case EnumClanJoinCondition.EnumClanJoinCondition_needApply:
                    {
                        rs = "需要申请";
                    }
                    break;

                case EnumClanJoinCondition.EnumClanJoinCondition_refuse:
                    {
                        rs = "拒绝加入";
                    }
                    break;

                default:
                    {
                        Debug.LogError("UILeagueListPanel---> [ApplyLimitToString] Enum Type error!");
                    }
                    break;
            }

            return rs;
        }

        /// <summary>
        /// Returns false after showing an alert for the first failed rule. The rules are checked in
        /// this order: clan found, not already in a clan, level high enough, clan not refusing, and
        /// not left a clan in the current 05:00-based day.
        /// </summary>
        public static bool CheckJoinCondition(MsgClanSnapshot clanInfo)
        {
            long IDClan = clanInfo.ClanID;
            if (Singleton<ClanMgr>.Instance.ItemsClanList.Any(t => t.ClanID == IDClan))
            {
                // The caller's snapshot is replaced with the cached ClanMgr entry, so the level
                // and condition checks use the list data rather than the row's copy.
                clanInfo = Singleton<ClanMgr>.Instance.ItemsClanList.Find(t => t.ClanID == IDClan);
            }
            else
            {
                AlertBox.Show("找不到该联盟");
                return false;
            }

            if (Singleton<ClanMgr>.Instance.ClanData.ClanID != 0)
            {
                AlertBox.Show("你已加入另一个联盟");
                return false;
            }

            if (Singleton<RoleMgr>.Instance.Level < clanInfo.LimitLevel)
            {
                AlertBox.Show("你的等级不满足");
                return false;
            }

            if (clanInfo.LimitAllowApply == EnumClanJoinCondition.EnumClanJoinCondition_refuse)
            {
                AlertBox.Show("该联盟不允许加入");
                return false;
            }

            // Passing 5 makes a day run from 05:00 to 05:00, so leaving at 04:00 allows a rejoin
            // from 05:00 the same morning.
            if (CheckSameDay(Singleton<RoleMgr>.Instance.ClanLastLeave, RoleMgr.SystemTimeNow.Ticks, 5))
            {
                AlertBox.Show("明天才能加入联盟");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both arguments are DateTime ticks. A zero dtLast means there is no recorded time and
        /// yields false.
        /// </summary>
        public static bool CheckSameDay(long dtLast, long dtCurrent, int DayStartHour = 0)
        {
            if (dtLast == 0)
            {
                return false;
            }

            // 36000000000 ticks is one hour, so both times are shifted back DayStartHour hours.
            // With 5, leaving at 03:00 on the 2nd becomes 22:00 on the 1st, while 06:00 on the 2nd
            // becomes 01:00 on the 2nd, so they are different days.
            DateTime last = new DateTime(dtLast - DayStartHour * 36000000000L);
            DateTime current = new DateTime(dtCurrent - DayStartHour * 36000000000L);
            // Day, month and year are all compared so that the same day number in another month or
            // year does not match.
            if (last.Day == current.Day && last.Month == current.Month && last.Year == current.Year)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
