/*
 * Models one battle unit at runtime: its hit points, buffs, immunity counters, skills and a fixed
 * table of status objects that drive its per-frame behaviour. The constructor reads stats from
 * card config, Init sets hit points, and StartWork (reached through OnBattleStart) builds skills
 * and status objects and then picks the first status. After that, Tick advances buffs, skill
 * cooldowns, the normal skill and the current status each frame. Damage and healing build up in a
 * pending HpChange and reach Hp only when a CommitAndResetHpChange overload runs, which clamps,
 * handles death and logs. Skill phases go out as paired events (releaser first, then the target's
 * "Be" event), buff changes are queued on the Battle singleton as script commands, and drawing is
 * handed to an ArmyView3D.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using cfg;
using Assets.Scripts.Chapter;
using Assets.Scripts.BattleView;
using Assets.Scripts.Role;
using Assets.Scripts.BuZhen;
using System.Diagnostics;
using System.Linq;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.NetMsg.Battle.Msg;

namespace Assets.Scripts.Battle.BattleLogic
{
    /// <summary>
    /// Shared base for the HeroArmy and NpcArmy instances made by CreateArmy. The constructor is
    /// protected, so instances come only from that factory or from subclasses. A zero SoliderId
    /// marks a general that owns an active skill; a non-zero one marks a soldier.
    /// </summary>
    public class Army : ArmyBase
    {
        /// <summary>
        /// Payload for every skill lifecycle event. Each Perform* method builds one instance and
        /// hands that same object to both the releaser's and the target's handlers, so a change a
        /// handler makes to its fields is seen by the side raised after it.
        /// </summary>
        public class SkillEventArgs : EventArgs
        {
            public Army Releaser;

            public Army Target;

            public Skill Skill;

            public SkillEventArgs(Army releaser, Army target, Skill skill)
            {
                Releaser = releaser;
                Target = target;
                Skill = skill;
            }
        }

        /// <summary>
        /// Adds the hit-point delta passed to PerformEventActiveSkillEnd and
        /// PerformEventNormalSkillEnd, so end-of-skill handlers can react to the amount dealt.
        /// </summary>
        public class SkillEndEventArgs : SkillEventArgs
        {
            public int HpChange;

            public SkillEndEventArgs(Army releaser, Army target, Skill skill, int hpChange)
                : base(releaser, target, skill)
            {
                HpChange = hpChange;
            }
        }

        /// <summary>
        /// Used by the public OnSkillEventLastChangeHp and OnNormalEventLastChangeHp raisers, which
        /// callers outside this class drive. SplitResult starts as an empty list, so handlers can
        /// append to it without a null check.
        /// </summary>
        public class HpChangeLastEventArgs : SkillEventArgs
        {
            public int HpChange;

            public List<int> SplitResult;

            public HpChangeLastEventArgs(Army releaser, Army target, Skill skill, int hpChange)
                : base(releaser, target, skill)
            {
                HpChange = hpChange;
                SplitResult = new List<int>();
            }
        }

        public delegate void PerformSkillDelegate(object sender, SkillEventArgs args);

        public delegate void PerformSkillEndDelegate(object sender, SkillEndEventArgs args);

        public delegate void FinalDamageVerifyDelegate(object sender, SkillEventArgs args);

        /// <summary>
        /// Unlike the void event delegates, this one returns a vote. IsForbidBaoJi treats any true
        /// result as a veto.
        /// </summary>
        public delegate bool ForbidBaoJiDelegate(object sender, SkillEventArgs args);

        public delegate void SkillLastChangeHpDelegate(object sender, HpChangeLastEventArgs args);

        public delegate void NormalSkillLastChangeHpDelegate(object sender, HpChangeLastEventArgs args);

        /// <summary>
        /// These two back the single-cast fields IsImmuneNormalAttack and IsImmuneSkillAttack
        /// rather than events, so assigning one replaces any earlier answerer.
        /// </summary>
        public delegate bool AskImmuneNormalAttack();

        public delegate bool AskImmuneSkillAttack();

        /// <summary>
        /// One slot per status id 0..10, filled by InitArmyStatus. SwitchStatus uses the same bound
        /// of 11, so adding a status means growing this array and that check together.
        /// </summary>
        private readonly ArmyStatusBase[] _armyStatus = new ArmyStatusBase[11];
        private readonly List<Buff> _buffs = new List<Buff>();

        /// <summary>
        /// Kept only when SoliderId is still 0 while the constructor runs. When it is null,
        /// GetSkills falls back to the skills listed in the card config.
        /// </summary>
        private readonly GameServer.Proto.Protocol.BattleArmyInfo _armyInfo;

        public const float Angle = 10f;
        public Int3Delegate OnArmyHpChanged;

        public VoidDelegate OnSkillCoolBegin;

        public VoidDelegate OnSkillCoolEnd;

        public Army NormalTarget;

        protected NormalSkill NormalSkill;

        protected ActiveSkill Activeskill;

        /// <summary>
        /// Holds initial-cooldown changes from ChangeInitCdOnce until something reads
        /// InitCdChangeOnce, whose getter hands the sum back once and zeroes it.
        /// </summary>
        private float _initCdChangeOnce;

        /// <summary>
        /// Pending hit-point delta: negative values damage, positive values heal. It builds up
        /// through ChangeHp and DamageOrRecoverDirect and is applied and cleared by
        /// CommitAndResetHpChange.
        /// </summary>
        protected int HpChange;

        public Vector3 BirthPosition;
        public Quaternion BirthRotation;

        public bool BeAttacking;

        private float _moveSpeed;

        public AskImmuneNormalAttack IsImmuneNormalAttack;
        public AskImmuneSkillAttack IsImmuneSkillAttack;

        public float MoveColliderRadius;

        public float CollisionRadius;

        public Army MasterArmy;//主人

        public List<Army> _soldierList = new List<Army>();//小兵列表
        public List<Army> _soldierListDie = new List<Army>(); //死掉的小兵

        /// <summary>
        /// OnTickCheck waits for this to go false before it forces the switch into the
        /// active-attack status.
        /// </summary>
        public bool DoingAction;//做动作，包括移动，普攻，被击中，被晕， 被嘲讽，这样的动作

        public bool DoingActionActiveSkill;//做主动技能动作

        private readonly float _viewRange;
        private readonly float _normalAttackRange;

        /// <summary>
        /// Set by InitArmyView3D. Until then most view calls do nothing, and GetPosition logs an
        /// error and returns the origin.
        /// </summary>
        private ArmyView3D _ArmyView3D;

        /// <summary>
        /// 暂停
        /// </summary>
        private bool _pause;

        /// <summary>
        /// Buff config ids this army rejects outright: AddStatus returns 0 for any id found here.
        /// Only AddImmuneStatus adds to it in this class.
        /// </summary>
        protected HashSet<int> ImmuneStatus = new HashSet<int>();
        private Army _normalAttackingArmy;

        /// <summary>
        /// One counter per ImmuneType, 7 in all. AddImmuneState and DelImmuneState raise and lower
        /// it, so overlapping sources stack: two adds and one delete still leave the immunity
        /// active, and a delete at zero is ignored.
        /// </summary>
        protected int[] States = new int[7];

        /// <summary>
        /// Keyed by the generic type argument used at registration, not by the handler's runtime
        /// type. A handler stored through regisHandler&lt;T&gt; is found only by
        /// getHandlers&lt;T&gt; or containsHandler&lt;T&gt; with that same T.
        /// </summary>
        protected Dictionary<Type, HashSet<IHandler>> AllHandlers = new Dictionary<Type, HashSet<IHandler>>();

        /// <summary>
        /// Runs base.Init first, because every getValue call below reads the stats it sets up.
        /// CreatStatusSwitchContext runs before anything else so StatusSwitchContext is never null
        /// for the rest of the army's life. Hit points are not set here; Init does that.
        /// </summary>
        protected Army(GameServer.Proto.Protocol.BattleArmyInfo info, bool isAttacker, bool isBackup)
        {
            CreatStatusSwitchContext();
            // Stores the server info only when no soldier id has been set, so GetSkills and the
            // equipment and servant bonus methods read server data for generals and config data
            // otherwise.
            if (SoliderId == 0)
            {
                _armyInfo = info;
            }
            CardCfg cardCfg = CardsCfg.Get(info.CfgId);
            base.Init(info.Id, cardCfg, info.Lv,
                new CardBase.GetJiYiAdditionFun(RoleMgr.GetJiYiAddition),
                new CardBase.GetCombineHeroAdditionFun(RoleMgr.GetCombineHeroEffectAddtion));
            IsAttacker = isAttacker;
            IsHero = info.IsHero;
            PositionBuZhen = info.PositionBuZhen;
            ZhanFa = info.ZhanFa;
            IsAuto = info.Auto;
            IsBackup = isBackup;
            // The MoveSpeed setter also pushes the speed to the view, but no view is attached yet,
            // so here it only stores the value.
            MoveSpeed = getValue(ArmyPropertyType.Speed);
            ArmyUtils.ARMY_DATA armyData = ArmyUtils.GetArmyData(cardCfg.BattlePresetCfgId);
            MoveColliderRadius = armyData.MoveColliderRadius;
            CollisionRadius = armyData.fColliderRadius;
            _normalAttackRange = getValue(ArmyPropertyType.AtkDistance);
            _viewRange = _cfg.ViewRange;
            // A negative configured view range means unlimited. For example, float.MaxValue plus
            // the two radii squared overflows to +Infinity in GetTargetAtRange, so any finite
            // distance passes the check.
            if (_viewRange < 0f)
            {
                _viewRange = float.MaxValue;
            }
            Quality = info.Quality;
            NormalSkillId = cardCfg.NormalSkill;
            InitialPassiveSkillId = cardCfg.InitialPassiveSkill;
            Gender = _cfg.Gender;
            CfgModel = CfgGenericity<HeroModelCfg>.Get(cardCfg.ModelId);
            // On the guided first battle of type 0, specific chapter stages start some heroes with
            // extra initial cooldown progress.
            if (Main.Ins.IsOpenGuide && (int)Singleton<Battle>.Instance.MBattleType == 0)
            {
                HandleFirstBattleAddHeroShiQi();
            }
        }

        public event ForbidBaoJiDelegate HandlerForbidBaoJi;

        public event PerformSkillDelegate EventPerformSkillBefore;

        public event PerformSkillDelegate EventPerformSkillMiddle;

        public event PerformSkillDelegate EventPerformSkillAfter;

        public event PerformSkillDelegate EventBePerformSkillBefore;

        public event PerformSkillDelegate EventBePerformSkillMiddle;

        public event PerformSkillDelegate EventBePerformSkillAfter;

        public event FinalDamageVerifyDelegate EventFinalDamageVerify;

        public event PerformSkillDelegate EventArmyDie;

        public event PerformSkillDelegate EventArmyDodge;

        public event PerformSkillDelegate EventArmyBeDodge;

        public event PerformSkillDelegate EventArmyImmune;

        public event PerformSkillDelegate EventActiveSkillStart;

        public event PerformSkillDelegate EventBeActiveSkillStart;

        public event PerformSkillEndDelegate EventActiveSkillEnd;

        public event PerformSkillEndDelegate EventBeActiveSkillEnd;

        public event SkillLastChangeHpDelegate SkillEventLastChangeHp;

        public event NormalSkillLastChangeHpDelegate NormalSkillEventLastChangeHp;

        public event PerformSkillDelegate EventPerformNormalSkillBefore;

        public event PerformSkillDelegate EventPerformNormalSkillMiddle;

        public event PerformSkillDelegate EventPerformNormalSkillAfter;

        public event PerformSkillDelegate EventBePerformNormalSkillBefore;

        public event PerformSkillDelegate EventBePerformNormalSkillMiddle;

        public event PerformSkillDelegate EventBePerformNormalSkillAfter;

        public event PerformSkillDelegate EventPerformNormalSkillCrit;

        public event PerformSkillDelegate EventBePerformNormalSkillCrit;

        public event PerformSkillDelegate EventNormalSkillStart;

        public event PerformSkillDelegate EventBeNormalSkillStart;

        public event PerformSkillEndDelegate EventNormalSkillEnd;

        public event PerformSkillEndDelegate EventBeNormalSkillEnd;

        /// <summary>
        /// 军队状态切换器
        /// </summary>
        public ArmyStatusSwitchContext StatusSwitchContext { get; private set; }

        /// <summary>
        /// 当前状态
        /// </summary>
        public ArmyStatusBase CurrentStatus { get; private set; }

        /// <summary>
        /// Reads CurrentStatus without a null check, so it is valid only after StartWork (or some
        /// other SwitchStatus) has set a status.
        /// </summary>
        public int CurrentStatusInt
        {
            get { return CurrentStatus.StatusId; }
        }

        /// <summary>
        /// 创建状态切换器
        /// </summary>
        private void CreatStatusSwitchContext()
        {
            StatusSwitchContext = new ArmyStatusSwitchContext();
        }

        /// <summary>
        /// 初始化状态切换器
        /// </summary>
        private void InitStatusSwitchContext()
        {
            // Clears the flag that Tick raises when the active skill becomes ready. StartWork
            // calls this so each battle starts with no pending switch.
            StatusSwitchContext.ReadyToSwitch = false;
        }

        private void ReleaseStatusSwitchContext()
        {
            // Called from Destroy. It resets the flag but keeps the context object; only
            // DestroyStatusSwitchContext drops it.
            StatusSwitchContext.ReadyToSwitch = false;
        }

        /// <summary>
        /// 销毁状态切换器
        /// </summary>
        private void DestroyStatusSwitchContext()
        {
            StatusSwitchContext = null;
        }

        /// <summary>
        /// 初始化部队状态
        /// </summary>
        private void InitArmyStatus()
        {
            // Each slot's index is the status id that SwitchStatus takes, and slot 2 is also read
            // by GetNormalAttackingTarget. StartWork calls this, so each start builds new status
            // objects bound to this army.
            _armyStatus[0] = new ArmyStatusIdle(this);
            _armyStatus[1] = new ArmyStatusRun(this);
            _armyStatus[2] = new ArmyStatusNormalAttack(this);
            _armyStatus[3] = new ArmyStatusActiveAttack(this);
            _armyStatus[4] = new ArmyStatusDie(this);
            _armyStatus[5] = new ArmyStatusRush(this);
            _armyStatus[6] = new ArmyStatusBeSneer(this);
            _armyStatus[7] = new ArmyStatusBePoision(this);
            _armyStatus[8] = new ArmyStatusBeDizzy(this);
            _armyStatus[10] = new ArmyStatusBeStone(this);
            _armyStatus[9] = new ArmyStatusBeSilent(this);
        }

        /// <summary>
        /// 切换士兵状态
        /// statusId:状态类型
        /// target:目标
        /// </summary>
        public void SwitchStatus(int statusId, Army targetArmy)
        {
            // An out-of-range id only logs, and the current status stays running untouched.
            if (statusId < 0 || statusId >= 11)
            {
                GameDebug.LogError("status switch error. statusId = " + statusId);
                return;
            }

            // The old status is stopped before the new one plays, so a status's Stop always runs
            // before the next one's Play. On the first switch there is no status to stop.
            if (CurrentStatus != null)
            {
                CurrentStatus.Stop();
            }

            CurrentStatus = _armyStatus[statusId];
            // Play receives the target, which may be null, as when StartWork picks Idle.
            CurrentStatus.Play(targetArmy);
        }

        protected bool DirectionOk(Transform target)
        {
            // Always accepts. GetNormalAttackTarget still fetches the target's model transform
            // before calling this.
            return true;
        }

        public Army GetNormalAttackingTarget()
        {
            // Reads the target held by the normal-attack status object in slot 2. This is separate
            // from _normalAttackingArmy, which SetNormalAttackingTarget sets.
            return _armyStatus[2].TargetArmy;
        }

        //获得普通攻击目标
        public Army GetNormalAttackTarget()
        {
            // Only the single nearest enemy is tested against the normal attack range, so a
            // farther enemy is never returned even when the nearest one is out of reach.
            Army targetArmy = GetTargetAtRange(_normalAttackRange);
            if (targetArmy != null)
            {
                if (DirectionOk(targetArmy.GetBase3DModel().Transform))
                {
                    return targetArmy;
                }
                else
                {
                    return null;
                }
            }
            return targetArmy;
        }

        //目标是否在射程之内
        public bool InRange(Army target, float range)
        {
            // Compares squared distance against the range grown by both collision radii, which
            // avoids a square root. The test is strict: with range 2 and radii 0.5 each, an enemy
            // exactly 3 away is out here but in for IsAttackRange, which uses <=.
            Vector3 direction = target.GetPosition() - GetPosition();

            float val = range + target.CollisionRadius + CollisionRadius;
            if (direction.sqrMagnitude < val * val)
            {
                return true;
            }
            return false;
        }

        public Army GetVisibleTarget()
        {
            return GetTargetAtRange(_viewRange);
        }

        private Army GetTargetAtRange(float range)
        {
            // Asks Battle for the nearest enemy and accepts it only within range plus both
            // collision radii. For example, range 5 with radii 1 and 1 accepts a squared distance
            // up to 49.
            Army army = Singleton<Battle>.Instance.GetNearestEnemy(this);
            if (army != null)
            {
                float sqrDist = (army.GetPosition() - GetPosition()).sqrMagnitude;
                float val = range + army.CollisionRadius + CollisionRadius;
                val *= val;
                if (sqrDist <= val)
                {
                    return army;
                }
            }
            return null;
        }

        public Vector3 Position { get { return GetPosition(); } }

        public Vector3 GetPosition()
        {
            // Position comes from the view, not from logic state. Without a view this logs and
            // returns the origin, so range checks made before InitArmyView3D measure from (0,0,0).
            if (_ArmyView3D != null)
            {
                return _ArmyView3D.Position;
            }
            GameDebug.LogError("army GetPosition find error.  " + Id);
            return new Vector3(0, 0, 0);
        }

        public Transform GetTransform()
        {
            if (_ArmyView3D != null)
            {
                return _ArmyView3D.Transform;
            }
            GameDebug.LogError("army GetTransform find error.  " + Id);
            return null;
        }


        public bool IsForbidBaoJi(Army releaser, Army target, Skill skill)
        {
            // With no subscribers, crits are allowed.
            if (HandlerForbidBaoJi == null)
            {
                return false;
            }

            SkillEventArgs args = new SkillEventArgs(releaser, target, skill);
            // Walks each subscriber in order with the same args and stops at the first that
            // returns true, so later subscribers are not invoked once one vetoes.
            Delegate[] invocationList = HandlerForbidBaoJi.GetInvocationList();
            return invocationList.Cast<ForbidBaoJiDelegate>().Any((fun) =>
            {
               return fun.Invoke(this, args);
            });
        }

        /// <summary>
        /// 嘲讽我的人
        /// </summary>
        public Army SneerAttackedArmy { get; private set; }

        /// <summary>
        /// 中毒我的人
        /// </summary>
        public Army PoisionAttackedArmy { get; private set; }

        /// <summary>
        /// 沉默我的人
        /// </summary>
        public Army SilentAttackedArmy { get; private set; }

        /// <summary>
        /// 石化我的人
        /// </summary>
        public Army StoneAttackedArmy { get; private set; }

        /// <summary>
        /// 眩晕我的人
        /// </summary>
        public Army DizzyAttackedArmy { get; private set; }

        /// <summary>
        /// 快进cd恢复的百分比
        /// </summary>
        public int RecoverCdPercent { get; private set; }

        public HeroModelCfg CfgModel { get; private set; }

        public void AddRecoverCdPercent(int value)
        {
            // Accumulates with no bounds; the stored total is what callers read.
            RecoverCdPercent += value;
        }

        /// <summary>
        /// cd恢复速度  每 3s 增加多少秒
        /// </summary>
        public int CdRecoverSpeed { get; private set; }//每1s 恢复多少秒，为负数表示，恢复时间变慢

        public void AddCdRecoverSpeed(int value)
        {
            // The skill receives the running total, not the increment. For example, two calls of
            // +1 leave the skill set to 2.
            CdRecoverSpeed += value;
            Activeskill.ChangeCdRecoverSpeed(CdRecoverSpeed);
        }

        /// <summary>
        /// Read-once value: the getter returns the accumulated change and zeroes it. If
        /// ChangeInitCdOnce adds up to 3, the first read returns 3 and the next returns 0 until
        /// something adds again.
        /// </summary>
        public float InitCdChangeOnce
        {
            get
            {
                float _back = _initCdChangeOnce;
                _initCdChangeOnce = 0;
                return _back;
            }
            private set { _initCdChangeOnce = value; }
        } //技能进入冷却时间

        //技能冷却时间改变
        public void ChangeInitCdOnce(int value)
        {
            // The value is converted with PublicFun.Shiqi2Cd before it is added, so callers pass
            // the unconverted amount and the backing field holds cooldown units.
            InitCdChangeOnce += PublicFun.Shiqi2Cd(value);
        }

        //加cd
        public void ChangeCdAtNormal()
        {
            // Soldiers have no active skill, so for them this does nothing.
            if (Activeskill != null)
            {
                Activeskill.ChangeCurrentCoolCdFromCd(Consts.CdChangeValueAtNormal);
            }
        }

        /// <summary>
        /// 当前生命
        /// </summary>
        public int Hp { get; set; }

        /// <summary>
        /// 生命上限
        /// </summary>
        public int HpMax { get; set; }

        public bool IsBackup { get; private set; }

        public int PositionBuZhen { get; set; }

        public int ZhanFa { get; private set; }

        public bool IsHero { get; private set; }

        public bool IsAttacker { get; private set; }

        public bool IsAuto { get; private set; }


        public bool IsActiveSkillRuning { get; private set; }

        public int Quality { get; private set; }


        public bool IsBattle { get; set; }//这个上场吗
        

        public bool IsDead()
        {
            // Hp is 0 until Init runs, so an army counts as dead, and Tick skips it, until then.
            return Hp <= 0;
        }

        public bool IsEnemy(Army desArmy)
        {
            bool result = false;
            // Two armies are enemies exactly when their IsAttacker flags differ, which is a XOR of
            // the two flags.
            result = (IsAttacker && !desArmy.IsAttacker || (!IsAttacker && desArmy.IsAttacker));
            return result;
        }

        public int Gender { get; private set; }

        public float MoveSpeed
        {
            get { return _moveSpeed; }
            // Every assignment is forwarded to the view at once when one is attached;
            // UpdateMoveSpeed can push the stored value again later.
            set
            {
                _moveSpeed = value;
                UpdateMoveSpeed();
            }
        }

        public void UpdateMoveSpeed()
        {
            if (_ArmyView3D != null)
            {
                _ArmyView3D.UpdateMoveSpeed(_moveSpeed);
            }
        }

        public int NormalSkillId { get; private set; }

        public int InitialPassiveSkillId { get; private set; }

        /// <summary>
        /// Each On* raiser below fires its event with this army as sender and does nothing when
        /// there are no subscribers. They are virtual so subclasses can add behaviour around the
        /// raise.
        /// </summary>
        protected virtual void OnPerformSkillBefore(SkillEventArgs args)
        {
            if (EventPerformSkillBefore != null)
            {
                EventPerformSkillBefore(this, args);
            }
        }

        protected virtual void OnPerformSkillMiddle(SkillEventArgs args)
        {
            if (EventPerformSkillMiddle != null)
            {
                EventPerformSkillMiddle(this, args);
            }
        }

        protected virtual void OnPerformSkillAfter(SkillEventArgs args)
        {
            if (EventPerformSkillAfter != null)
            {
                EventPerformSkillAfter(this, args);
            }
        }

        protected virtual void OnBePerformSkillBefore(SkillEventArgs args)
        {
            if (EventBePerformSkillBefore != null)
            {
                EventBePerformSkillBefore(this, args);
            }
        }

        protected virtual void OnBePerformSkillMiddle(SkillEventArgs args)
        {
            if (EventBePerformSkillMiddle != null)
            {
                EventBePerformSkillMiddle(this, args);
            }
        }

        protected virtual void OnBePerformSkillAfter(SkillEventArgs args)
        {
            if (EventBePerformSkillAfter != null)
            {
                EventBePerformSkillAfter(this, args);
            }
        }

        protected virtual void OnEventFinalDamageVerify(SkillEventArgs args)
        {
            if (EventFinalDamageVerify != null)
            {
                EventFinalDamageVerify(this, args);
            }
        }

        protected virtual void OnArmyDie(SkillEventArgs args)
        {
            if (EventArmyDie != null)
            {
                EventArmyDie(this, args);
            }
        }

        protected virtual void OnArmyDodge(SkillEventArgs args)
        {
            if (EventArmyDodge != null)
            {
                EventArmyDodge(this, args);
            }
        }

        protected virtual void OnArmyBeDodge(SkillEventArgs args)
        {
            if (EventArmyBeDodge != null)
            {
                EventArmyBeDodge(this, args);
            }
        }

        protected virtual void OnArmyImmune(SkillEventArgs args)
        {
            if (EventArmyImmune != null)
            {
                EventArmyImmune(this, args);
            }
        }

        protected virtual void OnEventActiveSkillStart(SkillEventArgs args)
        {
            if (EventActiveSkillStart != null)
            {
                EventActiveSkillStart(this, args);
            }
        }

        protected virtual void OnEventBeActiveSkillStart(SkillEventArgs args)
        {
            if (EventBeActiveSkillStart != null)
            {
                EventBeActiveSkillStart(this, args);
            }
        }

        protected virtual void OnEventActiveSkillEnd(SkillEndEventArgs args)
        {
            if (EventActiveSkillEnd != null)
            {
                EventActiveSkillEnd(this, args);
            }
        }

        protected virtual void OnEventBeActiveSkillEnd(SkillEndEventArgs args)
        {
            if (EventBeActiveSkillEnd != null)
            {
                EventBeActiveSkillEnd(this, args);
            }
        }

        /// <summary>
        /// Public, unlike most raisers, so skill code outside this class can fire the final
        /// hit-point event on the army it targets.
        /// </summary>
        public virtual void OnSkillEventLastChangeHp(HpChangeLastEventArgs args)
        {
            if (SkillEventLastChangeHp != null)
            {
                SkillEventLastChangeHp(this, args);
            }
        }

        public virtual void OnNormalEventLastChangeHp(HpChangeLastEventArgs args)
        {
            if (NormalSkillEventLastChangeHp != null)
            {
                NormalSkillEventLastChangeHp(this, args);
            }
        }

        /// <summary>
        /// Acts on the releaser and target passed in, not on this instance. The releaser is raised
        /// first and is not null-checked; a null target just skips the target's "Be" event. The
        /// other Perform* skill methods follow the same pattern.
        /// </summary>
        public void PerformActiveSkillMiddle(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnPerformSkillMiddle(args);
            if (target != null)
            {
                target.OnBePerformSkillMiddle(args);
            }
        }

        public void PerformActiveSkillAfter(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnPerformSkillAfter(args);
            if (target != null)
            {
                target.OnBePerformSkillAfter(args);
            }
        }

        public void PerformActiveSkillBefore(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnPerformSkillBefore(args);
            if (target != null)
            {
                target.OnBePerformSkillBefore(args);
            }
        }

        public void PerformArmyDie(Army releaser, Army target, Skill skill)
        {
            // Handles death only when the target passed in is this army, so a null target returns
            // at once.
            if ((target == null) || (target.Id != Id))
            {
                return;
            }
            // Moves to the die status first, then asks the view manager to retreat this army's
            // model by Id, and only then raises EventArmyDie on it.
            SwitchStatus((int)ArmyStatus.Die, null);
            Singleton<ArmyView3DMgr>.Instance.Retreat(Id);
            var args = new SkillEventArgs(releaser, target, skill);
            target.OnArmyDie(args);
        }

        /// <summary>
        /// Neither argument is null-checked. The dodger's EventArmyDodge fires before the
        /// releaser's EventArmyBeDodge, and both receive the same args.
        /// </summary>
        public void PerformArmyDodge(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            target.OnArmyDodge(args);
            releaser.OnArmyBeDodge(args);
        }

        /// <summary>
        /// Only the immune target is notified; the releaser gets no counterpart event.
        /// </summary>
        public void PerformArmyImmune(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            target.OnArmyImmune(args);
        }

        public void PerformEventActiveSkillStart(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnEventActiveSkillStart(args);
            if (target != null)
            {
                target.OnEventBeActiveSkillStart(args);
            }
        }

        public void PerformEventActiveSkillEnd(Army releaser, Army target, Skill skill, int hpChange)
        {
            var args = new SkillEndEventArgs(releaser, target, skill, hpChange);
            releaser.OnEventActiveSkillEnd(args);
            if (target != null)
            {
                target.OnEventBeActiveSkillEnd(args);
            }
        }

        protected virtual void OnPerformNormalSkillBefore(SkillEventArgs args)
        {
            if (EventPerformNormalSkillBefore != null)
            {
                EventPerformNormalSkillBefore(this, args);
            }
        }

        protected virtual void OnPerformNormalSkillMiddle(SkillEventArgs args)
        {
            if (EventPerformNormalSkillMiddle != null)
            {
                EventPerformNormalSkillMiddle(this, args);
            }
        }

        protected virtual void OnPerformNormalSkillAfter(SkillEventArgs args)
        {
            if (EventPerformNormalSkillAfter != null)
            {
                EventPerformNormalSkillAfter(this, args);
            }
        }

        protected virtual void OnBePerformNormalSkillBefore(SkillEventArgs args)
        {
            if (EventBePerformNormalSkillBefore != null)
            {
                EventBePerformNormalSkillBefore(this, args);
            }
        }

        protected virtual void OnBePerformNormalSkillMiddle(SkillEventArgs args)
        {
            if (EventBePerformNormalSkillMiddle != null)
            {
                EventBePerformNormalSkillMiddle(this, args);
            }
        }

        protected virtual void OnBePerformNormalSkillAfter(SkillEventArgs args)
        {
            if (EventBePerformNormalSkillAfter != null)
            {
                EventBePerformNormalSkillAfter(this, args);
            }
        }

        protected virtual void OnPerformNormalSkillCrit(SkillEventArgs args)
        {
            if (EventPerformNormalSkillCrit != null)
            {
                EventPerformNormalSkillCrit(this, args);
            }
        }

        protected virtual void OnBePerformNormalSkillCrit(SkillEventArgs args)
        {
            if (EventBePerformNormalSkillCrit != null)
            {
                EventBePerformNormalSkillCrit(this, args);
            }
        }

        protected virtual void OnEventNormalSkillStart(SkillEventArgs args)
        {
            if (EventNormalSkillStart != null)
            {
                EventNormalSkillStart(this, args);
            }
        }

        protected virtual void OnEventBeNormalSkillStart(SkillEventArgs args)
        {
            if (EventBeNormalSkillStart != null)
            {
                EventBeNormalSkillStart(this, args);
            }
        }

        protected virtual void OnEventNormalSkillEnd(SkillEndEventArgs args)
        {
            if (EventNormalSkillEnd != null)
            {
                EventNormalSkillEnd(this, args);
            }
        }

        protected virtual void OnEventBeNormalSkillEnd(SkillEndEventArgs args)
        {
            if (EventBeNormalSkillEnd != null)
            {
                EventBeNormalSkillEnd(this, args);
            }
        }

        public void PerformNormalSkillBefore(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnPerformNormalSkillBefore(args);
            if (target != null)
            {
                target.OnBePerformNormalSkillBefore(args);
            }
        }

        public void PerformNormalSkillMiddle(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnPerformNormalSkillMiddle(args);
            if (target != null)
            {
                target.OnBePerformNormalSkillMiddle(args);
            }
        }

        public void PerformNormalSkillAfter(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnPerformNormalSkillAfter(args);
            if (target != null)
            {
                target.OnBePerformNormalSkillAfter(args);
            }
        }

        public void PerformNormalSkillCrit(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnPerformNormalSkillCrit(args);
            if (target != null)
            {
                target.OnBePerformNormalSkillCrit(args);
            }
        }

        public void PerformEventNormalSkillStart(Army releaser, Army target, Skill skill)
        {
            var args = new SkillEventArgs(releaser, target, skill);
            releaser.OnEventNormalSkillStart(args);
            if (target != null)
            {
                target.OnEventBeNormalSkillStart(args);
            }
        }

        public void PerformEventNormalSkillEnd(Army releaser, Army target, Skill skill, int hpChange)
        {
            var args = new SkillEndEventArgs(releaser, target, skill, hpChange);
            releaser.OnEventNormalSkillEnd(args);
            if (target != null)
            {
                target.OnEventBeNormalSkillEnd(args);
            }
        }

        public void ChangeHp(int change)
        {
            // Only builds up the pending delta; Hp is unchanged until a commit. For example,
            // ChangeHp(-40) then ChangeHp(-10) leaves -50 pending.
            HpChange += change;
        }

        public int GetHpChange()
        {
            return HpChange;
        }

        /// <summary>
        /// 修正伤害当前的值  例如：无视敌方士气值，再次修正
        /// </summary>
        /// <param name="newChange"></param>
        public void AdjustHpChange(int newChange)
        {
            // Replaces the whole pending delta, so anything added earlier by ChangeHp is lost.
            HpChange = newChange;
        }

        /// <summary>
        /// gm杀死
        /// </summary>
        public void GmKill()
        {
            // Hp is zeroed directly without going through a commit, so the pending HpChange is
            // left as it was.
            Hp = 0;

            PerformArmyDie(this, null, null);
            Singleton<Battle>.Instance.OnArmyDie(this);
        }

        public void ResetHpChange()
        {
            // Drops pending damage or healing without applying it.
            HpChange = 0;
        }

        /// <summary>
        /// Applies the given amount instead of the pending one, yet still zeroes HpChange, so
        /// anything built up through ChangeHp is discarded. The return value is the Hp actually
        /// changed after scaling and clamping.
        /// </summary>
        public int CommitAndResetHpChange(Army releaserArmy, bool normalDamage, Army targetArmy, Skill skill, int currentHpChange)
        {
            var change = CommitAndGetHpChange(releaserArmy, currentHpChange, targetArmy, skill);
            HpChange = 0;

            SkillLog.LogDamage(releaserArmy, targetArmy, normalDamage, change);
            return change;
        }

        /// <summary>
        /// Applies and clears the pending HpChange, then logs the actual change. The normalDamage
        /// flag is used only for the log.
        /// </summary>
        public int CommitAndResetHpChange(Army releaserArmy, bool normalDamage, Army targetArmy, Skill skill)
        {
            var change = CommitAndGetHpChange(releaserArmy, HpChange, targetArmy, skill);
            HpChange = 0;

            SkillLog.LogDamage(releaserArmy, targetArmy, normalDamage, change);
            return change;
        }

        private int CommitAndGetHpChange(Army releaserArmy, int currentHpChange, Army targetArmy, Skill skill)
        {
            // A living soldier releaser scales the change by its config's SoldierAttackScale. A
            // general, a dead releaser or no releaser leaves it at 1.
            var param = 1f;
            if (releaserArmy == null || releaserArmy.IsDead())
            {
                param = 1f;
            }
            else if (releaserArmy.SoliderId != 0)
            {
                param = releaserArmy.Cfg.SoldierAttackScale;
            }
            // The int cast truncates toward zero. For example, -101 scaled by 0.5 is -50.5, which
            // becomes -50.
            currentHpChange = (int)(currentHpChange * param);
            if (currentHpChange < 0)
            {
                DamageCalcUtils.AdjustMinDamage(true, currentHpChange);
            }
            var tmpHp = Hp;
            Hp += currentHpChange;
            // Clamping: with Hp 30 and a change of -50, Hp reaches -20, is set to 0, the death
            // path runs, and -30 is returned. With Hp 90 of 100 and +30, Hp is capped at 100 and
            // 10 is returned.
            if (Hp <= 0)
            {
                Hp = 0;
                PerformArmyDie(releaserArmy, targetArmy, skill);
                Singleton<Battle>.Instance.OnArmyDie(this);
            }
            else if (Hp > HpMax)
            {
                Hp = HpMax;
            }
            // Returns the real delta after clamping, not the requested one, which is the number
            // callers log and display.
            return (Hp - tmpHp);
        }

        public int GetImmuneState(ImmuneType type)
        {
            // Returns the stack count, not a bool, so a value above 0 means immune.
            return States[(int)type];
        }

        public string GetImmuneStateStr()
        {
            // Debug text listing each of the 7 immunity types as true when its counter is above
            // zero.
            string _back = string.Empty;
            for (int i = 0; i < 7; i++)
            {
                _back += string.Format("\n{0}: {1}", (ImmuneType)i, States[i] > 0 ? "true" : "false  ");
            }
            return _back;
        }

        public void AddImmuneState(ImmuneType type)
        {
            States[(int)type]++;
        }

        public void DelImmuneState(ImmuneType type)
        {
            if (States[(int)type] > 0)
            {
                States[(int)type]--;
            }
        }

        public void RunActiveSkill()
        {
            if (Activeskill != null)
            {
                // Fires only when the cooldown reports ready, and passes no explicit target.
                if (Activeskill.IsReady())
                {
                    Activeskill.Run(null);
                }
            }
        }

        public void FinishedActiveSkill()
        {
        }

        public void AddImmuneStatus(int statusId)
        {
            ImmuneStatus.Add(statusId);
        }

        public int AddStatus(Army releaser, SkillBuffCfg skillbuffCfg)
        {
            // Logged before the immunity check, so rejected attempts also show up in the skill
            // log.
            SkillLog.LogBuff(releaser, this, skillbuffCfg.CfgId);
            var skillBuffId = skillbuffCfg.CfgId;
            if (ImmuneStatus.Contains(skillBuffId))
            {
                return 0;
            }
            bool add = true;
            Buff buff = null;
            // Only the first existing buff of the same series is considered. Either it is marked
            // for replacement by the new one, or its end time is refreshed and no new buff is
            // added, in which case this method returns 0.
            foreach (Buff item in _buffs)
            {
                if (item.IsTheSameSerial(skillBuffId))
                {
                    if (item.CanReplaceTo(skillBuffId))
                    {
                        buff = item;
                    }
                    else
                    {
                        // The end time is recomputed from the buff's own start moment plus the new
                        // config's Duration, which restarts its length rather than adding to the
                        // time left.
                        item.EndTime = item.BuffMoment + skillbuffCfg.Duration; //是否刷新，buff当前持续时间
                        ContinueEffectStatus continueEffect = new ContinueEffectStatus()
                        {
                            TargetArmyId = Id,
                            StatusId = skillBuffId,
                            BuffId = item.BuffId
                        };
                        Singleton<Battle>.Instance.AddScript((int)Command.ContinueEffectStatus, continueEffect);
                        add = false;
                    }
                    break;
                }
            }
            // The replaced buff is taken off the list and detached before the removal command is
            // queued and the buff destroyed. Its CfgId goes into the command because the view
            // tracks statuses by config id.
            if (buff != null)
            {
                _buffs.Remove(buff);
                buff.Dettach(this);

                RemoveEffectStatus removeEffect = new RemoveEffectStatus()
                {
                    ArmyId = Id,
                    StatusId = buff.CfgId
                };
                Singleton<Battle>.Instance.AddScript((int)Command.RemoveEffectStatus, removeEffect);
                buff.Destroy();
                buff = null;
            }
            int id = 0;
            // A new buff is attached with the releaser as source. Its BuffId is returned and sent
            // with the AddEffectStatus command, so callers can later find it through GetBuff.
            if (add)
            {
                var newBuff = new Buff(skillbuffCfg);
                newBuff.Attach(releaser, this);
                _buffs.Add(newBuff);
                id = newBuff.BuffId;
                AddEffectStatus addEffectStatus = new AddEffectStatus()
                {
                    TargetArmyId = Id,
                    StatusId = skillBuffId,
                    BuffId = id
                };
                Singleton<Battle>.Instance.AddScript((int)Command.AddEffectStatus, addEffectStatus);
            }
            return id;
        }

        public int GetActiveSkillId()
        {
            // Returns -1 when there is no active skill, which is the case for every soldier.
            return Activeskill != null ? Activeskill.CfgId : -1;
        }

        public NormalSkill GetNormalSkill()
        {
            return NormalSkill;
        }

        //武将有技能，小兵没有
        public ActiveSkill GetActiveSkill()
        {
            // Soldiers always get null here, even though InitSkills never creates an active skill
            // for them anyway.
            if (SoliderId == 0)
            {
                return Activeskill;
            }
            return null;
        }

        public bool HaveStatusOfId(int id)
        {
            // Matches on config id, while GetBuff and GetBuffEffects match on the per-instance
            // BuffId.
            return _buffs.Any((buff) => buff.CfgId == id);
        }

        public Buff GetBuff(int buffId)
        {
            foreach (Buff buff in _buffs)
            {
                if (buff.BuffId == buffId)
                {
                    return buff;
                }
            }
            return null;
        }

        public List<IEffect> GetBuffEffects(int buffId)
        {
            // Returns a new list, empty when no buff has that instance id, so callers can change
            // it freely.
            var _back = new List<IEffect>();
            foreach (Buff buff in _buffs)
            {
                if (buff.BuffId == buffId)
                {
                    _back.AddRange(buff.GetBuffEffects());
                }
            }
            return _back;
        }

        /// <summary>
        /// 是否有buff
        /// </summary>
        public bool HaveBuff()
        {
            // Checks only the Buff category; debuffs and any other types are not counted.
            return _buffs.Any((buff) => buff.Type == BuffType.Buff);
        }

        /// <summary>
        /// 是否有debuff
        /// </summary>
        public bool HaveDebuff()
        {
            return _buffs.Any((buff) => buff.Type == BuffType.Debuff);
        }

        private void HandleFirstBattleAddHeroShiQi()
        {
            // Works only in chapter battles. The two stage ids separate starters from backups: on
            // one stage non-backup heroes gain initial cooldown, on the other backups do.
            var ctx = Singleton<BattleMgr>.Instance.Context;
            if (ctx.Type == BattleContext.BattleType.Chapter)
            {
                var data = (ChapterBattleContext)ctx.UserData;
                if (data.StageId == 1000 && !IsBackup)
                {
                    ChangeInitCdOnce((int)Consts.FirstBattleHeroAddShiQi);
                }
                if (data.StageId == 1001 && IsBackup)
                {
                    ChangeInitCdOnce((int)Consts.FirstBattleHeroAsbackupAddShiQi);
                }
            }
        }

        public void Destroy()
        {
            // Detaches and destroys each buff without queuing RemoveEffectStatus commands, unlike
            // TickBuffs and AddStatus, so the view gets no removal messages from this path.
            foreach (var item in _buffs)
            {
                item.Dettach(this);
                item.Destroy();
            }
            _buffs.Clear();
            AllHandlers.Clear();
            ReleaseStatusSwitchContext();
        }

        public void Init()
        {
            // Sets full hit points from the computed HpMax stat. Until this runs Hp is 0 and
            // IsDead is true.
            var initHp = (int)getValue(ArmyPropertyType.HpMax);
            HpMax = initHp;
            Hp = HpMax;

            // For soldiers, the base value of both the HpMax and Hp stats is overwritten with the
            // scaled figure, and their fixed and percent bonuses are cleared, so later getValue
            // reads agree. For example, 1000 with SoldierHpScale 0.3 gives 300 for both.
            if (SoliderId != 0)
            {
                int initHp2 = (int)(initHp * Cfg.SoldierHpScale);
                int hp = (int)ArmyPropertyType.HpMax;
                BaseValue[hp] = initHp2;
                FixedAdd[hp] = 0f;
                PercentAdd[hp] = 0f;
                int hp2 = (int)ArmyPropertyType.Hp;
                BaseValue[hp2] = initHp2;
                FixedAdd[hp2] = 0f;
                PercentAdd[hp2] = 0f;

                Hp = initHp2;
                HpMax = initHp2;
            }
        }

        /// <summary>
        /// Zero marks a general. Checks throughout this class use any non-zero value to pick
        /// soldier behaviour: no active skill, scaled hit points and scaled attack.
        /// </summary>
        public int SoliderId { get; set; }

        //添加小兵
        public void AddSoldier(Army army) 
        {
            _soldierList.Add(army);
        }

        public void RefreshHpMax()
        {
            // Also refills Hp to the new maximum, so any damage already taken is erased.
            HpMax = (int)getValue(ArmyPropertyType.HpMax);
            Hp = HpMax;
        }

        /// <summary>
        /// 初始化技能
        /// </summary>
        /// 
        private void InitNormalSkill()
        {
            // Every army, soldier or general, gets a normal skill. Tick uses it without a null
            // check, so this must run (through StartWork) before the first Tick.
            NormalSkill = new NormalSkill(NormalSkillId, this);
        }

        private void InitInitialPassiveSkill()
        {
            var skillCfg = SkillCfgs.Get(InitialPassiveSkillId);
            // Ids whose config is not a passive skill are silently ignored here.
            if (skillCfg != null && skillCfg is PassiveSkillCfg)
            {
                AttachPassiveSkillEffects(skillCfg);
            }
        }

        //初始化主动和被动技能
        private void InitActiveAndPassiveSkills()
        {
            List<int> skills = GetSkills();
            if (skills != null)
            {
                // Passive skills apply their buffs at once. If the list holds several active skill
                // ids, the last one replaces the earlier ones, since only one ActiveSkill field
                // exists.
                foreach (int id in skills)
                {
                    var skillCfg = SkillCfgs.Get(id);
                    if (skillCfg is PassiveSkillCfg)
                    {
                        AttachPassiveSkillEffects(skillCfg);
                    }
                    else if (skillCfg is ActiveSkillCfg)
                    {
                        Activeskill = new ActiveSkill(skillCfg.CfgId, this);
                    }
                }
            }
        }

        private void InitSkills()
        {
            // The normal skill and the initial passive are set up for every army, while skills
            // from the skill list, including the active skill, are set up only for generals.
            InitNormalSkill();

            InitInitialPassiveSkill();

            if (SoliderId == 0)
            {
                InitActiveAndPassiveSkills();
            }
        }

        //挂载被动技能效果
        private void AttachPassiveSkillEffects(SkillCfg skillCfg)
        {
            foreach (SkillBuffCfg skillBuffCfg in skillCfg.SkillBuffs)
            {
                BetterList<Army> validTarget = new BetterList<Army>();
                // First picks targets by the buff's Condition with this army as reference.
                Battle.SelectValidTarget(skillBuffCfg.Condition, this, ref validTarget);
                // When the buff has a target range and the first pass found exactly one army, the
                // selection is rebuilt around that army using SecondCondition. For example, this
                // could be one anchor unit grown to the units in range of it.
                if (skillBuffCfg.TargetRange.RangeType != SkillRangeType.None && validTarget.size == 1)
                {
                    Army target = validTarget[0];
                    Battle.SelectValidTargetEx(skillBuffCfg.SecondCondition, skillBuffCfg.TargetRange, target, ref validTarget, this);
                }
                foreach (Army item in validTarget)
                {
                    // Each chosen army receives the buff with this army as releaser, so immunity
                    // and series replacement rules in AddStatus apply per target.
                    item.AddStatus(this, skillBuffCfg);
                }
            }
        }

        //战法特权添加装备技能效果
        private void AddEquipPrivilegeSkillEffects()
        {
            // Privilege skill ids come from the formation manager by this army's Id. Passive ones
            // add their buffs to this army only, and any other kind is logged as an error.
            IEnumerable<int> privlidges = Singleton<FormationMgr>.Instance.GetPrivilege(Id);
            foreach (int item in privlidges)
            {
                var skillCfg = SkillCfgs.Get(item);
                if (skillCfg is PassiveSkillCfg)
                {
                    foreach (SkillBuffCfg skillBuffCfg in skillCfg.SkillBuffs)
                    {
                        AddStatus(this, skillBuffCfg);
                    }
                } 
                else
                {
                    UnityEngine.Debug.LogError("id: " + Id + ", EquipSkillId: " + item + ",  ActiveSkillCfg : " + item);
                }
            }
        }

        public void ChangeProperty(ArmyPropertyType propertyType, float propertyValue)
        {
            // Core combat stats change by percentage, and every other property type changes by a
            // fixed amount.
            switch (propertyType)
            {
                case ArmyPropertyType.Atk:
                case ArmyPropertyType.Def:
                case ArmyPropertyType.Hp:
                case ArmyPropertyType.AtkDistance:
                case ArmyPropertyType.AtkSpeed:
                case ArmyPropertyType.Speed:
                case ArmyPropertyType.HpMax:
                {
                    addPercent(propertyType, propertyValue);
                    // A speed change also queues a SpeedChanged command carrying the recomputed
                    // speed, so the view can follow without reading logic state.
                    if (propertyType == ArmyPropertyType.Speed)
                    {
                        SpeedChanged speedMsg = new SpeedChanged()
                        {
                            ArmyId = Id,
                            Speed = (float)getValue(ArmyPropertyType.Speed)
                        };
                        Singleton<Battle>.Instance.AddScript((int)Command.SpeedChanged, speedMsg);
                    }
                }
                break;
                default:
                    {
                        addFixed(propertyType, propertyValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// 加血的时候揭露战斗伤害数值
        /// </summary>
        public void ChangeHpAndShowHp(Army releaser, Skill skill, bool isNormalAttack, int value)
        {
            // The value is added to the pending delta and committed at once, so any damage already
            // pending is applied and shown in the same number. The logged normalDamage flag is
            // always false on this path.
            ChangeHp(value);
            var change = CommitAndResetHpChange(releaser, false, this, skill);
            // Shows the actual clamped change. For example, healing 50 at 90 of 100 shows 10.
            Singleton<Assets.Scripts.BattleView.BattleMgr>.Instance.ShowHpChanged(Id, change, null, false);
        }

        public static Army CreateArmy(GameServer.Proto.Protocol.BattleArmyInfo info, bool isAttacker, bool isBackup = false)
        {
            // The IsHero flag from the server info decides the concrete subclass. isBackup
            // defaults to false for armies placed at the start.
            if (info.IsHero)
            {
                return new HeroArmy(info, isAttacker, isBackup);
            }
            return new NpcArmy(info, isAttacker, isBackup);
        }

        public float GetHpPercent()
        {
            // Float division gives 0..1 while 0 <= Hp <= HpMax. With HpMax 0, as before Init, the
            // result is NaN or infinity.
            float _back = ((float)Hp)/((float)HpMax);
            return _back;
        }

        /// <summary>
        /// 嘲讽         0 没机会伤害例
        /// </summary>
        /// <param name="releaser"></param>
        public void Sneer(Army releaser)
        {
            // Only records who applied the effect. Nothing here switches status or sets a
            // duration, and the other four setters below work the same way.
            SneerAttackedArmy = releaser;
        }

        /// <summary>
        /// 中毒         1 掉血
        /// </summary>
        /// <param name="releaser"></param>
        public void Poision(Army releaser)
        {
            PoisionAttackedArmy = releaser;
        }

        /// <summary>
        /// 眩晕         2 震驻
        /// </summary>
        /// <param name="releaser"></param>
        public void Dizzy(Army releaser)
        {
            DizzyAttackedArmy = releaser;
        }

        /// <summary>
        /// 石化         3   石化
        /// </summary>
        /// <param name="releaser"></param>
        public void Stone(Army releaser)
        {
            StoneAttackedArmy = releaser;
        }

        /// <summary>
        /// 沉默         5  沉默
        /// </summary>
        /// <param name="releaser"></param>
        public void Silent(Army releaser)
        {
            SilentAttackedArmy = releaser;
        }

        public List<T> getHandlers<T>() where T : IHandler
        {
            Type key = typeof(T);

            // Returns a new list, so callers can register or unregister handlers while walking it.
            // Each stored IHandler is cast back to T, which works because storage is keyed by that
            // same T.
            List<T> handlerList = new List<T>(1);
            HashSet<IHandler> handlers = null;
            if (AllHandlers.TryGetValue(key, out handlers))
            {
                foreach (T item in handlers)
                {
                    handlerList.Add(item);
                }
            }
            return handlerList;
        }

        public bool containsHandler<T>() where T : IHandler
        {
            Type key = typeof(T);
            HashSet<IHandler> handlers = null;
            // Also false when an entry for T exists but its set is empty.
            if (!AllHandlers.TryGetValue(key, out handlers))
            {
                return false;
            }
            return handlers.Count > 0;
        }

        /// <summary>
        /// 战斗开始触发
        /// </summary>
        public void OnBattleStart()
        {
            StartWork();
        }

        public void StartWork()
        {
            // The order matters: the switch flag is reset, skills are built (needing the final
            // SoliderId), then the status table, then the active skill's cooldown, and only then
            // is the first status chosen.
            InitStatusSwitchContext();
            InitSkills();
            InitArmyStatus();
            if (Activeskill != null)
            {
                Activeskill.InitCd();
            }

            // Searches within the view range. If an enemy is visible, backups start in the run
            // status and others in the rush status toward it; otherwise the army idles.
            Army visibleTarget = GetVisibleTarget();
            if (visibleTarget != null)
            {
                if (IsBackup)
                {
                    SwitchStatus((int)ArmyStatus.Run, visibleTarget);
                }
                else
                {
                    SwitchStatus((int)ArmyStatus.Rush, visibleTarget);
                }
            }
            else
            {
                SwitchStatus((int)ArmyStatus.Idle, null);
            }
        }

        public void regisHandler<T>(T handler) where T : IHandler
        {
            Type key = typeof(T);
            HashSet<IHandler> handlers = null;
            // Creates the set for T on first use. The HashSet ignores a handler already registered
            // under the same T.
            if (!AllHandlers.TryGetValue(key, out handlers))
            {
                handlers = new HashSet<IHandler>();
                AllHandlers.Add(key, handlers);
            }
            handlers.Add(handler);
        }

        public virtual void Tick(float time)
        {
            // Dead or benched armies do nothing at all, not even buff expiry.
            if (IsDead())
            {
                return;
            }
            if (!IsBattle)
            {
                return;
            }
            // Buffs tick first, so an expired buff's effects are gone before the skills and status
            // act this frame.
            TickBuffs(time);

            if (SoliderId == 0 && Activeskill != null) 
            {
                Activeskill.Tick(time);
                if (Activeskill.IsReady())
                {
                    // When the active skill is ready, the switch flag is raised only for armies
                    // whose side differs from Battle's SelfIsAttacker, and for backups.
                    if (IsAttacker != Singleton<Battle>.Instance.SelfIsAttacker || IsBackup)
                    {
                        StatusSwitchContext.ReadyToSwitch = true;
                    }
                }
            }

            NormalSkill.Tick(time);

            //暂停战斗
            if (!_pause)
            {
                CurrentStatus.Tick(time);
            }
            else
            {
                if (CurrentStatus.StatusId == (int)ArmyStatus.ActiveAttack)
                {
                    CurrentStatus.Tick(time);
                }
            }
        }

        public void CheckNormalSwitchActive()
        {
            // Registers a per-frame check with Battle. It keeps firing until the army is free of
            // other actions or dead.
            Battle.Ticker checkSwitchActive = new Battle.Ticker(OnTickCheck);
            Singleton<Battle>.Instance.AddTicker(checkSwitchActive);
        }

        private void OnTickCheck(float time)
        {
            if (!IsDead())
            {
                if (!DoingAction)
                {
                    // After switching it unregisters with a new delegate over the same method and
                    // instance; under delegate equality that equals the one registered.
                    SwitchStatus((int)ArmyStatus.ActiveAttack, null);
                    Battle.Ticker checkSwitchActive = new Battle.Ticker(OnTickCheck);
                    Singleton<Battle>.Instance.RemoveTicker(checkSwitchActive);
                }
            }
            else
            {
                Battle.Ticker checkSwitchActive = new Battle.Ticker(OnTickCheck);
                Singleton<Battle>.Instance.RemoveTicker(checkSwitchActive);
            }
        }

        private void TickBuffs(float time)
        {
            // Uses an index instead of foreach so expired buffs can be removed in the loop. The
            // index is advanced only when nothing was removed, so the buff that moves into the
            // freed slot is not skipped.
            int index = 0;
            while (index < _buffs.Count)
            {
                Buff buff = _buffs[index];
                // A true result from Tick means the buff has ended. It is detached, reported to
                // the view by config id, and destroyed.
                if (buff.Tick(time))
                {
                    _buffs.RemoveAt(index);
                    buff.Dettach(this);

                    RemoveEffectStatus removeEffect = new RemoveEffectStatus()
                    {
                        ArmyId = Id,
                        StatusId = buff.CfgId
                    };
                    Singleton<Battle>.Instance.AddScript((int)Command.RemoveEffectStatus, removeEffect);
                    buff.Destroy();
                    continue;
                }
                else
                {
                    index++;
                }
            }
        }

        public bool unregisHandler<T>(T handler) where T : IHandler
        {
            Type key = typeof(T);
            HashSet<IHandler> handlers = null;
            // Returns false when nothing was ever registered under T, otherwise whether this exact
            // handler was removed.
            if (!AllHandlers.TryGetValue(key, out handlers))
            {
                return false;
            }

            bool back = handlers.Remove(handler);
            if (AllHandlers.Count == 0)
            {
                AllHandlers.Remove(key);
            }

            return back;
        }

        public override string DumpInfo()
        {
            var id = Id;
            var atk = getValue(ArmyPropertyType.Atk);
            var def = getValue(ArmyPropertyType.Def);
            float hp = Hp;
            var maxHp = getValue(ArmyPropertyType.HpMax);
            var atkDist = getValue(ArmyPropertyType.AtkDistance);
            var atkSpeed = getValue(ArmyPropertyType.AtkSpeed);
            var moveSpeed = getValue(ArmyPropertyType.Speed);
            var miss = getValue(ArmyPropertyType.Miss);
            var crit = getValue(ArmyPropertyType.Cri);
            var hit = getValue(ArmyPropertyType.HitProb);
            var critHurt = getValue(ArmyPropertyType.CriDamage);
            var reduceDamage = getValue(ArmyPropertyType.FightReduceDamageRatio);
            var addHp = getValue(ArmyPropertyType.FightAddHpRatio);
            var sheHpRatio = getValue(ArmyPropertyType.SheHpRatio);
            // The cooldown percent stat is converted back with Cd2Shiqi for display, the reverse
            // of the conversion done in ChangeInitCdOnce.
            float percentShiQi = PublicFun.Cd2Shiqi(getValue(ArmyPropertyType.CoolCdPercent));
            var reduceShiQiRatio = getValue(ArmyPropertyType.ReduceShiQiRatio);
            var shiQiRatio = getValue(ArmyPropertyType.ShiQiRatio);
            var fightValue = getValue(ArmyPropertyType.FightValue);
            var immuneDefence = getValue(ArmyPropertyType.ImmuneDefence);
            var damageResult = getValue(ArmyPropertyType.DamageResult);
            var skillDamageResult = getValue(ArmyPropertyType.SkillDamageResult);
            var normalRate = getValue(ArmyPropertyType.NormalAttackRate);
            var initCd = getValue(ArmyPropertyType.CoolCdPercent);
            // Adds the per-type immunity text built by GetImmuneStateStr.
            string stateInfo = GetImmuneStateStr();
            string info =
                string.Format("Id:{0}  攻击:{1}--防御:{2}---血量:{3}/{4}  ---射程:{5}---攻击速度:{6}   ---速度:{7}---闪避:{8}  ---暴击:{9} ---命中:{10}---暴击伤害:{11}  ---伤害减免:{12}  ---治疗增加:{13} ---治疗减少:{14} ---士气值:{15} ---吸血:{16} ---伤害加深:{17} ---战力:{18} ---无视防御:{19}   ---最终伤害:{20}---普通技能伤害:{21}   名字:{22}  在战场:{23} 是援军:{24}免疫: {25}  性别:{26} 种族:{27} 攻击距离类型:{28} 模型配置ID:{29} 配置Id： {30} 普通Cd: {31} 技能Cd: {32}",
                              id,
                              atk,
                              def,
                              hp,
                              maxHp,
                              atkDist,
                              atkSpeed,
                              moveSpeed,
                              miss,
                              crit,
                              hit,
                              critHurt,
                              reduceDamage,
                              addHp,
                              sheHpRatio,
                              percentShiQi,
                              reduceShiQiRatio,
                              shiQiRatio,
                              fightValue,
                              immuneDefence,
                              damageResult,
                              skillDamageResult,
                              Name,
                              IsBattle,
                              IsBackup,
                              stateInfo,
                              Gender == 1 ? "男" : "女",
                              Cfg.ZhongZu,
                              Cfg.AttackDistanceType,
                              CfgModel.CfgId,
                              Cfg.CfgId,
                              normalRate, initCd
                              );
            // Then adds short flags for the first two immunity counters when they are active.
            info += States[0] > 0 ? "所有，" : string.Empty;
            info += States[1] > 0 ? "暴击效果" : string.Empty;
            return info;
        }

        public void DamageOrRecoverDirect(Army releaserArmy, int value, Army targetArmy, Skill skill)
        {
            // Zero is ignored. Any other value only goes into the target's pending delta, and
            // nothing changes Hp until that target is committed.
            if (value == 0)
            {
                return;
            }
            targetArmy.ChangeHp(value);
        }

        protected override List<int> GetSkills()
        {
            // Server-provided skills win when _armyInfo was kept; otherwise the card config's list
            // is used.
            return _armyInfo != null ? _armyInfo.Skills : Cfg.Skills;
        }

        public override void InitEquipmentProperty()
        {
            // Adds each equipment bonus to the base equipment value for its property type, so
            // repeated keys add up.
            foreach (var item in _armyInfo.EquipAdds)
            {
                BaseEquipmentEffectValue[(int)item.Key] += item.Value;
            }
        }

        protected override void InitServantAdds()
        {
            foreach (var item in _armyInfo.ServantAdds)
            {
                // Cooldown-percent bonuses do not go into the stat array. They become one-shot
                // initial cooldown progress through ChangeInitCdOnce, and everything else adds to
                // ServantAdds.
                if (item.Key != ArmyPropertyType.CoolCdPercent)
                {
                    ServantAdds[(int)item.Key] += item.Value;
                }
                else
                {
                    ChangeInitCdOnce(item.Value); //增加
                }
            }
        }

        /// <summary>
        /// 是否能普通攻击
        /// </summary>
        public bool IsAttackRange(Army targetArmy)
        {
            // Inclusive distance test, unlike the strict InRange. For example, attack range 2 with
            // radii 0.5 and 0.5 accepts a distance of exactly 3.
            float range = _normalAttackRange + targetArmy.CollisionRadius + CollisionRadius;
            return (GetPosition() - targetArmy.GetPosition()).sqrMagnitude <= range * range;
        }

        /// <summary>
        /// 取得普攻射程
        /// </summary>
        public float GetNormalAttackRange()
        {
            return _normalAttackRange;
        }

        /// <summary>
        /// 初始化军队
        /// </summary>
        public void InitArmyView3D(ArmyView3D armyView3D)
        {
            // Must be called before any position query or movement. Later MoveSpeed assignments,
            // or an explicit UpdateMoveSpeed, push the speed to this view.
            _ArmyView3D = armyView3D;
        }

        /// <summary>
        /// 播放站立动画
        /// </summary>
        public void PlayIdle()
        {
            if (_ArmyView3D != null)
            {
                _ArmyView3D.PlayIdle();
            }
        }

        /// <summary>
        /// 播放跑步动画
        /// </summary>
        public void PlayRun()
        {
            if (_ArmyView3D != null)
            {
                _ArmyView3D.PlayRun();
            }
        }

        /// <summary>
        /// 播放攻击动画
        /// </summary>
        public void PlayNormalAttack()
        {
            if (_ArmyView3D != null)
            {
                _ArmyView3D.PlayNormalAttack();
            }
        }

        /// <summary>
        /// 播放技能动画
        /// </summary>
        public void PlayActiveSkill()
        {
            if (_ArmyView3D != null)
            {
                _ArmyView3D.PlayActiveSkill();
            }
        }

        /// <summary>
        /// 播放死亡动画
        /// </summary>
        public void PlayDie()
        {
            if (_ArmyView3D != null)
            {
                _ArmyView3D.PlayDie();
            }
        }

        /// <summary>
        /// 移动
        /// </summary>
        public void MoveTo(ref Vector3 targetPos)
        {
            // The target position is passed on by reference to the view, which may read or change
            // it.
            if (_ArmyView3D != null)
            {
                _ArmyView3D.MoveTo(ref targetPos);
            }
        }

        /// <summary>
        /// 停止移动
        /// </summary>
        public void StopMove()
        {
            if (_ArmyView3D != null)
            {
                _ArmyView3D.StopMove();
            }
        }

        public void Pause(bool pause)
        {
            // The flag changes only what Tick lets the current status do; the view is paused in
            // step.
            _pause = pause;
            if (_ArmyView3D != null)
            {
                _ArmyView3D.Pause(pause);
            }
        }

        public void ProcessStuck()
        {
            if (CurrentStatus != null)
            {
                // Hands stuck handling to whichever status is current, and does nothing before the
                // first switch.
                CurrentStatus.ProcessStuck();
            }
        }

        public bool IsMoving()
        {
            // Counts only the run status; rush and other moving statuses report false.
            return CurrentStatus.StatusId == (int)ArmyStatus.Run;
        }

        /// <summary>
        /// 设置正在计划中要普通攻击的目标
        /// </summary>
        public void SetNormalAttackingTarget(Army target)
        {
            // This planned target is the one LookRotation faces. It is kept apart from the
            // normal-attack status's own target read by GetNormalAttackingTarget.
            _normalAttackingArmy = target;
        }

        public void SetActive(bool active)
        {
            if (_ArmyView3D != null)
            {
                _ArmyView3D.SetActive(active);
            }
        }

        /// <summary>
        /// 取得碰撞半径
        /// </summary>
        public float GetRadius()
        {
            float ret;
            // The radius comes from the hero model config and differs for generals and soldiers.
            // It is separate from CollisionRadius, which the range checks use.
            if (SoliderId == 0)
            {
                ret = CfgModel.ColliderRadiusHero;
            }
            else
            {
                ret = CfgModel.ColliderRadiusSoldier;
            }
            return ret;
        }

        public ArmyView3D GetArmyView3D()
        {
            return _ArmyView3D;
        }

        public Army GetNormalAttackingArmy()
        {
            return _normalAttackingArmy;
        }

        /// <summary>
        /// 得到军队真正的模型
        /// </summary>
        /// <returns></returns>
        public Base3DModel GetBase3DModel()
        {
            // A missing view is logged here before the model is requested from it.
            if (_ArmyView3D == null)
            {
                GameDebug.LogError("Army GetBase3DModel find error.  " + Id);
            }
            return _ArmyView3D.GetModel();
        }

        public void FlickerToTarget(Army target)
        {
            _ArmyView3D.FlickerToTarget(target);
        }

        public void LookRotation()
        {
            // Turns to face the planned attack target only when one has been set.
            if (_normalAttackingArmy!=null)
            {
                _ArmyView3D.LookRotation(_normalAttackingArmy);
            }
        }

        public void FlickerToTargetPos(Vector3 targetPos)
        {
            _ArmyView3D.FlickerToTargetPos(targetPos);
        }

        public ArmyView3D ArmyView3D { get { return _ArmyView3D;} }
    }
}
