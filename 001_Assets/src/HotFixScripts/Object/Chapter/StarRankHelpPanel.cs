/*
 * Help popup that lists every star ranking reward band for the current difficulty flag. Awake adds
 * a UIMask, registers the view and locates the scroll view, table and reward grid. It then strips
 * the grid down to a single child, which becomes the hidden row template. onShow with a non-null
 * rank parameter clones that template once per config band and fills each clone through
 * StarRankRewardContentCell. After that the grid is laid out again and the scroll view is reset.
 * The close button destroys the panel through the view manager.
 */
using System;
using System.Linq;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class StarRankHelpPanel : UI.View
    {
        private int _mSelfRank;

        private UIScrollView mScrollView;
        private UITable mTable;
        private UIGrid mRewardGrid;
        private GameObject mItemTemplate;

        protected override void Awake()
        {
            base.Awake();
            gameObject.AddComponent<UIMask>();
            UI.ViewManager.GetInstance().addView(this);

            FindObjs();
            AddDelegate();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            if (param != null)
            {
                // The parameter must be a boxed int, otherwise the cast throws.
                _mSelfRank = (int) param;
                FillStarRankRewards();
            }
        }

        private void FillStarRankRewards()
        {
            var isDiff = Singleton<ChapterMgr>.Instance.IsDiff;
            var rewardCfgs = CfgGenericity<StageStarRankRewardsCfg>.AllList.Where(t => t.IsDiff == isDiff).ToList();
            // With no bands for this difficulty flag, an error is logged and no rows are built.
            if (rewardCfgs.Count == 0)
            {
                GameDebug.LogError("--->StarRankHelpPanel.FillStarRankRewards.rewardCfgs.Count == 0");
                return;
            }
            for (int i = 0; i < rewardCfgs.Count; i++)
            {
                // The template is inactive, so each clone starts inactive and has to be switched
                // on.
                GameObject go = Instantiate(mItemTemplate) as GameObject;
                go.SetActive(true);
                go.name = i.ToString();
                // The clone is parented under the grid and then given zero local position and unit
                // scale. That way it starts at the grid origin at its intended size before
                // Reposition lays it out.
                go.transform.parent = mRewardGrid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                var stargetRankRewardContentCell = go.AddComponent<StarRankRewardContentCell>();
                stargetRankRewardContentCell.FillContentCell(rewardCfgs[i]);
            }
            // Reposition arranges the new rows, then ResetPosition returns the scroll view to its
            // start so the first band is visible.
            mRewardGrid.Reposition();
            mScrollView.ResetPosition();
        }

        #region UI event
        private void FindObjs()
        {
            UIEventListener.Get(transform.Find("btn_Close").gameObject).onClick = OnClickClose;
            mScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
            mTable = transform.Find("ScrollView/AwardTable").GetComponent<UITable>();
            mRewardGrid = transform.Find("ScrollView/AwardTable/Obj/Grid").GetComponent<UIGrid>();
            // DestroyImmediate lowers childCount at once, which lets this loop end. Children are
            // removed from the front until one is left.
            while (mRewardGrid.transform.childCount > 1)
            {
                DestroyImmediate(mRewardGrid.transform.GetChild(0).gameObject);
            }
            // The one remaining child serves as the row template and is hidden so it never shows
            // as a row.
            mItemTemplate = mRewardGrid.GetChild(0).gameObject;
            mItemTemplate.SetActive(false);
        }

        private void AddDelegate()
        {

        }

        protected override void Start()
        {
        }

        protected override void onInit()
        {
        }

        private void OnClickClose(GameObject go)
        {
            Singleton<Audio.AudioMgr>.Instance.PlayClickButton();
            UI.ViewManager.Ins.Destroy<StarRankHelpPanel>();
        }

        protected override void onDestroy()
        {
            RemoveDelegate();
        }

        private void RemoveDelegate()
        {

        }
        #endregion
    }
}
