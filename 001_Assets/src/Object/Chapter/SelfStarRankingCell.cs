/*
 * Shows the local player's own star ranking row and opens the reward popup from it. Awake finds
 * the child objects and hides the "not in rank" label. FillRankingSelf stores the player id and
 * rank and takes the award cutoff from the last reward config entry for the current difficulty, or
 * 100 when there is none. It then shows either the rank and star count or the "not ranked" label,
 * and wires the award button. Clicking the button with an unawarded rank shows an alert. Otherwise
 * it opens StarRankAwardPanel as a modal view with the rank as its parameter.
 */
using System.Linq;
using cfg;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Rank;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class SelfStarRankingCell : MonoBehaviour
    {
        /// <summary>
        /// Cutoff used when no reward config exists for the current difficulty flag.
        /// </summary>
        private const int MaxRankToShow = 100;
        public GameObject Root;
        public GameObject NotInRank;
        public GameObject InRank;
        public GameObject StarNum;
        public GameObject Rank;
        public GameObject AwardBtn;
        private long _mPlayerId;
        private int _mRank;
        /// <summary>
        /// Highest rank that still earns a reward; recomputed on each FillRankingSelf.
        /// </summary>
        private int _mMaxRankToBeAward;
        /// <summary>
        /// Taken from the first config entry's EndIndex, or 1 when there is no entry.
        /// </summary>
        private int _mMinRankToBeAward;

        private void Awake()
        {
            Root = gameObject;
            NotInRank = transform.Find("txt_NotInRank").gameObject;
            NotInRank.SetActive(false);
            InRank = transform.Find("InRank").gameObject;
            Rank = transform.Find("InRank/txt_NiDePaiMing").gameObject;
            StarNum = Root.transform.Find("InRank/XXShuLiang/txt_ShuLiang").gameObject;
            AwardBtn = Root.transform.Find("InRank/btn_MyBX").gameObject;
        }

        public void FillRankingSelf(SCommonRankItem rankItem)
        {
            _mPlayerId = rankItem.UserId;
            _mRank = rankItem.RankIdx;
            _mMaxRankToBeAward = GetMaxRankToBeAward();
            _mMinRankToBeAward = GetMinRankToBeAward();
            // A rank below 1 counts as unranked, as does one past the cutoff. Example: if the last
            // band ends at 50, rank 51 and rank 0 both show NotInRank, while rank 50 shows the
            // rank and star count.
            if (_mRank < 1 || _mRank > _mMaxRankToBeAward)
            {
                NotInRank.SetActive(true);
                InRank.SetActive(false);
            }
            else
            {
                NotInRank.SetActive(false);
                InRank.SetActive(true);
                UI.View.SetLabelText(Rank, "你的排名： " + rankItem.RankIdx);
                // RankValue is shown as the star count.
                UI.View.SetLabelText(StarNum, rankItem.RankValue.ToString());
            }
            // Assigning onClick rather than adding to it means repeated fills keep a single
            // handler.
            AddDelegate();
        }

        private void OnClickAward(GameObject go)
        {
            Singleton<Audio.AudioMgr>.Instance.PlayClickButton();
            // Repeats the range check from FillRankingSelf, so a click with an unawarded rank
            // shows an alert instead of opening the panel.
            if (_mRank < 1 || _mRank > _mMaxRankToBeAward)
            {
                MsgAlert.AlertBox.Show(Resource.StringsConst.YOU_NOT_IN_RANK_PLEASE_HARRY_UP);
                return;
            }
            // The rank is passed boxed as the view parameter, and StarRankAwardPanel.onShow casts
            // it back to int.
            UI.ViewManager.GetInstance().ShowModalView<StarRankAwardPanel>(300, _mRank);
        }

        private int GetMinRankToBeAward()
        {
            var isDiff = Singleton<ChapterMgr>.Instance.IsDiff;
            var rewardCfgs = CfgGenericity<StageStarRankRewardsCfg>.GetAllList().Where(t => t.IsDiff == isDiff).ToList();
            var stageStarRankRewardsCfg = rewardCfgs.FirstOrDefault();
            return stageStarRankRewardsCfg == null ? 1 : stageStarRankRewardsCfg.EndIndex;
        }

        private int GetMaxRankToBeAward()
        {
            var isDiff = Singleton<ChapterMgr>.Instance.IsDiff;
            var rewardCfgs = CfgGenericity<StageStarRankRewardsCfg>.GetAllList().Where(t => t.IsDiff == isDiff).ToList();
            var stageStarRankRewardsCfg = rewardCfgs.LastOrDefault();
            return stageStarRankRewardsCfg == null ? MaxRankToShow : stageStarRankRewardsCfg.EndIndex;
        }

        private void Destroy()
        {
            RemoveDelegate();
        }

        /// <summary>
        /// Returns the id from the last FillRankingSelf call, or 0 before any call.
        /// </summary>
        public long GetPlayerId()
        {
            return _mPlayerId;
        }

        #region event
        private void AddDelegate()
        {
            UIEventListener.Get(AwardBtn).onClick = OnClickAward;
        }

        private void RemoveDelegate()
        {
            // Clears the handler set in AddDelegate.
            UIEventListener.Get(AwardBtn).onClick = null;
        }
        #endregion
    }
}
