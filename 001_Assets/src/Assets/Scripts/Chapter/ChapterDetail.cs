/*
 * Holds one chapter's progress: open flag, current stage id, reward-claim flags and stages keyed
 * by id. Rate is recomputed on each read as the sum of the stage rates, so Stages must be set
 * first.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Chapter
{
    public class ChapterDetail
    {
        public int Id { get; set; }

        public bool IsOpen { get; set; }

        public int Rate { get { return Stages.Sum(stage => stage.Value.Rate); } }

        public int CurrentStageId { get; set; }

        /// <summary>
        /// 奖励是否领取，key: rate, value 是否领取
        /// </summary>
        public Dictionary<int, bool> Rewards { get; set; }

        public Dictionary<int, StageDetail> Stages { get; set; }
    }
}
