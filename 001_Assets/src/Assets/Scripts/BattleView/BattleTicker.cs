/*
 * On every Unity frame, ticks battle logic first, then the 3D army views, then arrow rendering.
 */
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public class BattleTicker : MonoBehaviour
    {
        private void Update()
        {
            Singleton<BattleMgr>.Instance.Tick();
            Singleton<ArmyView3DMgr>.Instance.Tick();
            Singleton<ArrowRendererMgr>.Instance.Tick();
        }
    }
}
