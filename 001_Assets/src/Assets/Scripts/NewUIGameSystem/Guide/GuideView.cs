/*
 * Base component for a guide view prefab. On Awake it moves itself to local z -1000 and makes sure
 * a UIPanel and a BoxCollider exist before the OnAwake hook runs; OnShow stores the behavior that
 * opened the view.
 */
using UnityEngine;
using Assets.Scripts.Public;

namespace Assets.Scripts.Guide
{
    public class GuideView: MonoBehaviour
    {
        public UIPanel _Panel;
        public BoxCollider _BoxCollider;
        protected GuideBehavior _viewBehavior;
        void Awake()
        {
            //挂载脚本后的一系列初始化
            transform.localPosition = new Vector3(0, 0, -1000F);
            _Panel = gameObject.AddComponentIfNotExist<UIPanel>();
            _BoxCollider = gameObject.AddComponentIfNotExist<BoxCollider>();


            OnAwake();
        }

        protected virtual void OnAwake() { }

        public virtual void OnShow(object args, GuideBehavior viewBehavior) { _viewBehavior = viewBehavior; }
    }
}
