/*
 * Component that stores only a public integer Id on its GameObject.
 */
using UnityEngine;

namespace Assets.Scripts.BattleView
{
   public class IdCarrier : MonoBehaviour
   {
       public int Id;
   }
}
