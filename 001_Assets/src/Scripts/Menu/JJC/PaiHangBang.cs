/*
 * Shows the arena ranking list with paging on scroll, a highlighted row for the player's own rank,
 * and Challenge and Add Friend buttons. Pages are requested through JjcMgr.GetRanking, and each
 * reply comes back on SRankingChangeEvent, which appends rows to the scroll panel. LateUpdate asks
 * for the next page when the list has scrolled past its end, while no request is pending and the
 * last page was not empty. Each row is tagged with its 1-based position, which is used for
 * selection and player-id lookup. Challenge stores a JJC battle context and requests the
 * opponent's intro; that reply opens the TelvarelJiChangTiaoZhan modal.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.BattleView;
using Assets.Scripts.Friend;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using Assets.Scripts.Role;
using GameServer.Proto.Protocol.JJC;
using UnityEngine;
namespace Assets.Scripts.JJC
{
    public class PaiHangBang:View
    {
        private SRanking _mSJjcRankingData;
        private SRankItem _mSelfRankData;

        #region common
        private string _atlasStr = string.Empty;
        #endregion

        #region bind
        private GameObject Close;
        private GameObject TiaoZhanDaShen;
        private GameObject JiaHaoYou;
        private GameObject TiaoZhanDaShenHui;
        private GameObject JiaHaoYouHui;
        private UIScrollPanel mUiScrollPanel;
        private GameObject scp_Rankings;
        private List<GameObject> JJCRankings = new List<GameObject>();
        private JJCRankingCell m_cell;
        private JJCRankingCell _mSelfRank;
        #endregion

        #region private
        /// <summary>
        /// 1-based position of the selected row, or -1 when nothing is selected.
        /// </summary>
        private int _mSelectIndex;
        /// <summary>
        /// Number of the last page requested; LoadRankings increments it before sending, so the
        /// first request is page 1.
        /// </summary>
        private int _pageIndex;
        private int _pageSize;
        /// <summary>
        /// True from sending a page request until its reply arrives; blocks duplicate page requests
        /// from LateUpdate.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Scroll threshold recomputed after each page is added; see CalcMaxShiftPositionY.
        /// </summary>
        private float _maxPositionY;
        /// <summary>
        /// Set false once a reply comes back with no items, which stops further paging for this
        /// showing.
        /// </summary>
        private bool _haveMoreRankings;
        protected override void Awake()
        {
            base.Awake();
            _atlasStr = Utils.GetString(StringsConst.ATLAS_TELVAREL_JI_CHANG);
            Close = transform.Find("GuanBiAnNiu").gameObject;
            TiaoZhanDaShen = transform.Find("TiaoZhanDaShen").gameObject;
            JiaHaoYou = transform.Find("JiaHaoYou").gameObject;
            TiaoZhanDaShenHui = transform.Find("TiaoZhanDaShenHui").gameObject;
            JiaHaoYouHui = transform.Find("JiaHaoYouHui").gameObject;
            scp_Rankings = transform.Find("scp_PaiMing").gameObject;
            mUiScrollPanel = AddComponentIfNotExist<UIScrollPanel>(transform.Find("scp_PaiMing").gameObject);
            mUiScrollPanel.addTestCell = false;
            mUiScrollPanel.Clear();
            // Each row takes 48 + 5 = 53 units of height, which CalcMaxShiftPositionY relies on.
            mUiScrollPanel.SetCellSize(871, 48);
            mUiScrollPanel.SetGap(5);
            m_cell = AddComponentIfNotExist<JJCRankingCell>(transform.Find("scp_PaiMing/panel/m_cell").gameObject);
            _mSelfRank = AddComponentIfNotExist<JJCRankingCell>(transform.Find("scp_PaiMing/SelfRank").gameObject);
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);
            ViewManager.GetInstance().addView(this);
        }

        /// <summary>
        /// Removes the JjcMgr subscriptions added in onInit so the singleton stops calling into
        /// this destroyed view.
        /// </summary>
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
            AddEvent();
        }

        /// <summary>
        /// Clears the loading flag first so paging can resume. An empty page leaves the existing
        /// rows untouched and ends paging; a non-empty page is appended and the own-rank row is
        /// refreshed.
        /// </summary>
        private void OnJJCRankingChangeEvent(SRanking data)
        {
            _isLoading = false;
            if (data.Items == null||data.Items.Count == 0)
            {
                _haveMoreRankings = false;
            }
            else
            {
                _haveMoreRankings = true;
                _mSJjcRankingData = data;
                _mSelfRankData = data.Self;
                FillRankings(_mSJjcRankingData);
                FillSelfRank(_mSelfRankData);
            }
        }

        /// <summary>
        /// Hides the own-rank row when the latest page has no items or the reply carried no self
        /// entry.
        /// </summary>
        private void FillSelfRank(SRankItem selfRankdata)
        {
            if (_mSJjcRankingData.Items.Count == 0)
            {
                _mSelfRank.gameObject.SetActive(false);
                return;
            }
            if (selfRankdata == null)
            {
                _mSelfRank.gameObject.SetActive(false);
                return;
            }
            _mSelfRank.gameObject.SetActive(true);
            _mSelfRank.FillRankingSelf(selfRankdata);
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            ViewManager.GetInstance().SetBeiTelvarelVisible(true);

            // Resets paging and selection on every show, then requests page 1 and hides the Add
            // Friend button until a row is picked.
            _mSelectIndex = -1;
            _pageIndex = 0;
            _pageSize = 10;
            _haveMoreRankings = true;
            var col = Close.GetComponent<BoxCollider>();
            // Adds 2 to the current collider depth, so each showing adds another 2.
            col.size = new Vector3(col.size.x, col.size.y, col.size.z+2f);
            LoadRankings(_pageIndex,_pageSize);
            SetBtnStatus(false);
        }

        private void AddEvent()
        {
            var checkList = new List<EventDelegate>();
            checkList.Add(new EventDelegate(OnClickClose));
            Close.AttachButtonAnimation(checkList);

            checkList = new List<EventDelegate>();
            checkList.Add(new EventDelegate(OnClickChallenge));
            TiaoZhanDaShen.AttachButtonAnimation(checkList);

            checkList = new List<EventDelegate>();
            checkList.Add(new EventDelegate(OnClickAddFriend));
            JiaHaoYou.AttachButtonAnimation(checkList);

            Singleton<JjcMgr>.Instance.SRankingChangeEvent += OnJJCRankingChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcOpponentIntroChangeEvent+= OnSJjcOpponentIntroChangeEvent;
        }

        private void RemoveEvent()
        {
            Singleton<JjcMgr>.Instance.SRankingChangeEvent -= OnJJCRankingChangeEvent;
            Singleton<JjcMgr>.Instance.SJjcOpponentIntroChangeEvent -= OnSJjcOpponentIntroChangeEvent;
        }
        private void OnSJjcOpponentIntroChangeEvent(SJjcOpponentIntro sJjcOpponentIntro)
        {
            ViewManager.GetInstance().ShowModalView<TelvarelJiChangTiaoZhan>(View.LAYER_ALERT, sJjcOpponentIntro);
        }


        protected override void Start()
        {
        }

        private void LateUpdate()
        {
            if (CheckNeedLoad()&&!_isLoading && _haveMoreRankings)
            {
                LoadRankings(_pageIndex,_pageSize);
            }
        }

        /// <summary>
        /// Returns true once the panel has scrolled beyond the content's end. For example, with 10
        /// rows (530 units) in a 400-high clip region, _maxPositionY is -130, so it returns true
        /// when the panel's y is above 130 and the clip offset's y is below -130. If the rows are
        /// shorter than the clip region, the threshold is positive and the check can pass at rest,
        /// which loads the next page right away.
        /// </summary>
        private bool CheckNeedLoad()
        {
            bool result = false;
            //如果按照panel有剪裁去计算，加载的速度是很快的，几乎是一滑到头，那么应该按照剪裁后的坐标计算
            Vector3 pos = mUiScrollPanel.ScrollView.panel.transform.localPosition;//获取scrollview剪切后的本地坐标
            Vector2 clipOffset = mUiScrollPanel.ScrollView.panel.clipOffset;//获取剪切偏移值，在此例中代表内容已经滑动的距离
            if ((int)pos.y > (int)-_maxPositionY && (int)clipOffset.y < (int)_maxPositionY)
			{
                result = true;
			}
            return result;
        }

        /// <summary>
        /// Content height minus visible height, negated. For example, 10 rows give 10 * 53 - 400 =
        /// 130, which returns -130.
        /// </summary>
        private float CalcMaxShiftPositionY()
        {
            int count = mUiScrollPanel.ListCell.Count;
            Vector4 clipRange = mUiScrollPanel.ScrollView.panel.finalClipRegion;
            float maxPos = count * (mUiScrollPanel.GetGap() + mUiScrollPanel.GetCellSize().y) - clipRange.w;
            return -maxPos;
        }


        /// <summary>
        /// New rows go after the existing ones, and each is tagged with its overall 1-based
        /// position count + i + 1. The alternating style flag restarts per page, so it only stays
        /// continuous when page sizes are even. After re-layout the view scrolls to the last row of
        /// the previous page, and the threshold is recomputed for the new length.
        /// </summary>
        private void FillRankings(SRanking rankings)
        {
            if (rankings.Items.Count == 0)
            {
                AlertBox.Show(13094);
                return;
            }
            int count = mUiScrollPanel.ListCell.Count;
            for (int i = 0; i < rankings.Items.Count; i++)
            {
                GameObject item = mUiScrollPanel.MakeCell();
                mUiScrollPanel.AddCell(item);
                JJCRankingCell cell =  item.GetComponent<JJCRankingCell>();
                cell.FillRanking(rankings.Items[i],i%2==0);
                UIContext.Attach(cell.gameObject,count+i+1);
                UIEventListener.Get(cell.gameObject).onClick = OnClickRanking;
            }
            mUiScrollPanel.ReRange();  
            mUiScrollPanel.MoveTo(count>0?count-1:0);     
            _maxPositionY = CalcMaxShiftPositionY();
        }

        /// <summary>
        /// Marks only the row whose stored position matches the clicked one. The Add Friend button
        /// is shown only if that row is not the local player.
        /// </summary>
        private void OnClickRanking(GameObject go)
        {
            _mSelectIndex = UIContext.Get<int>(go);
            foreach (var listCell in mUiScrollPanel.ListCell)
            {
                var ranking = listCell.GetComponent<JJCRankingCell>();
                ranking.SetSelected(false);
                if (_mSelectIndex == UIContext.Get<int>(listCell))
                {
                    ranking.SetSelected(true);
                }
            }

            SetBtnStatus(!CheckIsPlayerSelf(_mSelectIndex));
        }

        private bool CheckIsPlayerSelf(int index)
        {
            return GetOppPlayerId(index) == Singleton<RoleMgr>.Instance.RoleId;
        }

        private void SetBtnStatus(bool show)
        {
            JiaHaoYou.SetActive(show);
        }

        private void OnClickClose()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            Singleton<JjcMgr>.Instance.RefreshOpps = false;
            ViewManager.GetInstance().Destroy<PaiHangBang>();
            ViewManager.GetInstance().ShowView<TelvarelJiChangPanel>(-1, null, false);
        }

        private void OnClickAddFriend()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            Singleton<FriendMgr>.Instance.AddFriend(GetOppPlayerId(_mSelectIndex));
        }

        /// <summary>
        /// Does nothing when no row is selected, and shows an alert when JjcMgr reports no chances
        /// left. The battle context is set before the intro request, so it is already of type JJC
        /// when the intro reply opens the challenge modal.
        /// </summary>
        private void OnClickChallenge()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            if (_mSelectIndex < 1)
            {
                return;
            }
            if (!Singleton<JjcMgr>.Instance.CheckTelvarelJiChangCost())
            {
                AlertBox.Show(Utils.GetString(13099),
                    (byte) 54, (byte) 54, (byte) 54, (byte) 255);
                return;
            }
            var context = new JJCBattleContext
            {
                PlayerId = GetOppPlayerId(_mSelectIndex)
            };
            Singleton<BattleMgr>.Instance.Context.UserData = context;
            Singleton<BattleMgr>.Instance.Context.Type = BattleContext.BattleType.JJC;
            var intro = new CJjcOpponentIntro
                {
                    BattleType = context.JjcBattleType,
                    OpponentId = GetOppPlayerId(_mSelectIndex)
                };
            Singleton<JjcMgr>.Instance.JjcOpponentIntro(intro);
        }

        /// <summary>
        /// Converts the 1-based row position to the list's 0-based element and reads the player id
        /// from that row's cell.
        /// </summary>
        private long GetOppPlayerId(int index)
        {
           
            var ob = mUiScrollPanel.ListCell.ElementAt(index - 1);
            var cell = ob.GetComponent<JJCRankingCell>();
            long result = cell.GetPlayerId();
            return result;
        }
        #endregion

        private void LoadRankings(int pageIndex, int pageSize)
        {
            // Increments both the parameter and the field. For example, onShow passes 0, which
            // sends page 1 and stores 1; the next call passes 1 and sends page 2.
            _pageIndex = pageIndex+=1;
            CRanking request = new CRanking();
            request.PageIndex = pageIndex;
            request.PageSize = pageSize;
            Singleton<JjcMgr>.Instance.GetRanking(request);
            _isLoading = true;
        }
    }
}
