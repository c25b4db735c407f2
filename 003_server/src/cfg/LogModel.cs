using System;

namespace cfg
{
    /// <summary>
    /// 配置/协议层的日志出口：客户端启动时用 InitLog 接到 GameDebug
    /// </summary>
    public static class LogModel
    {
        private static Action<object> mLogError;

        public static void InitLog(Action<object> logError)
        {
            mLogError = logError;
        }

        public static void Error(object message)
        {
            if (mLogError != null)
            {
                mLogError(message);
            }
            else
            {
                Console.Error.WriteLine(message);
            }
        }
    }
}
