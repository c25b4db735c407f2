/*
 * Pairs a parent GameObject with a ShopType value as one plain data holder.
 */
using UnityEngine;

namespace Assets.Scripts.Shop
{
    public class ShopContext
    {
        public GameObject Parent;
        public ShopType Type;
    }
}
