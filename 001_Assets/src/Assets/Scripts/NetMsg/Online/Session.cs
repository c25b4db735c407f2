using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Assets.Scripts.NetMsg.Share;
using GameServer.Proto;
using ProtoBuf;

namespace Assets.Scripts.NetMsg.Online
{
    /// <summary>
    /// 与游戏服的一条 TCP 连接。
    /// 帧格式（唯一定义处）：
    ///   [4 字节大端长度 N][N 字节：Base128 长度前缀的消息头 + protobuf 协议体]
    /// 客户端发 CMsgHead，服务端回 SMsgHead，消息头 MsgId = 协议号。
    /// </summary>
    public class Session
    {
        private const int LenSize = 4;
        private const int MaxFrame = 16 * 1024 * 1024;

        private static Dictionary<int, Message> _protos;

        public CMsgHead Head = new CMsgHead { SessionId = string.Empty };

        private TcpClient _client;
        private NetworkStream _stream;
        private readonly Octets _recv = new Octets(4096);
        private readonly byte[] _tmp = new byte[8192];

        public bool IsClosed { get; private set; }

        public Session(string host, int port, int timeoutMs)
        {
            _client = new TcpClient();
            _client.NoDelay = true;
            if (!_client.ConnectAsync(host, port).Wait(timeoutMs) || !_client.Connected)
            {
                _client.Close();
                throw new IOException("connect " + host + ":" + port + " failed");
            }
            _stream = _client.GetStream();
        }

        public void Send(Message msg)
        {
            Head.MsgId = msg.MsgId;
            byte[] frame = Pack(Head, msg);
            try
            {
                _stream.Write(frame, 0, frame.Length);
            }
            catch (Exception e)
            {
                GameDebug.LogError("Session.Send: " + e.Message);
                Close();
            }
        }

        /// <summary> 读出已到达的完整消息（不阻塞） </summary>
        public void Receive(List<Message> outList)
        {
            if (IsClosed)
            {
                return;
            }
            try
            {
                while (_client.Available > 0)
                {
                    int n = _stream.Read(_tmp, 0, _tmp.Length);
                    _recv.push(_tmp, 0, n);
                }
                if (_client.Client.Poll(0, SelectMode.SelectRead) && _client.Available == 0)
                {
                    Close(); // 对端已关闭
                }
            }
            catch (Exception e)
            {
                GameDebug.LogError("Session.Receive: " + e.Message);
                Close();
            }
            SMsgHead head;
            Octets body;
            while (Unpack(_recv, out head, out body))
            {
                Message msg = Decode(head.MsgId, body);
                if (msg != null)
                {
                    outList.Add(msg);
                }
            }
        }

        public void Close()
        {
            if (IsClosed)
            {
                return;
            }
            IsClosed = true;
            _client.Close();
        }

        #region 帧编解码（不依赖 socket，服务端同样使用）

        public static byte[] Pack<THead>(THead head, Message msg)
        {
            Octets body = msg.marshal(new Octets());
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(new byte[LenSize], 0, LenSize);
                Serializer.SerializeWithLengthPrefix(ms, head, PrefixStyle.Base128);
                byte[] b = body.pop_bytes();
                ms.Write(b, 0, b.Length);
                byte[] frame = ms.ToArray();
                int n = frame.Length - LenSize;
                frame[0] = (byte)(n >> 24);
                frame[1] = (byte)(n >> 16);
                frame[2] = (byte)(n >> 8);
                frame[3] = (byte)n;
                return frame;
            }
        }

        /// <summary> buf 中有一整帧时取出：消息头与协议体；否则返回 false 且不动 buf </summary>
        public static bool Unpack<THead>(Octets buf, out THead head, out Octets body)
        {
            head = default(THead);
            body = null;
            if (buf.Count < LenSize)
            {
                return false;
            }
            int n = (buf[0] << 24) | (buf[1] << 16) | (buf[2] << 8) | buf[3];
            if (n < 0 || n > MaxFrame)
            {
                throw new InvalidDataException("bad frame length " + n);
            }
            if (buf.Count < LenSize + n)
            {
                return false;
            }
            buf.pop_bytes(LenSize);
            using (MemoryStream ms = new MemoryStream(buf.pop_bytes(n)))
            {
                head = Serializer.DeserializeWithLengthPrefix<THead>(ms, PrefixStyle.Base128);
                byte[] rest = new byte[ms.Length - ms.Position];
                ms.Read(rest, 0, rest.Length);
                body = new Octets(rest);
            }
            return true;
        }

        /// <summary> 按协议号找到 AllMsgs 中的原型，新建并解出协议体；未登记的协议号返回 null </summary>
        public static Message Decode(int msgId, Octets body)
        {
            if (_protos == null)
            {
                Dictionary<int, Message> protos = new Dictionary<int, Message>();
                foreach (Message m in AllMsgs.All)
                {
                    protos[m.MsgId] = m;
                }
                _protos = protos;
            }
            Message proto;
            if (!_protos.TryGetValue(msgId, out proto))
            {
                GameDebug.LogError("Session: unknown msg id " + msgId);
                return null;
            }
            Message msg = proto.Create();
            msg.unmarshal(body);
            return msg;
        }

        #endregion
    }
}
