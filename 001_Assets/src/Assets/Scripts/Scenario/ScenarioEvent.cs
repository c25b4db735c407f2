using Assets.Scripts.Public;

namespace Assets.Scripts.Scenario
{
    /// <summary>
    /// 剧情事件
    /// </summary>
    public class ScenarioEvent
    {
        /// <summary> 剧情播放结束 </summary>
        public static Utils.VoidDelegate OnScenarioEnd;
        /// <summary> 剧情播放结束（参数为剧情id） </summary>
        public static Utils.IntDelegate OnScenarioArgEnd;
    }
}
