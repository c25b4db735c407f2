/*
 * Game-dependent part of Utils: maps currency types to sprite names from the string table, names
 * army attributes, pauses battle logic and battle view together, and shows property changes as
 * floating alert text. BigPause also sets timeScale to 0 and, on resume, lets Settings restore the
 * game speed rather than forcing 1.
 */
using System.Collections.Generic;
using Assets.Scripts.BattleView;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Resource;
using Assets.Scripts.Setting;
using GameServer.Proto;
using GameServer.Proto.Commom;
using UnityEngine;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// 公共工具中依赖游戏模块（战斗、提示框、字符串表条目）的部分
    /// </summary>
    public static partial class Utils
    {
        /// <summary> 货币图标（HuoBi图集中的sprite名，来自字符串表） </summary>
        public static string GetMoneySpriteName(this RolePropertysType type)
        {
            // Types not listed here, gold included, fall through to the HUO_BI_JIN_BI row.
            switch (type)
            {
                case RolePropertysType.YuanBao: return GetString(StringsConst.HUO_BI_YUAN_BAO);
                case RolePropertysType.YinBi: return GetString(StringsConst.HUO_BI_YIN_BI);
                case RolePropertysType.ZuanShi: return GetString(StringsConst.HUO_BI_ZUAN_SHI);
                case RolePropertysType.MingWang: return GetString(StringsConst.HUO_BI_MING_WANG);
                case RolePropertysType.LiangShi: return GetString(StringsConst.HUO_BI_LIANG_SHI);
                case RolePropertysType.JunLing: return GetString(StringsConst.HUO_BI_JUN_LING);
                default: return GetString(StringsConst.HUO_BI_JIN_BI);
            }
        }

        public static string GetAttrName(ArmyPropertyType type)
        {
            return type.GetDesc();
        }

        public static string GetAttrShortName(ArmyPropertyType type)
        {
            // Same result as GetAttrName: both return GetDesc().
            return type.GetDesc();
        }

        #region 暂停

        /// <summary> 暂停战斗逻辑和表现 </summary>
        public static void PauseGame(bool pause)
        {
            // Battle logic and BattleMgr are paused or resumed together with the same flag.
            Singleton<Battle.Battle>.Instance.Pause(pause);
            Singleton<BattleMgr>.Instance.Pause(pause);
        }

        /// <summary> 暂停战斗并冻结时间（开战动画等） </summary>
        public static void BigPause(bool pause)
        {
            PauseGame(pause);
            if (pause)
            {
                // timeScale 0 also stops Time.time and Time.deltaTime, so scaled-time coroutines
                // such as ScaleTo stall until resume.
                Time.timeScale = 0;
            }
            else
            {
                // Resuming goes through Settings so a chosen speed-up is kept.
                Singleton<Setting.Settings>.Instance.UpdateGameSpeed();
            }
        }

        #endregion

        /// <summary> 飘字：属性名→变化值 </summary>
        public static void PlayPiaoZi(Dictionary<string, int> changes)
        {
            foreach (var kv in changes)
            {
                // {"atk": 5} shows "atk +5", {"atk": -3} shows "atk -3", and 0 shows "+0"; one
                // alert is raised per entry.
                TipsPiaoZi(kv.Key + (kv.Value >= 0 ? " +" : " ") + kv.Value);
            }
        }

        private static void TipsPiaoZi(string text)
        {
            AlertBox.Show(text);
        }

    }
}
