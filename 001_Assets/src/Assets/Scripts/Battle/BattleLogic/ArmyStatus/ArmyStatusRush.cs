/*
 * Walks the army through a chain of waypoints taken from a RushStrategy config. Play picks the
 * strategy by ZhanFa, builds the waypoints from the birth position and starts on the first one.
 * Tick moves to the next waypoint when the current one is reached, and abandons the rush as soon
 * as a target is in attack range. After the last waypoint, it hands over to BaseWorkFlow.
 * ProcessStuck skips a blocked waypoint.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using cfg;
using GameServer.Proto.Public;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public class ArmyStatusRush : ArmyStatusBase
    {
        private Vector3 _currentRushPos;
        /// <summary>
        /// Set when the current waypoint is reached or the rush is abandoned; RushNextPos clears
        /// it.
        /// </summary>
        private bool _rushFinished;
        /// <summary>
        /// This is compared with a squared distance, so the configured value is a squared length: 4
        /// means arriving within 2 units.
        /// </summary>
        private float _minDistanceSqr;

        public List<Vector3> RushPosition = new List<Vector3>();

        public ArmyStatusRush(Army hostArmy)
            : base(hostArmy, ArmyStatusBase.Rush)
        {
            _minDistanceSqr = Utils.GetInt(StringsConst.RUSH_FINISH_MIN_VER_DISTANCE);
        }

        private Vector3 RushDataToVector3(RushData data)
        {
            // Offsets are flat (y is 0). For the defending side both x and z are negated to mirror
            // the path: data (2, 5) gives (2, 0, 5) for an attacker and (-2, 0, -5) for a
            // defender.
            Vector3 v = new Vector3(data.x, 0, data.z);
            if (!HostArmy.IsAttacker)
            {
                v.x = -v.x;
                v.z = -v.z;
            }
            return v;
        }

        public void Print()
        {
            string str = string.Empty + ((CardBase)HostArmy).Id + "  rush pos: ";
            for (int i = 0; i < RushPosition.Count; i++)
            {
                str += RushPosition[i].ToString();
            }

            GameDebug.Log(str);
        }

        private void InitRushPosition(int rushStrategyId)
        {
            // Id 0 means no rush strategy, so no waypoints are added.
            if (rushStrategyId == 0)
                return;

            RushStrategy rushStrategy = CfgGenericity<RushStrategy>.Get(rushStrategyId);
            if (null != rushStrategy)
            {
                Vector3 prePos = HostArmy.BirthPosition;
                foreach (RushData data in rushStrategy.RushDatas)
                {
                    // Offsets accumulate. From birth (0, 0, 0), attacker offsets (1, 2) then (3,
                    // 4) give the waypoints (1, 0, 2) and (4, 0, 6).
                    Vector3 Vector3 = prePos + RushDataToVector3(data);
                    RushPosition.Add(Vector3);
                    prePos = Vector3;
                }
            }
        }

        public override bool Tick(float deltaTime)
        {
            if (base.Tick(deltaTime))
                return true;

            Army target = HostArmy.GetNormalAttackTarget();
            if (null != target)
            {
                HostArmy.SwitchStatus(NormalAttack, target);
                _rushFinished = true;
                RushPosition.Clear();
                return true;
            }

            CurrentRushFinished();

            if (_rushFinished)
            {
                // When a waypoint has been reached, the army starts the next one and keeps rushing
                // (returns false). With none left, BaseWorkFlow chooses the next status.
                if (RushNextPos())
                {
                    return false;
                }

                BaseWorkFlow();
                return true;
            }

            if (!HostArmy.GetArmyView3D().IsWalker(_currentRushPos))
            {
                RushCurrentPos();
            }

            return false;
        }

        public override void Play(Army targetArmy)
        {
            int i = HostArmy.ZhanFa;
            // ZhanFa indexes RushStrategyIds, so only 0 to 2 are accepted; any other value is
            // logged and index 1 is used.
            if (HostArmy.ZhanFa > 2 || HostArmy.ZhanFa < 0)
            {
                //find the error
                GameDebug.LogError("find rush id error. " + HostArmy.ZhanFa);
                i = 1; //  使用虚路
            }

            int moveStrategyId = ((CardBase)HostArmy).Cfg.RushStrategyIds[i];
            InitRushPosition(moveStrategyId);
            HostArmy.PlayRun();

            // With no waypoints (strategy id 0 or no config found), the army goes straight to Run
            // toward a visible target.
            if (!RushNextPos())
            {
                Army visibleTarget = HostArmy.GetVisibleTarget();
                HostArmy.SwitchStatus(Run, visibleTarget);
            }
        }

        //1 当前移动的位置是否已完成
        private bool CurrentRushFinished()
        {
            Vector3 pos = HostArmy.GetPosition();
            // The host's height is dropped, so only horizontal distance counts for arrival.
            pos.y = 0;
            if ((pos - _currentRushPos).sqrMagnitude < _minDistanceSqr)
            {
                _rushFinished = true;
                return true;
            }

            return false;
        }

        //2 移动下一个位置
        private bool RushNextPos()
        {
            if (RushPosition.Count > 0)
            {
                _rushFinished = false;
                _currentRushPos = RushPosition[0];
                HostArmy.MoveTo(ref _currentRushPos);
                RushPosition.RemoveAt(0);
                return true;
            }

            return false;
        }

        private void RushCurrentPos()
        {
            HostArmy.MoveTo(ref _currentRushPos);
        }

        public override void ProcessStuck()
        {
            // Being stuck on the last waypoint ends the rush; otherwise the blocked waypoint is
            // abandoned for the next one.
            if (RushPosition.Count == 0)
            {
                RushPosition.Clear();
                _rushFinished = true;
                BaseWorkFlow();
            }
            else
            {
                RushNextPos();

            }
        }
    }
}
