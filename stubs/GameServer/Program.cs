// Starts the game server stand-in: dotnet run --project stubs/GameServer [path/to/Constant.json]
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new GameServerStub(args.Length > 0 ? args[0] : null);
            server.Start();
            Console.WriteLine("server: listening at " + server.ServerUrl + " (bundles in " + GameServerStub.BundlesDir + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
