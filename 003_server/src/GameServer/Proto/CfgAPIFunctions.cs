/*
 * Static helpers for configuration data. Two helpers rewrite string arrays in place, swapping null
 * or empty entries and "0". Three converters treat null or empty text as zero. Two convert between
 * morale and cooldown through Consts.ShiQiRecoverSpeed. One flips formation slot numbers
 * vertically using the grid size on ArmyUtils.Instance. The class holds no state of its own, and
 * the last two methods check IDs against fixed bounds or the loaded config tables.
 */
using cfg.Common.CsLua;
using System;

namespace cfg
{
    /// <summary>
    /// inner functions that provides by cell hanle this.
    /// </summary>
    public abstract class PublicFun
    {
        /// <summary>
        /// 调整null的字符串项为0
        /// </summary>
        /// <param name="strs"></param>
        public static void AdjustNullStr(string[] strs)
        {
            // Elements are changed in place, and a null array throws before the loop starts;
            // AdjustZeroStr below undoes this, turning "0" back into "".
            for (int i = 0; i < strs.Length; i++)
            {
                if (strs[i] == null || strs[i] == "")
                {
                    strs[i] = "0";
                }
            }
        }

        /// <summary>
        /// 调整0的字符串项为空
        /// </summary>
        /// <param name="strs"></param>
        public static void AdjustZeroStr(string[] strs)
        {
            for (int i = 0; i < strs.Length; i++)
            {
                if (strs[i] == "0")
                {
                    strs[i] = "";
                }
            }
        }

        public static Int32 ToInt32(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0;

            // Only null or empty text falls back to 0; non-numeric text such as "abc" still makes
            // Convert.ToInt32 throw.
            return Convert.ToInt32(str);
        }

        public static float ToFloat(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0;

            return Convert.ToSingle(str);
        }

        public static String ToString(string str)
        {
            // "0" is treated like missing text and comes back as "", the same mapping
            // AdjustZeroStr applies to arrays.
            if (string.IsNullOrEmpty(str) || str == "0")
                return "";

            return Convert.ToString(str);
        }

        /// <summary>
        /// 士气与CD时间转换
        /// </summary>
        /// <param name="shiqi"></param>
        /// <returns>shiqi / Consts.ShiQiRecoverSpeed</returns>
        public static float Shiqi2Cd(float shiqi)
        {
            return shiqi / Consts.ShiQiRecoverSpeed;
        }

        /// <summary>
        /// 阵法中站位换算
        /// 站位以左下角为基地，进行编号。逻辑里是以左上角为原点，把读取到的格子ID，带到公式
        /// 当前格子ID= 当前行× 最大列数 + 当前列
        /// </summary>
        /// <param name="armyPos"></param>
        public static int FormationPosConvert(int armyPos)
        {
            // Lie gets the row index (the quotient) and Hang gets the column; for example, with
            // MaxCol 3 and MaxRow 4, slot 1 is row 0, column 1.
            int Lie = armyPos / ArmyUtils.Instance.MaxCol;
            int Hang = armyPos % ArmyUtils.Instance.MaxCol;

            // Mirrors the row top to bottom; continuing the example, row 0 becomes 4 - 0 - 1 = 3,
            // so slot 1 maps to 3 * 3 + 1 = 10.
            Lie = ArmyUtils.Instance.MaxRow - Lie - 1;

            armyPos = Lie * ArmyUtils.Instance.MaxCol + Hang;
            return armyPos;
        }

        /// <summary>
        /// CD时间与士气转换
        /// </summary>
        /// <param name="CD"></param>
        /// <returns>(int)(CD * Consts.ShiQiRecoverSpeed)</returns>
        public static int Cd2Shiqi(float CD)
        {
            // The int cast truncates toward zero, so a product of 2.9 becomes 2, and
            // Cd2Shiqi(Shiqi2Cd(x)) can come back lower than x.
            return (int)(CD * Consts.ShiQiRecoverSpeed);
        }

        #region 逻辑配置数据校验

        /// <summary>
        /// 检查是否是合法的玩家ID
        /// 合法玩家ID范围为(1000000,9999999)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool ValidateUsrId(long id)
        {
            // Both bounds are exclusive, so 1000000 and 9999999 themselves are rejected.
            return id > 1000000 && id < 9999999;
        }

        /// <summary>
        /// 检查副本/征役战斗副本索引
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool ValidateBattleCfgId(int id)
        {
            // The ZhanYiCfg table is checked first, and StageCfg is looked up only when the ID is
            // not found there.
            return CfgGenericity<ZhanYiCfg>.Get(id) != null || CfgGenericity<StageCfg>.Get(id) != null;

        }

        #endregion
    }
}
