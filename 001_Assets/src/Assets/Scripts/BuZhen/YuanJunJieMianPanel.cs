/*
 * Shows the backup entries returned by BackUpMgr and sends the battle-start request with the one
 * chosen. onShow stores the CBtStart passed in, asks BackUpMgr for the current role's backups and
 * syncs the auto-request checkbox. The reply reaches OnSGetFriendArmy, which rebuilds the scroll
 * list sorted by HeroPower and preselects the top cell. OnClickCell keeps at most one cell
 * selected and mirrors it in _mLastSelectedCell. OnClickStartBattle reads that field to fill
 * BackUpId for the current battle type and to hand a SelectFriendArmy to BattleMgr.
 */
using System;
using System.Linq;
using Assets.Scripts.BackUp;
using Assets.Scripts.Guide;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using Assets.Scripts.Friend;
using Assets.Scripts.NetMsg.Battle.MsgEx;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Role;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.BackUps;
using UnityEngine;

namespace Assets.Scripts.BuZhen
{
    /// <summary>
    /// 援军界面面板
    /// </summary>
    public class YuanJunJieMianPanel : View
    {
        /// <summary>
        /// Currently selected cell. Null means no choice, which sends BackUpId 0. It is reset on
        /// each show and on each new reply.
        /// </summary>
        private GFriendArmy _mLastSelectedCell; //保存最后选中的援军
        private GFriendArmy _mCell; //援军
        /// <summary>
        /// Latest SGetBackUp reply. Its BackUpInfos list is replaced by the deduplicated, sorted
        /// copy.
        /// </summary>
        private SGetBackUp _mMsgBackUps; //援军信息
        private GameObject _mScpYuanJun; //援军滚动窗口
        private UIScrollPanel _mScrollPanel;
        private YuanJunJieMian _mYuanJunJieMian;
        private GameObject _mClose;
        private GameObject _mStart;
        private GameObject _mAutoSendFriendRequest;
        /// <summary>
        /// Request data taken from onShow's param and copied into a new message on each accepted
        /// start click.
        /// </summary>
        private GameServer.Proto.Protocol.CBtStart _mDataBtStart;

        /// <summary>
        /// Time of the last accepted start click, used to ignore repeats within 5 seconds.
        /// </summary>
        private float _lastClickTime;

        public YuanJunJieMianPanel()
        {
        }

        protected override void Awake()
        {
            // Starting far in the past lets the first click pass the 5-second check, because
            // Time.time minus -1000 is at least 1000.
            _lastClickTime = -1000.0f;
            base.Awake();

            _mYuanJunJieMian = new YuanJunJieMian();
            _mYuanJunJieMian.Init(gameObject);
            gameObject.AddComponent<UIMask>();

            _mClose = _mYuanJunJieMian.btn_Close;
            UIEventListener.Get(_mClose).onClick = OnClickClose;

            _mStart = _mYuanJunJieMian.btn_KaiZhan;
            UIEventListener.Get(_mStart).onClick = OnClickStartBattle;
            // Adds 2 units to the start button collider's Z depth and keeps its X and Y.
            var coll = _mStart.GetComponent<BoxCollider>();
            coll.size = new Vector3(coll.size.x, coll.size.y, coll.size.z + 2.0f);

            _mScpYuanJun = _mYuanJunJieMian.scrollGrid_XuanZheYuanJun;
            // Reuses or adds a UIScrollPanel on the scroll object, empties it, and sets 960x107
            // cells with a gap of 5.
            _mScrollPanel = AddComponentIfNotExist<UIScrollPanel>(_mScpYuanJun);
            _mScrollPanel.addTestCell = false;
            _mScrollPanel.Clear();
            _mScrollPanel.SetCellSize(960.0f, 107.0f);
            _mScrollPanel.SetGap(5);

            _mCell = AddComponentIfNotExist<GFriendArmy>(_mYuanJunJieMian.cell);

            _mAutoSendFriendRequest = _mYuanJunJieMian.ckb_CheckBoxZiDongShenQing;

            // Registers with ViewManager, which OnClickClose later uses to destroy this panel by
            // type.
            ViewManager.GetInstance().addView(this);
        }

        private void OnClickClose(GameObject kGo)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();

