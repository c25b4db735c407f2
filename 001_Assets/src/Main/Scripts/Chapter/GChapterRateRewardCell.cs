/*
 * Shows a chapter's star total, a progress bar and three chests. Awake caches the children and
 * makes sure each chest object carries a BaoXiangCell, added in the order ChuJi, ZhongJi, GaoJi so
 * that list indexes 0 to 2 match. Init reads the chapter from ChapterMgr under its IsDiff setting,
 * then fills the label, the bar and all three chests. GetBaoXiang relies on the chapter id that
 * Init stored.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.Chapter;

namespace Assets.Scripts.Chapter
{
    /// <summary>
    /// 概述：关卡页面-奖励墙
    /// 
    /// ScrollView预制体：Panel->bkg_Reward_Detal
    /// </summary>
    public class GChapterRateRewardCell : MonoBehaviour
    {
        private const int MaxBaoXiangCount = 3;         //当前关卡 最大宝箱数
        private const int StarCountPerBaoXiang = 10;    //宝箱最大开启星级

        // Prefab里的变量
        public GameObject Root;
        public GameObject pgsb_JinDuTiao;
        public GameObject pgsb_JinDuTiao_Foreground;
        public GameObject starIocnBig;
        public GameObject BuJiXiang;
        public GameObject ZhongJiBXIcon;
        public GameObject GaoJiBXIcon;
        public GameObject ChuJiBXIcon;
        public GameObject txt_1;


        private GameObject _mCurrentStars;          //当前星数
        private GameObject _mProgressBar;           //进度条

        /// <summary>
        /// Index order follows the adds in Awake. Init and GetBaoXiang both index this list, so the
        /// add order must not change.
        /// </summary>
        private List<BaoXiangCell> _mBaoXiangCells; //三个宝箱
        private int _mChapterId;

        private void Awake()
        {
            Root = this.gameObject;
            pgsb_JinDuTiao = Root.transform.Find("pgsb_JinDuTiao").gameObject;
            pgsb_JinDuTiao_Foreground = Root.transform.Find("pgsb_JinDuTiao/pgsb_JinDuTiao_Foreground").gameObject;
            starIocnBig = Root.transform.Find("starIocnBig").gameObject;
            BuJiXiang = Root.transform.Find("BuJiXiang").gameObject;
            ZhongJiBXIcon = Root.transform.Find("BuJiXiang/ZhongJiBXIcon").gameObject;
            GaoJiBXIcon = Root.transform.Find("BuJiXiang/GaoJiBXIcon").gameObject;
            ChuJiBXIcon = Root.transform.Find("BuJiXiang/ChuJiBXIcon").gameObject;
            txt_1 = Root.transform.Find("txt_1").gameObject;

            _mCurrentStars = txt_1;
            _mProgressBar = pgsb_JinDuTiao;
            _mBaoXiangCells = new List<BaoXiangCell>();

            BaoXiangCell chujiBXIcon = View.AddComponentIfNotExist<BaoXiangCell>(ChuJiBXIcon);
            _mBaoXiangCells.Add(chujiBXIcon);

            BaoXiangCell zhongjiBXIcon = View.AddComponentIfNotExist<BaoXiangCell>(ZhongJiBXIcon);
            _mBaoXiangCells.Add(zhongjiBXIcon);

            BaoXiangCell gaoijBXIcon = View.AddComponentIfNotExist<BaoXiangCell>(GaoJiBXIcon);
            _mBaoXiangCells.Add(gaoijBXIcon);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="chapterId"></param>
        public void Init(int chapterId)
        {
            _mChapterId = chapterId;

            ChapterDetail chapterDetail = ChapterMgr.Instance.GetChapter(_mChapterId, ChapterMgr.Instance.IsDiff);
            int currStars = chapterDetail.Rate;
            //显示当前星数
            View.SetLabelText(_mCurrentStars, currStars.ToString());

            // The bar fill is stars over 3 chests times 10 stars. For example, 12 stars gives 12 /
            // 30 = 0.4, and more than 30 stars gives a ratio above 1.
            float progress = currStars / (float)(3.0f * StarCountPerBaoXiang);   //进度条初始化
            View.SetProgressBar(_mProgressBar, progress);



            for (int i = 0; i < MaxBaoXiangCount; i++)
            {
                // Each chest receives its own index (0, 1 or 2) together with the same star total
                // and chapter id.
                _mBaoXiangCells[i].FillBaoXiang(i, currStars, _mChapterId);              //宝箱数据初始化
            }
        }

        /// <summary>
        /// 获得宝箱Gameobject，供引导获取宝箱位置使用
        /// </summary>
        /// <param name="chapterId"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public BaoXiangCell GetBaoXiang(int chapterId, int index)
        {
            // A chapter id other than the one from the last Init logs an error and returns null.
            // The index must be 0 to 2 to match the list built in Awake.
            if (chapterId != _mChapterId)
            {
                GameDebug.LogError("--->GChapterRateRewardCell.GetBaoXiang ERROR! , chapterId: " + chapterId);
                return null;
            }
            return _mBaoXiangCells[index];
        }
    }
}
