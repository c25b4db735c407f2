/*
 * Builds a horizontally scrolling chapter map from the chapter list ChapterMgr returns for its
 * IsDiff flag. On show, chapters are split into background pages by their configured X position,
 * each page is cloned from the Background template, and each chapter is cloned from the GuanQia
 * template into its page; both templates are then destroyed. The scroll bounds come next: the
 * right limit from the span of all chapter configs, and the left limit from shifting pages so the
 * current chapter sits near the screen center. LateUpdate clamps the scroll panel to those limits
 * every frame.
 */
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Resource;
using cfg;
using UnityEngine;
using System.Linq;
using Assets.Scripts.UI;



namespace Assets.Scripts.Chapter
{
	public class TuiTuJieMianPanel : View
	{
	    private const float FIT_PIXEL = 0f; 

        private GameObject m_Title;
        private GameObject m_Close;
        private GameObject m_ChapterBg;
        private GameObject m_ChapterItem;
        private GameObject[] m_ChapterItems;

		private bool _mType = false;

        private int m_CurrentChapterId;
        private int m_BGCount;
        private GameObject[] m_BGObjs;

        private UIScrollView m_ScrollView;
        private float mMaxRightPositionX;
        private float mMaxLeftPositionX;

		public TuiTuJieMianPanel ()
		{

		}
		protected override void Awake ()
		{
			base.Awake ();
            _biaoTi = transform.Find("Panel/GuanQiaBiaoTi").gameObject;

            AddComponentIfNotExist<UITitlePanel>(transform.gameObject);

		    m_Close = PublicFunExt.FindChildGameObject(transform,"UITitlePanel/QB/Up/btn_Return");
		    var onList = new List<EventDelegate>();
		    onList.Add(new EventDelegate(OnClickClose));		    
            PublicFunExt.AttachButtonAnimation(m_Close,onList);
		    m_ScrollView = transform.Find("ScrollView").gameObject.GetComponent<UIScrollView>();
            m_ChapterBg = transform.Find("ScrollView/Background").gameObject;
            // The collider is sized to the texture, so any point on the background takes drags and
            // passes them to the scroll view through UIDragScrollView.
            m_ChapterBg.AddComponent<BoxCollider>(); 
            m_ChapterBg.AddComponent<UIDragScrollView>();
            var boxCollider = m_ChapterBg.GetComponent<BoxCollider>();
            boxCollider.size = new Vector3(m_ChapterBg.GetComponent<UITexture>().width, m_ChapterBg.GetComponent<UITexture>().height,0);
		    // Template only: CreatBGS clones it once per chapter and then destroys it.
		    m_ChapterItem = transform.Find("GuanQia").gameObject; 
            AddComponentIfNotExist<GChapterCell>(m_ChapterItem);
            ViewManager.GetInstance().addView(this);
		}

        /// <summary>
        /// 创建背景图片数量、位置
        /// </summary>
        private void CreatBGS()
        {
            var bgDic = CaclBGCount();
            m_BGCount = bgDic.Count;
            m_BGObjs = new GameObject[m_BGCount];

            // lastIdx holds the previous page's last chapter index plus one, so each page covers
            // start to end inclusive; pages {0:1, 1:3, 2:4} give the ranges 0..1, 2..3 and 4..4.
            int lastIdx = 0;
            foreach (var bg in bgDic)
            {
                m_BGObjs[bg.Key] = NGUITools.AddChild(m_ChapterBg.transform.parent.gameObject, m_ChapterBg);
                int startIndex = lastIdx;
                int endIndex = bg.Value;
                CreatBGContent(bg.Key, startIndex, endIndex, m_ChapterBg.transform.localPosition);
                lastIdx = bg.Value + 1;
            }
            Destroy(m_ChapterBg);
            Destroy(m_ChapterItem);
        }

        private void CreatBGContent(int index, int start, int end, Vector3 position)
        {
            // Create BG
            var bg = m_BGObjs[index];

            var width = bg.GetComponent<UITexture>().width;
            // Pages sit side by side, one texture width apart, starting from the template's
            // position; page 0 keeps that position unchanged.
            Vector3 postion = new Vector3(position.x + width * index, position.y, position.z);
            if (index == 0)
            {
                postion = new Vector3(position.x, position.y, position.z);
            }
            bg.transform.localPosition = postion;

            // Create Child
            for (int i = start; i <= end; i++)
            {
                // m_ChapterItems must already be sized to the chapter count, which onShow does
                // before it calls CreatBGS.
                var chapter = CfgGenericity<ChapterCfg>.Get(_chapterDetails.ElementAt(i).Id);
                m_ChapterItems[i] = NGUITools.AddChild(bg, m_ChapterItem);
                SetRightPositionForChapter(chapter, i, index);
            }
        }

