/*
 * Effect attached to an army's scene node. The instance is parented under that node at a small
 * height offset, and the node also hosts the coroutine, so the effect moves with the army.
 */
using Assets.Scripts.Public;
using UnityEngine;

namespace Assets.Scripts.Battle.Action
{
    public class ActionEffectLocal : ActionEffect
    {
        private GameObject _armyNode;

        public ActionEffectLocal()
        {
        }

        public void Init(GameObject node, string resource, float scale, bool loop, float maxtime, float finishtime, float delay)
        {
            _armyNode = node;
            Init(resource, scale, loop, maxtime, finishtime, delay, false);
        }

        protected override GameObject GetActionEffectRoot()
        {
            return _armyNode;
        }

        /// <summary>
        /// Adds the helper component to the army node if it is absent. Base Init calls this, so the
        /// node must be stored first, which this class's Init does.
        /// </summary>
        protected override EmptyComponent GetEmptyComponent()
        {
            return Utils.AddComponentIfNotExist<EmptyComponent>(_armyNode);
        }

        protected override void SetEffectPosition()
        {
            // A local offset from the node, because the instance is already its child.
            Effect.transform.localPosition = Vector3.zero + new Vector3(0,0.1f,0);
        }

        protected override void play()
        {
            // A missing or inactive node finishes the action without showing anything and logs an
            // error.
            if (_armyNode == null)
            {
                CurrentActionState = ActionState.FinishedAction;
                GameDebug.LogError("" + GetType().Name + "find error! _armyNode == null");
                return;
            }

            if (!_armyNode.activeSelf)
            {
                CurrentActionState = ActionState.FinishedAction;
                GameDebug.LogError("" + GetType().Name + "find error! !_armyNode.activeSelf");
                return;
            }

            if (EmptyComponent == null)
            {
                GameDebug.LogError("" + GetType().Name + "find error! EmptyComponent == null");
                return;
            }

            base.play();
        }

        protected override void DumpInfo(string str)
        {
            base.DumpInfo(str);
            Debug.LogError(str + ", army name: " + _armyNode.name);
        }
    }
}
