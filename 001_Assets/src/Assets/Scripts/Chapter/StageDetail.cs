/*
 * Holds one stage's progress and is built from a stage config whose CfgId becomes the stage Id.
 * Every other counter and flag starts at false or zero.
 */
using System;

namespace Assets.Scripts.Chapter
{
    public class StageDetail
    {
        /// <summary>
        /// Only CfgId is read from the config; dayRewardCount and dtLastReward keep their defaults
        /// of zero and DateTime.MinValue.
        /// </summary>
        public StageDetail(cfg.StageCfg cfg)
        {
            this.Id = cfg.CfgId;
            this.IsOpen = false;
            this.Rate = 0;
            this.DailyPassTime = 0;
            this.ResetTime = 0;
            this.FirstPass = false;
        }

        public int Id { get; set; }

        public bool IsOpen { get; set; }

        /// <summary>
        /// 星级
        /// </summary>
        public int Rate { get; set; }

        /// <summary>
        /// 每日通关次数
        /// </summary>
        public int DailyPassTime { get; set; }

        /// <summary>
        /// 最后一次通关时间
        /// </summary>
        public int ResetTime { get; set; }

        /// <summary>
        /// 是否第一次通关
        /// </summary>
        public bool FirstPass { get; set; }

        public int dayRewardCount { get; set; }

        public DateTime dtLastReward { get; set; }
    }
}
