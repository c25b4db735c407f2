/*
 * Chooses and plays scenario dialogs from ScenarioCfg. IsTriggerScenario scans all configs in
 * AllList order and returns the first whose condition equals the trigger time and whose param list
 * holds the stage id or any battle id. PlayScenario records PlayingId and opens ScenarioPanel on
 * the alert layer, and OnScenarioEnd clears the id, destroys the panel and raises both end events.
 */
using System.Collections.Generic;
using Assets.Scripts.UI;
using cfg;

namespace Assets.Scripts.Scenario
{
    /// <summary>
    /// 剧情：战前/战后对白 (ScenarioCfg)，condition 为触发时机，param 为关卡或战斗id
    /// </summary>
    public class ScenarioMgr : Singleton<ScenarioMgr>
    {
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

        public bool IsTriggerScenario(TriggerTime time, List<int> battleIds, int stageId, out int scenarioId)
        {
            scenarioId = 0;
            foreach (var cfg in CfgGenericity<ScenarioCfg>.AllList)
            {
                if (cfg.condition != (int)time)
                    continue;
                // With time AfterBattle (2) and stageId 101, a config with condition 2 and param
                // [101] matches and its CfgId is returned; a null battleIds list checks the stage
                // id only.
                if (cfg.param.Contains(stageId) || (battleIds != null && battleIds.Exists(cfg.param.Contains)))
                {
                    scenarioId = cfg.CfgId;
                    return true;
                }
            }
            return false;
        }

        public void PlayScenario(int scenarioId, object param = null)
        {
            var cfg = CfgGenericity<ScenarioCfg>.Get(scenarioId);
            // Set before the check so the end events carry the requested id even when the config
            // is missing.
            PlayingId = scenarioId;
            if (cfg == null || cfg.dialogs.Count == 0)
            {
                GameDebug.LogError("--->ScenarioMgr.PlayScenario no dialog: " + scenarioId);
                // A missing or empty config still ends at once, so listeners waiting for the end
                // event carry on.
                OnScenarioEnd();
                return;
            }
            ViewManager.GetInstance().ShowView<ScenarioPanel>(View.LAYER_ALERT, cfg);
        }

        public void OnScenarioEnd()
        {
            // Captured before clearing so OnScenarioArgEnd receives the finished id while
            // PlayingId is already 0 when handlers run.
            int id = PlayingId;
            PlayingId = 0;
            ViewManager.GetInstance().Destroy<ScenarioPanel>();
            if (ScenarioEvent.OnScenarioEnd != null)
                ScenarioEvent.OnScenarioEnd();
            if (ScenarioEvent.OnScenarioArgEnd != null)
                ScenarioEvent.OnScenarioArgEnd(id);
        }
    }
}
