/*
 * Attribute on an enum type or enum field that holds one integer, Index, taken from its
 * constructor and settable afterwards.
 */
using System;

namespace GameServer.Proto.Public
{
    /// <summary>
    /// 枚举项的排序序号，由 EnumExtension.GetOrder 读取
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum)]
    public class EnumOrder : Attribute
    {
        public EnumOrder(int index)
        {
            Index = index;
        }

        public int Index { get; set; }
    }
}
