/*
 * Shows one page of up to six campaigns from the dungeon config, marks which are unlocked, and for
 * the selected one shows its stage progress dots, drop rewards and best record, then starts the
 * formation screen for its current stage. Awake finds the widgets and subscribes to two DungeonMgr
 * events. onShow only requests the list through CGetList, and the page is filled when one of those
 * events runs ShowData. ShowData rebuilds mDictWarData, the per-slot state that every click
 * handler reads, and DungeonMgr.CurSelWarIndex carries the selected slot between these handlers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using cfg;
using Assets.Scripts.UI;
using Assets.Scripts.BattleView;
using Assets.Scripts.Dungeon;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.Tips;
using Assets.Scripts.BuZhen;
using Assets.Scripts.MsgAlert;
using GameServer.Proto;
using Assets.Scripts.Friend;

public class UIBeginWar : View
{
    /// <summary>
    /// Parameter for onShow: isAutoNext makes every data refresh go straight on to OnClickGoToWar,
    /// and a fromWhich of MainUIPanel hides the title panel menu.
    /// </summary>
    public class InParam
    {
        /// <summary>  日常活动界面点击快速首胜时为true </summary>
        public bool isAutoNext;
        public FromWhichPanel fromWhich;
    }

    /// <summary>
    /// Number of campaign slots on one page; it sizes mWarItemInfo and the slice of config that
    /// ShowWarData takes.
    /// </summary>
    private const int mPageWarNum = 6;
    /// <summary>
    /// Number of challenge-chance icons; ShowChoiceData logs an error and changes nothing when
    /// HookCount exceeds it.
    /// </summary>
    private const int mMaxChoice =  3;
    private InParam mInParam;
    /// <summary>
    /// Only ShowData sets this, always to 0, so ShowWarData always shows the first six DungeonCfg
    /// entries.
    /// </summary>
    private int mCurPage;
    private Transform[] mWarItemInfo = new Transform[mPageWarNum];  
    private Transform[] mChoiceIcon = new Transform[mMaxChoice];

    private UILabel mLabelCurWarName;
    private UILabel mLabelTitleName;
    private Transform mStagePropRoot;

    private UISprite mStagePropS;
    private UISprite mStagePropM;
    private UISprite mStagePropL;
    private UISprite mStagePropSBlack;
    private UISprite mStagePropMBlack;
    private UISprite mStagePropLBlack;

    private Transform mRewardCrystal;
    private Transform mRewardGoods1;
    private Transform mRewardGoods2;
    private UILabel mLabelMaxRecord;


    /// <summary>
    /// Keyed by slot index 0-5, which is also the name given to each slot button. It holds entries
    /// only for slots that config filled, and handlers read it with the indexer.
    /// </summary>
    private Dictionary<int, WarData> mDictWarData = new Dictionary<int, WarData>();

    /// <summary>
    /// Copied from InParam in onShow and checked on each ShowData.
    /// </summary>
    private bool mAutoNext;

    private UITitlePanel mTitlePanel;

    /// <summary>
    /// FindObjs runs before AddDelegate so the widgets exist before any DungeonMgr event can call
    /// ShowData.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        mTitlePanel = View.AddComponentIfNotExist<UITitlePanel>(gameObject);
        mTitlePanel.EnableUpBackground(true);
        mTitlePanel.SetMenuVisible(true);

        FindObjs();
        AddDelegate();
    }

    /// <summary>
    /// Removes the same two handlers AddDelegate added, so the DungeonMgr singleton stops calling
    /// into this destroyed view.
    /// </summary>
    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    private void FindObjs()
    {
        for (int i = 0; i < mPageWarNum; i++)
        {
            // Each slot button is renamed to its index so OnClickWar can parse go.name. The remove
            // button is a child of the slot button, so OnClickRemoveChoice parses its parent's
            // name instead.
            mWarItemInfo[i] = transform.Find("GuanKaIcon/Note" + (i + 1) + "/bnt_GuanKa");
            mWarItemInfo[i].gameObject.name = i.ToString();
            UIEventListener.Get(mWarItemInfo[i].gameObject).onClick = OnClickWar;
            UIEventListener.Get(mWarItemInfo[i].Find("bnt_Jian").gameObject).onClick = OnClickRemoveChoice;
        }

        for (int i = 0; i < mMaxChoice; i++)
        {
            // Children start at 1, which skips child 0 of Left/JiHui.
            mChoiceIcon[i] = transform.Find("Left/JiHui").GetChild(i+1);
        }

        mLabelTitleName = transform.Find("Left/Name/txt_Name").GetComponent<UILabel>();
        mLabelCurWarName = transform.Find("Right/txt_BiaoTi").GetComponent<UILabel>();
        mStagePropRoot = transform.Find("Right/ChuangGuanDian/DianLiang");

        mStagePropS = transform.Find("Right/ChuangGuanDian/DianLiang/TongGuanLiangS").GetComponent<UISprite>();
        mStagePropM = transform.Find("Right/ChuangGuanDian/DianLiang/TongGuanLiangM").GetComponent<UISprite>();
        mStagePropL = transform.Find("Right/ChuangGuanDian/DianLiang/TongGuanLiangL").GetComponent<UISprite>();
        // These six sprites are hidden templates; SetStageProgress clones them and activates the
        // clones.
        mStagePropS.gameObject.SetActive(false);
        mStagePropL.gameObject.SetActive(false);
        mStagePropM.gameObject.SetActive(false);

        mStagePropSBlack = transform.Find("Right/ChuangGuanDian/WeiDianLiang/TongGuanAnS").GetComponent<UISprite>();
        mStagePropMBlack = transform.Find("Right/ChuangGuanDian/WeiDianLiang/TongGuanAnM").GetComponent<UISprite>();
        mStagePropLBlack = transform.Find("Right/ChuangGuanDian/WeiDianLiang/TongGuanAnL").GetComponent<UISprite>();
        mStagePropSBlack.gameObject.SetActive(false);
        mStagePropLBlack.gameObject.SetActive(false);
        mStagePropMBlack.gameObject.SetActive(false);

        mRewardCrystal = transform.Find("Right/Bottom Right/DiaoLuo/ShuiTelvarel");
        mRewardGoods1 = transform.Find("Right/Bottom Right/DiaoLuo/DNASuiPian");
        mRewardGoods2 = transform.Find("Right/Bottom Right/DiaoLuo/ZBBaoXiang");
        mLabelMaxRecord = transform.Find("Right/Bottom Right/txt_ZuiGaoJiLu").GetComponent<UILabel>();

        UIEventListener.Get(transform.Find("Right/Bottom Right/bnt_ChuZheng").gameObject).onClick = OnClickGoToWar;
        UIEventListener.Get(transform.Find("Left/Name/bnt_Promptbutton").gameObject).onClick = OnClickTitleName;
        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;
    }

    void OnClickTitleName(GameObject go)
    {
        ViewManager.GetInstance().ShowModalView<UIWideTip>(LAYER_ALERT, 3);
    }

    /// <summary>
    /// A war at stage 0 only shows an alert. Otherwise a confirm box calls CCancel with the war's
    /// CfgId. The lambda captures the slot index and reads mDictWarData only when the user
    /// confirms, so it uses whatever entry holds that slot at that moment.
    /// </summary>
    void OnClickRemoveChoice(GameObject go)
    {
        int index = int.Parse(go.transform.parent.name);
        if (mDictWarData[index].curToStage == 0) 
        {
            AlertBox.Show("当前为第一关，无需重置!", 54, 54, 54, 255);
        }
        else
        {
            MessageBoxShort.Show(
                "该战役进度将被重置，是否确定？",
                () => { Singleton<DungeonMgr>.Instance.CCancel(mDictWarData[index].cfg.CfgId); },
                true, null);
        }
    }

    /// <summary>
    /// Three gates run in order, and each returns early. First, a planned war whose curToStage
    /// equals its stage count must be reset. Second, the war is blocked when the Items lookup
    /// misses and HookCount is 0. Third, if the junling cost is not covered, a message box offers
    /// to buy more. Only after all three pass does it open the formation panel. The go argument is
    /// not read, which lets ShowData call this with null.
    /// </summary>
    void OnClickGoToWar(GameObject go)
    {
        int curWarIndex = Singleton<DungeonMgr>.Instance.CurSelWarIndex;
        bool isPlaned = Singleton<DungeonMgr>.Instance.Items.ContainsKey(mDictWarData[curWarIndex].cfg.CfgId);
        // Example: with 5 stages and curToStage 5, every stage is done and the war counts as
        // already passed.
        bool isCurWarAlreadyPassed = mDictWarData[curWarIndex].curToStage == mDictWarData[curWarIndex].cfg.StageInfo.Count;
        if (isPlaned && isCurWarAlreadyPassed)
        {
            AlertBox.Show("当前战役已通关，请重置", 54, 54, 54, 255);
            return;
        }

        bool isNextWarHasNoChoice = !Singleton<DungeonMgr>.Instance.Items.ContainsKey(Singleton<DungeonMgr>.Instance.CurSelWarIndex + 1);
        bool isNoChoiceAvailable = Singleton<DungeonMgr>.Instance.HookCount == 0;
        if (isNextWarHasNoChoice && isNoChoiceAvailable)
        {
            AlertBox.Show("战役挑战机会已用完", 54, 54, 54, 255);
            return;
        }

        // The cost comes from the clamped current stage, so a finished war still uses its last
        // stage.
        int curStage = GetCurStageInWar(Singleton<DungeonMgr>.Instance.CurSelWarIndex);
        var stageCfg = CfgGenericity<StageCfg>.Get(curStage);
		int costEng = stageCfg.cost;

        bool jiUnEnoughCheck = !RoleMgr.Instance.CheckJunLingCost(costEng);
        if (jiUnEnoughCheck)
        {
            string colorRed = Utils.GetString(StringsConst.COLOUR_RED);
            // The red colour string opens the cost and "[-]" closes that colour tag. Literal "\n"
            // sequences become real newlines, and the text is then split so each line becomes its
            // own content entry.
            string tips = Utils.GetString(StringsConst.JUN_LING_NOT_ENNOUGH, colorRed + costEng.ToString() + "[-]").Replace("\\n", "\n");
            var comTips = tips.Split('\n');

            var s = new MessageBoxContext();
            s.IsHaveBiaoTi = false;
            s.IsShowWuPin = false;
            s.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
            for(int i = 0;i < comTips.Length; i++)
            {
                var oneOfS = new MessageBoxContext.MessageBoxContent();
                oneOfS.TextStr = comTips[i];
                s.MessageBoxContentList.Add(oneOfS);
            }
            MessageBox.Show(s, OnBuyJunLingConfirm);
            
            return;
        }

        // Drawing 10 above the top view puts the formation panel over this one. This view is
        // hidden rather than destroyed, so its state and subscriptions stay alive.
        int zOrder = ViewManager.Ins.GetTopViewDepth() + 10;
        ViewManager.GetInstance().ShowView<BuZhenJieMianPanel>(zOrder, MakeBuZhenContext(), false);
        ViewManager.GetInstance().GetView<UIBeginWar>().SetVisible(false);
    }

    /// <summary>
    /// Confirm callback of the junling message box; it opens the currency shop on the energy type.
    /// </summary>
    public void OnBuyJunLingConfirm()
    {
        ViewManager.Ins.ShowView<UIShopBuyCurrency>(-1, UIShopBuyCurrency.CurrencyType.Engergy, false);
    }
    /// <summary>
    /// Builds a ZhanYi formation context for the selected war's current stage. As a side effect it
    /// writes the stage index into DungeonMgr.CurSelStageIndex. Enemies and backups both come from
    /// the stage's MonsterCfg. Each becomes a non-hero unit at its card's BingZhongDengJi level
    /// with ZhanFa 0.
    /// </summary>
    private BuZhenContext MakeBuZhenContext()
    {
        int curStage = GetCurStageInWar(Singleton<DungeonMgr>.Instance.CurSelWarIndex);

        var stageCfg = CfgGenericity<StageCfg>.Get(curStage);
        var context = new BuZhenContext();
        context.Type = BuZhenContext.BuZhenType.ZhanYi;
        context.StageId = curStage;
        context.EnemyTroops = new List<BuZhenContext.UserData>();
        context.EnemyTroopsBackups = new List<BuZhenContext.UserData>();

        // StageId uses the clamped stage, while stageIndex is the raw curToStage.
        context.stageIndex = mDictWarData[Singleton<DungeonMgr>.Instance.CurSelWarIndex].curToStage;
        Singleton<DungeonMgr>.Instance.CurSelStageIndex = context.stageIndex;

        var monsterCfg = CfgGenericity<MonsterCfg>.Get(stageCfg.monsterId);
        List<ArmyInfo> allEnemys = monsterCfg.MonsterList;
        foreach (var enemy in allEnemys)
        {
            BuZhenContext.UserData enemyData = new BuZhenContext.UserData();
            enemyData.CfgId = enemy.ArmyId;
            enemyData.Position = enemy.ArmyPos;
            enemyData.Hero = false;
            var card = CardsCfg.Get(enemyData.CfgId);
            enemyData.Level = card.BingZhongDengJi;
            enemyData.ZhanFa = 0;
            context.EnemyTroops.Add(enemyData);
        }
        List<ArmyInfo> allBackups = monsterCfg.Backups;
        foreach (var enemy in allBackups)
        {
            BuZhenContext.UserData enemyData = new BuZhenContext.UserData();
            enemyData.CfgId = enemy.ArmyId;
            enemyData.Position = enemy.ArmyPos;
            enemyData.Hero = false;
            var card = CardsCfg.Get(enemyData.CfgId);
            enemyData.Level = card.BingZhongDengJi;
            enemyData.ZhanFa = 0;
            context.EnemyTroopsBackups.Add(enemyData);
        }

        // GetZhanLi runs last, after both enemy lists are filled.
        context.ZhanLi = context.GetZhanLi();
        return context;
    }

    /// <summary>
    /// A locked war shows the required commander level and the name of its prerequisite. That name
    /// is read from slot UnlockCondition - 1, so an UnlockCondition of 3 reads slot 2 of this page.
    /// </summary>
    private void OnClickWar(GameObject go)
    {
        int index = int.Parse(go.name);
        if (!mDictWarData[index].isAvailable)
        {
            string preWarName = mDictWarData[mDictWarData[index].cfg.UnlockCondition - 1].cfg.Name;
            AlertBox.Show(string.Format("需指挥官达到{0}级\n且通关 {1}", mDictWarData[index].cfg.ActorLv, preWarName), 54, 54, 54, 255);
            return;
        }

        SelectWar(index);
    }

    /// <summary>
    /// Both events lead to a full ShowData rebuild.
    /// </summary>
    private void AddDelegate()
    {
        Singleton<DungeonMgr>.Instance.OnGetDungeonData += OnGetDungeonData;
        Singleton<DungeonMgr>.Instance.OnResetChoice += OnResetChoice;
    }

    void OnResetChoice()
    {
        ShowData();
    }

    private void RemoveDelegate()
    {
        Singleton<DungeonMgr>.Instance.OnGetDungeonData -= OnGetDungeonData;
        Singleton<DungeonMgr>.Instance.OnResetChoice -= OnResetChoice;
    }

    private void OnGetDungeonData()
    {
        ShowData();
    }

    /// <summary>
    /// Destroying the view triggers onDestroy, which unsubscribes it, before the main panel is
    /// shown.
    /// </summary>
    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIBeginWar>();
        ViewManager.Ins.ShowView<MainUIPanel>(-1, null, false);
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // param must be an InParam, because its fields are read right away.
        mInParam = (InParam)param;
        mAutoNext = mInParam.isAutoNext;
        if (mInParam.fromWhich == FromWhichPanel.MainUIPanel)
        {
            mTitlePanel.SetMenuVisible(false);
        }

        // Only sends the request; the page is drawn later, when DungeonMgr raises
        // OnGetDungeonData.
        Singleton<DungeonMgr>.Instance.CGetList();
    }

    /// <summary>
    /// The page is reset first because ShowWarData slices config by mCurPage. ShowWarData ends with
    /// SelectWar, so the right panel is current before auto-next runs its gates on the fresh data.
    /// </summary>
    private void ShowData()
    {
        SetCurrentPage(0);
        ShowWarData();
        ShowChoiceData();

        if (mAutoNext)
        {
            OnClickGoToWar(null);
        }
    }


    /// <param name="index">0-5 current page  </param>
    private void SelectWar(int index)
    {
        Singleton<DungeonMgr>.Instance.CurSelWarIndex = index;

        for (int i = 0; i < mWarItemInfo.Length; i++)
        {
            bool bSel = i == index;
            mWarItemInfo[i].localScale = bSel ? new Vector3(1.2f, 1.2f, 1f) : Vector3.one;
            mWarItemInfo[i].Find("sel").gameObject.SetActive(bSel);
        }
        ShowRewardData(index);

        // Example: curToStageDisp 3 in a 5-stage war gives "Name:（3/5）".
        mLabelCurWarName.text = string.Format("{0}:（{1}/{2}）", mDictWarData[index].cfg.Name, mDictWarData[index].curToStageDisp, mDictWarData[index].cfg.StageInfo.Count);
        SetStageProgress(index);

        // A passed war always shows as cleared. Otherwise a highestPassedStage of 0 leaves the
        // record blank, and any other value shows that stage number.
        if (mDictWarData[index].isPassed)
        {
            mLabelMaxRecord.text = string.Format("最高记录：已通关");
        }
        else if (mDictWarData[index].highestPassedStage == 0)
        {
            mLabelMaxRecord.text = "最高记录：";
        }
        else
        {
            mLabelMaxRecord.text = string.Format("最高记录：第{0}关", mDictWarData[index].highestPassedStage);
        }
    }

    /// <summary> 关卡进度UI点亮 </summary>
    /// <param name="index">0-5 current page  </param>
    private void SetStageProgress(int index)        
    {
        int curStage = mDictWarData[index].curToStageDisp;      //高亮数量 [0, Count]
        int total = mDictWarData[index].cfg.StageInfo.Count;     //总数量

        float startedX = mStagePropL.transform.localPosition.x; //起始x坐标
        float y = mStagePropL.transform.localPosition.y;        //固定y坐标
        const float baseSpaceX = 20;                             //基础间隙

        float totalX = 0;
        // DestroyImmediate is needed here: Destroy is deferred to the end of the frame, so Find
        // would keep returning the same item and the loop would never end.
        while(mStagePropRoot.Find("item")!= null)
        {
            GameObject.DestroyImmediate(mStagePropRoot.Find("item").gameObject);
        }
        // Dots are placed from the last stage to the first, moving left from the L template's x.
        // Each one moves totalX by half its width plus 20. Example: with 40-wide sprites the dots
        // sit at startedX, startedX-40 and startedX-80. Stage i is lit when curStage > i, so a
        // display value of 2 lights stages 0 and 1. Lv 0 uses the small sprite, Lv 1 the medium
        // one, and any other Lv the large one.
        for (int i = total - 1; i >= 0; i--)
        {
            DungeonStageInfo dungeonStageInfo = mDictWarData[index].cfg.StageInfo[i];
            GameObject go;
            if (curStage > i)
            {
                if (dungeonStageInfo.Lv == 0)
                {
                    go = Instantiate(mStagePropS.gameObject) as GameObject;
                }
                else if (dungeonStageInfo.Lv == 1)
                {
                    go = Instantiate(mStagePropM.gameObject) as GameObject;
                }
                else
                {
                    go = Instantiate(mStagePropL.gameObject) as GameObject;
                }
              
            }
            else
            {
                if (dungeonStageInfo.Lv == 0)
                {
                    go = Instantiate(mStagePropSBlack.gameObject) as GameObject;
                }
                else if (dungeonStageInfo.Lv == 1)
                {
                    go = Instantiate(mStagePropMBlack.gameObject) as GameObject;
                }
                else
                {
                    go = Instantiate(mStagePropLBlack.gameObject) as GameObject;
                }
            }
            go.name = "item";
            go.transform.parent = this.mStagePropRoot;
            // Scale is reset after parenting, so clones match the template size under the root.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(startedX + totalX, y, 0);
            go.SetActive(true);
            totalX -= (go.GetComponent<UISprite>().width / 2+baseSpaceX);
        }

    }

    /// <summary>
    /// Returns a stage config id, not an index. The index is clamped to the last stage. Example:
    /// with 5 stages and curToStage 5, index 4 is used and StageInfo[4].IDStage is returned.
    /// </summary>
    private int GetCurStageInWar(int warIndex)
    {
        int stageIndex = mDictWarData[warIndex].curToStage;     //圈圈的索引从0开始
        if (stageIndex >= mDictWarData[warIndex].cfg.StageInfo.Count)
        {
            stageIndex = mDictWarData[warIndex].cfg.StageInfo.Count - 1;
        }
        return mDictWarData[warIndex].cfg.StageInfo[stageIndex].IDStage;
    }

    /// <param name="warIndex">0-5 current page </param>
    private void ShowRewardData(int warIndex)
    {
        int curStage = GetCurStageInWar(warIndex);
        var stagecfg = CfgGenericity<StageCfg>.Get(curStage);
        
        //hardcode
        if(stagecfg.dropAwards.Count > 0)
        {
            mRewardCrystal.gameObject.SetActive(true);

            var awardItem = stagecfg.dropAwards[0];
            mRewardCrystal.Find("txt_ShuLiang").GetComponent<UILabel>().text = awardItem.AwardNum.ToString();

            var cfg = CfgGenericity<MoneyIconCfg>.Get(awardItem.CfgId);
            View.SetUISpriteName(mRewardCrystal.Find("ShuiTelvarel").gameObject, cfg.MoneyAtlasName, cfg.MoneySpriteName);
            // onClick is assigned, not added, so calling this again replaces the handler instead
            // of stacking it.
            UIEventListener.Get(mRewardCrystal.Find("DiKuang").gameObject).onClick = OnClickAward;
        }
        else
        {
            mRewardCrystal.gameObject.SetActive(false);
        }

        string atlasName;
        string spriteName;
        string quality;
        if(stagecfg.dropAwards.Count > 1)
        {
            mRewardGoods1.gameObject.SetActive(true);

            var awardItem = stagecfg.dropAwards[1];
            mRewardGoods1.Find("txt_ShuLiang").GetComponent<UILabel>().text = awardItem.AwardNum.ToString();
            
            Common.GetGoodsIcon(awardItem.AwardType, awardItem.CfgId, out atlasName, out spriteName);
            View.SetUISpriteName(mRewardGoods1.Find("BaoXiang").gameObject, atlasName, spriteName);

            quality = Common.GetGoodsQualityForAward(awardItem.AwardType, awardItem.CfgId);
            View.SetUISpriteName(mRewardGoods1.Find("PingZhiKuang").gameObject, HeadFrameAtlas, quality);

            mRewardGoods1.Find("txt_DNA").GetComponent<UILabel>().text =  Common.GetGoodsTitleOnIcon(awardItem.AwardType);
            
            mRewardGoods1.Find("PromptBox2").gameObject.SetActive(Common.GetGoodsBkOnIcon(awardItem.AwardType));

            UIEventListener.Get(mRewardGoods1.Find("DiKuang").gameObject).onClick = OnClickAward;
        }
        else
        {
            mRewardGoods1.gameObject.SetActive(false);
        }

        if(stagecfg.dropAwards.Count > 2)
        {
            mRewardGoods2.gameObject.SetActive(true);
            var awardItem = stagecfg.dropAwards[2];
            mRewardGoods2.Find("txt_ShuLiang").GetComponent<UILabel>().text = awardItem.AwardNum.ToString();

            Common.GetGoodsIcon(awardItem.AwardType, awardItem.CfgId, out atlasName, out spriteName);
            View.SetUISpriteName(mRewardGoods2.Find("ZBBaoXiang").gameObject, atlasName, spriteName);

            quality = Common.GetGoodsQualityForAward(awardItem.AwardType, awardItem.CfgId);
            View.SetUISpriteName(mRewardGoods2.Find("PingZhiKuang").gameObject, HeadFrameAtlas, quality);

            mRewardGoods2.Find("txt_DNA").GetComponent<UILabel>().text = Common.GetGoodsTitleOnIcon(awardItem.AwardType);

            mRewardGoods2.Find("PromptBox2").gameObject.SetActive(Common.GetGoodsBkOnIcon(awardItem.AwardType));
            UIEventListener.Get(mRewardGoods2.Find("DiKuang").gameObject).onClick = OnClickAward;
        }
        else
        {
            mRewardGoods2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Matches the clicked frame's parent to a reward slot by name, and falls back to index 0. It
    /// reloads the stage of the current CurSelWarIndex, which is the same war ShowRewardData drew,
    /// because SelectWar sets that index before drawing.
    /// </summary>
    void OnClickAward(GameObject go)
    {
        int index = 0;
        if (go.transform.parent.name == mRewardCrystal.name)
        {
            index = 0;
        }
        else if (go.transform.parent.name == mRewardGoods1.name)
        {
            index = 1;
        }
        else if (go.transform.parent.name == mRewardGoods2.name)
        {
            index = 2;
        }

        int curStage = GetCurStageInWar(Singleton<DungeonMgr>.Instance.CurSelWarIndex);
        var stagecfg = CfgGenericity<StageCfg>.Get(curStage);

        AwardTipsContext context = new AwardTipsContext();
        context.AwardItem = stagecfg.dropAwards[index];
        context.ClickedTrans = go.transform;

        ViewManager.Ins.ShowView<AwardTipsPanel>(LAYER_TOPPEST, context);
    }

    /// <summary>
    /// Icon i is shown when HookCount &gt; i, so a HookCount of 2 shows the first two icons.
    /// </summary>
    private void ShowChoiceData()
    {
        if (Singleton<DungeonMgr>.Instance.HookCount > mChoiceIcon.Length)
        {
            Debug.LogError("wrong choice num");
            return;
        }

        for (int i = 0; i < mChoiceIcon.Length; i++)
        {
            mChoiceIcon[i].gameObject.SetActive(Singleton<DungeonMgr>.Instance.HookCount > i);
        }
    }

    private void SetCurrentPage(int page)
    {
        mCurPage = page;
        mLabelTitleName.text = "战役";
    }

    /// <summary>
    /// For each campaign on the page, it draws the icon from the first stage's config and the name.
    /// It then derives the state. curStage is Items' IndexCur only when the war is in both
    /// AllStagePlan and Items; otherwise it is 0. highestPassedStage and isPassed come from
    /// AllStagePlan. The chance icon and remove button show when the war is in Items.
    /// </summary>
    private void ShowWarData()
    {
        //每页显示6个战役 
        var data = CfgGenericity<DungeonCfg>.AllList.Skip(mCurPage * mPageWarNum).Take(mPageWarNum);

        mDictWarData.Clear();

        int warDataIndex = 0;
        foreach (var cfgItem in data)
        {
            var stageCfg = CfgGenericity<StageCfg>.Get(cfgItem.StageInfo[0].IDStage);
            View.SetUISpriteName(mWarItemInfo[warDataIndex].gameObject, stageCfg.iconAtlas, stageCfg.iconSprite);
            mWarItemInfo[warDataIndex].Find("txt_GuanKaMing").GetComponent<UILabel>().text = cfgItem.Name;

            int curStage;
            int highestPassedStage = 0;
            bool isPassed = false;
            if (Singleton<DungeonMgr>.Instance.AllStagePlan.ContainsKey(cfgItem.CfgId))
            {
                var stateMsg = Singleton<DungeonMgr>.Instance.AllStagePlan[cfgItem.CfgId];
                bool hasItem = Singleton<DungeonMgr>.Instance.Items.ContainsKey(cfgItem.CfgId);
                if (hasItem)
                {
                    curStage = Singleton<DungeonMgr>.Instance.Items[cfgItem.CfgId].IndexCur;
                }
                else
                {
                    curStage = 0;
                }
                highestPassedStage = stateMsg.IndexHis;
                mWarItemInfo[warDataIndex].Find("JiHuiiIcon").gameObject.SetActive(hasItem);
                mWarItemInfo[warDataIndex].Find("bnt_Jian").gameObject.SetActive(hasItem);
                // The cleared mark shows when curStage has reached the stage count.
                mWarItemInfo[warDataIndex].Find("TongGuan").gameObject.SetActive(curStage == cfgItem.StageInfo.Count);
                isPassed = stateMsg.bPass;
            }
            else
            {
                curStage = 0;
                bool hasItem = Singleton<DungeonMgr>.Instance.Items.ContainsKey(cfgItem.CfgId);
                if (hasItem)
                {
                    mWarItemInfo[warDataIndex].Find("JiHuiiIcon").gameObject.SetActive(true);
                    mWarItemInfo[warDataIndex].Find("bnt_Jian").gameObject.SetActive(true);
                }
                else
                {
                    mWarItemInfo[warDataIndex].Find("JiHuiiIcon").gameObject.SetActive(false);
                    mWarItemInfo[warDataIndex].Find("bnt_Jian").gameObject.SetActive(false);
                }
                mWarItemInfo[warDataIndex].Find("TongGuan").gameObject.SetActive(false);
            }

            // The displayed stage is curStage + 1, capped at the count. Example for 5 stages:
            // curStage 0 gives 1, 3 gives 4, and both 4 and 5 give 5. The counter label is hidden
            // once curStage equals the count.
            int curToStage = curStage + 1 < cfgItem.StageInfo.Count ? curStage + 1 : cfgItem.StageInfo.Count;
            mWarItemInfo[warDataIndex].Find("txt_GuanShu").gameObject.SetActive(!(curStage == cfgItem.StageInfo.Count));
            mWarItemInfo[warDataIndex].Find("txt_GuanShu").GetComponent<UILabel>().text = string.Format("{0}/{1}", curToStage, cfgItem.StageInfo.Count);

            bool bAvailable = IsAvailbel(warDataIndex, cfgItem);
            mWarItemInfo[warDataIndex].Find("Mask").gameObject.SetActive(!bAvailable);
            // curToStageDisp is the 1-based display value used for the title and the lit dots.
            // curToStage is the raw value used for gates, clamping and the remove check.
            mDictWarData.Add(warDataIndex, new WarData() { curToStageDisp = curToStage, curToStage = curStage, cfg = cfgItem, 
                highestPassedStage = highestPassedStage, isAvailable = bAvailable, isPassed = isPassed });
            
            warDataIndex++;
        }

        // Reselects the slot DungeonMgr remembers, so the selection survives refreshes. That slot
        // must be one this page filled.
        SelectWar(Singleton<DungeonMgr>.Instance.CurSelWarIndex);
    }

    /// <summary>
    /// Per-slot snapshot built by ShowWarData and read by every handler until the next rebuild.
    /// </summary>
    private class WarData
    {
        public int curToStageDisp;  //战役显示的当前关卡(圈圈的算法)
        public int curToStage;      //战役的当前关卡
        public DungeonCfg cfg;      
        public int highestPassedStage;
        public bool isAvailable;
        public bool isPassed;
    }

    /// <summary>
    /// A war is available when its UnlockCondition is 0 or less, or when that CfgId is in
    /// AllStagePlan with bPass set, and the player's level is at least ActorLv. A prerequisite
    /// missing from AllStagePlan counts as locked.
    /// </summary>
    private bool IsAvailbel(int warIndex, DungeonCfg cfgItem)
    {
        if (cfgItem.UnlockCondition > 0)
        {
            if (Singleton<DungeonMgr>.Instance.AllStagePlan.ContainsKey(cfgItem.UnlockCondition))
            {
                if (!Singleton<DungeonMgr>.Instance.AllStagePlan[cfgItem.UnlockCondition].bPass)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        if (RoleMgr.Instance.Level < cfgItem.ActorLv)
        {
            return false;
        }

        return true;
    }


    /// <summary>点击发送添加好友请求的确认弹叉</summary>
    public void SendRequstFriendConfirm()
    {
        // Sends a friend request to the RoleId of BattleMgr's FriendAmry.
        Singleton<FriendMgr>.Instance.AddFriend(Singleton<BattleMgr>.Instance.FriendAmry.RoleId);
    }
}
