// Stand-in game server, console entry: `GameServer [port]`; without a port, the one config.txt's update address names.
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : ConfigPort(UnityEngine.Host.ResourcesRoot);
            using (GameServer server = new GameServer(port))
            {
                Console.WriteLine("GameServer on 127.0.0.1:" + server.Port + " (game protocol and http://127.0.0.1:" + server.Port + "/); Ctrl+C stops");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }

        /// <summary> config.txt 中 [update] address 的端口（唯一的端口设置） </summary>
        public static int ConfigPort(string resourcesRoot)
        {
            string conf = File.ReadAllText(Path.Combine(resourcesRoot, "config.txt"));
            int i = conf.IndexOf("address=");
            return new Uri(conf.Substring(i + 8).Split('\n')[0].Trim()).Port;
        }
    }
}
