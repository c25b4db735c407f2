/*
 * Base for network messages: each one carries a protocol id, serializes its body through marshal
 * and unmarshal, and hands received data to handlers through Dispatch. Create clones the concrete
 * type, so a registered instance serves as a prototype for decoding.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Online
{
    /// <summary>
    /// 网络消息基类（AllMsgs 里登记的原型），协议号 + 协议体
    /// </summary>
    public abstract class Message : Marshal
    {
        /// <summary>
        /// Set by each concrete message's constructor; SCommonError, for example, sets 3.
        /// </summary>
        protected int _type;

        public int MsgId
        {
            get { return _type; }
        }

        public abstract Octets marshal(Octets oc);

        public abstract Octets unmarshal(Octets oc);

        // 收到消息后通知 MsgEx<T>.handler
        public abstract void Dispatch();

        // 按原型新建一个同类消息（用于解包）
        public Message Create()
        {
            return (Message)System.Activator.CreateInstance(GetType());
        }
    }
}
