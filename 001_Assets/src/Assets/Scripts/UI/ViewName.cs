namespace Assets.Scripts.UI
{
    /// <summary>
    /// 按界面名取的显示层
    /// </summary>
    public static class ViewName
    {
        //换将界面：与上阵界面打开它时同层
        public const int HeroexchangePanel = View.LAYER_ALERT;
    }
}
