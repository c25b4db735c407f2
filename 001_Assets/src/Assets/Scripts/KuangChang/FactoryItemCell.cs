/*
 * Draws one mine slot cell and counts down, second by second, until its stored output can be
 * harvested. FillFactoryItem is the entry point. It cancels any running countdown, finds the child
 * widgets again and stores the server item. For a slot above level zero it then either lights the
 * cell for harvest or starts the countdown, and RefreshTimer turns the harvest state on when the
 * count reaches zero. Clicking the cell sends a harvest request through FactoryMgr, and clicking
 * the add button opens KC_MineManagerPanel for this slot.
 */
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.Resource;
using Assets.Scripts.Factory;
using Assets.Scripts.MsgAlert;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Factory;
using cfg;

namespace Assets.Scripts.KuangChang
{
    public class FactoryItemCell : MonoBehaviour
    {
        private GameObject _mRoot;
        private GameObject _mInfoBar;
        private GameObject _mInfoName;
        private GameObject _mUpgradeBtn;
        private GameObject _mNumIcon;
        private GameObject _mNumLabel;

        /// <summary>
        /// Switched together with the root's BoxCollider by ShowCanHarvest, so the light and the
        /// clickable state always match.
        /// </summary>
        private GameObject _mHarvestLight;
        private SFactoryItem _mFactoryItem;

        /// <summary>
        /// True when FactoryLevel is above zero; it is also sent to KC_MineManagerPanel as its
        /// opened flag.
        /// </summary>
        private bool _mIsOpen;

        /// <summary>
        /// -1 means no repeating call is registered; any other value is the id that
        /// StopRefreshTimer cancels.
        /// </summary>
        private int _mRefreshTimerId = -1;
        /// <summary>
        /// Seconds left before the output reaches the harvest threshold; RefreshTimer lowers it by
        /// one per tick.
        /// </summary>
        private int _mRefreshTime;

        /// <summary>
        /// Looks up the child widgets by fixed paths under this object and resets the timer state;
        /// FillFactoryItem runs it again on every fill.
        /// </summary>
        protected void Awake()
        {
            _mRoot = gameObject;
            _mInfoBar = transform.Find("InfoBar").gameObject;
            _mInfoName = transform.Find("InfoBar/L_Name").gameObject;
            _mUpgradeBtn = transform.Find("BtnAdd").gameObject;
            _mNumIcon = transform.Find("NumIcon").gameObject;
            _mNumLabel = transform.Find("NumIcon/Label").gameObject;
            _mHarvestLight = transform.Find("HarvestLight").gameObject;
            _mRefreshTimerId = -1;
            _mRefreshTime = 0;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Undoes what FillFactoryItem sets up: its two click handlers and any countdown it
        /// started.
        /// </summary>
        protected void Destroy()
        {
            UIEventListener.Get(_mRoot).onClick -= OnClickHarvest;

            UIEventListener.Get(_mUpgradeBtn).onClick -= OnClickUpgrade;

            StopRefreshTimer();
        }

        public void FillFactoryItem(SFactoryItem factoryItem)
        {
            // The running timer must be cancelled before Awake resets _mRefreshTimerId to -1, or
            // its id would be lost and that repeat could no longer be cancelled.
            StopRefreshTimer();
            Awake();
            _mFactoryItem = factoryItem;
            _mIsOpen = _mFactoryItem.FactoryLevel > 0;

            View.SetLabelText(_mNumLabel, _mFactoryItem.FactoryIndex.ToString());
            View.SetChildsSpriteColor(gameObject, Color.white);

            // A level-zero slot gets no name text and no harvest check, so its collider and light
            // keep whatever state they already had.
            if (_mIsOpen)
            {
                View.SetChildsSpriteColor(gameObject, Color.white);
                View.SetLabelText(_mInfoName, "矿骡 x" + _mFactoryItem.FactoryLevel);

                ShowCanHarvest(CheckIfCanHarvest());
            }
            // Handlers are assigned with = rather than +=, so refilling the cell replaces each
            // handler instead of stacking another.
            UIEventListener.Get(_mUpgradeBtn).onClick = OnClickUpgrade;
            UIEventListener.Get(_mRoot).onClick = OnClickHarvest;
        }

        private void OnClickHarvest(GameObject kGo)
        {
            CFactoryHarvest harvest = new CFactoryHarvest();
            harvest.FactoryIndex = _mFactoryItem.FactoryIndex;
            harvest.FactoryType = _mFactoryItem.FactoryType;
            // The cell changes none of its own state here; it only forwards the slot index and
            // type.
            FactoryMgr.Instance.GetFactoryHavest(harvest);
        }
        private void OnClickUpgrade(GameObject kGo)
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            // KC_MineManagerPanel.onShow reads p[0] as the int slot index and p[1] as the bool
            // opened flag, so the order and types must match.
            object[] param = new object[2] { _mFactoryItem.FactoryIndex, _mIsOpen };
            ViewManager.GetInstance().ShowView<KC_MineManagerPanel>(300, param);
        }

