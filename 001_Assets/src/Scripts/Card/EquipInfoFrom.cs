//装备信息从哪个界面打开
public enum EquipInfoFrom
{
    EquipBag,
    ShangZhen,
    ZhanYi,
}
