/*
 * Plays the reveal of a single recruitment result. On show, a timed chain of effect objects plays,
 * and one second later the panel shows either a 3D hero with its voice line or an item cell for
 * any other reward. Awake finds the scene nodes and hooks up the clicks and the static
 * hero-created callback. It also saves the main camera's values before switching the camera to an
 * effects-only setup; clicking the background or destroying the view writes those values back. The
 * hero-info button toggles a stats panel for the card id that ShowSingleHero attaches to the
 * button, so that id exists only after a hero result has been shown.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Guide;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Drunkery;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using System;
using Assets.Scripts.Public;
using static Assets.Scripts.Public.Utils;
using GameServer.Proto.Public;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Card
{
    public class ZhaoHuanPanel : View
    {
        /// <summary>
        /// The same seconds serve as the length of the start effect and as the delay before the
        /// result appears, so the result shows up just as the start effect turns off and the go
        /// effect turns on.
        /// </summary>
        private const float ItemShowInterval = 1.0f;
        #region declaration
        public GameObject Root;
        private GameObject _mBg;

        /// <summary>
        /// 入募副本表现
        /// </summary>
        public GameObject RecruitExplode;    // 爆炸
        public GameObject RecruitGo;         // 光照
        public GameObject RecruitOver2;      // 英雄旋转下的底光
        public GameObject RecruitStart;

        /// <summary>
        /// 入伍表现
        /// </summary>
        public GameObject RecruitOver;       // 胸口底光

        /// <summary>
        /// 武将信息
        /// </summary>
        public GameObject HeroInfo;
        public GameObject HeroInfoBg;
        public GameObject Down;
        public GameObject Skill;
        public GameObject SkillName;
        public GameObject SkillDesc;

        public GameObject Top;
        public GameObject HeroName;
        public GameObject ArmyIcon;
        public GameObject StarIcon;

        public GameObject Middle;
        public GameObject Attack;
        public GameObject AttackBg;
        public GameObject AttackValue;
        public GameObject AttackIcon;

        public GameObject Blood;
        public GameObject BloodBg;
        public GameObject BloodValue;
        public GameObject BloodIcon;

        public GameObject Defence;
        public GameObject DefenceBg;
        public GameObject DefenceValue;
        public GameObject DefenceIcon;

        // 武将信息按钮
        public GameObject HeroInfoBtn;
        public GameObject HeroInfoBtnBg;
        public GameObject HeroInfoBtnText;

        /// <summary>
        /// 招募非10连抽画面
        /// </summary>
        public GameObject SinglePickRoot;

        public GameObject PickItemInfo;
        public GameObject Icon;
        public GameObject Flag;
        public GameObject Text;
        public GameObject Amount;
        public GameObject Value;      // "＋XXX"
        public GameObject Frame;
        public GameObject Name;
        public GameObject Star;

        // 招募产出
        private LotteryItem _mLotteryItem;

        /// <summary>
        /// True while the stats panel is open; reset to false on each show and flipped by each
        /// hero-info click.
        /// </summary>
        private bool _mShowHeroInfo;

        /// <summary>
        /// Renders the hero model; its object is hidden for item rewards and destroyed when the
        /// background is clicked.
        /// </summary>
        private HeroModel3DCam _model3DCamScript;
        #endregion

        #region 主相机设置
        /// <summary>
        /// Main camera values captured in Awake before SetMainCam overwrites them, and written back
        /// by RecoverMainCamSet.
        /// </summary>
        private int _mMainCamInitCull; // 主相机的设置
        private float _mMainCamInitDepth;
        private CameraClearFlags _mMainCamInitClearFlag;
        private Vector3 _mMainCamInitPos = Vector3.zero;
        private Vector3 _mMainCamAngles = Vector3.zero;
        #endregion    
    

        /// <summary>
        /// A null param only resets the info flag and plays nothing; otherwise the cast requires a
        /// LotteryItem, and the effect chain and the delayed result display start in the same frame
        /// as two coroutines.
        /// </summary>
        protected override void onShow(object param = null, Type childView = null)
        {
            _mShowHeroInfo = false;
            Singleton<GuideEvent>.Instance.RecruitOnShow();
            Init();
            if (param != null)
            {
                _mLotteryItem = (LotteryItem)param;
                StartCoroutine(PlayStartTeXiao());
                StartCoroutine(DelayShowHeroOrHeroDna(ItemShowInterval));
            }
        }

        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();

            // Saving must come before SetMainCam; in the other order the effects setup itself
            // would be captured, and recovery would restore it instead of the old camera.
            SaveMainCamSetting();  // 改变主相机设置
            SetMainCam();
        }
        private void SaveMainCamSetting()
        {
            _mMainCamInitPos = Camera.main.transform.localPosition;
            _mMainCamInitCull = Camera.main.cullingMask;
            _mMainCamInitDepth = Camera.main.depth;
            _mMainCamInitClearFlag = Camera.main.clearFlags;
            _mMainCamAngles = Camera.main.transform.localEulerAngles;
        }

        private void SetMainCam()
        {
            // Position and angles are zeroed so the effect layer is always viewed from the same
            // pose.
            Camera.main.transform.localPosition = Vector3.zero; // cs中写死一个位置
            // The mask has only the effect layer's bit set, so this camera draws nothing else, and
            // clearing only depth keeps whatever lower-depth cameras drew behind it.
            Camera.main.cullingMask = 1 << LayerMask.NameToLayer("ActiveSkillEffects");
            Camera.main.depth = 3.0f;
            Camera.main.clearFlags = CameraClearFlags.Depth; // No color ,background default
            Camera.main.transform.localEulerAngles = Vector3.zero;  // cs中写死一个角度
        }
        private void RecoverMainCamSet()
        {
            Camera.main.transform.localPosition = _mMainCamInitPos;
            Camera.main.cullingMask = _mMainCamInitCull;
            Camera.main.depth = _mMainCamInitDepth;
            Camera.main.clearFlags = _mMainCamInitClearFlag;
            Camera.main.transform.localEulerAngles = _mMainCamAngles;
        }

        public void FindObjs()
        {
            Root = gameObject;
            // The background collider is switched off here and back on in AddDelegate, which Awake
            // runs right after FindObjs.
            _mBg = Root.transform.Find("NotUsed/ZhaoMuBeiTelvarelTu").gameObject;
            _mBg.GetComponent<BoxCollider>().enabled = false;
            RecruitExplode = Root.transform.Find("Model3D/HeroModel3DCam/Model/DianJiangTai/Recruit_explode").gameObject;
            RecruitGo = Root.transform.Find("Model3D/HeroModel3DCam/Model/DianJiangTai/Recruit_go1").gameObject;
            RecruitOver2 = Root.transform.Find("Model3D/HeroModel3DCam/Model/DianJiangTai/Recruit_over2").gameObject;
            RecruitStart = Root.transform.Find("Model3D/HeroModel3DCam/Model/DianJiangTai/Recruit_start").gameObject;

            RecruitOver = Root.transform.Find("TeXiao1/Recruit_over").gameObject; // 胸口底光

            HeroInfo = Root.transform.Find("HeroInfo").gameObject; // 武将信息

            HeroInfoBg = Root.transform.Find("HeroInfo/Bg").gameObject;
            Down = Root.transform.Find("HeroInfo/Bg/Down").gameObject;
            Skill = Root.transform.Find("HeroInfo/Bg/Down/Skill").gameObject;
            SkillName = Root.transform.Find("HeroInfo/Bg/Down/Skill/Name").gameObject;
            SkillDesc = Root.transform.Find("HeroInfo/Bg/Down/Skill/Desc").gameObject;

            Top = Root.transform.Find("HeroInfo/Bg/Top").gameObject;
            HeroName = Root.transform.Find("HeroInfo/Bg/Top/HeroName").gameObject;
            ArmyIcon = Root.transform.Find("HeroInfo/Bg/Top/ArmyIcon").gameObject;
            StarIcon = Root.transform.Find("HeroInfo/Bg/Top/StarIcon").gameObject;

            Middle = Root.transform.Find("HeroInfo/Bg/Middle").gameObject;
            Attack = Root.transform.Find("HeroInfo/Bg/Middle/Attack").gameObject;
            AttackBg = Root.transform.Find("HeroInfo/Bg/Middle/Attack/Bg").gameObject;
            AttackValue = Root.transform.Find("HeroInfo/Bg/Middle/Attack/Value").gameObject;
            AttackIcon = Root.transform.Find("HeroInfo/Bg/Middle/Attack/Icon").gameObject;

            Blood = Root.transform.Find("HeroInfo/Bg/Middle/Blood").gameObject;
            BloodBg = Root.transform.Find("HeroInfo/Bg/Middle/Blood/Bg").gameObject;
            BloodValue = Root.transform.Find("HeroInfo/Bg/Middle/Blood/Value").gameObject;
            BloodIcon = Root.transform.Find("HeroInfo/Bg/Middle/Blood/Icon").gameObject;

            Defence = Root.transform.Find("HeroInfo/Bg/Middle/Defence").gameObject;
            DefenceBg = Root.transform.Find("HeroInfo/Bg/Middle/Defence/Bg").gameObject;
            DefenceValue = Root.transform.Find("HeroInfo/Bg/Middle/Defence/Value").gameObject;
            DefenceIcon = Root.transform.Find("HeroInfo/Bg/Middle/Defence/Icon").gameObject;

            HeroInfoBtn = Root.transform.Find("HeroInfoBtn").gameObject;
            HeroInfoBtnBg = Root.transform.Find("HeroInfoBtn/Bg").gameObject;
            HeroInfoBtnText = Root.transform.Find("HeroInfoBtn/Bg/Text").gameObject;

            SinglePickRoot = Root.transform.Find("SinglePickRoot").gameObject;
            PickItemInfo = Root.transform.Find("PickItemInfo").gameObject;

            // Makes sure the template carries a PickItemInfoCell, so that clones made in
            // ShowSingleHeroDna can fetch it with GetComponent.
            View.AddComponentIfNotExist<PickItemInfoCell>(PickItemInfo);

            _model3DCamScript = Root.transform.FindChild("Model3D").GetComponent<HeroModel3DCam>();
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void onInit()
        {
        }

        public override void RefreshData()
        {
            Init();
        }

        #region 事件处理
        private void AddDelegate()
        {
            UIEventListener.Get(HeroInfoBtn).onClick = OnClickHeroInfo;
            _mBg.GetComponent<BoxCollider>().enabled = true;
            UIEventListener.Get(_mBg).onClick = OnClickBg;

            // The callback is a static field assigned with =, so it holds only the latest panel's
            // handler; RemoveDelegate sets it back to null.
            HeroModel3DCam.MHeroCreated = HeroCreated;
        }

        private void RemoveDelegate()
        {
            UIEventListener.Get(HeroInfoBtn).onClick = null;
            HeroModel3DCam.MHeroCreated = null;

            StopCoroutine("DelayTeXiaoState");
        }

        /// <summary>
        /// Bound as the hero-created callback; it turns on both under-hero glow effects a tenth of
        /// a second later.
        /// </summary>
        private void HeroCreated()
        {
            StartCoroutine(ShowRecruitOverTeXiao(0.1f));
        }

        // 点击武将信息按钮
        private void OnClickHeroInfo(GameObject go)
        {
            // Each click flips the flag; opening reads back the card id that ShowSingleHero
            // attached to the button and builds a new HeroInfo from it every time.
            _mShowHeroInfo = !_mShowHeroInfo;
            if (_mShowHeroInfo)
            {
                HeroInfo.SetActive(true);
                int cardId = UIContext.Get<int>(go);
                var heroInfo = new HeroInfo(cardId);
                ShowPickedHeroInfo(heroInfo);
            }
            else
            {
                HeroInfo.SetActive(false);
            }
        }
        #endregion

        private IEnumerator ShowRecruitOverTeXiao(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            ShowRecruitOver(true);
        }

        private void ShowRecruitOver(bool visible)
        {
            RecruitOver.SetActive(visible);
            RecruitOver2.SetActive(visible);
        }

        private void Init()
        {
        }

        private IEnumerator PlayStartTeXiao()
        {
            RecruitStart.SetActive(true);
            yield return new WaitForSeconds(ItemShowInterval);
            RecruitStart.SetActive(false);
            RecruitGo.SetActive(true);
            // Timeline from show: the start effect runs from 0 to 1 s and the go effect from 1 s
            // to 3.5 s. The explosion turns on at 2.4 s and off at 3.5 s, because all three delays
            // count from the 1 s mark.
            StartCoroutine(DelayTeXiaoState(RecruitGo, 2.5f, false));
            StartCoroutine(DelayTeXiaoState(RecruitExplode, 1.4f, true));
            StartCoroutine(DelayTeXiaoState(RecruitExplode, 2.5f, false));
        }

        /// <summary>
        /// A one-shot toggle; several can target the same object, and the last to finish decides
        /// its state, as with the explosion's on at 1.4 s and off at 2.5 s.
        /// </summary>
        private IEnumerator DelayTeXiaoState(GameObject target, float delayTime, bool isActive)
        {
            yield return new WaitForSeconds(delayTime);
            target.SetActive(isActive);
        }

        // 根据产出物不同，显示的图标不同
        private IEnumerator DelayShowHeroOrHeroDna(float delay)
        {
            yield return new WaitForSeconds(delay);
            SinglePickRoot.SetActive(true);
            // Runs before the new cell is added, so this clean-up can never remove the current
            // result's own cell.
            DestroyAllChildren(SinglePickRoot);
            LotteryItem item = _mLotteryItem;
            // Any reward type other than Card takes the item-cell path, not only hero fragments.
            if (item.ItemType == EnumRewardType.Card) // Show Hero
            {
                ShowSingleHero(item.ItemCfgId);
            }
            else // Show HeroFragment
            {
                ShowSingleHeroDna(item);
            }
            yield return true;
        }

        private void ShowSingleHeroDna(LotteryItem lotteryItem)
        {
            // Hides the model and the hero-info controls. It then clones the template under
            // SinglePickRoot with zero offset, unit scale and the root's layer, so the clone sits
            // and renders like the root's own content.
            _model3DCamScript.gameObject.SetActive(false);
            HeroInfoBtn.SetActive(false);
            HeroInfo.SetActive(false);

            var go = Instantiate(PickItemInfo) as GameObject;
            if (go != null)
            {
                go.transform.parent = SinglePickRoot.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.layer = SinglePickRoot.layer;
                go.SetActive(true);

                var heroDnaCell = go.GetComponent<PickItemInfoCell>();
                heroDnaCell.Init(lotteryItem, false);
            }
        }

        private void ShowSingleHero(int heroCfgId)
        {
            _model3DCamScript.gameObject.SetActive(true);
            HeroInfoBtn.SetActive(true);

            // The id stored on the button is what OnClickHeroInfo later reads back with
            // UIContext.Get.
            UIContext.Attach(HeroInfoBtn, heroCfgId);

            var heroInfo = new HeroInfo(heroCfgId);
            _model3DCamScript.ShowHero3DModel(heroInfo.Cfg);
            // The voice clip id comes from the hero's model config.
            PlayHeroAudio(heroInfo.Cfg.HeroModelCfg.SoundHero);
        }

        private void PlayHeroAudio(int audioCfgId)
        {
            Singleton<AudioMgr>.Instance.PlayAudio1(audioCfgId);
        }

        /// <summary>
        /// Closing order: hide the result, unhook input and the static callback, restore the
        /// camera, destroy the model object, and finally destroy the panel through ViewManager.
        /// </summary>
        private void OnClickBg(GameObject go)
        {
            _model3DCamScript.gameObject.SetActive(false);
            HeroInfoBtn.SetActive(false);
            HeroInfo.SetActive(false);
            _mBg.GetComponent<BoxCollider>().enabled = false;
            UIEventListener.Get(_mBg).onClick = null;
            RemoveDelegate();
            RecoverMainCamSet();          //  恢复主相机的设置
            Destroy(_model3DCamScript.gameObject);
            ViewManager.Ins.Destroy<ZhaoHuanPanel>();
        }

        private void ShowPickedHeroInfo(HeroInfo cardInfo)
        {
            var heroName = cardInfo.Name;
            Common.ShowTextAsPinZhi(HeroName.GetComponent<UILabel>(), heroName, cardInfo.Cfg.Quality);
            var attack = cardInfo.getValue(ArmyPropertyType.Attack).ToString();
            SetLabelText(AttackValue, attack);
            var defend = cardInfo.getValue(ArmyPropertyType.Defend).ToString();
            SetLabelText(DefenceValue, defend);
            var hp = cardInfo.getValue(ArmyPropertyType.Hp).ToString();
            SetLabelText(BloodValue, hp);
            // Expects at least one entry in Skills. Only the first skill is shown, and only when
            // its config is an ActiveSkillCfg; a missing config or any other type hides the skill
            // block.
            var cfgSkillId1 = cardInfo.Cfg.Skills[0];
            var skillCfg = SkillCfgs.Get(cfgSkillId1) as ActiveSkillCfg;
            if (skillCfg == null)
            {
                Skill.SetActive(false);
            }
            else
            {
                Skill.SetActive(true);
                Common.ShowTextAsPinZhi(SkillName.GetComponent<UILabel>(), skillCfg.Name, cardInfo.Cfg.Quality);
                SetLabelText(SkillDesc, skillCfg.Desc);
            }

            // The sprite name is the star level followed by Xing, e.g. star level 5 gives "5Xing";
            // MakePixelPerfect then resizes the sprite to its source size.
            string starResource = String.Format("{0}Xing", cardInfo.Cfg.StarLevel);
            SetUISpriteName(StarIcon, "Head", starResource, false, false);
            StarIcon.GetComponent<UISprite>().MakePixelPerfect();
            // set army
            var armyResource = string.Empty;
            armyResource = "GongBing";
            if (!armyResource.Equals(string.Empty))
            {
                SetUISpriteName(ArmyIcon, armyResource, false, false);
            }
            ArmyIcon.SetActive(false);
        }
        /// <summary>
        /// Also undoes the listener and camera changes when the panel is torn down by some path
        /// other than the background click.
        /// </summary>
        protected override void onDestroy()
        {
            RemoveDelegate();
            RecoverMainCamSet();          //  恢复主相机的设置
        }
    }
}