        /// <summary>
        /// 计算出背景数量和所有关卡所在的容器Index
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, int> CaclBGCount()
        {
            // Maps each page index to the index of the last chapter on that page.
            var bgsDic = new Dictionary<int, int>();

            var lastChapter = Singleton<ChapterMgr>.Instance.LastChapter(_mType);
            var chapterCfg = CfgGenericity<ChapterCfg>.Get(lastChapter.Id);

            int bgWidth = m_ChapterBg.GetComponent<UITexture>().width;
            int maxXPosition = (int) chapterCfg.PositionX;
            // The expected page count is the last chapter's X divided by the page width, rounded
            // up; X 2500 with width 1000 gives 3.
            int bgsCount = maxXPosition/bgWidth;
            if (maxXPosition%bgWidth != 0)
            {
                bgsCount++;
            }

            int currentBgIdx = 0;
            for (int i = 1; i < _chapterDetails.Count(); i++)
            {
                var preChapterCfg = CfgGenericity<ChapterCfg>.Get(_chapterDetails.ElementAt(i-1).Id);
                var currentChapterCfg = CfgGenericity<ChapterCfg>.Get(_chapterDetails.ElementAt(i).Id);

                // A new page starts when the previous chapter is at or left of the current page's
                // right edge and this chapter is past it. With width 1000 and X values 200, 800,
                // 1300, 1900, 2500, this yields {0:1, 1:3, 2:4}. Only one edge is checked per
                // pair, and a count mismatch is only logged.
                if ((preChapterCfg.PositionX - ((currentBgIdx + 1) * bgWidth)) <= 0
                    && (currentChapterCfg.PositionX - ((currentBgIdx + 1) * bgWidth)) > 0)
                {
                    bgsDic.Add(currentBgIdx, i - 1);
                    currentBgIdx++;
                }
            }
            bgsDic.Add(currentBgIdx, _chapterDetails.Count() - 1);
            if (bgsDic.Count != bgsCount)
            {
                GameDebug.LogError("--->TuiTuJieMianPanel.getBGs ERROR! BGSDic.Count: " + bgsDic.Count + ",BGCount: " + bgsCount);
            }
            return bgsDic;
        }

	    void LateUpdate()
	    {
	        RetrictScrollViewMove();
	    }

        /// <summary>
        /// 控制拖动边界
        /// </summary>
	    private void RetrictScrollViewMove()
	    {
	        var position = m_ScrollView.panel.transform.localPosition;
            // mMaxLeftPositionX is the upper bound for the panel's x and mMaxRightPositionX, a
            // negative value, is the lower bound; because Max runs last, the right limit wins if
            // the two cross.
            position.x = Mathf.Min(position.x, mMaxLeftPositionX);
            position.x = Mathf.Max(position.x, mMaxRightPositionX);
            m_ScrollView.panel.transform.localPosition = position;

            Vector2 clipOffset = m_ScrollView.panel.clipOffset;
            // The clip offset is clamped to the negated bounds because it moves opposite to the
            // panel position, which keeps the visible region consistent with the clamp above.
            clipOffset.x = Mathf.Max(-mMaxLeftPositionX, clipOffset.x);
            clipOffset.x = Mathf.Min(clipOffset.x, -mMaxRightPositionX);
            m_ScrollView.panel.clipOffset = clipOffset;


        }

	    /// <summary>
	    /// 打开界面的时候 水平滚动条的靠右的位置
	    /// </summary>
	    /// <returns></returns>
	    private float GetMaxShiftRightPositionX()
	    {
            var listChapterCfg = CfgGenericity<ChapterCfg>.AllList;
            var panelWidth = m_ScrollView.panel.finalClipRegion; 
            // 实际左边页面内甚至，不是屏幕上显示的位置 200（起点） 是实际偏移
            float maxShiftPosition = listChapterCfg.Last().PositionX - listChapterCfg.First().PositionX + 200f - panelWidth.z;  
	        return -maxShiftPosition;
	    }

        /// <summary>
        /// 不同的章节 在不同大小的界面，显示的位置是不一样的
        /// 但是需要根据间距计算出实际的x轴大小
        /// </summary>
        /// <param name="chapterCfg"></param>
        /// <param name="itemIndex"></param>
        /// <param name="bgIndex"></param>
        private void SetRightPositionForChapter(ChapterCfg chapterCfg,int itemIndex,int bgIndex)
        {
            var position = GetChapterPosition(chapterCfg);

            var bgUITexture = m_BGObjs[bgIndex].GetComponent<UITexture>();
            // Turns the global X into a page-local X by removing the widths of the earlier pages.
            position = new Vector3(position.x - bgIndex * bgUITexture.width, position.y, position.z);

            Vector3 adjustPixel = Vector3.zero;
            // Subtracting half the texture size places config (0, 0) half a page left of and below
            // the page's local origin; on a 1000 by 600 page, a chapter at (1300, 200) on page 1
            // lands at (-200, -100).
            adjustPixel.x = -bgUITexture.width / 2f;
            adjustPixel.y = -bgUITexture.height / 2f;
            m_ChapterItems[itemIndex].transform.localPosition = adjustPixel + position;


        }

