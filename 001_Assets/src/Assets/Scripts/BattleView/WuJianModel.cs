/*
 * Hero variant of BaseShiBingModel that builds its view object and shadow and times its skill
 * attack. InitModelAndShadow either creates an empty GameObject carrying a SkinnedMesh set up with
 * the model resource and scale, or clones the prefab that ArmyView3DMgr supplies. Both paths
 * parent the object under the army's GameObject, add an EmptyComponent and then register a shadow.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using GameServer.Proto.Commom;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.BattleView
{
    public class WuJianModel : BaseShiBingModel
    {
        public WuJianModel(EnumAttackDistanceType attackDistanceType)
        {
            AttackDistanceType = attackDistanceType;
        }
        /// <summary>
        /// 等待现在武将的展示动画做完
        /// </summary>
        protected override System.Collections.IEnumerator SkillAttackCoroutine()
        {
            // Plays the active-skill clip at the model's animation speed and yields for that
            // clip's duration, so the coroutine ends when the clip does.
            PlayAnimation(ActionAttackSkillResName, mAnimationSpeed);
            float duration = GetAnimationDuration_ActiveSkill();
            yield return new WaitForSeconds(duration);
        }

        /// <summary>
        /// 初始化时创建模型或者克隆预制体
        /// </summary>
        protected override void InitModelAndShadow(ArmyView3D armyView3D, cfg.HeroModelCfg heroModelCfg)
        {
            if (IsOptimizer)
            {
                //优化Mesh
                gameObject =new GameObject(heroModelCfg.HeroModelResource);
                gameObject.layer = LayerMask.NameToLayer("Hero");
                gameObject.transform.parent = armyView3D.ArmyIdGameObject.transform;
                // The scale is uniform: a HeroModelScale of 1.5 gives (1.5, 1.5, 1.5).
                Vector3 heroScale = heroModelCfg.HeroModelScale*Vector3.one;//自身缩放
                gameObject.transform.localScale = heroScale;
                mEmptyComponent = gameObject.AddComponent<EmptyComponent>();
                MSkinnedMesh = gameObject.AddComponent<SkinnedMesh>();
                MSkinnedMesh.Init(heroModelCfg.HeroModelResource, heroModelCfg.HeroModelScale * Vector3.one);   
            }
            else
            {
                string resource = heroModelCfg.HeroModelResource;
                var heroScale = heroModelCfg.HeroModelScale * Vector3.one;
                GameObject prefab = Singleton<ArmyView3DMgr>.Instance.GetModelGameObject(resource);
                gameObject = Object.Instantiate(prefab) as GameObject;
                if (gameObject != null)
                {
                    // The name comes from HostArmy.CfgModel, not from the heroModelCfg parameter.
                    gameObject.name = HostArmy.CfgModel.HeroModelResource + "_view";
                    gameObject.SetActive(true);
                    gameObject.transform.parent = armyView3D.ArmyIdGameObject.transform;
                    gameObject.transform.localScale = heroScale;
                    mEmptyComponent = gameObject.AddComponent<EmptyComponent>();
                }
                else
                {
                    GameDebug.LogError("load resource error.  " + resource);
                    // Returning here skips shadow registration, so a failed load leaves no shadow
                    // entry.
                    return;
                }
            }
            // Both paths reach this point only with a created gameObject.
            _shadowSize = heroModelCfg.HeroModelShadowSize;
            Singleton<ShadowRenderer>.Instance.AddShadow(this, _shadowSize);
        }
    }
}
