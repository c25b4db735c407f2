/*
 * A chapter-screen cell for one reward chest. Awake creates two hidden child effect objects and
 * finds the lit, dark and claimed child objects. FillBaoXiang sizes a click collider and chooses
 * which of them show from the chapter config's star requirement, the current star rate and the
 * chapter's claimed-rewards map. A click opens BaoXiangAwardPanel; a chapter bonus reply runs a
 * coroutine that plays the open effect, shows the item tips and refills the cell. _mChapterId and
 * _mIndex are set only by FillBaoXiang, so it must run before a click or reply is handled.
 */
using UnityEngine;
using System.Collections;
using GameServer.Proto.Protocol;
using Assets.Scripts.UI;
using Assets.Scripts.Role;
using System.Collections.Generic;
using Assets.Scripts.Resource;
using GameServer.Proto;
using Assets.Scripts.Guide;

namespace Assets.Scripts.Chapter
{
    public class BaoXiangCell : MonoBehaviour
    {
        public GameObject Root;
        public GameObject BaoXiangKaiTeXiao;
        public GameObject BaoXiangGuanTeXiao;

        public GameObject BXLiang;
        public GameObject BXAn;
        public GameObject LingQu;
        public GameObject YLQ;
        public GameObject txt_YiLingQu;

        private int _mChapterId;
        private int _mIndex;

        void Awake()
        {
            Root = gameObject;
            BaoXiangKaiTeXiao = new GameObject("BaoXiangKaiTeXiao");
            BaoXiangKaiTeXiao.transform.parent = transform;
            BaoXiangKaiTeXiao.SetActive(false);
            BaoXiangGuanTeXiao = new GameObject("BaoXiangGuanTeXiao");
            BaoXiangGuanTeXiao.transform.parent = transform;
            BaoXiangGuanTeXiao.SetActive(false);

            BXLiang = Root.transform.Find("BXLiang").gameObject;
            BXAn = Root.transform.Find("BXAn").gameObject;
            LingQu = Root.transform.Find("LingQu").gameObject;
            YLQ = Root.transform.Find("LingQu/YLQ").gameObject;
            txt_YiLingQu = Root.transform.Find("LingQu/txt_YiLingQu").gameObject;
        }

        public void FillBaoXiang(int index, int curRate, int chapterId)
        {
            var spriteSize = BXAn.GetComponent<UISprite>().localSize;
            var ft = -2;
            var bboxSize = new Vector3(spriteSize.x, spriteSize.y, ft);
            // The collider takes the dark chest sprite's width and height, with its depth fixed at
            // -2.
            var collider = View.AddUiBoxCollider(Root, bboxSize);
            collider.GetComponent<BoxCollider>().enabled = true;
            UpdateRateRewardButtonsStatus(index, curRate, chapterId);

            // Stored for the click handler and the reply coroutine, which read no arguments of
            // their own.
            _mChapterId = chapterId;
            _mIndex = index;
        }

        private void UpdateRateRewardButtonsStatus(int index, int curRate, int chapterId)
        {
            BaoXiangGuanTeXiao.SetActive(false);
            // Cleared first so that the StarCount 0 branch, which returns before the handler is
            // attached again, leaves the chest unclickable.
            if (UIEventListener.Get(Root).onClick != null)
                UIEventListener.Get(Root).onClick = null;

            var rewardConfig = cfg.CfgGenericity<cfg.ChapterCfg>.Get(chapterId).Rewards[index];
            // A slot that needs no stars shows only the dark chest and gets no click handler.
            if (rewardConfig.StarCount == 0)
            {
                BXAn.SetActive(true);
                BXLiang.SetActive(false);
                LingQu.SetActive(false);
                return;
            }

            var chapter = Singleton<ChapterMgr>.Instance.GetChapter(chapterId, Singleton<ChapterMgr>.Instance.IsDiff);
            // Example: StarCount 9 with curRate 12 reaches the requirement, so the chest shows
            // dark with the claimed mark if already claimed, else lit with the closed effect;
            // curRate 5 shows plain dark.
            if (curRate >= rewardConfig.StarCount)
            {
                var alreadyRewarded = false;
                // TryGetValue leaves false when the index has no entry, so a missing entry counts
                // as unclaimed.
                chapter.Rewards.TryGetValue(index, out alreadyRewarded);
                if (alreadyRewarded)
                {
                    BXAn.SetActive(true);
                    BXLiang.SetActive(false);
                    LingQu.SetActive(true);
                }
                else
                {
                    BXAn.SetActive(false);
                    BXLiang.SetActive(true);
                    LingQu.SetActive(false);
                    BaoXiangGuanTeXiao.SetActive(true);
                    Root.GetComponent<BoxCollider>().enabled = true;
                }
            }
            else
            {
                BXAn.SetActive(true);
                BXLiang.SetActive(false);
                LingQu.SetActive(false);
            }

            // Attached in every non-zero case, so unreached and claimed chests still open the
            // reward panel.
            UIEventListener.Get(Root).onClick = OnClickShowRateReward;
        }

