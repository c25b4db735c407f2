/*
 * Holds one sellable item's display data, quantity and unit price; as a struct, it is copied on
 * assignment.
 */
namespace Assets.Scripts.Equipment
{
    public struct ItemSell
    {
        public int CfgId;
        public long Id;
        public string IconAtlas;
        public string IconSpriteName;
        public string Name;
        public string Desc;
        public int ItemQuality;
        public int Count;
        public int PricePerUnit;
        public int PriceType;
    }
}
