/*
 * Routes configuration-layer error messages through a replaceable delegate that writes to the
 * console until InitLog swaps it out.
 */
using System;

namespace cfg
{
    /// <summary>
    /// 配置层的日志出口，由 Main 在启动时接到 GameDebug
    /// </summary>
    public static class LogModel
    {
        static Action<object> _error = Console.WriteLine;

        public static void InitLog(Action<object> error)
        {
            _error = error;
        }

        public static void Error(string msg)
        {
            _error(msg);
        }
    }
}
