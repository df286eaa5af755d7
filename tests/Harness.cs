namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;

    using Assets._10_Scripts.Buisness;
    using Assets.Views;

    using PokerServer;

    using Soomla.Store;

    using UnityEngine;
    using UnityEngine.UI;

    using Xunit;

    /// <summary>
    /// Starts the stand-in server once, in-process on free loopback ports, and the client from its
    /// start layout as the example does, driven by the engine stand-in's console.
    /// </summary>
    public static class Harness
    {
        public const string Table1 = "Canvas/Main/Tables/Table1";

        private static readonly string DataFile = Path.Combine(AppContext.BaseDirectory, "server-data.json");
        private static readonly StandInServer First;
        private static readonly List<TcpListener> Hung = new List<TcpListener>();

        static Harness()
        {
            Server = First = StandInServer.Start(dataFile: DataFile);
            Environment.SetEnvironmentVariable("POKER_WEB_BASE", Server.WebBase);
        }

        /// <summary> The live stand-in server (null while stopped). </summary>
        public static StandInServer Server { get; private set; }

        /// <summary> The web addresses are read once, so the server starts before any test runs. </summary>
        [ModuleInitializer]
        internal static void StartServerFirst()
        {
        }

        /// <summary> A new client on a device of its own, on the start layout. </summary>
        public static void Start(string deviceId = null, string startUrl = "")
        {
            Reset(deviceId, startUrl);
            ApplicationManager.Instance = new ApplicationManager();
            StartLayout.Build();
        }

        /// <summary>
        /// Disconnects the last start's clients, puts the server back where a test stopped or moved
        /// it, and resets the engine and the sign-in and store stand-ins.
        /// </summary>
        public static void Reset(string deviceId = null, string startUrl = "")
        {
            Stop();
            if (Server == null || Server.HttpPort != First.HttpPort)
            {
                StartServer();
            }

            EngineHost.Reset();
            FB.ResetStandIn();
            SoomlaStore.ResetStandIn();
            SoundManager.Played.Clear();
            EngineHost.DeviceId = deviceId ?? Guid.NewGuid().ToString("N");
            EngineHost.StartUrl = startUrl;
        }

        /// <summary> Disconnects the clients of the last start. </summary>
        public static void Stop()
        {
            var manager = ApplicationManager.Instance;
            if (manager == null)
            {
                return;
            }
            foreach (var party in manager.PartysManagers.Where(party => party != null).Concat(new[] { manager.GlobalPartyManager }))
            {
                party.Client.Disconnect();
            }
        }

        /// <summary> Stops the server; hang: its Photon ports then take connections that nothing answers. </summary>
        public static void StopServer(bool hang = false)
        {
            if (Server != null)
            {
                Server.Dispose();
                Server = null;
            }
            foreach (var port in hang ? new[] { First.MasterPort, First.GamePort } : new int[0])
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                Hung.Add(listener);
            }
        }

        /// <summary> A new server (its memory empty) on the first one's ports; without web, its web services take another port. </summary>
        public static void StartServer(bool web = true)
        {
            StopServer();
            Hung.ForEach(listener => listener.Stop());
            Hung.Clear();
            Server = StandInServer.Start(web ? First.HttpPort : 0, First.MasterPort, First.GamePort, DataFile);
        }

        /// <summary> A first start, then a guest login, up to the lobby with its boxes closed. </summary>
        public static void StartAsGuest(string deviceId = null)
        {
            Start(deviceId);
            Until(() => Visible("Canvas/Login/ButtonGuest"));
            Do("click Canvas/Login/ButtonGuest");
            CloseBoxes();
            Until(() => Visible(Table1 + "/Lobby/ButtonQuickPlay"));
        }

        /// <summary> Clicks OK on each server box until none comes within three seconds. </summary>
        public static void CloseBoxes()
        {
            while (EngineHost.RunUntil(() => Visible("Canvas/MessageBox/OK"), 3))
            {
                Do("click Canvas/MessageBox/OK");
                EngineHost.RunFor(0.2);
            }
        }

        public static void Until(Func<bool> condition, double seconds = 15)
        {
            Assert.True(EngineHost.RunUntil(condition, seconds), "timed out; the screen was:\n" + EngineHost.Dump());
        }

        /// <summary> Runs a console line; it must answer ok. </summary>
        public static void Do(string line)
        {
            Assert.Equal("ok", EngineHost.Execute(line));
        }

        public static GameObject Find(string path)
        {
            return EngineHost.Find(path);
        }

        public static string Text(string path)
        {
            var found = Find(path);
            return found == null ? null : found.GetComponent<Text>().text;
        }

        /// <summary> The object is there and not hidden (a CanvasGroup at alpha 0 on it or above). </summary>
        public static bool Visible(string path)
        {
            var found = Find(path);
            return found != null && EngineHost.IsShown(found);
        }
    }
}
