//装备信息从哪个界面打开（值同 EquipInfoPanel2 内的私有枚举）
public enum EquipInfoFrom
{
    ShangZhen = 0,
    EquipBag = 1,
    ZhanYi = 2,
}
