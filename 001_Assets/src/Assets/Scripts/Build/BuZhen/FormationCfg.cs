namespace cfg
{
    /// <summary>
    /// 布阵配置: 战场网格(行列数, 间距, 左下角)和各小队阵型, 由 ArmyUtils 从 Consts 和 BattlePresetCfg 读出
    /// </summary>
    public class FormationCfg
    {
        public void Init()
        {
            Singleton<ArmyUtils>.Instance.Init();
        }
    }
}
