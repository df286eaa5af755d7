// Poker server stand-in: the program (master and game servers, web services) that runs until killed.
namespace PokerServer
{
    using System;
    using System.Threading;

    public static class Program
    {
        /// <summary> Options: --http &lt;port&gt; --master &lt;port&gt; --game &lt;port&gt; --data &lt;file&gt; (defaults 5080, 5055, 5056, data.json beside the program). </summary>
        public static void Main(string[] args)
        {
            int httpPort = 5080, masterPort = 5055, gamePort = 5056;
            string dataFile = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http":
                        httpPort = int.Parse(args[i + 1]);
                        break;
                    case "--master":
                        masterPort = int.Parse(args[i + 1]);
                        break;
                    case "--game":
                        gamePort = int.Parse(args[i + 1]);
                        break;
                    case "--data":
                        dataFile = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine("usage: PokerServer [--http <port>] [--master <port>] [--game <port>] [--data <file>]");
                        return;
                }
            }

            var server = StandInServer.Start(httpPort, masterPort, gamePort, dataFile);
            Console.WriteLine("Poker server stand-in");
            Console.WriteLine("web base (POKER_WEB_BASE): " + server.WebBase);
            Console.WriteLine("Photon master: " + server.MasterAddress);
            Console.WriteLine("Photon game server: 127.0.0.1:" + server.GamePort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
