/*
 * Card stat contract keyed by ArmyPropertyType. Callers can add a fixed amount or a percent, read
 * the current value, or read its base, fixed and percent parts separately.
 */
using GameServer.Proto.Commom;

namespace GameServer.Proto.Public
{
    public interface ICardBase
    {
        /// <summary> 基础值增加固定值 </summary>
        void addFixed(ArmyPropertyType type, float add);

        /// 根据百分比, .之前参数.之后参数                                            
        void addPercent(ArmyPropertyType type, float percent);

        /// 获得当前值
        float getValue(ArmyPropertyType type);

        /// 以下3个函数, 为xml配表路径而构建.
        float getBase(ArmyPropertyType type);
        float getFixed(ArmyPropertyType type);
        float getPercent(ArmyPropertyType type);
    }
}
