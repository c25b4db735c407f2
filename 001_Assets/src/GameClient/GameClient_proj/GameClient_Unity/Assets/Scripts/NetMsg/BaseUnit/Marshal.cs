/*
 * Message bodies implement this to write to and read from Octets.
 */
namespace Assets.Scripts.NetMsg.Share
{
    /**
     * @brief 协议消息体基础接口
     */
    public interface Marshal
    {
        Octets marshal(Octets oc);
        Octets unmarshal(Octets oc);
    }
}
