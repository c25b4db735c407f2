/*
 * Popup that shows the rewards for one star ranking position. Awake builds the StarRankAward
 * references, adds a UIMask, wraps the three reward slots in AwardItemCell components and
 * registers the view. onInit wires the close button, and onShow takes the rank as an int
 * parameter. It then finds the reward config band for the current difficulty flag that contains
 * that rank and fills up to three cells. Closing destroys the panel through the view manager, and
 * onDestroy clears the click handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cfg;
using GameServer.Proto.Protocol;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class StarRankAwardPanel : UI.View
    {
        /// <summary>
        /// Equals the number of cells added in Awake; a larger value would index past the end of
        /// _mStarRankAwardCells.
        /// </summary>
        private const int MaxAwardCount = 3;
        private StarRankAward _mStarRankAward;
        private GameObject _mClose;
        private List<Public.AwardItemCell> _mStarRankAwardCells;
        /// <summary>
        /// Assigned only in onShow; GetStarRankRewards reads it.
        /// </summary>
        private int _mSelfRank;

        protected override void Awake()
        {
            base.Awake();
            _mStarRankAward = new StarRankAward();
            _mStarRankAward.Init(gameObject);
            gameObject.AddComponent<UIMask>();

            _mClose = _mStarRankAward.btn_Close;
            _mStarRankAwardCells = new List<Public.AwardItemCell>();
            _mStarRankAwardCells.Add(AddComponentIfNotExist<Public.AwardItemCell>(_mStarRankAward.JiangLi1));
            _mStarRankAwardCells.Add(AddComponentIfNotExist<Public.AwardItemCell>(_mStarRankAward.JiangLi2));
            _mStarRankAwardCells.Add(AddComponentIfNotExist<Public.AwardItemCell>(_mStarRankAward.JiangLi3));

            UI.ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            UI.ViewManager.GetInstance().addView(this);
        }

        protected override void onDestroy()
        {
            RemoveEvent();
        }

        protected override void onHide(Type childView = null)
        {
            StopAllCoroutines();
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
            AddEvent();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            if (param != null)
            {
                // The parameter must be a boxed int, otherwise the cast throws
                // InvalidCastException.
                _mSelfRank = (int) param;
                ShowStarRankAwards();
            }
        }

        private void ShowStarRankAwards()
        {
            var rewards = GetStarRankRewards();
            // Each cell is hidden first, so slots left over from an earlier show stay hidden.
            // Example: two rewards show cells 0 and 1 and hide cell 2. Rewards past the third are
            // ignored.
            for (var i = 0; i < MaxAwardCount; i++)
            {
                _mStarRankAwardCells[i].gameObject.SetActive(false);
                if (i < rewards.Count)
                {
                    _mStarRankAwardCells[i].gameObject.SetActive(true);
                    _mStarRankAwardCells[i].FillAward(rewards[i]);
                }
            }
        }

        private void AddEvent()
        {
            UIEventListener.Get(_mClose).onClick = OnClickClose;
        }

        private void RemoveEvent()
        {
            UIEventListener.Get(_mClose).onClick = null;
        }

        protected override void Start()
        {
        }

        private void OnClickClose(GameObject go)
        {
            Singleton<Audio.AudioMgr>.Instance.PlayClickButton();
            UI.ViewManager.GetInstance().Destroy<StarRankAwardPanel>();
        }

        /// <summary>
        /// Filters the reward configs by the current difficulty flag. A rank above the last entry's
        /// EndIndex returns an empty list. Otherwise the first band whose StartIndex..EndIndex
        /// range, inclusive at both ends, contains the rank supplies the rewards. Example: with
        /// bands 1–3 and 4–10, rank 5 returns the second band's RankRewards. Rank 0, or a rank that
        /// falls in a gap between bands, also returns an empty list.
        /// </summary>
        private List<AwardItem> GetStarRankRewards()
        {
            var rewards = new List<AwardItem>();
            var isDiff = Singleton<ChapterMgr>.Instance.IsDiff;
            var rewardCfgs = CfgGenericity<StageStarRankRewardsCfg>.GetAllList().Where(t => t.IsDiff == isDiff).ToList();
            var stageStarRankRewardsCfg = rewardCfgs.LastOrDefault();
            if (stageStarRankRewardsCfg != null && _mSelfRank > stageStarRankRewardsCfg.EndIndex)
            {
                GameDebug.Log("--->StarRankHelpPanel.GetStarRankRewards.rank: " + _mSelfRank);
                return rewards;
            }
            foreach (var rewardCfg in rewardCfgs)
            {
                if (_mSelfRank >= rewardCfg.StartIndex && _mSelfRank <= rewardCfg.EndIndex)
                {
                    // The returned list is the config entry's own RankRewards object, not a copy.
                    rewards = rewardCfg.RankRewards;
                    break;
                }
            }
            return rewards;
        }
    }
}