	    private Vector3 GetChapterPosition(ChapterCfg chapterCfg)
		{
			Vector3 chapterPosition = Vector3.zero;
			chapterPosition.x = chapterCfg.PositionX;
			chapterPosition.y = chapterCfg.PositionY;
			return chapterPosition;
		}

		private void FillChapter(ChapterDetail chapterDetail,int itemIndex)
		{
            var chapterCell = m_ChapterItems[itemIndex].GetComponent<GChapterCell>();
            chapterCell.FillChapterCell(chapterDetail); 
		}

        private void FillChapters()
        {
            // Fills each cloned item from the chapter at the same index, so the order must match
            // the one CreatBGS used.
            for (int i = 0; i < _chapterDetails.Count(); i++)
            {
                FillChapter(_chapterDetails.ElementAt(i),i);
            }
            MoveChapterToCenter(m_CurrentChapterId);
        }

	    private void MoveChapterToCenter(int chapterId)
	    {
            // Reset so the left limit is 0 whenever no shift applies.
            mMaxLeftPositionX = 0;

	        var startChapter = CfgGenericity<ChapterCfg>.Get(Singleton<ChapterMgr>.Instance.CurChapterId(_mType));
            var lastChapter = CfgGenericity<ChapterCfg>.Get(Singleton<ChapterMgr>.Instance.LastChapter(_mType).Id);
	        float width = Screen.width;
            // Shifts only when the current chapter is more than half a screen from the start and
            // the last chapter lies beyond one screen width. For example, Screen.width 1280 and
            // current X 2000 give a shift of 1360: pages move left by 1360, and the panel may
            // scroll right up to 1360 to reveal the start.
            if ((startChapter.PositionX - width / 2) > 0 && (lastChapter.PositionX - width) > 0)
	        {
                float shiftPositionX = startChapter.PositionX - width / 2;
                mMaxLeftPositionX = shiftPositionX;

                for (int i = 0; i < m_BGObjs.Length; i++)
                {
                    Vector3 position = m_BGObjs[i].transform.localPosition;
                    position -= new Vector3(shiftPositionX,0,0);
                    m_BGObjs[i].transform.localPosition = position;
                }
	        }

	    }

	    private void OnClickClose()
	    {
            PlayClick();
	        ViewManager.GetInstance().Destroy<TuiTuJieMianPanel>();
            ViewManager.GetInstance().ShowView<MainUIPanel>();
	    }

		protected override void onDestroy ()
		{

		}

		protected override void onHide (System.Type childView = null)
		{

		}

		protected override void onInit ()
		{
			// onShow reads IsDiff again, so the value at show time is the one used.
			_mType = Singleton<ChapterMgr>.Instance.IsDiff;
		}

        private GameObject _biaoTi; 



	    private IEnumerable<ChapterDetail> _chapterDetails; 

		protected override void onShow (object param = null, System.Type childView = null)
		{
		    _mType = Singleton<ChapterMgr>.Instance.IsDiff;
            _chapterDetails = Singleton<ChapterMgr>.Instance.GetChapters(_mType);

            // Allocated before CreatBGS, which writes the cloned items into this array.
            m_ChapterItems = new GameObject[_chapterDetails.Count()]; 

		    CreatBGS();
		    // Set after the pages exist and before FillChapters, which computes the left limit.
		    mMaxRightPositionX = GetMaxShiftRightPositionX();
            
            foreach (var chapter in _chapterDetails)
            {
                if (chapter.CurrentStageId == Singleton<ChapterMgr>.Instance.GetStages(chapter.Id, _mType).ElementAt(0).Id)
                {
                     var stage = Singleton < ChapterMgr>.Instance.GetStages(chapter.Id, _mType).ElementAt(0); 
                    if (stage.Rate == 0)
                    {
                        break;
                    }
                }
            }
                FillChapters();
            // When IsDiff is true, the title swaps to the TelvarelYingGuanQia sprite at its native
            // pixel size.
            if (_mType)
            {
                SetUISpriteName(_biaoTi,"TelvarelYingGuanQia",false,false);
                _biaoTi.GetComponent<UISprite>().MakePixelPerfect();
            }
	        
		}
        private void PlayClick()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
        }
	}
}
