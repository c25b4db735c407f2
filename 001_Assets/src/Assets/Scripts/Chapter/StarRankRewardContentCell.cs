/*
 * Fills one row of a star-ranking reward list with a rank-range label and up to five reward slots.
 * Awake caches the label and the slots JiangLi1 to JiangLi5 and attaches an AwardItemCell2 to each
 * slot. FillContentCell then shows one slot per configured reward and hides the rest.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class StarRankRewardContentCell : MonoBehaviour
    {
        public GameObject Root;
        public GameObject RankLabel; 
        private const int MaxAwardCount = 5;
        private List<GameObject> mListItems = new List<GameObject>();
        private List<AwardItemCell2> _mStarRankAwardCells;
        private List<AwardItem> mRewardData;
        public void Awake()
        {
            Root = gameObject;
            // Transform.Find returns null for a missing child, so the .gameObject access throws if
            // the prefab lacks this name or any of the slot names below.
            RankLabel = transform.Find("txt_JiangLiText").gameObject;  
            _mStarRankAwardCells = new List<AwardItemCell2>();
            for (int index = 0; index < MaxAwardCount; index++)
            {
                string name = "JiangLi" + (index + 1);
                GameObject itemRoot = transform.Find(name).gameObject; 
                
                mListItems.Add(itemRoot);
                
                _mStarRankAwardCells.Add(View.AddComponentIfNotExist<AwardItemCell2>(itemRoot));
            }
        }

        public void FillContentCell(StageStarRankRewardsCfg cfg)
        {
            View.SetLabelText(RankLabel,GetRankRange(cfg.StartIndex,cfg.EndIndex));

            for (int i = 0; i < MaxAwardCount; i++)
            {
                // The award cell sits on the same GameObject as the slot in mListItems, so both
                // lines hide the slot and only a present reward shows it again; with 3 rewards,
                // slots 1 to 3 show and 4 and 5 stay hidden, and rewards past the fifth are
                // ignored.
                _mStarRankAwardCells[i].gameObject.SetActive(false);
                mListItems[i].SetActive(false);

                if (i < cfg.RankRewards.Count)
                {
                    _mStarRankAwardCells[i].gameObject.SetActive(true);
                    _mStarRankAwardCells[i].FillAward(cfg.RankRewards[i]);
                    // Walks five parents up, so the row must sit at least five levels deep or this
                    // throws.
                    _mStarRankAwardCells[i].anchorPoint = transform.parent.parent.parent.parent.parent;
                } 
            }
        }
        private UIPanel GetUIPanel()
        {
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                UIPanel panel = parent.GetComponent<UIPanel>();
                if (panel != null)
                {
                    return panel;
                }
            }
            return null;
        }

        private string GetRankRange(int startIndex, int endIndex)
        {
            string rangeStirng = Utils.GetString(StringsConst.USER_RANK_RANGE, startIndex, endIndex );

            // Equal bounds switch to the single-rank text, so 1 to 1 reads as one rank while 4 to
            // 10 uses the range text; either result then gets a fixed suffix.
            if (startIndex == endIndex)
            {
                rangeStirng = Utils.GetString(StringsConst.USER_RANK_INDEX, startIndex);
            }
            return string.Format("{0}可领奖励:", rangeStirng);
        }
    }
}
