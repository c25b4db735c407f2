/*
 * Carries the hero type, the cell prefab, and both owned hero ids and config ids; ToShowHerosCell
 * reads the list that matches the type.
 */
using System.Collections.Generic;
using cfg;
using UnityEngine;

namespace Assets.Scripts.Card
{
    public class ToShowHerosContext
    {
        public HeroMgr.EnumHeroType HeroType;
        public GameObject HeroPrefab;
        public List<long> HeroIds = new List<long>();
        public List<int> HeroCfgIds = new List<int>();
    }
}
