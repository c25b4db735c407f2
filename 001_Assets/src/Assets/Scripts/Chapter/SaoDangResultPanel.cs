/*
 * Defines the data that SaoDangPanel hands over after a reply, and the panel that displays it: the
 * summed role experience and up to three merged reward items. Awake binds the children through a
 * SaoDangResult lookup and wraps its three reward slots in AwardItemCell components. On close, the
 * panel opens RoleLevelUpPanel if any run levelled the role up. Otherwise it returns to the stage
 * list when RoleMgr reports no remaining runs for the stage, or reopens SaoDangPanel for the same
 * stage; either way it then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using GameServer.Proto.Commom;
using Assets.Scripts.Audio;
using Assets.Scripts.Public;
using Assets.Scripts.Role;

namespace Assets.Scripts.Chapter
{
    /// <summary>
    /// Filled by SaoDangPanel.ProcessSaoDangResult. OldLevel and NewLevel are read only when
    /// IsLevelUp is true.
    /// </summary>
    public class SaoDangResultContext
    {
        public int PlayerExp;

        public int SatgeId;

        public List<AwardItem> AwardItems;

        public EnumBattleType SaoDangType;

        public bool IsLevelUp;

        public int OldLevel;

        public int NewLevel;
    }

    public class SaoDangResultPanel:View
    {
        /// <summary>
        /// Must equal the number of cells built in Awake, because ShowSaoDangAwards indexes
        /// _mSaoDangAwardCells up to this value.
        /// </summary>
        const int MaxAwardCount = 3;
        private SaoDangResult mSaoDangResult;

        GameObject _mClose;

        GameObject _mPlayerExp;

        List<AwardItemCell> _mSaoDangAwardCells;

        int _mStageId;

        SaoDangResultContext _mSaoDangResultContext;

        protected override void Awake()
        {
            base.Awake();
            mSaoDangResult = new SaoDangResult();
            mSaoDangResult.Init(this.gameObject);
            gameObject.AddComponent<UIMask>();
            _mClose = mSaoDangResult.btn_Close;
            _mPlayerExp = mSaoDangResult.txt_TelvarelYanZhi;
            _mSaoDangAwardCells = new List<AwardItemCell>()
            {
                View.AddComponentIfNotExist<AwardItemCell>(mSaoDangResult.JiangLi1),
                View.AddComponentIfNotExist<AwardItemCell>(mSaoDangResult.JiangLi2),
                View.AddComponentIfNotExist<AwardItemCell>(mSaoDangResult.JiangLi3)
            };

            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
        }

        protected override void onDestroy()
        {
            RemoveEvent();
        }

        protected override void onHide(System.Type childView = null)
        {
            StopAllCoroutines();
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
            this.AddEvent();
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            if(param != null)
            {
                // The parameter must be a SaoDangResultContext. The stage id is kept for the
                // routing done on close.
                _mSaoDangResultContext = (SaoDangResultContext)param;
                _mStageId = _mSaoDangResultContext.SatgeId;
                SetLabelText(_mPlayerExp, _mSaoDangResultContext.PlayerExp.ToString());
                ShowSaoDangAwards();
            }
        }

        void ShowSaoDangAwards()
        {
            int awardCount = _mSaoDangResultContext.AwardItems.Count;
            // Every slot is hidden first and shown again only if an item exists for it. With 2
            // items, slots 0 and 1 show and slot 2 stays hidden; with 5 items, the last 2 are not
            // shown.
            for(int i = 0; i < MaxAwardCount; i++)
            {
                _mSaoDangAwardCells[i].gameObject.SetActive(false);
                if(i < awardCount)
                {
                    _mSaoDangAwardCells[i].gameObject.SetActive(true);
                    _mSaoDangAwardCells[i].FillAward(_mSaoDangResultContext.AwardItems[i]);
                }
            }
        }

        void AddEvent()
        {
            UIEventListener.Get(_mClose).onClick = OnClickClose;
        }

        void RemoveEvent()
        {
            UIEventListener.Get(_mClose).onClick = null;
        }

        protected override void Start()
        {
        }

        void OnClickClose(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // The level-up screen takes priority and receives the stage id, with IsSaoDang set to
            // true.
            bool IsLevelUp = _mSaoDangResultContext.IsLevelUp;
            if(IsLevelUp)
            {
                CRoleLevelUpContext levelUpContext = new CRoleLevelUpContext();
                levelUpContext.OldLevel = _mSaoDangResultContext.OldLevel;
                levelUpContext.NewLevel = _mSaoDangResultContext.NewLevel;
                levelUpContext.SatgeId = _mSaoDangResultContext.SatgeId;
                levelUpContext.IsSaoDang = true;
                ViewManager.GetInstance().ShowModalView<RoleLevelUpPanel>(LAYER_TOPPEST, levelUpContext);
            }
            else
            {
                // A remaining count of 0 or less sends the player to the stage list for the
                // stage's chapter. Otherwise SaoDangPanel is reopened with the boxed stage id it
                // expects.
                int _mSaoDangTimes = RoleMgr.Instance.GetSaoDangTimes(_mStageId);
                if(_mSaoDangTimes <= 0)
                {
                    GuanQiaJieMianPanel.InParam inParam = new GuanQiaJieMianPanel.InParam();
                    inParam.fromWhich = FromWhichPanel.None;
                    inParam.chapterId = cfg.CfgGenericity<cfg.StageCfg>.Get(_mStageId).chapterId;
                    ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1,inParam,false);
                }
                else
                {
                    ViewManager.GetInstance().ShowModalView<SaoDangPanel>(LAYER_WAITTING, _mStageId);
                }  
            }
            // Destroyed on every path, after the next view has been requested.
            ViewManager.GetInstance().Destroy<SaoDangResultPanel>();
            
            
        }
    }
}
