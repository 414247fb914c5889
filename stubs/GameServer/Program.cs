// Stand-in for the game's server (not the real one): the console program.
// `dotnet run --project stubs/GameServer -- [port] [dataDir]`: listens on 127.0.0.1:port (default
// 5080) and keeps its store in dataDir, else in GAME_SERVER_DATA, else in ./serverdata under the
// working directory; a new folder starts with the seed levels. Runs until Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    internal static class Program
    {
        static int Main(string[] args)
        {
            int port = 5080;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer [port] [dataDir]");
                return 2;
            }
            string dataDir = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            dataDir = Path.GetFullPath(string.IsNullOrEmpty(dataDir) ? "serverdata" : dataDir);
            using var server = Server.Start(port, dataDir);
            server.Log = Console.WriteLine;
            Console.WriteLine($"Game server on {server.Url}, store in {dataDir}");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (_, _) => stop.Set();
            stop.Wait();
            return 0;
        }
    }
}
