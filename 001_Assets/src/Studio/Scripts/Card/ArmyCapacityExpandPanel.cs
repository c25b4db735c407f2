/*
 * Minimal NGUI panel that registers itself with ViewManager on Awake and destroys itself through
 * ViewManager when its CloseBnt child is clicked; its init and destroy hooks do nothing.
 */
using UnityEngine;
using Assets.Scripts.UI;
using cfg;

namespace Assets.Scripts.Card
{
    public class ArmyCapacityExpandPanel : View
    {
        #region base
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            FindObjs();
        }

        private void FindObjs()
        {
            UIEventListener.Get(transform.Find("CloseBnt").gameObject).onClick = OnClose;
        }

        private void OnClose(GameObject go)
        {
            ViewManager.Ins.Destroy<ArmyCapacityExpandPanel>();
        }

        protected override void onDestroy()
        {
        }

        protected override void onInit()
        {
        }
        #endregion
    }
}
