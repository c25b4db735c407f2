/*
 * Shows one stage entry. Awake caches the prefab children, hides the selection frame, the A star
 * grid and the three L stars, creates two empty child anchors and adds a collider to the head
 * icon. FillStage then binds a StageDetail and decides visibility, icon, title and stars from the
 * stage's progress and its chapter's CurrentStageId. The selection frame and JinDuTeXiao switch on
 * only for the chapter's current stage. SetSelect can move the frame afterwards.
 */
using Assets.Scripts.Chapter;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;
using UnityEngine;

namespace Assets.Scripts.Chapter
{
    public class GStageCell : MonoBehaviour
    {
        private const int StartNum = 3;     //最多获得星星数量

        // Prefab里的变量
        public GameObject Root;
        public GameObject GuanKa;
        public GameObject GuanQiaiIcon;
        public GameObject HeadIconBk;
        public GameObject HeadIcon;
        public GameObject JiaAn;
        public GameObject sgrid_h_center_StarIconL;
        public GameObject StarIconL2;
        public GameObject StarIconL1;
        public GameObject StarIconL3;
        public GameObject sgrid_h_center_StarIconA;
        public GameObject StarIconA2;
        public GameObject StarIconA1;
        public GameObject StarIconA3;
        public GameObject txt_ZYTitle;

        //除BOSS关外，可采集星星数
        public GameObject[] MOpenStars;

        /// <summary>
        /// This is GuanKa's local position as captured in Awake, before FillStage runs.
        /// </summary>
        public Vector3 OriginalPos;

        //选中特效位置
        public GameObject XuanZhongTeXiao;

        //进度特效位置
        public GameObject JinDuTeXiao;

        //选中状态框位置
        public GameObject XuanZhong;

        private StageDetail _stageDetail;
        private void Awake()
        {
            Root = this.gameObject;
            GuanKa = Root.transform.Find("GuanKa").gameObject;
            OriginalPos = GuanKa.transform.localPosition;
            GuanQiaiIcon = Root.transform.Find("GuanKa/GuanQiaiIcon").gameObject;
            HeadIconBk = Root.transform.Find("GuanKa/GuanQiaiIcon/HeadIconBk").gameObject;
            HeadIcon = Root.transform.Find("GuanKa/GuanQiaiIcon/HeadIcon").gameObject;
            JiaAn = Root.transform.Find("GuanKa/GuanQiaiIcon/JiaAn").gameObject;
            sgrid_h_center_StarIconL = Root.transform.Find("GuanKa/sgrid_h_center_StarIconL").gameObject;
            StarIconL2 = Root.transform.Find("GuanKa/sgrid_h_center_StarIconL/StarIconL2").gameObject;
            StarIconL1 = Root.transform.Find("GuanKa/sgrid_h_center_StarIconL/StarIconL1").gameObject;
            StarIconL3 = Root.transform.Find("GuanKa/sgrid_h_center_StarIconL/StarIconL3").gameObject;
            sgrid_h_center_StarIconA = Root.transform.Find("GuanKa/sgrid_h_center_StarIconA").gameObject;
            StarIconA2 = Root.transform.Find("GuanKa/sgrid_h_center_StarIconA/StarIconA2").gameObject;
            StarIconA1 = Root.transform.Find("GuanKa/sgrid_h_center_StarIconA/StarIconA1").gameObject;
            StarIconA3 = Root.transform.Find("GuanKa/sgrid_h_center_StarIconA/StarIconA3").gameObject;
            txt_ZYTitle = Root.transform.Find("GuanKa/txt_ZYTitle").gameObject;

            sgrid_h_center_StarIconA.SetActive(false);
            this.XuanZhong = Root.transform.Find("Select").gameObject;
            this.XuanZhong.SetActive(false);

            // The L stars go into MOpenStars in the order 1, 2, 3, so index i is the (i+1)th star.
            // All of them start hidden.
            MOpenStars = new GameObject[3];
            MOpenStars[0] = StarIconL1;
            MOpenStars[0].SetActive(false);

            MOpenStars[1] = StarIconL2;
            MOpenStars[1].SetActive(false);

            MOpenStars[2] = StarIconL3;
            MOpenStars[2].SetActive(false);

            // Both anchors are bare GameObjects with only a Transform, parented to this cell.
            // FillStage toggles JinDuTeXiao.
            XuanZhongTeXiao = new GameObject("XuanZhongTeXiao");
            XuanZhongTeXiao.transform.parent = this.gameObject.transform;

            JinDuTeXiao = new GameObject("JinDuTeXiao");
            JinDuTeXiao.transform.parent = this.gameObject.transform;

            const int Layer = 2;
            // Without this collider the head icon, which carries the stage id below, would have no
            // collider of its own.
            View.AddUiBoxCollider(HeadIcon, Layer);
        }

