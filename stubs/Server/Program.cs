// Stand-in for the game's servers, as a console program:
//   Server <port> <data folder> [minimum app version]
// port 0 picks a free port. It prints the base URL and serves until Enter or Ctrl+C.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port) || port < 0)
            {
                Console.Error.WriteLine("usage: Server <port> <data folder> [minimum app version]");
                return 2;
            }
            using var server = new GameServer(args[1], port);
            if (args.Length > 2)
            {
                server.MinAppVersion = args[2];
            }
            server.Start();
            Console.WriteLine("listening on " + server.Url + " (data " + args[1] + ", minimum app " + server.MinAppVersion + ")");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            if (!Console.IsInputRedirected)
            {
                new Thread(() => { Console.ReadLine(); stop.Set(); }) { IsBackground = true }.Start();
            }
            stop.Wait();
            return 0;
        }
    }
}
