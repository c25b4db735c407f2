// The start program: `start [resources-root]`. Runs the frame loop in real time and the typed commands read
// from standard input, one a line, between frames.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameHost game = new GameHost(args.Length > 0 ? args[0] : null);
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) lines.Add(l);
                lines.Add("quit");
            }) { IsBackground = true }.Start();
            Host.Realtime = true;
            game.Start();
            Console.WriteLine(GameHost.Help);
            while (true)
            {
                string line;
                while (lines.TryTake(out line))
                {
                    if (!game.Command(line)) return 0;
                }
                game.Frames(Host.Step);
                if (Host.QuitRequested) { game.Quit(); return 0; }
            }
        }
    }
}
