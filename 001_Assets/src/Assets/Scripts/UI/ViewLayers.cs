namespace Assets.Scripts.UI
{
    /// <summary> 各界面显示时用的层级（UIPanel depth） </summary>
    public static class UIViews
    {
        public const int UIGoodsTips = 800;
    }
}
