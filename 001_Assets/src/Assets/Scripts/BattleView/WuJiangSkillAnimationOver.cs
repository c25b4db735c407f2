/*
 * Raises BattleEvent.OnSkillAniOver when it has subscribers; unlike the opening notice, it leaves
 * its GameObject in place.
 */
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public class WuJiangSkillAnimationOver : MonoBehaviour {

        // Use this for initialization
        void Start () {
       
        }

        public void AnimationOver()
        {
            if (BattleEvent.OnSkillAniOver != null)
            {
                BattleEvent.OnSkillAniOver();
            }
        
        }

    }
}