        public void FillStage(StageDetail stageDetail, int chapterId)
        {
            this._stageDetail = stageDetail;

            StageCfg stageCfg = CfgGenericity<StageCfg>.Get(this._stageDetail.Id);
            ChapterCfg chapterCfg = CfgGenericity<ChapterCfg>.Get(chapterId);
            ChapterDetail current = ChapterMgr.Instance.GetChapter(chapterId, ChapterMgr.Instance.IsDiff);

            // Tags the head icon with the stage id through UIContext, the same pattern
            // GChapterCell uses to read its chapter id back on click.
            UIContext.Attach(HeadIcon, stageDetail.Id);

            // While the chapter is not fully passed (CurrentStageId is not -1), only open stages
            // are shown. Once it is -1, every stage shows its icon, title and stars whatever its
            // IsOpen value.
            if (current.CurrentStageId != -1)
            {
                if (stageDetail.IsOpen)
                {
                    Root.SetActive(true);
                    View.SetUISpriteName(HeadIcon, stageCfg.iconAtlas, stageCfg.iconSprite);
                    View.SetLabelText(txt_ZYTitle, stageCfg.name);

                    for (int i = 0; i < MOpenStars.Length; i++)
                    {
                        // Stars change only when Rate is above 0. For example, Rate 2 lights
                        // indexes 0 and 1 and hides 2. With Rate 0 they keep their prior state,
                        // which is hidden after Awake.
                        if (_stageDetail.Rate > 0)
                        {
                            MOpenStars[i].SetActive(i < _stageDetail.Rate);
                        }

                        //检查奖励
                        //cfg表数据有误,无奖励的关卡label依然显示星星背景
                        if (chapterCfg.Rewards.Count == 0)
                        {
                            MOpenStars[i].SetActive(false);
                        }
                    }

                }
                else
                {
                    View.SetLabelText(txt_ZYTitle, stageCfg.name);
                    // Root is this cell's own GameObject, so the whole entry is deactivated; the
                    // title is still set first.
                    Root.SetActive(false);
                }

            }
            else
            {
                Root.SetActive(true);
                View.SetUISpriteName(HeadIcon, stageCfg.iconAtlas, stageCfg.iconSprite);
                View.SetLabelText(txt_ZYTitle, stageCfg.name);

                for (int i = 0; i < MOpenStars.Length; i++)
                {
                    if (_stageDetail.Rate > 0)
                    {
                        MOpenStars[i].SetActive(i < _stageDetail.Rate);
                    }

                    //检查奖励
                    if (chapterCfg.Rewards.Count == 0)
                    {
                        MOpenStars[i].SetActive(false);
                    }
                }
            }


            this.XuanZhong.SetActive(false);

            this.JinDuTeXiao.SetActive(false);
            // Only the stage matching the chapter's CurrentStageId gets the progress anchor and
            // selection frame. In a fully passed chapter (-1), no stage id matches.
            if (this._stageDetail.Id == current.CurrentStageId)
            {
                this.JinDuTeXiao.SetActive(true);
                this.XuanZhong.SetActive(true);
            }
        }

        private void Destroy()
        {

        }

        /// <summary>
        /// Toggles only the selection frame; JinDuTeXiao stays as FillStage left it.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            XuanZhong.SetActive(isSelect);
        }
    }
}
