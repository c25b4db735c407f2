/*
 * Identifies UI panels by fixed values 1 to 13; zero names no panel, so a defaulted value selects
 * nothing.
 */
namespace Assets.Scripts.UI
{
    public enum EnumUI
    {
        EnGuanQiaJieMianPanel = 1,
        EnDrunkeryPanel = 2,
        EnHerosPanel = 3,
        EnBackpackGoods = 4,
        EnBackpackDNA = 5,
        EnBackpackEquip = 6,
        EnBackpackMaterial = 7,
        EnTelvarelJiChang = 8,
        EnKuangChang = 9,
        EnUIBeginWar = 10,
        EnUIShopBuyCur_Crystal = 11,
        EnUIShopBuyCur_Energy = 12,
        EnTelvarelYingGuanQia = 13,
    }
}
