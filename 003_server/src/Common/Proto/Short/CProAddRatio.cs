/*
 * Holds one temporary bonus as a pair: an integer type code in ProType and a float amount in
 * AddRatio, with no logic of its own.
 */
using ProtoBuf;

namespace GameServer.Proto.Public
{
    /// <summary>
    /// 用于临时加成（xml装备附加属性加成，改变proto协议直接为数值）
    /// </summary>
    public class CProAddRatio
    {
        private int _type;
        private float _value;

        public int ProType
        {
            get { return _type; }
            set { _type = value; }
        }

        public float AddRatio
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
