/*
 * Raises BattleEvent.OnKaiZhanAniOver if it has subscribers, then destroys the GameObject this
 * component is attached to.
 */
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public class TellKaiZhanAniOver : MonoBehaviour {

        // Use this for initialization
        void Start () {
	
        }

        public void TellKaiZhanOver()
        {
            if (BattleEvent.OnKaiZhanAniOver != null)
            {
                BattleEvent.OnKaiZhanAniOver();
            }
            Destroy(this.gameObject);
        }
    
    }
}
