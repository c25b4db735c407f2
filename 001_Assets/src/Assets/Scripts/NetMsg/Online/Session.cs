/*
 * Wraps one TCP connection to the game server. The constructor connects with a timeout and throws
 * on failure. Send frames the shared Head plus a message with Frame.Pack and writes it
 * synchronously. Receive copies every available byte into a buffer, detects a peer close, and then
 * unpacks complete frames and decodes each one by id through a prototype table built from
 * AllMsgs.All. I/O errors in Send and Receive close the session instead of throwing.
 */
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
    /// 与游戏服的一条 TCP 连接（帧格式见 Frame）
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Built on the first Decode and shared by all sessions; if two prototypes share an id, the
        /// later one in AllMsgs.All wins.
        /// </summary>
        private static Dictionary<int, Message> _protos;

        /// <summary>
        /// One header reused for every send; only MsgId changes per message.
        /// </summary>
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
            // Wait returns false when the connect does not finish within timeoutMs; either failure
            // closes the client and throws, which OnlineMgr's Connect catches.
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
            byte[] frame = Frame.Pack(Head, msg);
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
                // Reads only while bytes are reported available, so Read does not block; partial
                // frames stay in _recv until the rest arrives.
                while (_client.Available > 0)
                {
                    int n = _stream.Read(_tmp, 0, _tmp.Length);
                    _recv.push(_tmp, 0, n);
                }
                // A socket that polls readable with no bytes available has been closed by the
                // peer.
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
            // Frames are still unpacked after a close, so data received before it is delivered.
            SMsgHead head;
            Octets body;
            while (Frame.Unpack(_recv, out head, out body))
            {
                // Unknown ids give null and are skipped.
                Message msg = Decode(head.MsgId, body);
                if (msg != null)
                {
                    outList.Add(msg);
                }
            }
        }

        public void Close()
        {
            // Only the first call closes the client.
            if (IsClosed)
            {
                return;
            }
            IsClosed = true;
            _client.Close();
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
            // A fresh instance per message, so the shared prototype's body is never overwritten.
            Message msg = proto.Create();
            msg.unmarshal(body);
            return msg;
        }

    }
}
