// Stand-in for the game's server (not the real server): one port on 127.0.0.1 that speaks the client's own
// frames (Assets.Scripts.NetMsg.Online.Frame) and, on the same port, the HTTP update address
// (version.txt, serverlist.xml naming itself, notice.txt). Requests are answered by handlers registered per
// message id; other files add theirs as `partial class GameServer` with a parameterless `Register...()` method.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.NetMsg.Share;
using GameServer.Proto;

namespace GameServerStandIn
{
    public partial class GameServer : IDisposable
    {
        public readonly int Port;
        public string Notice = "欢迎来到三国！（本机测试服）";
        public string ServerName = "本机测试服";
        public bool Verbose = true;

        readonly TcpListener mListener;
        readonly Dictionary<int, Action<Client, Octets>> mHandlers = new Dictionary<int, Action<Client, Octets>>();
        readonly List<Client> mClients = new List<Client>();
        volatile bool mStopped;

        public GameServer(int port)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (m.Name.StartsWith("Register") && m.GetParameters().Length == 0 && m.ReturnType == typeof(void)) m.Invoke(this, null);
            AddAccount(PlayerAccount, PlayerPwd);   // 开服时就在的玩家（各模块的初始数据已登记）
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" }.Start();
        }

        /// <summary> 登记请求处理：proto 为请求的包装类（给出协议号），handler 收到解出的协议体 </summary>
        public void On<T>(MsgEx<T> proto, Action<Client, T> handler) where T : new()
        {
            Type type = proto.GetType();
            mHandlers[proto.MsgId] = (c, body) =>
            {
                MsgEx<T> msg = (MsgEx<T>)Activator.CreateInstance(type);
                msg.unmarshal(body);
                handler(c, msg.Data);
            };
        }

        public void Log(string s)
        {
            if (Verbose) Console.WriteLine("[GameServer] " + s);
        }

        void AcceptLoop()
        {
            while (!mStopped)
            {
                TcpClient tcp;
                try { tcp = mListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient tcp)
        {
            NetworkStream s = tcp.GetStream();
            byte[] first = new byte[4];
            try
            {
                int n = 0;
                while (n < 4)
                {
                    int r = s.Read(first, n, 4 - n);
                    if (r <= 0) { tcp.Close(); return; }
                    n += r;
                }
                if (Encoding.ASCII.GetString(first) == "GET ") ServeHttp(tcp, s);
                else ServeGame(tcp, s, first);
            }
            catch (Exception e)
            {
                if (!mStopped) Log("connection: " + e.Message);
                tcp.Close();
            }
        }

        #region HTTP：更新地址

        void ServeHttp(TcpClient tcp, NetworkStream s)
        {
            StreamReader rd = new StreamReader(s, Encoding.ASCII);
            string path = rd.ReadLine().Split(' ')[0];
            while (!string.IsNullOrEmpty(rd.ReadLine())) { }
            string body = HttpFile(path.Split('?')[0].TrimStart('/'));
            string status = body == null ? "404 Not Found" : "200 OK";
            byte[] b = Encoding.UTF8.GetBytes(body ?? "not found");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n");
            s.Write(head, 0, head.Length);
            s.Write(b, 0, b.Length);
            s.Flush();
            tcp.Close();
            Log("GET /" + path.TrimStart('/') + " " + status);
        }

        /// <summary> 更新地址下的文件：版本号 = 客户端版本（客户端总是最新），服务器列表只有本服 </summary>
        protected virtual string HttpFile(string name)
        {
            switch (name)
            {
                case "version.txt": return UnityEngine.Application.version + "\n";
                case "serverlist.xml":
                    return "<root>\n  <server id=\"1\" name=\"" + SecurityElement(ServerName) + "\" host=\"127.0.0.1\" port=\"" + Port + "\" status=\"1\"/>\n</root>\n";
                case "notice.txt": return Notice;
            }
            return null;
        }

        static string SecurityElement(string s) { return System.Security.SecurityElement.Escape(s); }

        #endregion

        #region 游戏协议

        void ServeGame(TcpClient tcp, NetworkStream s, byte[] first)
        {
            Client c = new Client(this, tcp, s);
            lock (mClients) mClients.Add(c);
            Octets buf = new Octets(4096);
            buf.push(first, 0, first.Length);
            byte[] tmp = new byte[8192];
            try
            {
                while (!mStopped)
                {
                    CMsgHead head;
                    Octets body;
                    while (Frame.Unpack(buf, out head, out body)) Handle(c, head, body);
                    int n = s.Read(tmp, 0, tmp.Length);
                    if (n <= 0) break;
                    buf.push(tmp, 0, n);
                }
            }
            finally
            {
                lock (mClients) mClients.Remove(c);
                tcp.Close();
                Log("client closed");
            }
        }

        void Handle(Client c, CMsgHead head, Octets body)
        {
            Action<Client, Octets> h;
            if (!mHandlers.TryGetValue(head.MsgId, out h))
            {
                Log("no handler for msg " + head.MsgId);
                return;
            }
            if (head.MsgId != 1) Log("recv " + head.MsgId + (c.Player != null ? " from " + c.Player.Account : ""));
            lock (this) h(c, body);
        }

        /// <summary> 断开所有客户端（测试断线重连用） </summary>
        public void DropClients()
        {
            lock (mClients) foreach (Client c in mClients.ToArray()) c.Close();
        }

        public int ClientCount
        {
            get { lock (mClients) return mClients.Count; }
        }

        #endregion

        public void Dispose()
        {
            mStopped = true;
            mListener.Stop();
            DropClients();
        }

        /// <summary> 一个已连接的客户端 </summary>
        public class Client
        {
            public readonly GameServer Server;
            public Player Player;
            readonly TcpClient mTcp;
            readonly NetworkStream mStream;

            public Client(GameServer server, TcpClient tcp, NetworkStream s)
            {
                Server = server;
                mTcp = tcp;
                mStream = s;
            }

            public void Send(Message msg)
            {
                byte[] frame = Frame.Pack(new SMsgHead { MsgId = msg.MsgId }, msg);
                lock (this)
                {
                    try { mStream.Write(frame, 0, frame.Length); }
                    catch (Exception e) { Server.Log("send: " + e.Message); }
                }
                if (msg.MsgId != 1) Server.Log("send " + msg.GetType().Name);
            }

            public void Close() { mTcp.Close(); }
        }
    }
}
