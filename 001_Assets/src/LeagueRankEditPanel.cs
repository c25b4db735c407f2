/*
 * Panel for changing one clan member's office, kicking them, or resigning your own office.
 * ShowView passes the target's id, and onShow stores it and calls UpdatePanel. UpdatePanel checks
 * both your office and the target's office to decide which buttons are visible. A click opens a
 * confirmation box, and the confirm callback sends the request through ClanMgr. The ClanMgr events
 * subscribed in EventResgit close the panel when a reply arrives. The grid buttons are indexed by
 * their child position, but a click is matched to its action by a digit in the button's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;
namespace Assets.Scripts.League
{
    public class UILeagueRankEditPanel : LeagueManageView
    {
        /// <summary>
        /// Values start at 1 so they match both the dictionary keys built in AddButtonEvent (child
        /// index + 1) and the digit read from a button name in OnClickButton.
        /// </summary>
        enum ENOfBtn
        {
            btn_1Rank03 = 1,
            btn_2Rank02,
            btn_3Rank01,
            btn_4Rank00,
            btn_5Kick,
            btn_6Releave,
            btn_7Cancel,
        }

        GameObject Root;
        GameObject _buttonsGrid;
        GameObject _txt_CurrentOffRank;//当前职位

        long  _targetID;
        EnumClanOfficial _targetRank;
        /// <summary>
        /// Keys are 1-based grid child positions. UpdatePanel looks buttons up by ENOfBtn, so the
        /// grid's child order must follow the enum order.
        /// </summary>
        Dictionary<int, GameObject> _buttons = new Dictionary<int,GameObject>();
        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);
            Root = gameObject;
            _txt_CurrentOffRank = Root.FindChildGameObject("txt_ZhiWei");
            _buttonsGrid = Root.FindChildGameObject("ChangeOfficer/Grid");
            // Runs once per instance. A second call would throw, because _buttons.Add rejects keys
            // that already exist.
            AddButtonEvent();

        }
        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            // Unboxing throws if param is null or is not a boxed long, so open this panel through
            // ShowView.
            _targetID =(long)param;
            UpdatePanel();
        }

        protected override void onHide(Type childView = null)
        {
            base.onHide();
        }

        protected override void onDestroy()
        {
            base.onDestroy();
        }

        protected override void onInit()
        {
            base.onInit();
        }

        protected override void EventResgit()
        {
            base.EventResgit();
            // Each handler added here must also be removed in EventRemove, or ClanMgr keeps
            // calling into this panel after it is gone.
            Singleton<ClanMgr>.Instance.OnClanChangeOfficialEven += OnLeagueRankChangeEven;
            Singleton<ClanMgr>.Instance.OnClanKickOthersEven +=OnKickOtherEven;
            Singleton<ClanMgr>.Instance.OnClanTransferMasterEvent += OnTransferMasterEven;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            Singleton<ClanMgr>.Instance.OnClanChangeOfficialEven -= OnLeagueRankChangeEven;
            Singleton<ClanMgr>.Instance.OnClanKickOthersEven -= OnKickOtherEven;
            Singleton<ClanMgr>.Instance.OnClanTransferMasterEvent -= OnTransferMasterEven;
        }

        void AddButtonEvent()
        {
            for (int i = 0; i < _buttonsGrid.transform.childCount; i++)
            {
                GameObject go = _buttonsGrid.transform.GetChild(i).gameObject;
                _buttons.Add(i + 1, go);

                // Uses = rather than +=, so this replaces any click handler already on the button.
                UIEventListener.Get(go).onClick = OnClickButton;
            }
        }



        public static void ShowView(long targetID)
        {
            // The target id travels as the show parameter that onShow unboxes.
            ViewManager.Ins.ShowView<UILeagueRankEditPanel>(10, targetID);
        }

        void UpdatePanel()
        {
            UpdatePosition();

            // An id of 0 means no target, so the panel reports the error and closes before any
            // member lookup.
            if (_targetID == 0)
            {
                AlertBox.Show("错误:目标玩家ID不能为0",true);
                ViewManager.Ins.Destroy<UILeagueRankEditPanel>();
                return;
            }
            // The target's office is read once here, and every CanShow check below compares
            // against this cached value.
            _targetRank = Singleton<ClanMgr>.Instance.ClanData.Items[_targetID].Official;
            
            //当自己是士兵 不能进来
            if (Singleton<ClanMgr>.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official == EnumClanOfficial.WarOfficial)
            {
                Debug.LogError("UILeagueRankEditPanel--->CanShowRank00: Logic Error! Rank00 Can't Enter here");
                ViewManager.Ins.Destroy<UILeagueRankEditPanel>();
                return;
            }

            // Buttons 1 to 6 are switched on or off one by one. The cancel button (7) keeps
            // whatever state it already has.
            _buttons[(int)ENOfBtn.btn_1Rank03].SetActive(CanShowRank03());
            _buttons[(int)ENOfBtn.btn_2Rank02].SetActive(CanShowRank02());
            _buttons[(int)ENOfBtn.btn_3Rank01].SetActive(CanShowRank01());
            _buttons[(int)ENOfBtn.btn_4Rank00].SetActive(CanShowRank00());
            _buttons[(int)ENOfBtn.btn_5Kick].SetActive(CanShowKick());
            _buttons[(int)ENOfBtn.btn_6Releave].SetActive(CanShowReleave());
            // Repositions the grid after the visibility changes so the layout matches the buttons
            // now shown.
            _buttonsGrid.GetComponent<UIGrid>().Reposition();
            
        }

        void UpdatePosition()
        {
        }
        /// <summary>
        /// Shows the leader-transfer button only when you hold Marshal and the target holds
        /// WarMinister.
        /// </summary>
        bool CanShowRank03()
        {
            bool ret = Singleton<ClanMgr>.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official == EnumClanOfficial.Marshal;
            ret &= _targetRank == EnumClanOfficial.WarMinister;
            return ret;
        }
        /// <summary>
        /// Requires you to be Marshal, and shows the button only when the target is not already
        /// WarMinister.
        /// </summary>
        bool CanShowRank02()
        {
            bool ret = Singleton<ClanMgr>.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official == EnumClanOfficial.Marshal;
            ret &= _targetRank != EnumClanOfficial.WarMinister;
            return ret;
        }

        bool CanShowRank01()
        {
            bool ret = _targetID != RoleMgr.Instance.RoleId;//不可编辑自己
            // Compares the enums' numeric values, so the result depends on the order of
            // EnumClanOfficial's members.
            ret &= (int)Singleton<ClanMgr>.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official > (int)EnumClanOfficial.WarOfficial;//当前官衔>士兵官衔
            ret &= _targetRank != EnumClanOfficial.WarChear ;//目标官衔 != 尉官
            return ret;
        }
        bool CanShowRank00()
        {
            bool ret = _targetID != RoleMgr.Instance.RoleId;//不可编辑自己
            ret &= (EnumClanOfficial)_targetRank != EnumClanOfficial.WarOfficial;//当前目标官衔 ！= 士兵官衔
            return ret;
        }
        bool CanShowKick()
        {
            bool ret = _targetID != RoleMgr.Instance.RoleId;//不可编辑自己
            return ret;
        }
        bool CanShowReleave()
        {
            bool ret = _targetID == RoleMgr.Instance.RoleId;//可编辑自己
            return ret;
        }

        void OnClickButton(GameObject btn)
        {
            int btnIndex;

            // Reads the fifth character of the name: for "btn_3Rank01" it takes "3", which maps to
            // btn_3Rank01. A name shorter than five characters makes Substring throw.
            string btnNum = btn.name.Substring(4, 1);
            // If the character is not a digit, TryParse leaves btnIndex at 0, and the default
            // branch logs an error.
            int.TryParse(btnNum, out btnIndex);
            MsgItemClanMember targetMemeber = Singleton<ClanMgr>.Instance.ClanData.Items[_targetID];
            switch (btnIndex)
            {
                case (int)ENOfBtn.btn_1Rank03:
                    {
                        // The office the target should get travels in okPara. ConfirmChangeRank
                        // receives it back through its arg.
                        MessageBoxShortParam param = new MessageBoxShortParam()
                        {
                            okPara = EnumClanOfficial.Marshal
                        };
                        MessageBoxShort.Show("是否把将军转给" + targetMemeber.NickName + "?", ConfirmChangeRank, param);
                    }
                    break;
                case (int)ENOfBtn.btn_2Rank02:
                    {
                        MessageBoxShortParam param = new MessageBoxShortParam()
                        {
                            okPara = EnumClanOfficial.WarMinister
                        };
                        MessageBoxShort.Show("是否将" + targetMemeber.NickName + "设为校官?",ConfirmChangeRank, param);
                    }
                    break;
                case (int)ENOfBtn.btn_3Rank01:
                    {
                        MessageBoxShortParam param = new MessageBoxShortParam()
                        {
                            okPara = EnumClanOfficial.WarChear
                        };
                        MessageBoxShort.Show("是否将" + targetMemeber.NickName + "设为尉官?", ConfirmChangeRank, param);
                    }
                    break;
                case (int)ENOfBtn.btn_4Rank00:
                    {
                        MessageBoxShortParam param = new MessageBoxShortParam()
                        {
                            okPara = EnumClanOfficial.WarOfficial
                        };
                        MessageBoxShort.Show("是否将" + targetMemeber.NickName + "设为士兵?", ConfirmChangeRank, param);
                    }
                    break;
                case (int)ENOfBtn.btn_5Kick:
                    {
                        // Kick and resign need no office value, so they use confirm callbacks that
                        // take no argument.
                        MessageBoxShort.Show("是否将" + targetMemeber.NickName + "踢出联盟?", ConfirmKick);
                        
                    }
                    break;
                case (int)ENOfBtn.btn_6Releave:
                    {
                        MessageBoxShort.Show("是否辞官成为士兵?", ConfrimReleave);
                    }
                    break;
                case (int)ENOfBtn.btn_7Cancel:
                    {
                        // Cancel closes the panel immediately, with no confirmation and no
                        // request.
                        ViewManager.Ins.Destroy<UILeagueRankEditPanel>();
                    }
                    break;
                default:
                    Debug.LogError("UILeagueRankEditPanel---->OnClickButton: Index Error ");
                    break;
            }
        }
        void ConfirmChangeRank(object arg)
        {
            // arg holds a boxed rank. It is unboxed through int and then cast back to
            // EnumClanOfficial.
            EnumClanOfficial rank = (EnumClanOfficial)(int)arg;
            // Choosing Marshal sends a leader transfer instead of an office change. Per
            // CanShowRank03, that option only appears when the target is WarMinister.
            if (rank == EnumClanOfficial.Marshal)
            {
                Singleton<ClanMgr>.Instance.QuestCClanTransferMaster(_targetID);
            }else if(_targetID != 0)
            {
                Singleton<ClanMgr>.Instance.QuestCClanChangeOfficial(_targetID, rank);
            }
        }
        void ConfirmKick()
        {
            if(_targetID != 0)
            {
                Singleton<ClanMgr>.Instance.QuestCClanRemove(_targetID);
            }
        }
        void ConfrimReleave()
        {
            if(_targetID != 0)
            {
                // The request always names your own role id and the lowest office, WarOfficial.
                // _targetID only controls whether it is sent.
                Singleton<ClanMgr>.Instance.QuestCClanChangeOfficial(RoleMgr.Instance.RoleId, EnumClanOfficial.WarOfficial);
            }
        }

        void OnLeagueRankChangeEven(object arg)
        {
            SClanChangeOfficial msg = (SClanChangeOfficial)arg;
            // On failure the panel stays open, so you can try again.
            if (msg.bSuccess)
            {
                AlertBox.Show("更改成功", 54, 54, 54, 255);
                ViewManager.Ins.Destroy<UILeagueRankEditPanel>();
                return;
            }
        }

        void OnKickOtherEven(object arg)
        {
            SClanRemove msg = (SClanRemove)arg;
            // Unlike the other two handlers, this one closes the panel without checking for
            // success and names the removed member from the reply.
            AlertBox.Show(msg.strName + "已被踢出联盟", 54, 54, 54, 255);
            ViewManager.Ins.Destroy<UILeagueRankEditPanel>();
        }
        void OnTransferMasterEven(object arg)
        {
            SClanTransferMaster msg = (SClanTransferMaster)arg;
            if(msg.bSuccess)
            {
                // After a successful transfer this panel closes and the main league view opens,
                // since your own office has changed.
                ViewManager.Ins.Destroy<UILeagueRankEditPanel>();
                LeagueMainView.ShowView();
            }
        }
    }
}
