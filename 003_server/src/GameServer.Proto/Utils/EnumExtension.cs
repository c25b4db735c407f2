/*
 * Reads metadata attributes off enum values through reflection. EnumDesc attaches a text to an
 * enum field; GetDesc returns that text, and GetOrder returns the Index of a Public.EnumOrder
 * attribute in the same way. Each method first checks the enum type itself for the attribute and,
 * if one is found, returns that value for every member. Otherwise it looks at the member's own
 * field. When no attribute is found, GetDesc returns an empty string and GetOrder returns 0;
 * neither throws.
 */
using System;
using System.Linq;

namespace GameServer.Proto
{
    /// <summary>
    /// 枚举扩展
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDesc : Attribute
    {
        private string _desc;

        public EnumDesc(string desc)
        {
            Desc = desc;
        }

        public string Desc
        {
            get { return _desc; }
            set { _desc = value; }
        }
    }

    /// <summary>
    /// 枚举扩展类
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// Lookup order: an EnumDesc on the type; else the first static field that has EnumDesc and
        /// whose value equals obj; else the field named by obj.ToString(). Example: if A = 1 has
        /// EnumDesc("x") and B = 1 has none, B.GetDesc() finds A by its value and returns "x".
        /// </summary>
        public static string GetDesc(this Enum obj)
        {
            var type = obj.GetType();
            var objs = type.GetCustomAttributes(typeof (EnumDesc), false);
            if (!objs.Any())
            {
                // 同值的别名(其他版本的名字)没有EnumDesc, 取带EnumDesc的那个
                var field = type.GetFields().FirstOrDefault(f => f.IsStatic && f.IsDefined(typeof (EnumDesc), false) && f.GetValue(null).Equals(obj)) ?? type.GetField(obj.ToString());
                if (field == null) return string.Empty;
                var objss = field.GetCustomAttributes(typeof (EnumDesc), false).FirstOrDefault();
                var enumdss = objss as EnumDesc;
                return enumdss == null ? string.Empty : enumdss.Desc;
            }
            var enumDesc = objs.First() as EnumDesc;
            return enumDesc == null ? string.Empty : enumDesc.Desc;
        }

        /// <summary>
        /// Unlike GetDesc, the field is found by name only. An alias without EnumOrder therefore
        /// returns 0 even when another member with the same value carries one.
        /// </summary>
        public static int GetOrder(this Enum obj)
        {
            var type = obj.GetType();
            var objs = type.GetCustomAttributes(typeof(Public.EnumOrder), false);
            if (!objs.Any())
            {
                var field = type.GetField(obj.ToString());
                if (field == null) return 0;
                var objss = field.GetCustomAttributes(typeof(Public.EnumOrder), false).FirstOrDefault();
                var enumdss = objss as Public.EnumOrder;
                return enumdss == null ? 0 : enumdss.Index;
            }
            var enumOrder = objs.First() as Public.EnumOrder;
            return enumOrder == null ? 0 : enumOrder.Index;
        }
    }
}
