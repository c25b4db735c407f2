/*
 * Runs the recruit screen. It shows how many recruit items the player owns and what one or ten
 * picks cost, sends the pick request, and animates the result. onShow takes a PickHeroContext that
 * chooses primary or advanced recruiting, and ResetDisplay then reads counts, costs and the
 * guarantee text from DrunkeryMgr. A pick click works out a drop id, calls DrunkeryMgr.PickHero
 * and hides the controls. OnPickHero sorts the returned items into mLotteryItems, and a coroutine
 * places each one on one of eleven platform slots while queueing heroes and hero-derived cards in
 * mListHeroId. A second coroutine shows each queued hero close up and waits for a click caught in
 * Update before moving on. At the end it turns the controls back on.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Guide;
using Assets.Scripts.Load;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Drunkery;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Card
{
    public class RecruitPanel : View
    {
        #region pubObjs

        /// <summary>
        /// 招募英雄或缘力碎片间隔（第一个英雄和第二个英雄之间的时间间隔）
        /// </summary>
        private const float ItemShowInterval = 0.3f;

        /// <summary>
        /// Entry in the close-up queue, built in DelayShowHeroOrHeroDna from a lottery item and
        /// used by ShowSingleHero.
        /// </summary>
        private class HeroId2IsDNAFromHero
        {
            /// <summary>
            /// Hero config id. For a card item this is taken from the goods config's
            /// lstSynthetic[1], not from the item's own id.
            /// </summary>
            public int heroId;
            /// <summary>
            /// True when the entry came from a RewardCard item flagged IsDnaFromHero; it switches
            /// on the DNA tip in the close-up.
            /// </summary>
            public bool isDNAFromHero;
            /// <summary>
            /// Item amount from the lottery result; it is printed in the DNA tip text.
            /// </summary>
            public int num;

            public HeroId2IsDNAFromHero(int heroId, bool isDNAFromHero, int num)
            {
                this.heroId = heroId;
                this.isDNAFromHero = isDNAFromHero;
                this.num = num;
            }
        }
        #endregion

        #region UIObjects

        // 根
        public GameObject Root;
        // close button
        public GameObject CloseBtn;
        public GameObject RecruitGo;
        // 显示单个英雄的结束提示
        public GameObject RecruitOver2;
        public GameObject RecruitStart;
        public GameObject RecruitOver;
        // my recruit
        public GameObject Have;
        // have bg
        public GameObject HaveBg;
        // have value
        public GameObject HaveValue;
        // have icon
        public GameObject HaveIcon;
        // recruit page down
        public GameObject Down;
        // Skill
        public GameObject Skill;
        // Skill name
        public GameObject SkillName;
        // skill desc
        public GameObject SkillDesc;
        // recruit page center
        public GameObject Top;
        // hero name
        public GameObject HeroName;
        // hero's arm icon
        public GameObject ArmyIcon;
        // hero's star icon
        public GameObject StarIcon;
        // recruit page center
        public GameObject Middle;
        // hero's attack
        public GameObject Attack;
        // hero's attack bg
        public GameObject AttackBg;
        // hero's attack value
        public GameObject AttackValue;
        // hero's attack icon
        public GameObject AttackIcon;
        // hero's blood
        public GameObject Blood;
        // hero's blood bg
        public GameObject BloodBg;
        // hero's blood value
        public GameObject BloodValue;
        // hero's blood icon
        public GameObject BloodIcon;
        // hero's defence
        public GameObject Defence;
        // hero's defence bg
        public GameObject DefenceBg;
        // hero's defence value
        public GameObject DefenceValue;
        // hero's defence icon
        public GameObject DefenceIcon;
        // title
        public GameObject TitlePrimary;
        public GameObject TitleAdvance;
        // recruit type
        public GameObject Pick;
        // cost
        public GameObject Cost;
        // cost value
        public GameObject CostValue;
        // cost icon
        public GameObject CostIcon;
        // cost
        public GameObject TenCost;
        // cost value
        public GameObject TenCostValue;
        // cost icon
        public GameObject TenCostIcon;
        // recruit hero btn
        public GameObject PickOneHeroBtn;
        // PickOneHeroBtn text
        public GameObject PickHeroBtnText;
        // recruit ten hero btn
        public GameObject PickTenHeroBtn;
        // PickTenHeroBtn text
        public GameObject PickTenHeroBtnText;
        // pick info
        public GameObject PickTimeInfo;
        public GameObject PickItemInfo;
        // icon
        public GameObject Icon;
        // new
        public GameObject Flag;
        // text info
        public GameObject Text;
        // amount
        public GameObject Amount;
        // amount value
        public GameObject Value;
        // recruit assure frame
        public GameObject Frame;
        // get debris hero name
        public GameObject Name;
        public GameObject Star;

        /// <summary>
        /// Handshake flag: StartHeroDisplay sets it and spins each frame until Update clears it on
        /// a left mouse press.
        /// </summary>
        private bool mIsWaitClick;

        /// <summary>
        /// Root of the single-hero close-up ("Model3D"). It is toggled opposite mPlatform, so only
        /// one of the two views is visible at a time.
        /// </summary>
        private Transform mBigHero;

        public Transform mPlatform;
        #endregion

        #region privateProps
        /// <summary>
        /// Set only in onShow when a parameter is passed; nothing else in this class reads it after
        /// _mIsGaoJi is copied out.
        /// </summary>
        private PickHeroContext _mPickHeroContext;

        /// <summary>
        /// 是否是高级招募
        /// </summary>
        private bool _mIsGaoJi;

        /// <summary>
        /// 是否是10连抽
        /// </summary>
        private bool _mIsTenTimePick;

        /// <summary>
        /// 招募Id
        /// </summary>
        private int _mPickId;

        /// <summary>
        /// 每十次循环中，单次招募必然获取大于等于神将品阶的次数（最高9）
        /// </summary>
        private int _mSinglePickLoopTimesPerTen;

        /// <summary>
        /// 单次招募必然获取大于等于神将品阶
        /// </summary>
        private bool _mSingleMustGetHighHero;

        /// <summary>
        /// 单抽消耗
        /// </summary>
        private int _mPickCost;

        /// <summary>
        /// 10次抽消耗
        /// </summary>
        private int _mPickTenCost;

        /// <summary>
        /// 抽一次是否条件足够
        /// </summary>
        private bool _mIsPickCostEnough;

        /// <summary>
        /// 抽10次是否条件足够
        /// </summary>
        private bool _mIsPickTenCostEnough;

        /// <summary>
        /// 拥有的数量
        /// </summary>
        private int _mHaveAmount;

        /// <summary>
        /// IconAtlas
        /// </summary>
        private string _mIconAtlas;

        /// <summary>
        /// IconSprite
        /// </summary>
        private string _mIconSprite;

        /// <summary>
        /// 招募必然获得第N以上英雄的位置
        /// </summary>
        private string _mPickHeroTimeStr;

        /// <summary>
        /// 位置
        /// </summary>
        private Vector3 mVFreePos;
        /// <summary>
        /// 位置
        /// </summary>
        private Vector3 mVCostPos;

        private int _mMainCamInitCull;
        private float _mMainCamInitDepth;
        private Vector3 _mMainCamInitPos = Vector3.zero;
        private Vector3 _mMainCamAngles = Vector3.zero;
        private CameraClearFlags _mMainCamInitClearFlag;

        /// <summary>
        /// Hidden template under PlatformPos/UI/Info; FadeInHero clones it once for each hero
        /// placed on the platform.
        /// </summary>
        private GameObject mGoHeroInfo;

        #endregion

        #region View

        /// <summary>
        /// Setup only runs when param is non-null, so a show with no context keeps the previous
        /// mode and display.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            Singleton<GuideEvent>.Instance.RecruitOnShow();   // 向导

            // param must be a PickHeroContext; the cast throws for any other type.
            if (param != null)
            {
                _mPickHeroContext = (PickHeroContext)param;
                _mIsGaoJi = _mPickHeroContext.IsGaoJi;
                // Starts from the primary count and swaps to the advanced one, the same result
                // ResetDisplay computes with a conditional.
                _mSinglePickLoopTimesPerTen = Singleton<DrunkeryMgr>.Instance.ChuJiSinglePickLoopTimesPerTen;
                if (_mIsGaoJi)
                {
                    _mSinglePickLoopTimesPerTen = Singleton<DrunkeryMgr>.Instance.GaoJiSinglePickLoopTimesPerTen;
                }

                // The field comment gives 9 as the maximum, so reaching 9 means the next single
                // pick is the guaranteed one. ResetDisplay recomputes this flag from DrunkeryMgr
                // straight after.
                _mSingleMustGetHighHero = _mSinglePickLoopTimesPerTen == 9;

                // Must run before ResetDisplay, because ShowHave and ShowCost draw with the atlas
                // and sprite names it sets.
                GetIconAtlasAndSprite(_mIsGaoJi);
                ResetDisplay();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            // FindObjs has to come first, because AddDelegate attaches click handlers to the
            // buttons it looks up.
            FindObjs();
            AddDelegate();
        }

        public void FindObjs()
        {
            Root = gameObject;
            CloseBtn = Root.transform.Find("PlatformPos/UI/CloseBtn").gameObject;
            Have = Root.transform.Find("PlatformPos/UI/Have").gameObject;
            HaveBg = Root.transform.Find("PlatformPos/UI/Have/Bg").gameObject;
            HaveValue = Root.transform.Find("PlatformPos/UI/Have/Value").gameObject;
            HaveIcon = Root.transform.Find("PlatformPos/UI/Have/Icon").gameObject;
            Pick = Root.transform.Find("PlatformPos/UI/Pick").gameObject;
            Cost = Root.transform.Find("PlatformPos/UI/Pick/Cost").gameObject;
            CostValue = Root.transform.Find("PlatformPos/UI/Pick/Cost/Value").gameObject;
            CostIcon = Root.transform.Find("PlatformPos/UI/Pick/Cost/Icon").gameObject;
            TenCost = Root.transform.Find("PlatformPos/UI/Pick/TenCost").gameObject;
            TenCostValue = Root.transform.Find("PlatformPos/UI/Pick/TenCost/Value").gameObject;
            TenCostIcon = Root.transform.Find("PlatformPos/UI/Pick/TenCost/Icon").gameObject;
            // The clickable button sits one level below a holder also named PickHeroBtn; ShowCost
            // moves that holder, not the button.
            PickOneHeroBtn = Root.transform.Find("PlatformPos/UI/Pick/PickHeroBtn/PickHeroBtn").gameObject;
            PickHeroBtnText = Root.transform.Find("PlatformPos/UI/Pick/PickHeroBtn/PickHeroBtn/Text").gameObject;
            PickTenHeroBtn = Root.transform.Find("PlatformPos/UI/Pick/PickTenHeroBtn").gameObject;
            PickTenHeroBtnText = Root.transform.Find("PlatformPos/UI/Pick/PickTenHeroBtn/Text").gameObject;
            PickTimeInfo = Root.transform.Find("PlatformPos/UI/Pick/PickTimeInfo").gameObject;
            TitlePrimary = Root.transform.Find("PlatformPos/UI/Title/TitlePrimary").gameObject;
            TitleAdvance = Root.transform.Find("PlatformPos/UI/Title/TitleAdvance").gameObject;



            // 缓存对象
            mBigHero = transform.Find("Model3D");
            mPlatform = transform.Find("PlatformPos");
            mGoHeroInfo = transform.Find("PlatformPos/UI/Info").gameObject;

            // Initial state: the platform view is visible and the close-up is hidden.
            mBigHero.gameObject.SetActive(false);
            mPlatform.gameObject.SetActive(true);

            // Both positions are cached once. ShowCost moves the button holder to mVFreePos when a
            // pick is free and back to mVCostPos otherwise.
            mVCostPos = transform.Find("PlatformPos/UI/Pick/PickHeroBtn").localPosition;
            mVFreePos = transform.Find("PlatformPos/UI/Pick/PickHeroFreePos").localPosition;
        }

        /// <summary>
        /// A null sender is not equal to PickTenHeroBtn, so this always issues a single pick.
        /// </summary>
        void OnClickFreeCost(GameObject go)
        {
            OnClickRecruit(null);
        }

        protected override void Start()
        {
            base.Start();
        }
        #endregion
        protected override void onInit()
        {
        }

        public override void RefreshData()
        {
            // 刷新
            ResetDisplay();
        }

        #region 事件响应

        /// <summary>
        /// add all delegate
        /// </summary>
        private void AddDelegate()
        {
            UIEventListener.Get(CloseBtn).onClick = OnClickClose;
            UIEventListener.Get(PickOneHeroBtn).onClick = OnClickRecruit;
            // Both pick buttons share one handler, which tells them apart by comparing the sender
            // with PickTenHeroBtn.
            UIEventListener.Get(PickTenHeroBtn).onClick = OnClickRecruit;

            // OnPickHero receives the lottery results; OnSDrunkeryData refreshes costs and counts
            // whenever new drunkery data arrives.
            Singleton<DrunkeryMgr>.Instance.SPickHeroEvent += OnPickHero;
            Singleton<DrunkeryMgr>.Instance.SDrunkeryDataEvent += OnSDrunkeryData;
        }

        /// <summary>
        /// Remove all delegate
        /// </summary>
        private void RemoveDelegate()
        {
            // Called from both OnClickClose and onDestroy. Removing an event handler that is no
            // longer attached does nothing in C#, so the second call is harmless.
            UIEventListener.Get(CloseBtn).onClick = null;
            UIEventListener.Get(PickOneHeroBtn).onClick = null;

            Singleton<DrunkeryMgr>.Instance.SPickHeroEvent -= OnPickHero;
            Singleton<DrunkeryMgr>.Instance.SDrunkeryDataEvent -= OnSDrunkeryData;

            // Clears a static callback on HeroModel3DCam so it no longer points at this panel
            // after it closes.
            HeroModel3DCam.MHeroCreated = null;
        }

        void OnSDrunkeryData(SDrunkeryData msg)
        {
            RefreshData();
        }

        /// <summary>
        /// 收到招募英雄协议的处理
        /// </summary>
        /// <param name="msg"></param>
        private void OnPickHero(SLotteryItems msg)
        {
            // A failed or empty result brings the hidden controls back; otherwise the panel would
            // stay without close or pick buttons.
            if (msg.IsSuccess == false || msg.Items.Count == 0)
            {
                EnableSomeUI(true);
                GameDebug.LogError("--->RecruitPanel.OnPickHero Fail!");
                return;
            }

            // Refreshes the owned count and costs after spending. The Pick and Have groups are
            // still hidden by EnableSomeUI(false), so the change is not visible yet.
            ResetDisplay();
            mListHeroId.Clear();
            mLotteryItems.Clear();
            // Old platform and close-up models are destroyed before the new batch, so
            // GetFreePlatformPosFromTen finds every slot empty again.
            ClearHeros();

            for (int i = 0; i < msg.Items.Count; ++i)
            {
                mLotteryItems.AddLast(msg.Items[i]);
            }

            // Sorts by ItemType, then by hero star level descending, then puts hero-derived cards
            // before plain cards. For example, a 5-star hero comes before a 3-star hero of the
            // same type, and items of other types score 0 on both later keys.
            var lotteryItemsTemp = (from s in mLotteryItems orderby s.ItemType,
                                   (s.ItemType == EnumRewardType.RewardHero ? CfgGenericity<HeroCfg>.Get(s.ItemCfgId).StarLevel : 0) descending,
                                   (s.ItemType == EnumRewardType.RewardCard ? (s.IsDnaFromHero ? 1 : 0) : 0) descending select s).ToList();
            // The sorted copy replaces the list contents, so DelayShowHeroOrHeroDna consumes items
            // in sorted order from the front.
            mLotteryItems.Clear();
            foreach (var lotteryItem in lotteryItemsTemp)
            {
                mLotteryItems.AddLast(lotteryItem);
            }

            StartCoroutine(DelayShowHeroOrHeroDna());
        }
        #endregion

        #region 单击系列

        /// <summary>
        /// 关闭按钮响应
        /// </summary>
        /// <param name="go"></param>
        private void OnClickClose(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // Handlers are detached before the view is destroyed, so DrunkeryMgr events no longer
            // reach this panel.
            RemoveDelegate();
            ViewManager.Ins.Destroy<RecruitPanel>();
            ViewManager.Ins.ShowView<DrunkeryPanel>(-1, true);
        }
        #endregion

        #region ResetDisplay

        /// <summary>
        /// Reset
        /// </summary>
        private void ResetDisplay()
        {
            // Recomputed on every refresh because each pick moves the per-ten loop count.
            _mSinglePickLoopTimesPerTen = _mIsGaoJi ? Singleton<DrunkeryMgr>.Instance.GaoJiSinglePickLoopTimesPerTen : Singleton<DrunkeryMgr>.Instance.ChuJiSinglePickLoopTimesPerTen;
            _mSingleMustGetHighHero = Singleton<DrunkeryMgr>.Instance.IsSingleMustGetHighHero(_mIsGaoJi);

            TitlePrimary.SetActive(!_mIsGaoJi);
            TitleAdvance.SetActive(_mIsGaoJi);

            // Uses the mode of the last click; before any click _mIsTenTimePick is false, so the
            // single-pick text is fetched.
            _mPickHeroTimeStr = Singleton<DrunkeryMgr>.Instance.GetPickHeroTimeStr(_mIsGaoJi, _mIsTenTimePick);
            _mPickCost = Singleton<DrunkeryMgr>.Instance.CalcSingleCostAndCheckIsEnough(_mIsGaoJi).Cost;
            _mIsPickCostEnough = Singleton<DrunkeryMgr>.Instance.CalcSingleCostAndCheckIsEnough(_mIsGaoJi).IsEnough;
            _mPickTenCost = Singleton<DrunkeryMgr>.Instance.CalcTenTimeCostAndCheckIsEnough(_mIsGaoJi).Cost;
            _mIsPickTenCostEnough = Singleton<DrunkeryMgr>.Instance.CalcTenTimeCostAndCheckIsEnough(_mIsGaoJi).IsEnough;
            // Owned amount is used both for the Have label and for the red/white cost coloring in
            // ShowCost.
            _mHaveAmount = Singleton<DrunkeryMgr>.Instance.CalcHaveAmount(_mIsGaoJi);

            ShowHave();
            ShowCost();
            ShowMustGetHeroStr(_mPickHeroTimeStr);
        }

        /// <summary>
        /// 获取招募的Icon图标
        /// </summary>
        /// <param name="isGaoJi"></param>
        private void GetIconAtlasAndSprite(bool isGaoJi)
        {
            // Primary mode uses the goods config's icon and the detail button sprite; advanced
            // mode overrides both below.
            GoodsCfg mNaoInfo = CfgGenericity<GoodsCfg>.Get(Consts.MaNaoShiCfgId);

            _mIconAtlas = mNaoInfo.atlas;
            _mIconSprite = mNaoInfo.Image;

            PickOneHeroBtn.transform.GetComponent<UISprite>().spriteName = "btn_DetialInfo";
            PickTenHeroBtn.transform.GetComponent<UISprite>().spriteName = "btn_DetialInfo";

            if (_mIsGaoJi)
            {
                // Advanced mode takes its cost icon from MoneyIconCfg entry 1 and gives both pick
                // buttons the summon sprite.
                MoneyIconCfg mainfo = CfgGenericity<MoneyIconCfg>.Get(1);

                _mIconAtlas = mainfo.MoneyAtlasName;
                _mIconSprite = mainfo.MoneySpriteName;

                PickOneHeroBtn.transform.GetComponent<UISprite>().spriteName = "btn_Summon";
                PickTenHeroBtn.transform.GetComponent<UISprite>().spriteName = "btn_Summon";

            }
        }

        /// <summary>
        /// 显示招募的特定文字
        /// </summary>
        private void ShowRecruiteBtnRight()
        {
            // Label text depends on _mIsTenTimePick, which is only set on a pick click.
            if (_mIsTenTimePick)
            {
                SetLabelText(PickHeroBtnText, "十倍传送");
            }
            else
            {
                SetLabelText(PickHeroBtnText, "再传一次");
            }
        }

        /// <summary>
        /// 显示我拥有的招募数量
        /// </summary>
        private void ShowHave()
        {
            SetUISpriteName(HaveIcon, _mIconAtlas, _mIconSprite, false);
            SetLabelText(HaveValue, _mHaveAmount.ToString());
        }

        /// <summary>
        /// 显示招募的消耗
        /// </summary>
        private void ShowCost()
        {
            // 单次以及10次消耗
            SetUISpriteName(CostIcon, _mIconAtlas, _mIconSprite, false);
            SetUISpriteName(TenCostIcon, _mIconAtlas, _mIconSprite, false);

            // 拥有物不足是红色
            SetLabelText(CostValue, string.Format("{0}{1}[-]", _mHaveAmount < _mPickCost ? "[f0423c]" : "[ffffff]", _mPickCost));  
            SetLabelText(TenCostValue, string.Format("{0}{1}[-]", _mHaveAmount < _mPickTenCost ? "[f0423c]" : "[ffffff]", _mPickTenCost));

            // A single cost of 0 means a free pick, and then the ten-pick cost and button are
            // hidden.
            TenCost.SetActive(_mPickCost != 0);
            PickTenHeroBtn.SetActive(_mPickCost != 0);

            // Free state: shows the FreeText child, moves the button holder to the cached free
            // position and hides the single-cost row. The else branch restores all three.
            if(_mPickCost == 0)
            {
                transform.Find("PlatformPos/UI/Pick/PickHeroBtn/FreeText").gameObject.SetActive(true);
                PickOneHeroBtn.transform.parent.localPosition = mVFreePos;
                Cost.SetActive(false);
            }
            else
            {
                transform.Find("PlatformPos/UI/Pick/PickHeroBtn/FreeText").gameObject.SetActive(false);
                PickOneHeroBtn.transform.parent.localPosition = mVCostPos;
                Cost.SetActive(true);
            }
        }

        /// <summary>
        /// 显示必然招募XX及以上神将（必须抽多少次）
        /// </summary>
        /// <param name="showStr"></param>
        private void ShowMustGetHeroStr(string showStr)
        {
            SetLabelText(PickTimeInfo, showStr);
        }

        /// <summary>
        /// 点击招募英雄按钮
        /// </summary>
        /// <param name="go"></param>
        private void OnClickRecruit(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // Only the single-pick flag is checked here. Advanced mode opens the diamond prompt
            // and primary mode shows a plain alert, and no request is sent.
            if (_mIsPickCostEnough == false)
            {
                if (_mIsGaoJi)
                    ShowMessageBox();
                else
                    ShowAlertBox();
                return;
            }
            // Must be set before CalcPickId, which builds the config id from it. A null sender, as
            // from OnClickFreeCost, counts as a single pick.
            _mIsTenTimePick = go == PickTenHeroBtn;
            CalcPickId(); // 计算招募Id

            PickHero(go == PickTenHeroBtn);

            // Controls stay hidden until OnPickHero fails or the result display reaches
            // FinishShowHero.
            EnableSomeUI(false);
        }

        /// <summary>
        /// 招募英雄时屏蔽某些UI
        /// </summary>
        /// <param name="enable"></param>
        private void EnableSomeUI(bool enable)
        {
            transform.Find("PlatformPos/UI/Have").gameObject.SetActive(enable);
            transform.Find("PlatformPos/UI/CloseBtn").gameObject.SetActive(enable);
            transform.Find("PlatformPos/UI/Pick").gameObject.SetActive(enable);
            PickOneHeroBtn.gameObject.SetActive(enable);

            // While a pick is free the ten-pick button stays hidden even when the controls are
            // turned back on.
            if (_mPickCost > 0)
            {
                PickTenHeroBtn.gameObject.SetActive(enable);
            }
        }

        /// <summary>
        /// Opens the shop on the Crystal currency and hides, rather than destroys, this panel.
        /// </summary>
        private void OnClickConfirmGoToShop()
        {
            ViewManager.Ins.ShowView<UIShopBuyCurrency>(-1, UIShopBuyCurrency.CurrencyType.Crystal);
            ViewManager.GetInstance().HideView<RecruitPanel>();
        }

        /// <summary>
        /// 显示灵力不够的弹出框
        /// </summary>
        private void ShowAlertBox()
        {
            AlertBox.Show("玛瑙不足");
        }

        private void ShowMessageBox()
        {
            // Delegates to ShowNotEnoughDiamond with the argument 100.
            ShowNotEnoughDiamond(100);
        }

        #endregion

        #region 所有英雄 Part

        /// <summary>
        /// 与英雄相关的私有成员
        /// </summary>
        private LinkedList<LotteryItem> mLotteryItems = new LinkedList<LotteryItem>();

        /// <summary>
        /// 计算招募ID
        /// </summary>
        private void CalcPickId()
        {
            // Looks up the recruit config for the current mode and pick count and takes its DropId
            // as the pick id.
            int cfgId = DrunkeryRecruitCfg.MakeCfgId(1, _mIsGaoJi, _mIsTenTimePick);
            _mPickId = DrunkeryRecruitCfg.Get(cfgId).DropId;

            // At the guarantee threshold the config drop id is replaced with 104, or 105 in
            // advanced mode, whatever the pick count.
            if (_mSinglePickLoopTimesPerTen == 9)
            {
                _mSingleMustGetHighHero = true;
                _mPickId = 104;
                if (_mIsGaoJi)
                {
                    _mPickId = 105;
                }
            }
        }

        /// <summary>
        /// 协议接口：向服务器发送招募某英雄的协议
        /// </summary>
        /// <param name="isTenTime"></param>
        private void PickHero(bool isTenTime)
        {
            // Sends the request through DrunkeryMgr; the panel handles lottery results in
            // OnPickHero, which is subscribed to SPickHeroEvent.
            Singleton<DrunkeryMgr>.Instance.PickHero(_mPickId, _mIsGaoJi, isTenTime);
        }

        #endregion

        #region 3D Model系列

        /// <summary>
        /// 与3D模型相关的私有成员
        /// </summary>
        private LinkedList<RecruitPanel.HeroId2IsDNAFromHero> mListHeroId = new LinkedList<RecruitPanel.HeroId2IsDNAFromHero>();

        /// <summary>
        /// 显示招募结果
        /// </summary>
        private IEnumerator<WaitForSeconds> DelayShowHeroOrHeroDna()
        {
            // 1. 紧凑显示
            yield return new WaitForSeconds(RecruitPanel.ItemShowInterval);
            // Each loop shows the front item, waits one interval and then removes it. Ten items
            // take about 0.3 + 10 × 0.3 = 3.3 s before the 3 s pause below.
            while (mLotteryItems.Count > 0)
            {
                LotteryItem item = mLotteryItems.First.Value;
                if (EnumRewardType.RewardHero == item.ItemType)
                {
                    // Every hero goes into the close-up queue. Plain cards (not IsDnaFromHero)
                    // only appear on the platform.
                    mListHeroId.AddLast(new HeroId2IsDNAFromHero(item.ItemCfgId, false, item.ItemAmount));
                }
                if (EnumRewardType.RewardCard == item.ItemType && item.IsDnaFromHero)
                {
                    // Index 1 of the goods' lstSynthetic is used as a hero config id, the same
                    // lookup ShowHeroOnPlatform performs.
                    int heroId = GoodsCfg.Get(item.ItemCfgId).lstSynthetic[1];
                    mListHeroId.AddLast(new HeroId2IsDNAFromHero(heroId, true, item.ItemAmount));
                }
                ShowSingleHeroDna(item);
                yield return new WaitForSeconds(RecruitPanel.ItemShowInterval);
                mLotteryItems.RemoveFirst();
            }

            // 2. 详细显示
            yield return new WaitForSeconds(3f);
            // With nothing to show close up, the controls are restored straight away and the
            // platform models stay in place.
            if (mListHeroId.Count == 0)
            {
                FinishShowHero();
                yield break;
            }

            // Platform burst effects are removed before the close-up starts, so they do not show
            // behind it.
            ClearPlatformEffect();
            StartCoroutine(StartHeroDisplay());
        }

        private void FinishShowHero()
        {
            EnableSomeUI(true);
        }

        /// <summary>
        /// 显示单个英雄碎片
        /// </summary>
        /// <param name="lotteryItem"></param>
        private void ShowSingleHeroDna(LotteryItem lotteryItem)
        {
            // Switches back to the lit platform view, in case a close-up was showing.
            DarkBackground(false);
            mBigHero.gameObject.SetActive(false);
            mPlatform.gameObject.SetActive(true);

            ShowHeroOnPlatform(lotteryItem);
        }

        private void ShowHeroOnPlatform(LotteryItem lotteryItem)
        {
            CardCfg cardCfg = null;
            if (lotteryItem.ItemType == EnumRewardType.RewardHero)
            {
                // A hero item uses its own config id; a card resolves its hero through the goods
                // config.
                cardCfg = CfgGenericity<HeroCfg>.Get(lotteryItem.ItemCfgId);
            }
            else if (lotteryItem.ItemType == EnumRewardType.RewardCard)
            {
                GoodsCfg goodsCfg = GoodsCfg.Get(lotteryItem.ItemCfgId);
                int heroCfgId = goodsCfg.lstSynthetic[1];
                cardCfg = CfgGenericity<HeroCfg>.Get(heroCfgId);
            }
            // The loaded model is placed on the platform by OnHeroLoadedOnPlatform, and the reward
            // type and DNA flag travel in the load context.
            GetHero3DModel(cardCfg, lotteryItem.ItemType, lotteryItem.IsDnaFromHero, lotteryItem.ItemAmount, OnHeroLoadedOnPlatform);
        }

        private void DarkBackground(bool bDark)
        {
            // Dims the background quad to 20% grey during a close-up and resets it to white for
            // the platform.
            transform.Find("BackgroundPic/Quad").GetComponent<MeshRenderer>().material.color = bDark ? new Color(0.2f, 0.2f, 0.2f) : new Color(1f, 1f, 1f);
        }

        /// <summary>
        /// 显示单个英雄
        /// </summary>
        /// <param name="param"></param>
        private void ShowSingleHero(HeroId2IsDNAFromHero param)
        {
            // Close-up mode: darkens the background, shows Model3D and hides the platform.
            DarkBackground(true);
            mBigHero.gameObject.SetActive(true);
            mPlatform.gameObject.SetActive(false);

            HeroInfo heroInfo = new HeroInfo(param.heroId);
            // The display uses the config from HeroInfo, and the sound id comes from the same
            // config's HeroModelCfg.
            SetHeroDisplay(heroInfo.Cfg, param.isDNAFromHero, param.num);
            PlayHeroAudio(heroInfo.Cfg.HeroModelCfg.SoundHero);

        }

        private void SetHeroDisplay(CardCfg cardCfg, bool isDNAFromHero, int num)
        {
            // The name is wrapped in a color chosen by the card's quality.
            string goodColor = Common.GetColorStringAsPinZhi(cardCfg.Quality, cardCfg.Name);
            transform.Find("Model3D/UI/Name").GetComponent<UILabel>().text = goodColor;
            transform.Find("Model3D/UI/Tip1").GetComponent<UILabel>().text = string.Format("[d8ce1a]恭喜获得{0}星英雄[-]", cardCfg.StarLevel);

            // Always passes RewardHero as the type, so the DNA flag alone decides whether the
            // close-up shows the DNA tip.
            GetHero3DModel(cardCfg, EnumRewardType.RewardHero, isDNAFromHero, num, OnHeroLoadedInModel);
        }

        void PlayHeroAudio(int audioCfgId)
        {
            Singleton<AudioMgr>.Instance.PlayAudio1(audioCfgId);
        }

        void Update()
        {
            // A left press only counts while a close-up is waiting. It restores the platform view
            // and releases StartHeroDisplay.
            if (Input.GetMouseButtonDown(0) && mIsWaitClick)
            {
                DarkBackground(false);
                mBigHero.gameObject.SetActive(false);
                mPlatform.gameObject.SetActive(true);

                mIsWaitClick = false;
            }
        }

        /// <summary>
        /// 开始逐次显示英雄
        /// </summary>
        /// <returns></returns>
        private IEnumerator<WaitForSeconds> StartHeroDisplay()
        {
            // One close-up per queued entry. The entry is removed only after the click, so the
            // queue front is the hero on screen.
            while (mListHeroId.Count > 0)
            {
                ShowSingleHero(mListHeroId.First.Value);
                mIsWaitClick = true;
                while (mIsWaitClick)
                {
                    // Yielding null resumes the coroutine on the next frame, giving Update a
                    // chance to clear the flag.
                    yield return null;
                }
                mListHeroId.RemoveFirst();
            }
            // Controls come back only after the last hero is dismissed.
            FinishShowHero();
        }
        #endregion

        #region 3D Model系列

        /// <summary>
        /// 销毁时移除事件
        /// </summary>
        protected override void onDestroy()
        {
            RemoveDelegate();
        }

        /// <summary>
        /// Same parameter list as LoadTask.OnLoaded, which GetHero3DModel relies on when it wraps
        /// the callback's Invoke.
        /// </summary>
        private delegate void OnHeroLoaded(string res, object data, object context);

        /// <summary>
        /// 加载3D模型
        /// </summary>
        /// <param name="heroCardCfg"></param>
        private void GetHero3DModel(CardCfg heroCardCfg, EnumRewardType rewardType, bool isDNAFromHero, int num, OnHeroLoaded onHeroLoaed)
        {
            HeroModelCfg heroModelCfg = HeroModelCfg.Get(heroCardCfg.ModelId);
            string resources = heroModelCfg.HeroModelResource;
            // Context order is config, reward type, DNA flag, amount; both load callbacks read it
            // back by these indexes, so the order must not change.
            object[] context = new object[] { heroCardCfg,rewardType, isDNAFromHero, num };
            LoadTask lt = new LoadTask();
            lt.resource = resources;
            lt.context = context;
            // The callback runs when LoadMgr finishes and receives the loaded data plus this
            // context array.
            lt.onLoaded = new LoadTask.OnLoaded(onHeroLoaed.Invoke);
            Singleton<LoadMgr>.Instance.Load(lt);
        }

        /// <summary>
        /// 3D英雄显示页面== Load响应
        /// </summary>
        /// <param name="res"></param>
        /// <param name="data"></param>
        /// <param name="context"></param>
        private void OnHeroLoadedInModel(string res, object data, object context)
        {
            AssetBundle ab = data as AssetBundle;
            // Nothing is shown if the loaded data is not an AssetBundle with a main asset.
            if (ab != null && ab.mainAsset != null)
            {
                //Clean
                Transform t = transform.Find("Model3D/Hero/Model");
                // DestroyImmediate lowers childCount at once; deferred Destroy would leave the
                // count unchanged and the loop would never end.
                while (t.childCount != 0)
                {
                    DestroyImmediate(t.GetChild(0).gameObject);
                }
                //添加显示
                GameObject goHero = Instantiate(ab.mainAsset as GameObject) as GameObject;
                Transform tParent = transform.Find("Model3D/Hero/Model").gameObject.transform;
                goHero.transform.parent = tParent;
                object[] param = (object[])context;
                CardCfg cfg = (CardCfg)param[0];
                EnumRewardType rewardtype = (EnumRewardType)param[1];
                bool isHeroDna = (bool)param[2];
                int num = (int)param[3];

                UILabel uiDNAtip = transform.Find("Model3D/UI/Tip3").GetComponent<UILabel>();
                // The DNA tip is only shown for hero-derived cards, and its text carries the
                // amount from the context.
                uiDNAtip.gameObject.SetActive(isHeroDna);
                if (isHeroDna)
                {
                    uiDNAtip.text = string.Format("已拥有此英雄，自动转化为{0}个DNA，DNA可用于英雄进阶", num);
                }

                HeroModelCfg heroModelCfg = HeroModelCfg.Get(cfg.ModelId);
                // Scale, height offset and rotation all come from the hero's model config, the
                // same as for platform models.
                goHero.transform.localScale = Vector3.one * heroModelCfg.UiModelScale;
                goHero.transform.localPosition = new Vector3(0, heroModelCfg.UiModelHeightOffset, 0);
                goHero.transform.localRotation = Quaternion.Euler(new Vector3(heroModelCfg.UiModelRotation.x, heroModelCfg.UiModelRotation.y, heroModelCfg.UiModelRotation.z));

                // Runs after the scale is set, because particle sizes are matched to the model's
                // world scale.
                AdjustHeroEffect(goHero);

                //开启动画效果
                goHero.SetActive(false);

                GameObject effect1 = transform.Find("Model3D/Hero/Effect/choukab/choukab01").gameObject;
                GameObject effect2 = transform.Find("Model3D/Hero/Effect/choukab/choukab02").gameObject;

                // The effects are turned off first so StartModelDisplay switches them on again for
                // each hero.
                effect1.SetActive(false);
                effect2.SetActive(false);

                StartCoroutine(StartModelDisplay(goHero, effect1, effect2));
            }
        }

        /// <summary>
        /// Turns the two effects on, then shows the model 0.4 s later so it appears after the
        /// effects start.
        /// </summary>
        IEnumerator<WaitForSeconds> StartModelDisplay(GameObject goHero, GameObject effect1, GameObject effect2)
        {
            effect1.SetActive(true);
            effect2.SetActive(true);
            yield return new WaitForSeconds(0.4f);
            goHero.SetActive(true);
        }

        private void OnHeroLoadedOnPlatform(string res, object data, object context)
        {
            AssetBundle ab = data as AssetBundle;
            if (ab != null && ab.mainAsset != null)
            {
                GameObject goHero = Instantiate(ab.mainAsset as GameObject) as GameObject;

                Transform platformPos = null;
                // Takes Pos0 if it is empty, otherwise a random empty slot among Pos1 to Pos10.
                platformPos = GetFreePlatformPosFromTen();

                if (platformPos == null)
                {
                    Debug.LogError("wrong platform pos");
                }

                goHero.transform.parent = platformPos;

                // Unpacks the context in the order GetHero3DModel built it.
                object[] param = (object[])context;
                CardCfg cfg = (CardCfg)param[0];
                EnumRewardType rewardtype = (EnumRewardType)param[1];
                bool isHeroDna = (bool)param[2];
                int num = (int)param[3];

                HeroModelCfg heroModelCfg = HeroModelCfg.Get(cfg.ModelId);
                goHero.transform.localScale = Vector3.one * heroModelCfg.UiModelScale;
                goHero.transform.localPosition = new Vector3(0, heroModelCfg.UiModelHeightOffset, 0);
                goHero.transform.localRotation = Quaternion.Euler(new Vector3(heroModelCfg.UiModelRotation.x, heroModelCfg.UiModelRotation.y, heroModelCfg.UiModelRotation.z));

                AdjustHeroEffect(goHero);

                //开启动画效果
                StartCoroutine(FadeInHero(goHero, cfg, rewardtype, isHeroDna));

                // The burst effect is named "chouka" and parented under the main camera's parent,
                // which is where ClearPlatformEffect searches by that name.
                GameObject effectPool = (GameObject)Instantiate(Resources.Load("chouka"));
                effectPool.name = "chouka";
                effectPool.transform.parent = Camera.main.transform.parent;
                effectPool.transform.localScale = Vector3.one;
                effectPool.transform.position = goHero.transform.position;
            }
        }

        private void AdjustHeroEffect(GameObject goHero)
        {
            // Only models with this bone path have a particle node to adjust; others are left
            // unchanged.
            Transform t = goHero.transform.Find(@"Bone001/Bip001 Spine1/moxingtexiao");
            if(t == null)
            {
                return;
            }
            ParticleSystem[] pss = t.GetComponentsInChildren<ParticleSystem>();

            Vector3 fs = Common.GetWorldScale(goHero.transform);
            foreach (ParticleSystem ps in pss)
            {
                // Multiplies each start size by the model's world x scale. For example, a size of
                // 2 under a world scale of 0.5 becomes 1.
                ps.startSize = ps.startSize * fs.x;
            }
        }

        IEnumerator<WaitForSeconds> FadeInHero(GameObject goHero, CardCfg cardCfg, EnumRewardType rewardType, bool isDNAFromHero)
        {
            bool isShowDNA = false;
            // A plain card, one not converted from a hero, is drawn with the additive shader and
            // labeled with a "(DNA)" suffix.
            if (rewardType == EnumRewardType.RewardCard)
            {
                if (isDNAFromHero == false)
                {
                    isShowDNA = true;

                    SkinnedMeshRenderer skinRender = goHero.transform.Find("model").GetComponent<SkinnedMeshRenderer>();
                    skinRender.material.shader = Resources.Load("Shader/Additive", typeof(Shader)) as Shader;
                }
            }

            goHero.SetActive(false);
            yield return new WaitForSeconds(0.7f);
            goHero.SetActive(true);

            // The info template is cloned into the slot that holds the model, at the slot's
            // origin.
            GameObject goInfo = Instantiate(mGoHeroInfo) as GameObject;
            goInfo.SetActive(true);
            goInfo.transform.parent = goHero.transform.parent;
            goInfo.transform.localPosition = Vector3.zero;
            // Cancels the slot's own scale. For example, a slot scaled 0.5 gives the label a scale
            // of 2, so it keeps its template size.
            float fRate = 1f / goHero.transform.parent.localScale.x;
            goInfo.transform.localScale = new Vector3(fRate, fRate, fRate);

            goInfo.transform.Find("Name").GetComponent<UILabel>().text = isShowDNA == true ? cardCfg.Name + "(DNA)" : cardCfg.Name;
            goInfo.transform.Find("Stars").GetComponent<StarSet>().SetNum(cardCfg.StarLevel);
        }

        private Transform GetFreePlatformPosFromTen()
        {
            Transform t = transform.Find("PlatformPos/Pos");

            // Pos0 is filled first, so the first model whose load callback runs takes it.
            Transform nullPos1 = t.Find("Pos0");
            if (nullPos1.childCount == 0)
            {
                return nullPos1;
            }

            List<Transform> listNullPos = new List<Transform>();
            // Pos1 to Pos10 are checked in order, and only empty ones are collected.
            for (int i = 1; i <= 10; i++)
            {
                Transform tempPos = t.Find(string.Format("Pos{0}", i));
                if (tempPos.childCount == 0)
                {
                    listNullPos.Add(tempPos);
                }
            }
            // Returns null when every slot already holds a model.
            if (listNullPos.Count == 0)
            {
                return null;
            }
            // The integer Random.Range excludes its maximum, so the index always falls inside the
            // list.
            int index = UnityEngine.Random.Range(0, listNullPos.Count);
            return listNullPos[index];
        }

        /// <summary>
        /// Returns Pos0 whether or not it is occupied.
        /// </summary>
        private Transform GetFirstPlatformPos()
        {
            Transform t = transform.Find("PlatformPos/Pos");

            Transform nullPos1 = t.Find("Pos0");

            return nullPos1;
        }

        /// <summary>
        /// 清除所有的
        /// </summary>
        private void ClearHeros()
        {
            Transform t = transform.Find("PlatformPos/Pos");
            // Covers Pos0 to Pos10, which are the eleven slots GetFreePlatformPosFromTen picks
            // from.
            for (int i = 0; i <= 10; i++)
            {
                Transform tempPos = t.Find(string.Format("Pos{0}", i));
                while (tempPos.childCount != 0)
                {
                    DestroyImmediate(tempPos.GetChild(0).gameObject);
                }
            }

            //Clean
            Transform tHeroBig = transform.Find("Model3D/Hero/Model");
            // The close-up model is cleared too, so a new batch never shows the previous hero.
            while (tHeroBig.childCount != 0)
            {
                DestroyImmediate(tHeroBig.GetChild(0).gameObject);
            }
        }

        private void ClearPlatformEffect()
        {
            Transform tempEffect = Camera.main.transform.parent.Find("chouka"); ;
            // Searches again after each destroy, so every effect named "chouka" is removed, not
            // just the first one found.
            while (tempEffect != null)
            {
                DestroyImmediate(tempEffect.gameObject);
                tempEffect = Camera.main.transform.parent.Find("chouka");
            }
        }
        #endregion
    }
}