        private void OnClickShowRateReward(GameObject go)
        {
            Singleton<Audio.AudioMgr>.Instance.PlayClickButton();

            BaoXiangGuanTeXiao.SetActive(false);

            var context = new BaoXiangAwardContext
            {
                ChapterId = _mChapterId,        // 宝箱对应的章节
                BaoXiangIndex = _mIndex
            };

            // 显示当前已领取的奖励
            var depth = transform.parent.parent.parent.parent.GetComponent<UIPanel>().depth + 1;

            // The panel depth is one above the UIPanel found four parents up, so this cell must
            // sit that deep in the hierarchy.
            ViewManager.GetInstance().ShowModalView<BaoXiangAwardPanel>(depth, context);

        }

        public void OnSGetChapterBonusExt(SGetChapterBonus msg)
        {
            if (msg.IsSuccess == false)
            {
                // On failure the collider is turned back on so the chest can be clicked again.
                Root.GetComponent<BoxCollider>().enabled = true;
                GameDebug.LogError("GChapterRateRewardCell.OnGetChapterRateReward ERROR! ChapterId: " + _mChapterId + ",RewardChapterId: " + msg.ChapterId);
                return;
            }

            StartCoroutine(BaoXiangDaKaiConroutine(msg));
        }

        IEnumerator BaoXiangDaKaiConroutine(SGetChapterBonus msg)
        {
            // HACK: avoiding called from script ,otherwise error will occur
            yield return true;

            // A reply for another chapter shows only the tips, with no open effect and no refill.
            if (msg.ChapterId != _mChapterId)
            {
                ShowTiShiKuang(msg);
                GameDebug.Log("--->BaoXiangDaKaiConroutine.-------------msg.ChapterId: " + msg.ChapterId + ",_mChapterId: " + _mChapterId);
            }
            else
            {
                BaoXiangKaiTeXiao.SetActive(true);
                // Timeline: open effect for 0.5 s, then the tips, then 1.5 s more before the
                // collider is re-enabled, 2 s in all.
                yield return new WaitForSeconds(0.5f);
                BaoXiangKaiTeXiao.SetActive(false);

                ShowTiShiKuang(msg);

                yield return new WaitForSeconds(1.5f);
                Root.GetComponent<BoxCollider>().enabled = true;

                // 章节ID判断，因为这个函数可能调用不止一次，存在过场景的，因为合并过来的GChapterRateRewardCell.OnGetChapterRateReward函数会往下发
                if (msg.ChapterId == _mChapterId && msg.Level == _mIndex)
                {
                    UpdateAfterGetBaoXiangReward(msg);
                }
            }
        }

        // 显示飘过来的提示框
        private void ShowTiShiKuang(SGetChapterBonus msg)
        {
            var chapterCfg = cfg.CfgGenericity<cfg.ChapterCfg>.Get(msg.ChapterId);
            // msg.Level indexes the config's Rewards list directly, so it must be a valid reward
            // index.
            var awardItems = chapterCfg.Rewards[msg.Level].AwardItems;

            var param = new UIGoodsTips.InParam();
            param.title = UIGoodsTips.TitleEnum.Award;

            foreach (AwardItem item in awardItems)
            {
                param.listItem.Add(new UIGoodsTips.ItemData()
                {
                    id = item.CfgId,
                    num = item.AwardNum,
                    type = item.AwardType,
                });
            }

            ViewManager.Ins.ShowView<UIGoodsTips>(800, param, false);
        }


        private void UpdateAfterGetBaoXiangReward(SGetChapterBonus msg)
        {
            var chapter = Singleton<ChapterMgr>.Instance.GetChapter(msg.ChapterId, Singleton<ChapterMgr>.Instance.IsDiff);

            // The level is clamped into 0..2 before the refill, e.g. 5 becomes 2 and -1 becomes 0,
            // and the chapter's current Rate decides the new state.
            FillBaoXiang(Mathf.Clamp(msg.Level, 0, 2), chapter.Rate, msg.ChapterId);

        }

        void Destroy()
        {
            GameDebug.LogError("--->hhhhhhhhhhhhhhhhhhhhhhhhh");
        }



    }
}