            // Closing sends no request; it destroys this panel and shows BuZhenJieMianPanel again.
            ViewManager.GetInstance().Destroy<YuanJunJieMianPanel>();
            ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().SetVisible(true);
        }

        private void OnClickStartBattle(GameObject go)
        {
            // Ignores a click within 5 seconds of the last accepted one. For example, after a
            // click accepted at 10.0, a click at 13.0 gives 3.0 and returns, while one at 15.5
            // gives 5.5 and proceeds.
            if (Time.time - _lastClickTime < 5.0)
            {
                GameDebug.Log("repeat click OnFightClick");
                return;
            }

            _lastClickTime = Time.time;
            StopAllCoroutines();

            // The switch below fills in the CBtStart obtained from msg.GetData() before msg is
            // sent.
            var msg = new NetMsg.Battle.MsgEx.CBtStart();
            msg.SetData(_mDataBtStart);

            GameServer.Proto.Protocol.CBtStart cBtStart = (GameServer.Proto.Protocol.CBtStart)msg.GetData();
            var battleContext = Singleton<BattleView.BattleMgr>.Instance.Context;
            // The battle type in BattleMgr's current context decides which sub-message gets the
            // stage id and BackUpId. All three handled types cast UserData to
            // ChapterBattleContext.
            switch (battleContext.Type)
            {
                case BattleView.BattleContext.BattleType.Chapter:
                {
                    var chapterBattleContext = (Chapter.ChapterBattleContext)battleContext.UserData;
                    cBtStart.StageBt = new StageBt() { StageId = chapterBattleContext.StageId };
                    // BackUpId is the selected cell's friend id, or 0 with no selection.
                    cBtStart.StageBt.BackUpId = _mLastSelectedCell == null ? 0 : _mLastSelectedCell.GetFriendId();
                    cBtStart.StageBt.IsAuto = false;
                    break;
                }
                case BattleView.BattleContext.BattleType.DifficultChapter:
                {
                    var chapterBattleContext = (Chapter.ChapterBattleContext)battleContext.UserData;
                    cBtStart.DifficultStage = new DifficultStage() { StageId = chapterBattleContext.StageId };
                    cBtStart.DifficultStage.BackUpId = _mLastSelectedCell == null ? 0 : _mLastSelectedCell.GetFriendId();
                    cBtStart.DifficultStage.IsAuto = false;
                    break;
                }
                case BattleView.BattleContext.BattleType.ZhanYi:
                {
                    var chapterBattleContext = (Chapter.ChapterBattleContext)battleContext.UserData;
                    cBtStart.ZhanYi.Id = chapterBattleContext.StageId;
                    cBtStart.ZhanYi.BackUpId = _mLastSelectedCell == null ? 0 : _mLastSelectedCell.GetFriendId();
                    cBtStart.ZhanYi.IsAutoBackUp = false;
                    break;
                }
                default:
                {
                    // Unknown types log and return before sending, but _lastClickTime is already
                    // updated, so clicks in the next 5 seconds are still ignored.
                    GameDebug.LogError("--->YuanJunJieMianPanel.OnClickStartBattle.battleType Error! battleType: " +
                                       battleContext.Type);
                    return;
                }
            }

            // Send is told to expect an SBtStart reply.
            Type[] responseTypes = {typeof(NetMsg.Battle.MsgEx.SBtStart)};
            OnlineMgr.Ins.Send(msg, responseTypes);

            ViewManager.GetInstance().Destroy<Chapter.GuanQiaJieMianPanel>();
            ViewManager.GetInstance().Destroy<Chapter.ZhanYiPanel>();

            // Copies the chosen cell's details into BattleMgr.FriendAmry. With no selection it is
            // set to null, so an earlier choice does not carry over.
            if (_mLastSelectedCell != null)
            {
                var selectedFriendArmy = new BattleView.BattleMgr.SelectFriendArmy() {
                    Avatar = _mLastSelectedCell.GetAvatar(),
                    RoleId = _mLastSelectedCell.GetFriendId(),
                    HeroTypeId = _mLastSelectedCell.HeroTypeId(),
                    Name = _mLastSelectedCell.FriendName(),
                    Level = _mLastSelectedCell.HeroLevel(),
                    Zhanli = _mLastSelectedCell.HeroZhanLi(),
                    JjcPoints = _mLastSelectedCell.FriendJjcPoints(),
                    IsAvailable = _mLastSelectedCell.IsAvailable(),
                    IsFirend = _mLastSelectedCell.IsFriend()
                };
                Singleton<BattleView.BattleMgr>.Instance.FriendAmry = selectedFriendArmy;
            }
            else
            {
                Singleton<BattleView.BattleMgr>.Instance.FriendAmry = null;
            }
        }

