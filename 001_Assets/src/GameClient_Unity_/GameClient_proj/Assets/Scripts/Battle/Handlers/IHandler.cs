namespace Assets.Scripts.Battle
{
    //部队钩子插件的标记接口, Army.AllHandlers 按接口类型分组
    public interface IHandler
    {
    }
}
