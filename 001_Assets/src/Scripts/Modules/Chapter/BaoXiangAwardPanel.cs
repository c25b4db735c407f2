using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Drunkery;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using static Assets.Scripts.Public.Utils;
using GameServer.Proto.Protocol;
using Assets.Scripts.Utils;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class BaoXiangAwardContext
    {
        public int BaoXiangIndex;
        public int ChapterId;
    }

    public class BaoXiangAwardPanel : View
    {
        const int MaxAwardCount = 3; // 最大战利品数量

        #region declaration
        private BaoXiangAward _mBaoXiangAward;
        private GameObject _mClose;
        private GameObject _mGetAwardBtn;
        private GameObject _mBtnText;
        private List<AwardItemCell2> _mBaoXiangAwardCells;

        private UIGrid mGridReward;
        #endregion

        private BaoXiangAwardContext _mBaoXiangAwardContext;
        private int _mChapterId;
        private int _mBaoXiangIndex;

        protected override void Awake()
        {
            base.Awake();
            _mBaoXiangAward = new BaoXiangAward();
            _mBaoXiangAward.Init(gameObject);
            _mClose = _mBaoXiangAward.btn_Close;
            _mGetAwardBtn = _mBaoXiangAward.btn_LingQu;
            _mBtnText = _mBaoXiangAward.txt_QueDing;

            _mBaoXiangAwardCells = new List<AwardItemCell2>();
            _mBaoXiangAwardCells.Add(AddComponentIfNotExist<AwardItemCell2>(_mBaoXiangAward.JiangLi1));
            _mBaoXiangAwardCells.Add(AddComponentIfNotExist<AwardItemCell2>(_mBaoXiangAward.JiangLi2));
            _mBaoXiangAwardCells.Add(AddComponentIfNotExist<AwardItemCell2>(_mBaoXiangAward.JiangLi3));

            mGridReward = transform.Find("JiangLi").GetComponent<UIGrid>();

            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
            gameObject.AddComponent<UIMask>();
        }

        protected override void onDestroy()
        {
            RemoveEvent();
        }

        protected override void onHide(Type childView = null)
        {
            StopAllCoroutines(); //将停止状态
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            AddEvent();
            if (param != null)
            {
                _mBaoXiangAwardContext = (BaoXiangAwardContext) param;
                _mChapterId = _mBaoXiangAwardContext.ChapterId;
                _mBaoXiangIndex = _mBaoXiangAwardContext.BaoXiangIndex;
                ShowbaoXiangAwards();
                SetRightGetStatus();
            }
        }

        private void ShowbaoXiangAwards()
        {
            var itemList = GetBaoXiangRewards();
            for (var i = 0; i < MaxAwardCount; i++)
            {
                _mBaoXiangAwardCells[i].gameObject.SetActive(false);
                if (i < itemList.Count)
                {
                    _mBaoXiangAwardCells[i].gameObject.SetActive(true);
                    _mBaoXiangAwardCells[i].FillAward(itemList[i]);
                }
            }
            mGridReward.Reposition();
        }

        private void SetRightGetStatus()
        {
            var isGot = IsBaoXiangAwardGot(_mChapterId, _mBaoXiangIndex);
            if (isGot)
            {
                _mGetAwardBtn.transform.Find("txt_QueDing").GetComponent<UILabel>().color = new Color32(0xb7, 0xb7, 0xb7, 0xff); ;
                _mGetAwardBtn.GetComponent<UISprite>().spriteName = "btn_SummonAn";
                SetLabelText(_mBtnText, "已领取");
                return;
            }
            var chapterRewards = CfgGenericity<ChapterCfg>.Get(_mChapterId).Rewards[_mBaoXiangIndex];
            var chapterDetail = Singleton<ChapterMgr>.Instance.GetChapter(_mChapterId, Singleton<ChapterMgr>.Instance.IsDiff);
            if (chapterDetail.Rate >= chapterRewards.StarCount)
            {
                _mGetAwardBtn.transform.Find("txt_QueDing").GetComponent<UILabel>().color = new Color32(0xff, 0xff, 0xff, 0xff);
                _mGetAwardBtn.GetComponent<UISprite>().spriteName = "btn_Summon";
                SetLabelText(_mBtnText, "领 取");
            }
            else
            {
                _mGetAwardBtn.transform.Find("txt_QueDing").GetComponent<UILabel>().color = new Color32(0xb7, 0xb7, 0xb7, 0xff);
                _mGetAwardBtn.GetComponent<UISprite>().spriteName = "btn_SummonAn";
                SetLabelText(_mBtnText, "领 取");
            }
        }

        private void AddEvent()
        {
            UIEventListener.Get(_mClose).onClick = OnClickClose;
            UIEventListener.Get(_mGetAwardBtn).onClick = OnClickGetAward;
        }

        private void RemoveEvent()
        {
            UIEventListener.Get(_mClose).onClick = null;
            UIEventListener.Get(_mGetAwardBtn).onClick = null;
        }

        protected override void Start()
        {
        }

        #region 事件处理

        private void OnClickClose(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<BaoXiangAwardPanel>();
        }

        private void OnClickGetAward(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            Singleton<ChapterMgr>.Instance.GetRateReward(_mBaoXiangAwardContext.ChapterId,
                _mBaoXiangAwardContext.BaoXiangIndex);
            Singleton<ChapterMgr>.Instance.OnSGetChapterBonusExt += OnSGetChapterBonusExt;
        }

        private void OnSGetChapterBonusExt(SGetChapterBonus msg)
        {
            Singleton<ChapterMgr>.Instance.OnSGetChapterBonusExt -= OnSGetChapterBonusExt;
            if (msg.IsSuccess == false)
            {
                GameDebug.LogError("BaoXiangAwardPanel.OnSGetChapterBonusExt ERROR! ChapterId: " + _mChapterId +
                                   ",RewardChapterId: " + msg.ChapterId);
                return;
            }
            Singleton<AudioMgr>.Instance.PlayBoxOpen();
            ViewManager.GetInstance().Destroy<BaoXiangAwardPanel>();
            ViewManager.GetInstance().GetView<GuanQiaJieMianPanel>().UpdateBaoXiangStatus(msg);
        }
        #endregion

        #region 逻辑处理

        private List<AwardItem> GetBaoXiangRewards()
        {
            var chapterRewards =
                CfgGenericity<ChapterCfg>.Get(_mBaoXiangAwardContext.ChapterId).Rewards[_mBaoXiangAwardContext.BaoXiangIndex];
            return chapterRewards.AwardItems;
        }

        private bool IsBaoXiangAwardGot(int chapterId, int index)
        {
            var isGot = false;
            var chapterRewards = CfgGenericity<ChapterCfg>.Get(chapterId).Rewards[index];
            var chapterDetail = Singleton<ChapterMgr>.Instance.GetChapter(chapterId, Singleton<ChapterMgr>.Instance.IsDiff);
            chapterDetail.Rewards.TryGetValue(index, out isGot);
            return isGot;
        }
        #endregion
    }
}
