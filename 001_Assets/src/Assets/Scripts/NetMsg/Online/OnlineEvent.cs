/*
 * Groups public static VoidDelegate fields for connection, day-change and login events. They start
 * null, so invoking an unset one throws unless the caller checks first.
 */
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.NetMsg.Online
{
    public class OnlineEvent
    {
        //关闭后主动回调（认为是下线，不再reconnection）
        public static VoidDelegate OnCloseSession;

        //连接失败（服务器出错重连）
        public static VoidDelegate OnConnectFailed;

        //连接丢失（服务不稳定重连）
        public static VoidDelegate OnConnectionLost;

        public static VoidDelegate OnDayChanged;

        //登陆结束
        public static VoidDelegate OnLoginFinished;

        //重连终了
        public static VoidDelegate OnReloginFinished;
    }
}
