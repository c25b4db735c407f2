/*
 * Holds a clicked hero card's info, its troop and the clicked transform.
 */
using GameServer.Proto.Protocol;
using UnityEngine;
using GameServer.Proto.Public;

namespace Assets.Scripts.Tips
{
    public class CardTipsInfo
    {
        public HeroInfo CardInfo;
        public Transform ClickedTrans;
        public Troop TroopInfo;
    }
}
