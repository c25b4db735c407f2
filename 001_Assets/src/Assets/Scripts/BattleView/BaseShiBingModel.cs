/*
 * Drives the visuals of a soldier model's normal attack and builds the model's scene object and
 * shadow. NormalAttackCoroutine plays the attack animation and collects the living target armies.
 * For each target it starts a coroutine on the model's EmptyComponent, chosen by BulletType: an
 * instant arrow, a timed beam re-aimed every few frames, a straight flying missile, or a missile
 * on a three-point Bezier arc. These coroutines share the model's attack effects, the pooled
 * missile resource EffectResource2 and the stage timings, which are divided by the animation
 * speed. InitModelAndShadow assigns the GameObject and the EmptyComponent these coroutines run on,
 * so it has to come before any attack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using Assets.Scripts.Setting;
using cfg;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public class BaseShiBingModel : Base3DModel
    {
        public BaseShiBingModel()
        {
        }

        // 添加箭
        protected void AddArrow(Vector3 src, Vector3 target)
        {
            // The arrow renderer index is the integer value of BulletType minus one, so each
            // bullet type that reaches here draws with its own renderer; the colour is always
            // blue.
            var dir = (int)BulletType - 1;
            var col = ArrowRendererMgr.ArrowColor.Blue;
            Singleton<ArrowRendererMgr>.Instance.GetArrowRenderer(dir).AddArrow(src, target, col);
        }

        protected override void NormalAttackCoroutine()
        {
            // The animation starts before either early return, so the attack still animates when
            // there is no target or hit effects are turned off; only the projectile and effect
            // coroutines are skipped.
            PlayAnimation(GetAnimationName_NormalAttack(), mAnimationSpeed);

            var x = HostArmy.GetNormalAttackingArmy();
            if (x == null)
            {
                return;
            }

            if (Singleton<Settings>.Instance.DisableHitEffects)
            {
                return;
            }

            List<Army> attackingArmies = new List<Army>();
            // The list is built fresh for each attack, and GetAttackingArmies only appends to it,
            // so earlier targets never carry over.
            GetAttackingArmies(ref attackingArmies);

            // One coroutine is started per target, so a split attack against three armies runs
            // three independent effect sequences at the same time.
            switch (BulletType)
            {
                case BulletTypeEnum._1:
                case BulletTypeEnum._2:
                    foreach (var attackingArmy in attackingArmies)
                    {
                        mEmptyComponent.StartCoroutine(CoroutineBulletTypeDefault(attackingArmy, mAnimationSpeed));
                    }

                    break;
                case BulletTypeEnum._3:

                    foreach (var attackingArmy in attackingArmies)
                    {
                        mEmptyComponent.StartCoroutine(CoroutineBulletTypeNormal3(attackingArmy, mAnimationSpeed));
                    }

                    break;
                case BulletTypeEnum._4:

                    foreach (var attackingArmy in attackingArmies)
                    {
                        mEmptyComponent.StartCoroutine(CoroutineBulletTypeNormal4(attackingArmy, mAnimationSpeed));
                    }

                    break;
                case BulletTypeEnum._5:

                    foreach (var attackingArmy in attackingArmies)
                    {
                        mEmptyComponent.StartCoroutine(CoroutineBulletTypeNormal5(attackingArmy, mAnimationSpeed));
                    }

                    break;
                case BulletTypeEnum._6:

                    foreach (var attackingArmy in attackingArmies)
                    {
                        mEmptyComponent.StartCoroutine(CoroutineBulletTypeNormal6(attackingArmy, mAnimationSpeed));
                    }
                    break;

                // Any BulletType value without a case here throws, so adding a new bullet type
                // needs a matching case.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected IEnumerator CoroutineBulletTypeDefault(Army attackingArmy, float speed)
        {
            ShowNormalAttackEffect1();
            
            if (attackingArmy != null)
            {
                var src = GetNormalAttackPosition();
                Vector3 target = attackingArmy.GetPosition();
                AddArrow(src, target);
            }

            // The effect stays visible for one attack animation scaled by speed; for example, a
            // 1.2 s animation at speed 2 hides it after 0.6 s.
            yield return new WaitForSeconds(GetAnimationDuration_NormalAttack() / speed);

            HideNormalAttackEffect1();
        }

        private void GetAttackingArmies(ref List<Army> retArmies)
        {
            // A split attack context takes priority and supplies several targets; otherwise the
            // single normal-attack target is used when one exists.
            var splitAttackContext = HostArmy.GetNormalSkill().GetSplitAttackContext();
            if (splitAttackContext != null)
            {
                retArmies.AddRange(splitAttackContext.SplitArmies);
            }
            else
            {
                Army attackingArmy = HostArmy.GetNormalAttackingArmy();
                if (attackingArmy != null)
                {
                    retArmies.Add(attackingArmy);
                }
            }

            // Dead armies are dropped last, so they are filtered whichever source the targets came
            // from, and the result can be empty.
            retArmies.RemoveAll(s => s.IsDead());
        }


        protected IEnumerator CoroutineBulletTypeNormal3(Army attackingArmy, float speed)
        {
            // Stage times are divided by speed, but NormalAttackDuration is not; for example,
            // Duration 2, Stage1 0.5, Stage3 0.3 at speed 1 gives waitEndTime 2 - 0.5 - 0.3 = 1.2
            // s, and a negative result is clamped to 0.
            var seconds1 = Stage1 / speed;
            yield return new WaitForSeconds(seconds1);
            ShowNormalAttackEffect1();

            var stage3Time = Stage3 / speed;
            var waitEndTime = NormalAttackDuration - seconds1 - stage3Time;
            if (waitEndTime <= 0)
            {
                waitEndTime = 0;
            }

            if (F3DBeamNormalAttackEffect1 != null)
            {
                float time = 0;
                UpdateLaserPos(attackingArmy);
                // frameNum starts at 1 and is post-incremented, so the laser is re-aimed on every
                // fourth loop pass rather than every frame.
                int frameNum = 1;
                yield return true;
                while (true)
                {
                    time += Time.deltaTime;
                    if (frameNum++ % 4 == 0)
                        UpdateLaserPos(attackingArmy);

                    if (time > waitEndTime)
                    {
                        break;
                    }

                    yield return true;
                }

                HideNormalAttackEffect1();
                HideNormalAttackEffect3();
            }
            else
            {
                // Without a beam, the impact effect 3 appears after the Stage3 delay and both
                // effects are hidden after waitEndTime.
                yield return new WaitForSeconds(stage3Time);
                //H6 创建特效3
                ShowNormalAttackEffect3(attackingArmy);

                yield return new WaitForSeconds(waitEndTime);

                HideNormalAttackEffect1();
                HideNormalAttackEffect3();
            }
        }


        protected IEnumerator CoroutineBulletTypeNormal6(Army attackingArmy, float speed)
        {
            var seconds1 = Stage1 / speed;
            // Here waitEndTime is not clamped. The Stage1 delay and effect reset only happen when
            // effect 1 exists and is currently inactive, so an already active effect skips the
            // wait.
            var waitEndTime = NormalAttackDuration - seconds1;

            if (NormalAttackEffect1 != null && !NormalAttackEffect1.activeSelf)
            {
                yield return new WaitForSeconds(seconds1);

                Utils.ResetEffect(NormalAttackEffect1);
                NormalAttackEffect1.SetActive(true);
            }

            if (F3DBeamNormalAttackEffect1 != null && attackingArmy != null)
            {
                // The time counter starts at seconds1 rather than zero. Unlike the type 3 and 4
                // loops, there is no extra yield before the loop, so the first pass runs in the
                // same frame as the first aim.
                var time = seconds1;
                UpdateLaserPos(attackingArmy);

                int frameNum = 1;
                while (true)
                {
                    time += Time.deltaTime;
                    if (frameNum++ % 4 == 0)
                        UpdateLaserPos(attackingArmy);

                    if (time > waitEndTime)
                    {
                        break;
                    }

                    yield return true;
                }
            }
        }

        private void UpdateLaserPos(Army attackingArmy)
        {
            // Aims the beam: effect 1's transform is rotated to face the target's hit position,
            // and the beam's maximum length is set to the exact distance, so the beam ends at the
            // target.
            if (F3DBeamNormalAttackEffect1 != null && attackingArmy != null)
            {
                var src = GetNormalAttackPosition();
                Base3DModel model = attackingArmy.GetBase3DModel();
                var target = model.GetBeNormalAttackPosition();
                var dis = Vector3.Distance(src, target);
                var vec = target - src;
                NormalAttackEffect1.transform.rotation = Quaternion.LookRotation(vec);
                F3DBeamNormalAttackEffect1.MaxBeamLength = dis;
            }
        }

        protected IEnumerator CoroutineBulletTypeNormal4(Army attackingArmy, float speed)
        {
            yield return new WaitForSeconds(Stage1 / speed);

            //H6 创建特效
            ShowNormalAttackEffect1();

            // Effect 1 appears after Stage1 and the beam tracks the target for Stage2, both
            // divided by speed, before the missile is launched.
            var seconds = Stage2 / speed;
            if (F3DBeamNormalAttackEffect1 != null)
            {
                float time = 0;
                UpdateLaserPos(attackingArmy);
                int frameNum = 1;
                yield return true;
                while (true)
                {
                    time += Time.deltaTime;
                    if (frameNum++ % 4 == 0)
                        UpdateLaserPos(attackingArmy);

                    if (time > seconds)
                    {
                        break;
                    }

                    yield return true;
                }

                HideNormalAttackEffect1();
                HideNormalAttackEffect3();
            }
            else
            {
                yield return new WaitForSeconds(seconds);
            }

            //H6 创建飞行的武器
            GameObject missile = null;
            if (attackingArmy != null && NormalAttackEffect2 != null)
            {
                var hudamage = GetNormalAttackPosition();
                Vector3 target = attackingArmy.GetBase3DModel().GetBeNormalAttackPosition();
                //炸弹方向
                var direction = target - hudamage;
                // The missile comes from the shared EffectPool and must be pushed back under the
                // same EffectResource2 key once it has landed.
                missile = Singleton<EffectPool>.Instance.Pop(EffectResource2);
                missile.name = "BulletAttack4_" + gameObject.name;
                missile.transform.parent = BulletGameObjectRoot.transform;
                missile.transform.position = hudamage;
                missile.transform.rotation = Quaternion.LookRotation(direction); //朝向
                var velocity = direction.normalized * _bulletSpeed;
                // The flight time is distance divided by speed; for example, 10 units at
                // _bulletSpeed 20 flies for 0.5 s. The target point is fixed at launch, so the
                // missile does not follow a moving target.
                var missileLifetime = direction.magnitude / _bulletSpeed;
                missile.SetActive(true);
                while (missileLifetime > 0)
                {
                    if (F3DBeamNormalAttackEffect1 != null)
                    {
                        UpdateLaserPos(attackingArmy);
                    }

                    missileLifetime -= Time.deltaTime;
                    // The missile moves by velocity times frame time each frame, and the beam, if
                    // any, keeps being re-aimed during the flight.
                    missile.transform.position += velocity * Time.deltaTime;
                    yield return true;
                }
            }

            if (missile != null)
            {
                Singleton<EffectPool>.Instance.Push(EffectResource2, missile);
            }

            //H6 创建特效
            if (attackingArmy != null && NormalAttackEffect3 != null)
            {
                ShowNormalAttackEffect3(attackingArmy);

                // Effect 3 is shown at the target for a fixed 0.7 s, not scaled by speed.
                yield return new WaitForSeconds(0.7f);

                HideNormalAttackEffect3();
            }
        }

        protected IEnumerator CoroutineBulletTypeNormal5(Army attackingArmy, float speed)
        {
            ShowNormalAttackEffect1();

            GameObject missile = null;
            
            if (attackingArmy != null && NormalAttackEffect2 != null)
            {
                // 2) 创建飞行初始特效
                Singleton<AudioMgr>.Instance.PlayAudio1(HostArmy.CfgModel.SoundNormalAttack2);
                var origin = GetNormalAttackPosition();
                Vector3 target = attackingArmy.GetPosition();

                missile = Singleton<EffectPool>.Instance.Pop(EffectResource2);
                if (missile != null)
                {
                    missile.name = "BulletAttack5_" + gameObject.name;
                    missile.transform.parent = BulletGameObjectRoot.transform;
                    missile.transform.position = origin;
                    missile.SetActive(true);

                    // The arc's control point sits at the horizontal midpoint, with its height set
                    // to half the straight-line distance; for example, origin (0,0,0) and target
                    // (10,0,0) give middle (5,5,0).
                    var middle = (origin + target)*0.5f;
                    var vec = target - origin;
                    middle.y = vec.magnitude * 0.5f;

                    // The flight runs as its own coroutine, so this method only waits out the
                    // attack animation, while the missile may still be in the air.
                    mEmptyComponent.StartCoroutine(StartMissileCoroutine(missile, origin, middle, target, attackingArmy));

                    yield return new WaitForSeconds(GetAnimationDuration_NormalAttack() / speed);
                }
            }
        }

        protected override void InitModelAndShadow(ArmyView3D armyView3D, HeroModelCfg heroModelCfg)
        {
            // In the IsOptimizer path, an empty GameObject on the "Hero" layer gets a SkinnedMesh
            // built from the soldier resource, instead of instantiating the soldier prefab.
            if (IsOptimizer)
            {
                gameObject = new GameObject(heroModelCfg.HeroModelResource);
                gameObject.layer = LayerMask.NameToLayer("Hero");
                gameObject.transform.parent = armyView3D.ArmyIdGameObject.transform;
                Vector3 scale = heroModelCfg.SoldierModelScale*Vector3.one;
                gameObject.transform.localScale = scale;

                mEmptyComponent = gameObject.AddComponent<EmptyComponent>();

                MSkinnedMesh = gameObject.AddComponent<SkinnedMesh>();
                MSkinnedMesh.Init(heroModelCfg.SoldierModelResource, heroModelCfg.SoldierModelScale*Vector3.one);
            }
            else
            {
                var resource = heroModelCfg.SoldierModelResource;
                Vector3 scale = heroModelCfg.SoldierModelScale*Vector3.one;

                var rx = Singleton<ArmyView3DMgr>.Instance.GetModelGameObject(resource);
                // The prefab comes from ArmyView3DMgr's cache. If instantiation yields null, only
                // an error is logged and mEmptyComponent is not assigned here, which later
                // coroutine starts depend on.
                gameObject = Instantiate(rx) as GameObject;
                if (gameObject != null)
                {
                    gameObject.name = HostArmy.CfgModel.HeroModelResource + "_view";
                    gameObject.SetActive(true);

                    gameObject.transform.parent = armyView3D.ArmyIdGameObject.transform;
                    gameObject.transform.localScale = scale;
                    mEmptyComponent = gameObject.AddComponent<EmptyComponent>();
                }
                else
                {
                    GameDebug.LogError("load resource error.  " + resource);
                }
            }

            // The shadow is registered in both paths, even when the model failed to load.
            _shadowSize = heroModelCfg.SoldierModelShadowSize;
            Singleton<ShadowRenderer>.Instance.AddShadow(this, _shadowSize);
        }

        protected IEnumerator StartMissileCoroutine(GameObject missile, Vector3 startPosition,
            Vector3 MiddlePosition,
            Vector3 targetVector3,
            Army targetArmy,
            float playSpeed = 1f)
        {
            if (gameObject != null)
            {
                // The Bezier has three points: start, raised middle and target. Each point's
                // vCameraDir later sets the missile's facing, and fSpeed is scaled by the arc
                // height, 4, 3 and 4 times middle.y.
                Bezier bezier0 = new Bezier();
                bezier0.AddPoint(startPosition);
                bezier0.AddPoint(MiddlePosition);
                bezier0.AddPoint(targetVector3);

                var pt = bezier0.PointIndexOf(0);
                pt.keyData.vPos = startPosition;
                pt.keyData.vCameraDir = MiddlePosition - startPosition;
                pt.keyData.fSpeed = MiddlePosition.y * 4;

                pt = bezier0.PointIndexOf(1);
                pt.keyData.vPos = MiddlePosition;
                pt.keyData.vCameraDir = targetVector3 - startPosition;
                pt.keyData.fSpeed = MiddlePosition.y * 3;

                pt = bezier0.PointIndexOf(2);
                pt.keyData.vPos = targetVector3;
                pt.keyData.vCameraDir = targetVector3 - MiddlePosition;
                pt.keyData.fSpeed = MiddlePosition.y * 4;

                Bezier.Walker walker0 = new Bezier.Walker();
                walker0.BindBezier(bezier0, 0f, false, false, false);
                walker0.Play(playSpeed);
                // The zero-time Update runs the walker once before the first frame is yielded, so
                // the first read of CurKeyData in the loop comes after a walker update.
                walker0.Update(0);

                yield return true;

                while (walker0.IsPlaying)
                {
                    // A missile destroyed elsewhere compares equal to null in Unity, which ends
                    // the flight and skips both the pool push and the impact effect.
                    if (missile == null)
                        break;

                    missile.transform.position = walker0.CurKeyData.vPos;
                    missile.transform.rotation = Quaternion.LookRotation(walker0.CurKeyData.vCameraDir);
                    // While mPause is set, the walker does not advance, but the missile is still
                    // placed at the current point, so it hangs in mid-air.
                    if (!mPause)
                        walker0.Update(Time.deltaTime);
                    yield return true;
                }

                if (missile != null)
                {
                    Singleton<EffectPool>.Instance.Push(EffectResource2, missile);

                    //H6 创建特效3
                    if (NormalAttackEffect3 != null)
                    {
                        ShowNormalAttackEffect3(targetArmy);

                        yield return new WaitForSeconds(0.7f);

                        HideNormalAttackEffect3();
                    }
                }
            }
        }
    }
}
