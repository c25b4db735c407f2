/*
 * Wraps a protobuf-net body of type T. marshal writes it into Octets, unmarshal replaces it with a
 * freshly deserialized T, and Dispatch passes it to the static handler event.
 */
using System.IO;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.NetMsg.Share;
using ProtoBuf;

/// <summary>
/// 协议消息包装：T 为 protobuf 协议体，handler 按协议体类型注册
/// </summary>
public class MsgEx<T> : Message where T : new()
{
    public delegate void Handler(T msg);

    /// <summary>
    /// Static per closed type MsgEx&lt;T&gt;, so every subclass with the same T shares one set of
    /// subscribers; OnlineMgr subscribes through MsgEx&lt;SCommonErrorData&gt;.handler, and
    /// SCommonError instances dispatch to it.
    /// </summary>
    public static event Handler handler;

    private T _data = new T();

    public T Data
    {
        get { return _data; }
        set { _data = value; }
    }

    public void SetData(T data)
    {
        _data = data;
    }

    public object GetData()
    {
        return _data;
    }

    public override Octets marshal(Octets oc)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            Serializer.Serialize(ms, _data);
            // GetBuffer returns the whole internal array, which can be longer than the data, so
            // only ms.Length bytes are pushed.
            oc.push(ms.GetBuffer(), 0, (int)ms.Length);
        }
        return oc;
    }

    public override Octets unmarshal(Octets oc)
    {
        using (MemoryStream ms = new MemoryStream(oc.pop_bytes()))
        {
            // Merging into a new T discards the previous body instead of combining with it.
            _data = Serializer.Merge(ms, new T());
        }
        return oc;
    }

    public override void Dispatch()
    {
        if (handler != null)
        {
            handler(_data);
        }
    }
}
