using System.Collections.Generic;
using Assets.Scripts.Public;
using cfg;

namespace Assets.Scripts.Scenario
{
    /// <summary>
    /// 剧情：按 ScenarioCfg 播放对白；播完通知 ScenarioEvent（没有剧情界面时立即播完）
    /// </summary>
    public class ScenarioMgr : Singleton<ScenarioMgr>
    {
        /// <summary> 触发时机，对应 ScenarioCfg.condition </summary>
        public enum TriggerTime
        {
            BeforeBattle = 1,
            AfterBattle = 2,
        }

        public int PlayingId { get; private set; }

        public void Init()
        {
            PlayingId = 0;
        }

        /// <summary> 战斗前/后是否有剧情：condition 为触发时机，param 为关卡或战斗 id </summary>
        public bool IsTriggerScenario(TriggerTime time, List<int> battleIds, int stageId, out int id)
        {
            foreach (ScenarioCfg cfg in CfgGenericity<ScenarioCfg>.GetAllList())
            {
                if (cfg.condition == (int)time && (cfg.param.Contains(stageId) || cfg.param.Exists(battleIds.Contains)))
                {
                    id = cfg.CfgId;
                    return true;
                }
            }
            id = 0;
            return false;
        }

        public void PlayScenario(int id, Utils.VoidDelegate onEnd = null)
        {
            ScenarioCfg cfg = CfgGenericity<ScenarioCfg>.Get(id);
            if (cfg == null)
            {
                GameDebug.LogError("ScenarioMgr: no scenario " + id);
            }
            PlayingId = id;
            foreach (ScenarioDialog d in cfg != null ? cfg.dialogs : new List<ScenarioDialog>())
            {
                GameDebug.Log("剧情 " + id + ": " + d.dialog);
            }
            PlayingId = 0;
            if (onEnd != null)
            {
                onEnd();
            }
            if (ScenarioEvent.OnScenarioEnd != null)
            {
                ScenarioEvent.OnScenarioEnd();
            }
            if (ScenarioEvent.OnScenarioArgEnd != null)
            {
                ScenarioEvent.OnScenarioArgEnd(id);
            }
        }
    }
}