        private bool CheckIfCanHarvest()
        {
            int cfgId = FactoryMgr.GetFactoryCfgId(_mFactoryItem.FactoryType, _mFactoryItem.FactoryIndex,
                _mFactoryItem.FactoryLevel);
            FactoryCfg cfg = CfgGenericity<FactoryCfg>.Get(cfgId);
            int outNum = cfg.OutEfficiency;

            // Output is ready once CurrentOutAmount reaches OutEfficiency times the whole hours in
            // the interval; the integer division drops part hours, so an interval of 5400 counts
            // as 1 hour.
            return _mFactoryItem.CurrentOutAmount >= outNum * (Consts.FactoryOutTimeInterval / 3600);
        }

        private void ShowCanHarvest(bool show)
        {
            // With the collider off, the root takes no clicks, so a harvest request can only come
            // while the light is showing.
            _mRoot.GetComponent<BoxCollider>().enabled = show;

            _mHarvestLight.SetActive(show);

            // Only the not-ready case starts a countdown; showing the ready state never starts a
            // timer.
            if (!show)
            {
                CalcRefreshTime();
                StartRefreshTimer();
            }
        }

        private void CalcRefreshTime()
        {
            int cfgId = FactoryMgr.GetFactoryCfgId(_mFactoryItem.FactoryType, _mFactoryItem.FactoryIndex,
          _mFactoryItem.FactoryLevel);
            FactoryCfg cfg = CfgGenericity<FactoryCfg>.Get(cfgId);
            int outNum = cfg.OutEfficiency;
            _mRefreshTime = Consts.FactoryOutTimeInterval;
            // Converts the missing output into seconds at OutEfficiency per hour. Example:
            // OutEfficiency 50, a 7200 interval and 40 already made gives 100 - 40 = 60, and 60 *
            // 3600 / 50 = 4320 seconds.
            int needToReachAmt = outNum * (Consts.FactoryOutTimeInterval / 3600) - _mFactoryItem.CurrentOutAmount;
            _mRefreshTime = needToReachAmt * 3600 / outNum;

            // When the threshold is already met the result is zero or negative, so it is raised to
            // 1 and the first tick turns the cell ready.
            if (_mRefreshTime < 1)
            {
                _mRefreshTime = 1;
            }
        }

        //按照秒来计时
        public void StartRefreshTimer()
        {
            // Prevents a second repeating call from being registered while one is active.
            if (_mRefreshTimerId == -1)
            {
                _mRefreshTimerId = TimeUtil.RepeatCall(0f, 1.0f, RefreshTimer);
            }
        }

        public void StopRefreshTimer()
        {
            TimeUtil.CancelCall(_mRefreshTimerId);
            _mRefreshTimerId = -1;
            _mRefreshTime = 0;
        }

        public void RefreshTimer(params object[] args)
        {
            // Reaching zero shows the ready state and then cancels the repeat; a tick that arrives
            // with no time left only cancels.
            if (_mRefreshTime > 0)
            {
                _mRefreshTime--;
                if (_mRefreshTime <= 0)
                {
                    ShowCanHarvest(true);
                    StopRefreshTimer();
                }
            }
            else
            {
                StopRefreshTimer();
            }
        }

        /// <summary>
        /// Lets the owner cancel the countdown without detaching the click handlers.
        /// </summary>
        public void Release()
        {
            StopRefreshTimer();
        }
    }
}
