namespace Assets.Scripts.Backpack
{
    //背包页签，值即边框按钮序号
    public enum EnBackPackPanel
    {
        BackpackGoods = 0,
        BackpackDNA = 1,
        BackpackEquip = 2,
        BackpackMaterial = 3,
    }

    //材料页签（装备合成材料），由 BackpackElement 挂接
    public class BackpackMaterialPanel : BackpackView
    {
    }
}
