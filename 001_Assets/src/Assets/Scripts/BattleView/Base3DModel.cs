/*
 * Base wrapper around one unit's model GameObject. Instantiate records the owning view, army and
 * bullet settings, then calls the virtual InitModelAndShadow, which subclasses override to build
 * the model; the base version creates nothing. Every accessor tolerates a null gameObject, so
 * calls before building or after Release quietly do nothing. Normal-attack timing comes from the
 * attack cooldown, capped at one second and split into three stages for subclasses. Skill attacks
 * run as a coroutine on mEmptyComponent.
 */
using System.Collections;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using GameServer.Proto.Commom;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    /// <summary>
    /// 一个武将/士兵的3D模型: 动画名, 位置, 普攻特效挂点
    /// </summary>
    public class Base3DModel : IMovable
    {
        public const string ActionIdleResName = "idle";
        public const string ActionRunResName = "run";
        public const string ActionAttackResName = "attack";
        public const string ActionAttackSkillResName = "skill";
        public const string ActionDieResName = "die";

        public Army HostArmy;
        public EnumAttackDistanceType AttackDistanceType;
        public EmptyComponent mEmptyComponent;
        /// <summary>
        /// Last speed handed to PlayAnimation; PlayNormalAttack derives it from the cooldown.
        /// </summary>
        public float mAnimationSpeed = 1f;
        public SkinnedMesh MSkinnedMesh;
        public GameObject BulletGameObjectRoot;
        public GameObject NormalAttackEffect1;
        public GameObject NormalAttackEffect2;
        public GameObject NormalAttackEffect3;
        public F3DBeam F3DBeamNormalAttackEffect1;
        public string EffectResource2;
        public BulletTypeEnum BulletType;
        public bool IsOptimizer;
        public GameObject gameObject;
        protected float _shadowSize;
        protected bool mPause;
        protected ArmyView3D mArmyView3D;
        /// <summary>
        /// Defaults to 1 so the attack duration is one second before any attack is played.
        /// </summary>
        private float _normalAttackCd = 1f;

        public GameObject ModelGo { get { return gameObject; } }
        public Transform Transform { get { return gameObject == null ? null : gameObject.transform; } }

        public Vector3 Position
        {
            // Zero when no model exists.
            get { return gameObject == null ? Vector3.zero : gameObject.transform.position; }
            set { if (gameObject != null) gameObject.transform.position = value; }
        }

        public Quaternion Rotation
        {
            get { return gameObject == null ? Quaternion.identity : gameObject.transform.rotation; }
            set { if (gameObject != null) gameObject.transform.rotation = value; }
        }

        /// <summary>
        /// Gives subclasses a short form of Object.Instantiate.
        /// </summary>
        protected static Object Instantiate(Object original)
        {
            return Object.Instantiate(original);
        }

        public void Instantiate(ArmyView3D armyView3D, GameObject root, HeroModelCfg heroModelCfg, BulletTypeEnum bulletType, bool isHero)
        {
            // Fields are assigned before InitModelAndShadow so an override can already read
            // HostArmy, BulletType and IsOptimizer.
            mArmyView3D = armyView3D;
            HostArmy = armyView3D.GetHostArmy();
            BulletType = bulletType;
            BulletGameObjectRoot = root;
            IsOptimizer = heroModelCfg.IsOptimizer;
            InitModelAndShadow(armyView3D, heroModelCfg);
        }

        protected virtual void InitModelAndShadow(ArmyView3D armyView3D, HeroModelCfg heroModelCfg)
        {
        }

        public virtual void Tick(float deltaTime)
        {
        }

        public void Pause(bool pause)
        {
            // Only records the flag; acting on it is left to Tick overrides.
            mPause = pause;
        }

        public void SetActive(bool active)
        {
            if (gameObject != null) gameObject.SetActive(active);
        }

        public void Release()
        {
            if (gameObject != null) Object.Destroy(gameObject);
            // Nulled after destroying so later calls take the null branches.
            gameObject = null;
        }

        public void PlayAnimation(string name, float speed)
        {
            mAnimationSpeed = speed;
            // Without an Animation component the speed is still recorded but nothing plays.
            var animation = gameObject == null ? null : gameObject.GetComponent<Animation>();
            if (animation != null) animation.Play(name);
        }

        public void PlayIdle() { PlayAnimation(ActionIdleResName, 1f); }
        public void PlayRun() { PlayAnimation(ActionRunResName, 1f); }

        public void PlayNormalAttack(float cd)
        {
            // Must be stored first, because the duration below reads it. Example: cd 0.5 gives
            // duration 0.5 and speed 1; cd 2 gives duration min(2, 1) = 1 and speed 0.5; cd 0 or
            // negative gives speed 1.
            _normalAttackCd = cd;
            mAnimationSpeed = cd > 0f ? GetAnimationDuration_NormalAttack() / cd : 1f;
            NormalAttackCoroutine();
        }

        public void PlayActiveSkill()
        {
            // Without a host component the skill animation never starts.
            if (mEmptyComponent != null) mEmptyComponent.StartCoroutine(SkillAttackCoroutine());
        }

        public void PlayDie(Vector3 dir)
        {
            PlayAnimation(ActionDieResName, 1f);
        }

        protected virtual void NormalAttackCoroutine()
        {
            PlayAnimation(GetAnimationName_NormalAttack(), mAnimationSpeed);
        }

        protected virtual IEnumerator SkillAttackCoroutine()
        {
            PlayAnimation(ActionAttackSkillResName, mAnimationSpeed);
            // The coroutine ends one second after the skill animation starts.
            yield return new WaitForSeconds(GetAnimationDuration_ActiveSkill());
        }

        public string GetAnimationName_NormalAttack() { return ActionAttackResName; }
        /// <summary>
        /// Worked example: cd 0.6 gives 0.6, cd 3 gives 1.
        /// </summary>
        public float GetAnimationDuration_NormalAttack() { return Mathf.Min(_normalAttackCd, 1f); }
        public float GetAnimationDuration_ActiveSkill() { return 1f; }

        //普攻动画的三段(1倍速的秒数): 出手前, 子弹/光束, 收招
        protected float Stage1 { get { return GetAnimationDuration_NormalAttack() * 0.3f; } }
        protected float Stage2 { get { return GetAnimationDuration_NormalAttack() * 0.4f; } }
        protected float Stage3 { get { return GetAnimationDuration_NormalAttack() * 0.3f; } }
        protected float NormalAttackDuration { get { return GetAnimationDuration_NormalAttack(); } }
        //子弹速度, 与ArrowRendererMgr的箭一致
        protected float _bulletSpeed = 120f;

        //被普攻时的受击点(身体中部)
        public Vector3 GetBeNormalAttackPosition() { return Position + Vector3.up; }
        /// <summary>
        /// Same point as the hit position, one unit above the model's origin.
        /// </summary>
        public Vector3 GetNormalAttackPosition() { return Position + Vector3.up; }

        protected void ShowNormalAttackEffect1() { if (NormalAttackEffect1 != null) NormalAttackEffect1.SetActive(true); }
        protected void HideNormalAttackEffect1() { if (NormalAttackEffect1 != null) NormalAttackEffect1.SetActive(false); }

        protected void ShowNormalAttackEffect3(Army target)
        {
            if (NormalAttackEffect3 == null) return;
            // Moves the hit effect onto the target's body when the target has a model; otherwise
            // it appears wherever it was left.
            if (target != null && target.GetBase3DModel() != null) NormalAttackEffect3.transform.position = target.GetBase3DModel().GetBeNormalAttackPosition();
            NormalAttackEffect3.SetActive(true);
        }

        protected void HideNormalAttackEffect3() { if (NormalAttackEffect3 != null) NormalAttackEffect3.SetActive(false); }
    }
}
