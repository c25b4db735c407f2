// Stand-in game server: the role's clock (F8), as the client's RoleMgr reads it. The login pack's
// RoleData.AllResetTime carries the last energy (军令) recovery time under EnumTimeType.ENERGY_TIME_TYPE (0); the
// client counts down ConstsCfg 30012 (RECOVERENERGYCYCLE, minutes) from it and then asks (CRecoverEnergy). Energy
// recovers one point per whole cycle passed, up to RoleUpLevelCfg powerLimit of the role's level; the server pushes
// the energy (SUpdateRoleProperty) and the new time (SRoleResetTime). A clock tick (each second) does the same for
// every online role and runs the daily reset (DailyReset) when the day changes (local midnight).
// Settings, for trying them in a short time: EnergyCycle and DayLength, from the environment variables
// GAMESERVER_ENERGY_CYCLE_SECONDS and GAMESERVER_DAY_SECONDS of the start (tests set them in-process).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GameServer.Proto.Commom;
using P = GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> SRoleResetTime.ResetTime 的键：军令恢复时间（客户端 EnumTimeType.ENERGY_TIME_TYPE） </summary>
        const int EnergyTimeKey = 0;

        /// <summary> 军令恢复周期（0：ConstsCfg 30012 分钟，用到时读表） </summary>
        public TimeSpan EnergyCycle;
        /// <summary> 一天的长度（每日重置在日期变化时） </summary>
        public TimeSpan DayLength;
        Timer mClock;

        void RegisterRoleClock()
        {
            EnergyCycle = Setting("GAMESERVER_ENERGY_CYCLE_SECONDS", TimeSpan.Zero);
            DayLength = Setting("GAMESERVER_DAY_SECONDS", TimeSpan.FromDays(1));
            On(new Assets.Scripts.NetMsg.Role.CRecoverEnergy(), (c, m) =>
            {
                if (c.Player == null) return;
                int points = EnergyOnClock(c.Player);
                if (points > 0) RecoverEnergy(c.Player, points);
                c.Send(new Assets.Scripts.NetMsg.SRoleResetTime { Data = c.Player.Role.AllResetTime });
            });
            // 登录：登录时间、离线期间恢复的军令、今天的日子（随包下发）
            PackParts.Add((p, pack) =>
            {
                p.Role.LoginTime = DateTime.Now.Ticks;
                p[RolePropertysType.JunLing] += EnergyOnClock(p);
                if (p.ResetDay == 0) p.ResetDay = Day(DateTime.Now);
            });
            mClock = new Timer(_ => Tick(), null, 1000, 1000);
        }

        static TimeSpan Setting(string name, TimeSpan otherwise)
        {
            string s = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(s) ? otherwise : TimeSpan.FromSeconds(double.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
        }

        long Day(DateTime t)
        {
            return (t - new DateTime(2000, 1, 1)).Ticks / DayLength.Ticks;
        }

        /// <summary> 按时钟结算军令：返回应恢复的点数，记下新的恢复时间（满了从现在重新计时） </summary>
        int EnergyOnClock(Player p)
        {
            DateTime now = DateTime.Now, last;
            if (EnergyCycle == TimeSpan.Zero) EnergyCycle = TimeSpan.FromMinutes(int.Parse(Csv("ConstsCfg").First(r => r[0] == "30012")[1]));
            if (p.Role.AllResetTime == null) p.Role.AllResetTime = new P.SRoleResetTime();
            Dictionary<int, DateTime> times = p.Role.AllResetTime.ResetTime;
            if (!times.TryGetValue(EnergyTimeKey, out last)) last = now;
            int room = int.Parse(Csv("RoleUpLevelCfg").First(r => r[0] == p.Role.Lv.ToString())[5]) - p[RolePropertysType.JunLing];
            long cycles = (now - last).Ticks / EnergyCycle.Ticks;
            int points = (int)Math.Max(0, Math.Min(cycles, room));
            times[EnergyTimeKey] = points < cycles || room <= 0 ? now : last + TimeSpan.FromTicks(EnergyCycle.Ticks * cycles);
            return points;
        }

        /// <summary> 时钟：在线角色的军令恢复与每日重置 </summary>
        void Tick()
        {
            if (mStopped)
            {
                mClock.Dispose();
                return;
            }
            try
            {
                lock (this) TickOnline();
            }
            catch (Exception e)
            {
                Log("clock: " + e.Message);   // 时钟线程上的异常会结束整个进程
            }
        }

        void TickOnline()
        {
            Client[] online;
            lock (mClients) online = mClients.Where(c => c.Player != null && c.Player.Role != null && c.Player.Role.Id != 0 && c.Player.ResetDay != 0).ToArray();
            foreach (Client c in online)
            {
                int points = EnergyOnClock(c.Player);
                if (points > 0)
                {
                    RecoverEnergy(c.Player, points);
                    c.Send(new Assets.Scripts.NetMsg.SRoleResetTime { Data = c.Player.Role.AllResetTime });
                }
                long today = Day(DateTime.Now);
                if (c.Player.ResetDay != today)
                {
                    c.Player.ResetDay = today;
                    DailyReset(c.Player);
                }
            }
        }
    }
}
