// Poker server stand-in: its start and stop, for the program and for tests in-process (free loopback ports).
namespace PokerServer
{
    using System;
    using System.IO;

    using PokerServer.Net;

    /// <summary> The stand-in server: the Photon master and game servers with the poker logic, and the web services. </summary>
    public sealed class StandInServer : IDisposable
    {
        private PokerLogic _logic;
        private PhotonServer _photon;
        private WebService _web;

        private StandInServer()
        {
        }

        /// <summary> The web services' base address, e.g. http://127.0.0.1:5080/ (what POKER_WEB_BASE must hold). </summary>
        public string WebBase { get; private set; }

        /// <summary> The Photon master address the web API gives out, e.g. 127.0.0.1:5055. </summary>
        public string MasterAddress { get; private set; }

        /// <summary> The ports bound (to start a server again on the same ones). </summary>
        public int HttpPort
        {
            get { return new Uri(WebBase).Port; }
        }

        public int MasterPort
        {
            get { return _photon.MasterPort; }
        }

        public int GamePort
        {
            get { return _photon.GamePort; }
        }

        /// <summary> Starts on 127.0.0.1; a port of 0 takes a free one; dataFile defaults to data.json beside the program. </summary>
        public static StandInServer Start(int httpPort = 0, int masterPort = 0, int gamePort = 0, string dataFile = null)
        {
            var data = GameData.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            var server = new StandInServer();
            server._web = new WebService();
            server._logic = new PokerLogic(data, gameId => server._web.ShortLinkOf(gameId));
            server._photon = new PhotonServer(server._logic);
            server._logic.Sync = server._photon.Sync;
            server._photon.Start(masterPort, gamePort);
            server.MasterAddress = "127.0.0.1:" + server._photon.MasterPort;
            server._web.MasterAddress = server.MasterAddress;
            server._web.Start(httpPort);
            server.WebBase = server._web.Base;
            return server;
        }

        public void Dispose()
        {
            lock (_photon.Sync)
            {
                _logic.Stop();
            }

            _photon.Stop();
            _web.Stop();
        }
    }
}
