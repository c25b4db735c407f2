/*
 * A view listing each chest of a chapter with its star requirement and first reward item. Awake
 * closes the view on any click, moves the background to a fixed position and collects five hidden
 * slots, each made of a requirement label, a currency sprite and an amount label, then registers
 * with ViewManager. onShow takes the chapter id as a boxed int and fills one slot per configured
 * reward. It also deepens the background collider by 2 and fires a guide step when GuideEvent
 * allows it.
 */
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.Public;
using System.Collections.Generic;
using cfg;
using Assets.Scripts.Guide;

namespace Assets.Scripts.Chapter
{
    public class BaoXiangTips : Assets.Scripts.UI.View
    {
        /// <summary>
        /// 宝箱奖励数量
        /// </summary>
        private const int RewardsCount = 5;

        /// <summary>
        /// 记录章节ID
        /// </summary>
        int _mChapterId;

        /// <summary>
        /// 背景
        /// </summary>
        GameObject _bg;

        /// <summary>
        /// Parallel lists: index i holds slot i's requirement label, currency sprite and amount
        /// label.
        /// </summary>
        readonly List<GameObject> _mNeedCounts = new List<GameObject>();
        readonly List<GameObject> _mRewardSprites = new List<GameObject>();
        readonly List<GameObject> _mRewardNums = new List<GameObject>();

        // Use this for initialization
        protected override void Awake()
        {
            base.Awake();

            UIEventListener ctrl = UIEventListener.Get(gameObject);
            ctrl.onClick += OnClickClose;

            _bg = transform.Find("BeiTelvarel").gameObject;
            _bg.transform.localPosition = new Vector3(135, -70, 0);

            // Child names are 1-based, e.g. i = 0 looks up "txt_1", "YuanBao1" and "Txt_x1".
            for (int i = 0; i < RewardsCount; i++)
            {
                var needCount = "txt_" + (i + 1);
                _mNeedCounts.Add(_bg.transform.Find(needCount).gameObject);
                _mNeedCounts[i].SetActive(false);

                var rewardSprite = "YuanBao" + (i + 1);
                _mRewardSprites.Add(_bg.transform.Find(rewardSprite).gameObject);
                _mRewardSprites[i].SetActive(false);

                var rewardNum = "Txt_x" + (i + 1);
                _mRewardNums.Add(_bg.transform.Find(rewardNum).gameObject);
                _mRewardNums[i].SetActive(false);
            }


            ViewManager.GetInstance().addView(this);
            HideTeXiao(gameObject);
        }

        protected override void onDestroy()
        {
            var ctrl = UIEventListener.Get(gameObject);
            if (ctrl.onClick != null)
            {
                // Removes the close handler that Awake added.
                ctrl.onClick -= OnClickClose;
            }
        }

        // 点击界面外的任何区域均关闭背景
        private void OnClickClose(GameObject kGo)
        {
            Singleton<Audio.AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<BaoXiangTips>();
        }

        protected override void onHide(System.Type childView = null)
        {
        }

        protected override void onInit()
        {
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {

            if (param != null)
            {
                // param must be a boxed int, or the cast throws; a null param leaves the view as
                // it is.
                _mChapterId = (int)param;

                FillBaoXiangRewards();

                BoxCollider ctrl = _bg.GetComponent<BoxCollider>();
                // The collider's depth grows by 2 on every onShow call that has a param.
                ctrl.size = new Vector3(ctrl.size.x, ctrl.size.y, ctrl.size.z + 2);

                if (Singleton<GuideEvent>.Instance.IsCanGuanQiaJiangLiShow())
                {
                    Singleton<GuideEvent>.Instance.GuanQiaJiangLiOnShow();
                }
            }
        }


        /// <summary>
        /// 展示宝箱奖励
        /// </summary>
        void FillBaoXiangRewards()
        {
            var rewards = cfg.CfgGenericity<ChapterCfg>.Get(_mChapterId).Rewards;
            // The chapter must have at most RewardsCount rewards; slots past rewards.Count stay
            // hidden from Awake.
            for (int i = 0; i < rewards.Count; ++i)
            {
                _mNeedCounts[i].SetActive(true);
                SetLabelText(_mNeedCounts[i], rewards[i].StarCount.ToString());

                // HACK : 目前宝箱奖励发放方式，仅仅一个奖励，故取第一个Item的奖励
                _mRewardSprites[i].SetActive(true);
                string huoBiAtlas = Utils.GetString(StringsConst.HUO_BI);
                // Only AwardItems[0] is shown, so each reward needs at least one item.
                string huoBiSprite = Singleton<RoleMgr>.Instance
                    .GetHuoBiSprite(rewards[i].AwardItems[0].CfgId);
                SetUISpriteName(_mRewardSprites[i], huoBiAtlas, huoBiSprite, false, false);

                _mRewardNums[i].SetActive(true);
                // For example, an AwardNum of 50 shows as "x 50".
                SetLabelText(_mRewardNums[i], "x " + rewards[i].AwardItems[0].AwardNum.ToString());
            }
        }
    }
}
