/*
 * Shows a chapter star-ranking leaderboard as a UI view. Awake binds the widgets through a
 * StarRank object, sets up the scroll list and registers the view with ViewManager. Each show
 * hooks up the button handlers and subscribes to ChapterMgr's ranking-changed event, then asks
 * ChapterMgr for the rankings and sets the title from IsDiff. The reply comes back through
 * OnStarRankingChanged, which stores the data and fills both the list and the player's own row.
 * Hiding or destroying the view removes the handlers again, so they don't pile up over repeated
 * shows.
 */
using System;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.Chapter;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol.Rank;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Chapter
{
    public class StarRankPanel : View
    {
        /// <summary>
        /// Widget binding whose Init is called with this GameObject in Awake; every button, title,
        /// grid and cell reference below is read from it.
        /// </summary>
        private StarRank _mStarRank;
        private SCommandRank _mSStarRankingData;
        private SCommonRankItem _mSelfRankData;

        private GameObject _mClose;
        private GameObject _mRewardDesciptionBtn;
        private GameObject _mStarRankTitle;

        private UIScrollPanel _mUiScrollPanel;
        private GameObject scp_Rankings;
        private StarRankingCell m_cell;

        private SelfStarRankingCell _mSelfRank;

        public StarRankPanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            _mStarRank = new StarRank();
            _mStarRank.Init(gameObject);
            gameObject.AddComponent <UIMask>();

            _mClose = _mStarRank.btn_Close;
            _mRewardDesciptionBtn = _mStarRank.btn_PMJiangLi;
            _mStarRankTitle = _mStarRank.txt_Title;

            scp_Rankings = _mStarRank.scrollGrid_PaiHangBang;
            // addTestCell is turned off and the panel is cleared before sizing, so no cell exists
            // until FillRankings adds the server rows.
            _mUiScrollPanel = AddComponentIfNotExist<UIScrollPanel>(scp_Rankings);
            _mUiScrollPanel.addTestCell = false;
            _mUiScrollPanel.Clear();
            // Every row is 960 by 110 units with a 5 unit gap, so one row takes 115 units down the
            // list.
            _mUiScrollPanel.SetCellSize(960f, 110f);
            _mUiScrollPanel.SetGap(5);

            m_cell = AddComponentIfNotExist<StarRankingCell>(_mStarRank.cell);
            _mSelfRank = AddComponentIfNotExist<SelfStarRankingCell>(_mStarRank.Above);

            ViewManager.GetInstance().SetBeiTelvarelVisible(true);

            ViewManager.GetInstance().addView(this);
        }

        protected override void onDestroy()
        {
            RemoveEvent();
        }

        protected override void onHide(Type childView = null)
        {
            StopAllCoroutines();
            RemoveEvent();
        }

        protected override void onInit()
        {
            mHideSceneOnShow = false;
        }

        private void OnStarRankingChanged(SCommandRank data)
        {
            // An empty reply returns before anything is stored, so the previous list and self row
            // stay on screen.
            if (data.Items == null || data.Items.Count == 0)
            {
                GameDebug.LogError("--->StarRankPanel.OnStarRankingChanged.data.Items == null || data.Items.Count == 0");
                return;
            }
 
            _mSStarRankingData = data;
            // Kept apart from the list because OnClickRewardDescription reads its RankIdx later.
            _mSelfRankData = data.Self;

            FillRankings(_mSStarRankingData);
            FillSelfRank(_mSelfRankData);           
        }


        private void FillSelfRank(SCommonRankItem selfRankdata)
        {
            _mSelfRank.FillRankingSelf(selfRankdata);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            AddEvent();

            ViewManager.GetInstance().SetBeiTelvarelVisible(true);

            BoxCollider guanBiBoxCollider = _mClose.GetComponent<BoxCollider>();
            // Adds 2 to the collider depth only, and this runs on every show, so the depth keeps
            // growing each time the panel is shown again.
            guanBiBoxCollider.size = new Vector3(guanBiBoxCollider.size.x, guanBiBoxCollider.size.y, guanBiBoxCollider.size.z + 2);

            BoxCollider rewardBoxCollider = _mRewardDesciptionBtn.GetComponent<BoxCollider>();
            rewardBoxCollider.size = new Vector3(rewardBoxCollider.size.x, rewardBoxCollider.size.y, rewardBoxCollider.size.z + 2);

            LoadStarRankings();

            // The title is chosen per show, because IsDiff can change between shows; the elite
            // title replaces the normal one when it is true.
            string title = "普通星级排行榜";
            if (Singleton<ChapterMgr>.Instance.IsDiff)
            {
                title = "精英星级排行榜";
            }
            SetLabelText(_mStarRankTitle, title);    
        }

        private void AddEvent()
        {
            UIEventListener.Get(_mClose).onClick = OnClickClose;
            UIEventListener.Get(_mRewardDesciptionBtn).onClick = OnClickRewardDescription;

            
            // Subscribed again on every show; RemoveEvent in onHide takes it off, so one show
            // cycle leaves exactly one handler.
            Singleton<ChapterMgr>.Instance.SStarRankingChanged += OnStarRankingChanged;
            
        }

        private void RemoveEvent()
        {
            UIEventListener.Get(_mClose).onClick = null;
            UIEventListener.Get(_mRewardDesciptionBtn).onClick = null;


            Singleton<ChapterMgr>.Instance.SStarRankingChanged -= OnStarRankingChanged; 

        }

        protected override void Start()
        {
        }

        private void FillRankings(SCommandRank rankings)
        {
            if (rankings.Items.Count == 0)
            {
                GameDebug.LogError("--->StarRankPanel.FillRankings.rankings.Items.Count == 0");
                return;
            }
            // Add Cell
            _mUiScrollPanel.Clear();
            // Read after Clear, so it counts the cells Clear left behind. With 0 left and three
            // items, the cells get ranks 1, 2 and 3, and MoveTo scrolls to index 0.
            int addIndex = _mUiScrollPanel.ListCell.Count;

            for (int i = 0; i < rankings.Items.Count; i++)
            {
                GameObject cell = _mUiScrollPanel.MakeCell();

                _mUiScrollPanel.AddCell(cell);

                var starRankingCell = cell.GetComponent<StarRankingCell>();
                starRankingCell.FillRanking(rankings.Items[i]); 

                // The index passed here is the rank number, counted from addIndex plus one.
                UIContext.Attach(starRankingCell.gameObject,addIndex+ i + 1); // rank index start from 1
            }
            // Called once after all cells are added, so the layout is worked out a single time
            // rather than once per cell.
            _mUiScrollPanel.ReRange();
            _mUiScrollPanel.MoveTo(addIndex > 0 ? addIndex - 1 : 0);
        }

        private bool CheckIsPlayerSelf(SCommonRankItem rankItem)
        {
            return Singleton<RoleMgr>.Instance.RoleId == (long)rankItem.UserId;
        }

        private void OnClickClose(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().Destroy<StarRankPanel>();
        }


        private void OnClickRewardDescription(GameObject go)
        {
            // The rank index from the last received ranking becomes the help panel's show
            // parameter.
            int selfRankValue = _mSelfRankData.RankIdx;
            ViewManager.GetInstance().ShowModalView<StarRankHelpPanel>(LAYER_ALERT, (object)selfRankValue);
        }


        private void LoadStarRankings()
        {
            // The result doesn't come back here; it arrives through the SStarRankingChanged event
            // subscribed in AddEvent.
            Singleton<ChapterMgr>.Instance.GetStarRanking();
        }
    }
}