        protected override void onDestroy()
        {
            // Removes the reply handler added in onInit so BackUpMgr stops calling this destroyed
            // panel.
            Singleton<BackUpMgr>.Instance.OnSGetBackUp -= OnSGetFriendArmy;

            if (UIEventListener.Get(_mAutoSendFriendRequest).onClick != null)
            {
                UIEventListener.Get(_mAutoSendFriendRequest).onClick -= OnClickAutoSendFriendRequest;
            }
        }

        private void OnClickAutoSendFriendRequest(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            // Flips the FriendMgr flag, then forces the toggle to match it.
            Singleton<FriendMgr>.Instance.IsAutoSendFriendRequest =
                !Singleton<FriendMgr>.Instance.IsAutoSendFriendRequest;
            _mAutoSendFriendRequest.GetComponent<UIToggle>().value = Singleton<FriendMgr>.Instance.IsAutoSendFriendRequest;
        }

        private void ShowAutoSendFriendRequest()
        {
            var coll = _mAutoSendFriendRequest.GetComponent<BoxCollider>();
            coll.size = new Vector3(coll.size.x, coll.size.y, coll.size.z + 2.0f);
            // Removing before adding keeps a single subscription even though this runs on every
            // show.
            UIEventListener.Get(_mAutoSendFriendRequest).onClick -= OnClickAutoSendFriendRequest;
            UIEventListener.Get(_mAutoSendFriendRequest).onClick += OnClickAutoSendFriendRequest;
            // Toggle mirrors the FriendMgr flag: off unless IsAutoSendFriendRequest is true.
            _mAutoSendFriendRequest.GetComponent<UIToggle>().value = false;
            if (Singleton<FriendMgr>.Instance.IsAutoSendFriendRequest)
            {
                _mAutoSendFriendRequest.GetComponent<UIToggle>().value = true;
            }
        }

        protected override void onHide(Type childView = null)
        {
        }

        protected override void onInit()
        {
            _mScrollPanel = _mScpYuanJun.GetComponent<UIScrollPanel>();
            // onDestroy removes this subscription.
            Singleton<BackUpMgr>.Instance.OnSGetBackUp += OnSGetFriendArmy;
        }

        /// <summary>
        /// Rebuilds the list from a reply. It clears the selection and the old cells, treats a null
        /// BackUpInfos as empty, deduplicates, sorts, adds one GFriendArmy cell per entry, and then
        /// preselects the first cell.
        /// </summary>
        private void OnSGetFriendArmy(SGetBackUp sGetBackUp)
        {
            _mMsgBackUps = sGetBackUp;
            _mLastSelectedCell = null;

            _mScrollPanel.Clear();

            if (_mMsgBackUps.BackUpInfos == null)
                _mMsgBackUps.BackUpInfos = new System.Collections.Generic.List<BackUpInfo>();

            _mMsgBackUps.BackUpInfos = RemoveRepeatBackupInfo(_mMsgBackUps.BackUpInfos);

            // Highest HeroPower comes first. LINQ ordering is stable, so ties keep their order.
            // For example, powers 300, 900 and 500 become 900, 500 and 300, and the 900 entry
            // becomes the default.
            _mMsgBackUps.BackUpInfos = _mMsgBackUps.BackUpInfos.OrderByDescending(s => s.HeroPower).ToList();
            foreach (var backUpInfo in _mMsgBackUps.BackUpInfos)
            {
                var newCell = _mScrollPanel.MakeCell();
                _mScrollPanel.AddCell(newCell);
                var friendArmyComponent = newCell.GetComponent<GFriendArmy>();
                friendArmyComponent.FillBackUpInfo(backUpInfo);

                // Assigning rather than adding leaves OnClickCell as the cell's only click
                // handler.
                UIEventListener.Get(friendArmyComponent.gameObject).onClick = OnClickCell;
            }

            _mScrollPanel.ReRange();
            SelectDefaultYuanJun();
        }

