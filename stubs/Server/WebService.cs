// Poker server stand-in: the outside web services (web API master address, URL shortener, profile pictures) over HTTP on 127.0.0.1.
namespace PokerServer
{
    using System;
    using System.Collections.Concurrent;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.Json;
    using System.Threading;

    using ClientServerCommuns.Constant;

    /// <summary>
    /// A minimal HTTP/1.1 server: one GET per connection, answered and closed.
    /// </summary>
    internal sealed class WebService
    {
        /// <summary> A blank 1x1 PNG, the picture of every profile. </summary>
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4//8/AwAI/AL+p5qgoAAAAABJRU5ErkJggg==");

        private readonly ConcurrentDictionary<string, string> _links = new ConcurrentDictionary<string, string>();
        private TcpListener _listener;
        private int _nextLink;

        public string Base { get; private set; }

        /// <summary> What the web API answers for the master address, e.g. 127.0.0.1:5055. </summary>
        public string MasterAddress { get; set; }

        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Base = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port + "/";
            new Thread(Accept) { IsBackground = true, Name = "web stand-in" }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        /// <summary>
        /// A private game's short link (base + "s/" + code); the shortener expands it to the long
        /// address base + PrivatePartyPath + gameId, which is the client's PrivatePartyServer +
        /// PrivatePartyPath + gameId whenever its web base points here.
        /// </summary>
        public string ShortLinkOf(string gameId)
        {
            var code = Interlocked.Increment(ref _nextLink).ToString("x4");
            _links[code] = Base + PhoenixPokerConst.PrivatePartyPath + gameId;
            return Base + "s/" + code;
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                // A thread of its own: blocking reads on pool threads starved the client's
                // HttpClient, stalling every request.
                new Thread(() => Serve(client)) { IsBackground = true, Name = "web stand-in" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var target = ReadRequestTarget(stream);
                    if (target == null)
                    {
                        return;
                    }

                    int status;
                    string type;
                    var body = Answer(target, out status, out type);
                    var head = string.Format(
                        "HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
                        status,
                        status == 200 ? "OK" : "Not Found",
                        type,
                        body.Length);
                    var headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                }
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        /// <summary> Reads the request head and returns its target ("/path?query"), or null. </summary>
        private static string ReadRequestTarget(NetworkStream stream)
        {
            var head = new StringBuilder();
            var buffer = new byte[1];
            while (!head.ToString().EndsWith("\r\n\r\n") && head.Length < 16384)
            {
                if (stream.Read(buffer, 0, 1) == 0)
                {
                    break;
                }

                head.Append((char)buffer[0]);
            }

            var parts = head.ToString().Split(' ');
            return parts.Length >= 2 ? parts[1] : null;
        }

        private byte[] Answer(string target, out int status, out string type)
        {
            var query = string.Empty;
            var mark = target.IndexOf('?');
            var path = mark < 0 ? target : target.Substring(0, mark);
            if (mark >= 0)
            {
                query = target.Substring(mark + 1);
            }

            path = path.TrimStart('/');
            status = 200;
            type = "application/json; charset=utf-8";

            if (path.StartsWith("api/values/MasterServerAddress"))
            {
                return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(MasterAddress));
            }

            if (path == "urlshortener/v1/url")
            {
                var shortUrl = QueryValue(query, "shortUrl") ?? string.Empty;
                string longUrl;
                if (_links.TryGetValue(shortUrl.Substring(shortUrl.LastIndexOf('/') + 1), out longUrl))
                {
                    return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { kind = "urlshortener#url", id = shortUrl, longUrl = longUrl }));
                }
            }
            else if (path.EndsWith("picture"))
            {
                type = "image/png";
                return BlankPng;
            }

            status = 404;
            type = "text/plain";
            return Encoding.UTF8.GetBytes("not found");
        }

        private static string QueryValue(string query, string name)
        {
            foreach (var pair in query.Split('&'))
            {
                var equal = pair.IndexOf('=');
                if (equal > 0 && pair.Substring(0, equal) == name)
                {
                    return Uri.UnescapeDataString(pair.Substring(equal + 1).Replace('+', ' '));
                }
            }

            return null;
        }
    }
}
