/*
 * Drives one chapter entry. Awake caches the lit and dark child objects, and FillChapterCell binds
 * a ChapterDetail and chooses which set to show. For an open chapter, the fill also tags the
 * button with the chapter config id and hooks OnClickChapter. That handler checks the open state,
 * the role level and any dependent chapter before it opens GuanQiaJieMianPanel. FillChapterCell
 * must run after Awake and before any click, because both rely on the cached objects and on
 * _chapterDetail.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Chapter;
using Assets.Scripts.UI;
using cfg;
using Assets.Scripts.Resource;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Audio;
using Assets.Scripts.Role;

public class GChapterCell : MonoBehaviour
{
    public GameObject m_Chapter_Open;

    public GameObject m_Open_Name;
    public GameObject m_Open_Star;
    public GameObject m_Open_Star_Num;

    public GameObject m_Chapter_Close;

    public GameObject m_Close_Name;
    public GameObject m_Close_Star;
    public GameObject m_Close_Star_Num;

    public GameObject m_ibtn;

    public GameObject ChapterSprite;

    private const string TelvarelYing = "TelvarelYing";
    private const string PuTong = "PuTong";

    public GameObject MingZiDi;

    private const string MingZiDiStr = "MingZiDi";
    private const string ChapterSpriteStr = "ChapterSprite";



    /// <summary>
    /// The paths are fixed by the prefab. Find returns null for a missing child, and the following
    /// .gameObject then throws, so renaming a child breaks the cell here.
    /// </summary>
    private void Awake()
    {
        m_Chapter_Open = this.transform.Find("GuanQiaLight").gameObject;

        m_Open_Name = this.transform.Find("GuanQiaLight/ShowImageName").gameObject;
        m_Open_Star = this.transform.Find("GuanQiaLight/ShowImageStar").gameObject;
        m_Open_Star_Num = this.transform.Find("GuanQiaLight/txt_Number").gameObject;

        m_ibtn = this.transform.Find("GuanQiaLight/ibtn_Guangqia").gameObject;

        ChapterSprite = this.transform.Find("GuanQiaLight/ibtn_Guangqia/Animation/UISlicedSprite").gameObject;

        MingZiDi = this.transform.Find("GuanQiaLight/MingZiDi").gameObject;


        m_Chapter_Close = this.transform.Find("GuanQiaDark").gameObject;
            
        m_Close_Name = this.transform.Find("GuanQiaDark/ShowImageNameDark").gameObject;

        m_Close_Star = this.transform.Find("GuanQiaDark/ShowImageStarDark").gameObject;
        m_Close_Star_Num = this.transform.Find("GuanQiaDark/txt_Number").gameObject;
    }

    #region 填充数据

    /// <summary>
    /// FillChapterCell sets this and OnClickChapter reads it, so a click always sees the chapter
    /// from the latest fill.
    /// </summary>
    private ChapterDetail _chapterDetail;

    public void FillChapterCell(ChapterDetail chapterDetail)
    {
        this._chapterDetail = chapterDetail;

        //解决伪3d按钮问题
        BoxCollider bc = m_ibtn.GetComponent<BoxCollider>();
        // Each call adds one unit to the button collider's depth, so repeated fills of the same
        // cell keep deepening it.
        bc.size = new Vector3(bc.size.x, bc.size.y, bc.size.z + 1);

        ChapterCfg chapterCfg = CfgGenericity<ChapterCfg>.Get(_chapterDetail.Id);

        m_Chapter_Open.SetActive(_chapterDetail.IsOpen);
        m_Chapter_Close.SetActive(!_chapterDetail.IsOpen);

        // These defaults point at the dark objects with a star count of 0. The open branch below
        // switches them to the lit objects and the real rate.
        GameObject nameObj = m_Close_Name;
        GameObject starNumObj = m_Close_Star_Num;


        int rate = 0;

        string nameAtlas = chapterCfg.NameAtlas;
        string nameSprite = chapterCfg.NameSprite;
        string mingZiDiStr, chapterSpriteStr;
        mingZiDiStr = MingZiDiStr;
        chapterSpriteStr = ChapterSpriteStr;
        if (chapterDetail.IsOpen)
        {
            chapterSpriteStr = "PuTongChapterSprite";
            mingZiDiStr = "PuTongMingZiDi";
            // The open-chapter sprite names differ only by prefix, chosen by
            // ChapterMgr.Instance.IsDiff. Closed chapters keep the plain MingZiDi and
            // ChapterSprite names.
            if (ChapterMgr.Instance.IsDiff)
            {
                mingZiDiStr = "TelvarelYingMingZiDi";
                chapterSpriteStr = "TelvarelYingChapterSprite";
            }

            m_ibtn.GetComponent<UIButton>().normalSprite = chapterSpriteStr;

            nameObj = m_Open_Name;
            starNumObj = m_Open_Star_Num;
            nameSprite = chapterCfg.NameSprite;

            rate = chapterDetail.Rate;

            // OnClickChapter reads this attached id back and passes it to GuanQiaJieMianPanel.
            UIContext.Attach(m_ibtn, chapterCfg.CfgId);

            List<EventDelegate> onclick = new List<EventDelegate>();
            onclick.Add(new EventDelegate(OnClickChapter));
            m_ibtn.AttachButtonAnimation(onclick);
        }

        View.SetUISpriteName(ChapterSprite, chapterCfg.IconAtlas, chapterSpriteStr);
        View.SetUISpriteName(MingZiDi, chapterCfg.IconAtlas, mingZiDiStr);

        View.SetUISpriteName(nameObj, nameAtlas, nameSprite);
        // The total is the stage count times five. For example, 4 stages with Rate 7 shows "7/20",
        // and a closed chapter with 4 stages shows "0/20".
        View.SetLabelText(starNumObj, rate.ToString() + "/" + _chapterDetail.Stages.Count * MaxStarNum);

    }

    private const int MaxStarNum = 5;
    #endregion

    #region 事件响应

    private void OnClickChapter()
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();

        int chapterId = UIContext.Get<int>(m_ibtn);

        if (!_chapterDetail.IsOpen)
        {
            AlertBox.Show(StringsConst.CHAPTER_NOT_OPEN);
            return;
        }

        ChapterCfg chapterCfg = CfgGenericity<ChapterCfg>.Get(_chapterDetail.Id);

        if (Singleton<RoleMgr>.Instance.Level < chapterCfg.OpenLevel)
        {
            object[] param = new object[1] { chapterCfg.OpenLevel };
            AlertBox.Show(StringsConst.CHAPTER_OPEN_ON_LEVEL,param);
            return;
        }
        //是否依赖章节
        if (chapterCfg.DependChapterId > 0)
        {
            bool canOpen = true;
            // The dependency is fetched under the same IsDiff setting as this cell. Any
            // CurrentStageId other than -1 blocks the click, and the alert then shows the
            // dependency's Desc.
            ChapterDetail dependChap = ChapterMgr.Instance.GetChapter(chapterCfg.DependChapterId, ChapterMgr.Instance.IsDiff);
            if (dependChap.CurrentStageId != -1) //-1表示通过了 所有任务
            {
                canOpen = false;
            }


            if (!canOpen)
            {
                ChapterCfg dependChapCfg = CfgGenericity<ChapterCfg>.Get(chapterCfg.DependChapterId);
                object[] param = new object[1] { dependChapCfg.Desc };
                AlertBox.Show(13017, param);
                return;
            }

        }

        // TuiTuJieMianPanel is destroyed before GuanQiaJieMianPanel opens with FromWhichPanel.None
        // and the chapter id read from the button.
        ViewManager.GetInstance().Destroy<TuiTuJieMianPanel>();
        GuanQiaJieMianPanel.InParam inparam = new GuanQiaJieMianPanel.InParam();
        inparam.fromWhich = FromWhichPanel.None;
        inparam.chapterId = chapterId;
        ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1, inparam);
    }
    #endregion
}
