/*
 * Equipment kinds numbered from 1, so a default zero names no kind.
 */
namespace Assets.Scripts.Equipment
{
    public enum EquipmentType
    {
        Attack = 1,
        Defense = 2,
        HP = 3,
    }
}
