/*
 * Two comparers that order formation items by the y of their local position.
 */
using System.Collections.Generic;
using Assets.Scripts.BuZhen;
namespace Assets.Scripts.BattleView
{
    public sealed class BuZhenModelDepthCompare : IComparer<UIBuZhenWarriorItem>
    {
        public int Compare(UIBuZhenWarriorItem x, UIBuZhenWarriorItem y)
        {
            UnityEngine.Vector3 pos1 = x.GetLocalPosition();
            UnityEngine.Vector3 pos2 = y.GetLocalPosition();
            // x sorts after y only when its local y is greater, so after a sort the items with
            // larger y come later.
            if (pos1.y - pos2.y > 0)
            {
                return 1 ;
            }
            return -1;
        }
    }

    public sealed class BuZhenModelOpponentDepthCompare : IComparer<UIBuZhenOpponentItem>
    {
        public int Compare(UIBuZhenOpponentItem x, UIBuZhenOpponentItem y)
        {
            UnityEngine.Vector3 pos1 = x.GetLocalPosition();
            UnityEngine.Vector3 pos2 = y.GetLocalPosition();
            // Same ordering as the warrior comparer, applied to opponent items.
            if (pos1.y - pos2.y > 0)
            {
                return 1;
            }
            return -1;
        }
    }
    
}
