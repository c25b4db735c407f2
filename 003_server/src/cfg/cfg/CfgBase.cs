/*
 * Abstract config row with an id and a cursor-based parse method.
 */
using System;

namespace cfg
{
    /// <summary>
    /// 配置表行的基类：第一格为CfgId，其余由子类按顺序读取
    /// </summary>
    public abstract class CfgBase
    {
        public int CfgId;

        public abstract void String2Item(string[] strArray, ref int idx);
    }
}