        /// <summary>
        /// Keeps the first of each repeated entry in original order, comparing with List.Contains,
        /// which uses BackUpInfo's Equals. An empty input returns an empty list.
        /// </summary>
        private System.Collections.Generic.List<BackUpInfo> RemoveRepeatBackupInfo(System.Collections.Generic.List<BackUpInfo> backupInfos)
        {
            System.Collections.Generic.List<BackUpInfo> result = new System.Collections.Generic.List<BackUpInfo>();
            foreach (BackUpInfo info in backupInfos)
            {
                if(!result.Contains(info))
                {
                    result.Add(info);
                }
            }
            return result;
        }

        /// <summary>
        /// Selects the first cell, the highest HeroPower after sorting. An empty list leaves the
        /// selection null.
        /// </summary>
        private void SelectDefaultYuanJun()
        {
            if (_mScrollPanel.ListCell.Count > 0)
            {
                GFriendArmy defaulePanel = _mScrollPanel.ListCell.First.Value.GetComponent<GFriendArmy>();
                defaulePanel.IsSelect = true;
                defaulePanel.SetSelected(defaulePanel.IsSelect);
                 _mLastSelectedCell = defaulePanel;
            }
        }

        /// <summary>
        /// Toggles the clicked cell and turns every cell with another friend id off, so at most one
        /// friend id stays selected. Clicking the selected cell again clears the choice, and the
        /// start request then uses BackUpId 0.
        /// </summary>
        private void OnClickCell(GameObject go)
        {
            PlayClick();

            // UIContext supplies the GFriendArmy and friend id attached to the clicked object.
            var attachObj = UIContext.Get<GFriendArmy.AttachObj>(go);
            attachObj.GFriendArmy.IsSelect = !attachObj.GFriendArmy.IsSelect;
            foreach (var cell in _mScrollPanel.ListCell)
            {
                GFriendArmy gFriendArmy = cell.GetComponent<GFriendArmy>();
                if (attachObj.FriendId == gFriendArmy.GetFriendId())
                {
                    gFriendArmy.SetSelected(attachObj.GFriendArmy.IsSelect);
                }
                else
                {
                    gFriendArmy.IsSelect = false;
                    gFriendArmy.SetSelected(gFriendArmy.IsSelect);
                }
            }

            if (attachObj.GFriendArmy.IsSelect)
            {
                _mLastSelectedCell = attachObj.GFriendArmy;
            }
            else
            {
                _mLastSelectedCell = null;
            }
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // A non-null param of any other type makes this cast throw.
            _mDataBtStart = (GameServer.Proto.Protocol.CBtStart)param;
            Singleton<GuideEvent>.Instance.SelectYuanJunOnShow();

            // The list and its default pick arrive later, from the OnSGetFriendArmy reply.
            _mLastSelectedCell = null;

            // Each show adds 2 units of Z depth to the start and close colliders.
            var coll1 = _mStart.GetComponent<BoxCollider>();
            coll1.size = new Vector3(coll1.size.x, coll1.size.y, coll1.size.z + 2.0f);

            var coll2 = _mClose.GetComponent<BoxCollider>();
            coll2.size = new Vector3(coll2.size.x, coll2.size.y, coll2.size.z + 2.0f);

            // The reply comes back through the OnSGetBackUp event subscribed in onInit.
            Singleton<BackUpMgr>.Instance.GetBackUps(Singleton<RoleMgr>.Instance.RoleId);
            ShowAutoSendFriendRequest();
        }

        /// <summary>
        /// While the guide is on and GuideEvent has not opened auto-request, forces the flag off
        /// and saves its text form to PlayerPrefs.
        /// </summary>
        private void SetIsAutoSendFriendRequest()
        {
            if (Main.Ins.IsOpenGuide && !Singleton<GuideEvent>.Instance.IsAutoSendFriendRequestOpened())
            {
                Debug.Log("申请援军好友使用本地设置功能未开放");
                Singleton<FriendMgr>.Instance.IsAutoSendFriendRequest = false;
                PlayerPrefs.SetString("IsAutoSendFriendRequest", Singleton<FriendMgr>.Instance.IsAutoSendFriendRequest.ToString());
                PlayerPrefs.Save();
            }
        }

        private void PlayClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
        }
    }
}
