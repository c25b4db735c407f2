using UnityEngine;

namespace Assets.Scripts.Public
{
    /// <summary> 日志/文本用颜色（NGUI 颜色标签） </summary>
    public static class ColorDef
    {
        public static readonly Color cFrameYellow = new Color(1f, 0.8f, 0f);

        public static string Get(string str, Color color)
        {
            return Utils.ColorToStringColor(color, str);
        }
    }
}
