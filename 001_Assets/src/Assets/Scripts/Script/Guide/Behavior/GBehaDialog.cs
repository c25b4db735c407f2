/*
 * Guide step that plays the scenario dialogue whose config ID is Args[0], and finishes when
 * ScenarioEvent reports that the same ID has ended.
 */
using UnityEngine;
using Assets.Scripts.Scenario;

namespace Assets.Scripts.Guide
{
    public class GBehaDialog : GuideBehavior
    {
        int _dlId;
        protected override void OnBeginBehavior(string eventCode, object args)
        {
            // The base method is not called, so DecodeInputArgs and the error suffix are skipped.
            // An unparsable ID becomes 0.
            int.TryParse(Args[0], out _dlId);
            PlayGuideDlg(_dlId);
            ScenarioEvent.OnScenarioArgEnd += this.DlgFinished;
        }
        // 在同一时间，最多只会解析1个以上的对白剧情。因此不存在一个事件被其它Task监听到的情况
        void DlgFinished(int dlgCfgId)
        {
            if (dlgCfgId == _dlId)
                OnFinishBehavior(null, null);
        }

        protected void PlayGuideDlg(int dlgCfgId)
        {
            Singleton<ScenarioMgr>.Instance.PlayScenario(dlgCfgId, null);
        }
    }
}
