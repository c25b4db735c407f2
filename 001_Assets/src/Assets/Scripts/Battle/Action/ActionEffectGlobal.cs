/*
 * Effect placed at a fixed world position on the ground plane and parented under the shared
 * effects root. It can optionally turn to face the source army's target.
 */
using Assets.Scripts.BattleView;
using Assets.Scripts.Public;
using UnityEngine;

namespace Assets.Scripts.Battle.Action
{
    public class ActionEffectGlobal : ActionEffect
    {
        private Vector3 _position;
			private long _armyId;
        public ActionEffectGlobal()
        {
        }

				/// <summary>
				/// The height of pos is discarded and SetEffectPosition adds 0.1 back, so (5, 3, 7)
				/// ends up at (5, 0.1, 7).
				/// </summary>
				public void Init(long armyId, Vector3 pos, string resource, float scale, bool loop, float maxtime, float finishtime, float delay,  bool isDirection = false)
        {
            Init(resource, scale, loop, maxtime, finishtime, delay, isDirection);

            _position = pos;
            _position.y = 0;
						_armyId = armyId;
        }

        protected override GameObject GetActionEffectRoot()
        {
            return Utils.GetGameObject(RootActionEffects);
        }

        protected override EmptyComponent GetEmptyComponent()
        {
            return GetGlobalEmptyComponent();
        }

        protected override void SetEffectPosition()
        {
            Effect.transform.position = _position + new Vector3(0, 0.1f, 0);
        }

        /// <summary>
        /// Runs only when Init asked for direction. It faces the source army's normal target, or
        /// the nearest enemy when there is none, and leaves the rotation unchanged if the source is
        /// missing or dead.
        /// </summary>
        protected override void SetEffectRotation()
        {
            var armySource = Singleton<Battle>.Instance.GetArmy(_armyId);
            if (armySource == null || armySource.IsDead())
            {
                return;
            }

            var armyTarget = armySource.NormalTarget;
            if (armyTarget == null)
            {
                armyTarget = Singleton<Battle>.Instance.GetNearestEnemy(armySource);
            }

            Effect.transform.LookAt(armyTarget.GetPosition());
        }

        protected override void DumpInfo(string str)
        {
            base.DumpInfo(str);
            Debug.LogError(str + ", army Id: " + _armyId + ", pos: " + _position);
        }

    }
}
