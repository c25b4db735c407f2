/*
 * Drives one battle UI head slot for an army. Init copies the army's level, stars, head sprite, HP
 * and active-skill cooldown into the child widgets found in Awake, and subscribes to the army's
 * skill-cool events. When cooling ends on a non-backup slot whose army is alive,
 * SetCanPerformSkill(true) fills the magic bar, pulses the skill node and shows the JiNengOk
 * marker. Clicking the head then asks the Battle singleton to RunSkill for the stored army id.
 * Pressing a head shows target-selection effects and records that slot in a static field shared by
 * every grid, so the previous slot is released first; ResetStaticData clears it.
 */
using System.Collections;
using Assets.Scripts.Guide;
using Assets.Scripts.UI;
using cfg;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    /// <summary>
    ///     头像.
    /// </summary>
    public class GBattleSkillGrid : MonoBehaviour
    {
        private const int StartsMaxNum = 5;
        private const string HeadFrameAtlas = "AtlasBattleUiPanel";
        private const string HeadFrame = "WuJiangTouXiangKuang";

        /// <summary>
        /// Set by Init; supplies the JiNengDianJi press marker and hides target-selection effects,
        /// so OnPressHead and HideSkillTargetEffect need Init to have run first.
        /// </summary>
        private BattleUiPanel _battleUiPanel;

        private GameObject _deadMask;

        private GameObject _effectCanPerform;
        private GameObject _head;
        private GameObject _headFrame;
        private GameObject _skill;
        private GameObject _stars;

        private UISprite _bloodSlider;

        private UISprite _magicSlider;
        /// <summary>
        /// True from a non-backup cool end until the next cool begin or Reset; gates
        /// OnClickHeroHead and stops UpdateUi from overwriting the full magic bar with the cooldown
        /// percent.
        /// </summary>
        public bool CanPerformSkill;

        /// <summary>
        /// Backup slots never become performable from cool events and get no head handlers in
        /// Reset.
        /// </summary>
        private bool _isBackup;
        /// <summary>
        /// Key for fetching the army from the Battle singleton again, since the grid keeps no army
        /// reference.
        /// </summary>
        private long _armyId;

        /// <summary>
        /// Shared by all grids: the slot whose head was last pressed and whose target effects are
        /// showing, or null when none is.
        /// </summary>
        private static GBattleSkillGrid _preBattleSkillGrid;

        private GameObject _jiNengOk;
        /// <summary>
        /// One-shot flags so each guide event fires at most once per Init; Init sets both back to
        /// false.
        /// </summary>
        private bool _battleShiQiFullTeXiaoEvent;
        private bool _yuanJunShiQi80PercentEvent;

        private void Awake()
        {
            // Children are found here, so Init and every other method rely on Awake having run.
            InitBaseGameObject();
        }

        /// <summary>
        ///     设置星级.
        /// </summary>
        private void SetStars(int num)
        {
            _stars.GetComponent<StarSet>().SetNumEx(num);
        }

        /// <summary>
        ///     设置框框.
        /// </summary>
        /// <param name="quality"></param>
        private void SetFrame(int quality)
        {
        }

        private void InitBaseGameObject()
        {
            _stars = transform.Find("head/stars").gameObject;
            _deadMask = transform.Find("head/m_dead_mask").gameObject;

            _headFrame = transform.Find("head/m_head_frame").gameObject;

            _head = transform.Find("head/m_head").gameObject;

            // The m_skill branch is optional; without it _skill, _effectCanPerform and _jiNengOk
            // stay null, which is why later code checks them. JiNengOk sits under the head frame,
            // not under m_skill.
            Transform skillTransform = transform.Find("m_skill");
            if (skillTransform != null)
            {
                _skill = transform.Find("m_skill").gameObject;
                _effectCanPerform = transform.Find("m_skill/m_effect_can_perform").gameObject;
                _jiNengOk = transform.Find("head/m_head_frame/JiNengOK").gameObject;
                _jiNengOk.SetActive(false);
                skillTransform.gameObject.SetActive(false);
            }

            _bloodSlider = transform.Find("blood_slider").gameObject.GetComponent<UISprite>();
            _magicSlider = transform.Find("magic_slider").gameObject.GetComponent<UISprite>();

            // Starts idle: not performable and with the blood bar hidden.
            ShowSkillBtn(false);
            SetCanPerformSkill(false);
            _bloodSlider.gameObject.SetActive(false);
        }

        public void SetCanPerformSkill(bool can)
        {
            CanPerformSkill = can;
            if (can)
            {
                if (_skill != null)
                {
                    // Scale goes back to one before each pulse starts.
                    _skill.transform.localScale = Vector3.one;
                    // StartCoroutine cannot start on an inactive object, so the pulse only starts
                    // while the grid is active in the hierarchy.
                    if (gameObject.activeInHierarchy)
                    {
                        StartCoroutine(Public.Utils.ScalePingpong(_skill, 1, 0.1f, 1, 1.3f, 0.9f));
                    }
                }
                // A performable skill shows a full magic bar, which UpdateUi then leaves alone.
                MagicChange(1);
            }
            if (_effectCanPerform != null)
            {
                // Marker visibility follows the flag both ways, so passing false hides both
                // markers.
                _effectCanPerform.SetActive(CanPerformSkill);
            }
            if (_jiNengOk != null) _jiNengOk.SetActive(CanPerformSkill);
        }

        public void Dead()
        {
            UISprite headSprite = _head.GetComponent<UISprite>();
            View.ChangeSpriteGray(headSprite, headSprite.atlas, headSprite.spriteName, true);
            if (_effectCanPerform != null)
            {
                _effectCanPerform.SetActive(false);
            }
            if (_jiNengOk != null) _jiNengOk.SetActive(false);
            HpChange(0);
            MagicChange(0);
            ShowSkillBtn(false);

            // With the handlers removed, a dead army's head stays unclickable until Reset or
            // EnableClick attaches them again.
            if (UIEventListener.Get(_head).onClick != null)
            {
                UIEventListener.Get(_head).onClick -= OnClickHeroHead;
                UIEventListener.Get(_head).onPress -= OnPressHead;
            }
        }

        public void Reset()
        {
            ShowSkillBtn(false);
            SetCanPerformSkill(false);

            // Assigning null and then the handler, rather than using +=, keeps one copy of each
            // handler however often Reset runs.
            UIEventListener.Get(_head).onClick = null;
            UIEventListener.Get(_head).onPress = null;
            if (!_isBackup)
            {
                UIEventListener.Get(_head).onClick = OnClickHeroHead;
                UIEventListener.Get(_head).onPress = OnPressHead;
            }
        }

        public void EnableClick(bool enable)
        {
            // Detach, then assign, so repeated calls never stack handlers; passing false leaves
            // the head with none.
            if (UIEventListener.Get(_head).onClick != null)
            {
                UIEventListener.Get(_head).onClick -= OnClickHeroHead;
                UIEventListener.Get(_head).onPress -= OnPressHead;
            }

            if (enable)
            {
                UIEventListener.Get(_head).onClick = OnClickHeroHead;
                UIEventListener.Get(_head).onPress = OnPressHead;
            }
        }

        /// <summary>
        ///     初始化武将头像.
        /// </summary>
        /// <param name="army"></param>
        /// <param name="isBackup"></param>
        /// <param name="bp"></param>
        public void Init(Assets.Scripts.Battle.BattleLogic.Army army, bool isBackup, BattleUiPanel bp)
        {
            // Non-backup grids start hidden; backup grids keep their active state but lose the
            // magic bar.
            if (!isBackup)
            {
                gameObject.SetActive(false);
            }

            if (isBackup)
            {
                _magicSlider.gameObject.SetActive(false);
            }
            UILabel level = transform.Find("head/level").gameObject.GetComponent<UILabel>();
            level.text = army.Level.ToString();

            SetStars(army.Cfg.StarLevel);
            SetFrame(army.Cfg.Quality);

            _battleShiQiFullTeXiaoEvent = false;
            _yuanJunShiQi80PercentEvent = false;
            _battleUiPanel = bp;
            _isBackup = isBackup;
            _armyId = army.Id;

            var skillId = army.GetActiveSkillId();
            var skillCfg = SkillCfgs.Get(skillId) as ActiveSkillCfg;
            // A skill id of -1 is only logged; initialization continues.
            if (skillId == -1)
            {
                GameDebug.Log("--->BattlePanel.fillSkillGrid.Hero.ActiveSkillId = " + skillId + ", heroCfgID = " +army.Cfg.CfgId);
            }

            cfg.HeroModelCfg heroModelCfg = army.CfgModel;

            View.SetUISpriteName(_head, heroModelCfg.headAtlas, heroModelCfg.headSprite, false, false);
            HpChange(army.GetHpPercent());
            Battle.ActiveSkill activeSkill = army.GetActiveSkill();
            // Without an active skill the magic bar keeps its earlier fill.
            if (activeSkill != null)
            {
                MagicChange(activeSkill.GetCdPercent());
            }

            // Handlers are attached before Reset. In the SevVsSev battle type they are removed
            // again and the grid stays hidden.
            army.OnSkillCoolBegin += OnSkillCoolBegin;
            army.OnSkillCoolEnd += OnSkillCoolEnd;

            Reset();
            if (Singleton<Assets.Scripts.Battle.Battle>.Instance.MBattleType == Assets.Scripts.Battle.Battle.BattleType.SevVsSev)
            {
                gameObject.SetActive(false);

                army.OnSkillCoolBegin -= OnSkillCoolBegin;
                army.OnSkillCoolEnd -= OnSkillCoolEnd;
            }
        }

        public void UnInit()
        {
            if (_head != null && UIEventListener.Get(_head).onClick != null)
            {
                UIEventListener.Get(_head).onClick -= OnClickHeroHead;
                UIEventListener.Get(_head).onPress -= OnPressHead;
            }

            // The army is looked up by id again; if it is gone, its events are not detached here.
            var army = Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(_armyId);
            if (army != null)
            {
                army.OnSkillCoolBegin -= OnSkillCoolBegin;
                army.OnSkillCoolEnd -= OnSkillCoolEnd;
            }
        }

        /// <summary>
        /// A terrain click while target effects are showing acts like a head click and runs the
        /// skill if it can be performed.
        /// </summary>
        private void OnClickTerrain(GameObject go)
        {
            OnClickHeroHead(go);
        }

        private void RegistOnClickTerrain()
        {
            // Found by name on each call; without a SceneCollider nothing is registered.
            var sceneCollider = GameObject.Find("SceneCollider");
            if (sceneCollider != null)
            {
                var ul = UIEventListener.Get(sceneCollider);
                ul.onClick += OnClickTerrain;
            }
        }

        private void UnRegistOnClickTerrain()
        {
            var sceneCollider = GameObject.Find("SceneCollider");
            if (sceneCollider != null)
            {
                var uil = UIEventListener.Get(sceneCollider);
                if (uil.onClick != null)
                    uil.onClick -= OnClickTerrain;
            }
        }

        public void ShowSkillBtn(bool visible)
        {
        }

        /// <summary>
        ///     点击武将头像.
        /// </summary>
        private void OnClickHeroHead(GameObject go)
        {
            // Both the flag and the JiNengOk object are required, so a grid without an m_skill
            // child never runs a skill from here.
            if (CanPerformSkill && _jiNengOk != null)
            {
                _jiNengOk.SetActive(false);
                Singleton<Assets.Scripts.Battle.Battle>.Instance.RunSkill(_armyId);
            }
        }

        private void OnPressHead(GameObject go, bool state)
        {
            // The shared press marker is hidden first and moved onto this head only when the skill
            // can be performed.
            var jiNengDianJi = _battleUiPanel.JiNengDianJi;
            jiNengDianJi.SetActive(false);
            if (CanPerformSkill)
            {
                jiNengDianJi.transform.position = _head.transform.position;
                jiNengDianJi.SetActive(true);
            }
            HideSkillTargetEffect();
            if (_preBattleSkillGrid != null)
            {
                _preBattleSkillGrid.UnRegistOnClickTerrain();
                _preBattleSkillGrid.ShowSkillBtn(false);

                // Pressing the slot that already owns the effects toggles them off and returns,
                // whatever the press state is.
                if (_preBattleSkillGrid == this)
                {
                    _preBattleSkillGrid = null;
                    return;
                }
            }

            // Only a press-down shows the effects; a release stops after the clean-up above.
            if (state)
            {
                ShowSkillBtn(true);
                ShowSkillAllEffects();
            }
        }

        private void HideSkillTargetEffect()
        {
            UnRegistOnClickTerrain();
            _battleUiPanel.HideSkillSelectTargetEffects();
        }

        private void ShowSkillTargetEffect(long armyId)
        {
            var army = Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(armyId);
            if (army != null && army.GetActiveSkill() != null)
            {
                army.GetActiveSkill().ShowTargetsSelectEffects();
            }
        }

        private void OnSkillCoolBegin()
        {
            //当战斗时
            if (!_isBackup)
            {
                SetCanPerformSkill(false);
            }
        }

        private void OnSkillCoolEnd()
        {
            if (!_isBackup)
            {
                if (!_battleShiQiFullTeXiaoEvent)
                {
                    Singleton<GuideEvent>.Instance.BattleShiQiFullTeXiao();
                    _battleShiQiFullTeXiaoEvent = true;
                }

                var army = Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(_armyId);
                // A dead army's cool end does not make the slot performable.
                if (army != null && !army.IsDead())
                {
                    SetCanPerformSkill(true);
                }
            }
            else
            {
                if (!_yuanJunShiQi80PercentEvent)
                {
                    Singleton<GuideEvent>.Instance.YuanJunShiQi80Percent();
                    _yuanJunShiQi80PercentEvent = true;
                }
                // Backup slots drop their target effects when cooling ends.
                HideSkillTargetEffect();
            }
            // Tries the skill straight away; it only runs if CanPerformSkill was just set, so a
            // living non-backup slot fires as soon as its cooling ends.
            OnClickHeroHead(null);
        }

        private IEnumerator AutoRunSkill()
        {
            yield return new WaitForSeconds(.3f);
            OnClickHeroHead(null);
        }

        private void OnDestroy()
        {
            UnInit();
        }

        public void UpdateUi()
        {
            // While the slot is not performable and the battle has started, the magic bar follows
            // the cooldown percent of a fighting army.
            if (!CanPerformSkill && Singleton<Assets.Scripts.Battle.Battle>.Instance.IsStarted)
            {
                var army = Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(_armyId);
                var skill = army.GetActiveSkill();
                if (skill != null && army.IsBattle)
                {
                    MagicChange(skill.GetCdPercent());
                }
            }

            // The pressed slot rebuilds its target effects on each call by hiding and then showing
            // them.
            if (_preBattleSkillGrid == this)
            {
                HideSkillTargetEffect();
                ShowSkillAllEffects();
            }
        }

        private void ShowSkillAllEffects()
        {
            var army = Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(_armyId);
            if (army != null)
            {
                bool dead = army.IsDead();
                if (!dead)
                {
                    ShowSkillTargetEffect(_armyId);

                    // The slot is recorded and the terrain click registered only for a living
                    // army.
                    _preBattleSkillGrid = this;
                    RegistOnClickTerrain();
                }
            }
        }
        public static void ResetStaticData()
        {
            if (_preBattleSkillGrid != null)
            {
                // On the recorded slot, OnPressHead takes its toggle-off path, which hides the
                // effects and unregisters the terrain click.
                _preBattleSkillGrid.OnPressHead(_preBattleSkillGrid.gameObject, false);
                _preBattleSkillGrid = null;
            }
        }

        /// <summary>
        ///     血量变化
        /// </summary>
        public void HpChange(float percent)
        {
            // 1 fills the bar, as SetCanPerformSkill uses for a ready skill; 0 empties it, as in
            // Dead.
            _bloodSlider.fillAmount = percent;
        }

        /// <summary>
        ///     技能值变化
        /// </summary>
        public void MagicChange(float percent)
        {
            _magicSlider.fillAmount = percent;
        }
    }
}
