/*
 * Applies a change to a target army at a fixed interval while attached. Attach registers OnTick
 * with the Battle singleton and records the combat time. Each trigger adjusts one property, runs
 * the DoChange hook and commits any pending HP change, shown through BattleMgr. Detach unregisters
 * the ticker and clears the target, which stops later ticks.
 */
namespace Assets.Scripts.Battle.EffectBase
{
    public class ChangePeriod : IEffect
    {
        private BattleLogic.Army target;
        private BattleLogic.Army releaser;
        private readonly int _changeFixed;
        private readonly int _changePercent;
        private readonly int _period;
        private float _startTime;
        private int _times;

        private readonly GameServer.Proto.Commom.ArmyPropertyType _valueType;

		/// <summary>
		/// The default ARMY_COUNTBER disables the property adjustment in OnTick, leaving only
		/// DoChange and the HP commit.
		/// </summary>
		public ChangePeriod(int changeFixed, int changePercent, int period, GameServer.Proto.Commom.ArmyPropertyType valueType = GameServer.Proto.Commom.ArmyPropertyType.ARMY_COUNTBER)
        {
            this._valueType = valueType;
            this._changeFixed = changeFixed;
            this._changePercent = changePercent;
            this._period = period;
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            this.target = target;
            this.releaser = releaser;
            Singleton<Battle>.Instance.AddTicker(this.OnTick);
            this._startTime = Battle.DurationTimeOfCombat;
            // Starting at 1 makes the first trigger fall one full period after attaching, not
            // immediately.
            this._times = 1;
            this.CurrentSkill = skill;
        }

        public override void Detach(BattleLogic.Army target)
        {
            Singleton<Battle>.Instance.RemoveTicker(this.OnTick);
            this.target = null;
            this._startTime = 0f;
            this._times = 0;
        }

        /// <summary>
        /// Empty hook that runs on every trigger. Any HP change it leaves pending on the target is
        /// committed right after it returns.
        /// </summary>
        protected virtual void DoChange(BattleLogic.Army releaser, BattleLogic.Army target)
        {
        }

        private void OnTick(float time)
        {
            if (this.target != null)
            {
                // With start 10 and period 2, triggers fall at 12, 14, 16 and so on. A late tick
                // triggers only once, because _times advances by one per call.
                if (time >= this._startTime + this._times * this._period)
                {
                    this._times++;
                    if (this._valueType < GameServer.Proto.Commom.ArmyPropertyType.ARMY_COUNTBER)
                    {
                        this.target.addFixed(this._valueType, this._changeFixed);
                        this.target.addPercent(this._valueType, this._changePercent);
                    }
                    this.DoChange(this.releaser, this.target);
                    if (this.target.GetHpChange() != 0)
                    {
                        int hpChange = this.target.GetHpChange();
                        hpChange = this.target.CommitAndResetHpChange(this.releaser, false, this.target, this.CurrentSkill);
                        Singleton<Assets.Scripts.BattleView.BattleMgr>.Instance.ShowHpChanged(this.target.Id,
                            hpChange);
                    }
                }
            }
        }
    }
}
