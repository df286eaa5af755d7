// Stand-in for Photon's ExitGames.Client.Photon.PhotonPeer: one TCP connection on a network thread, its messages queued for the main thread.
namespace ExitGames.Client.Photon
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    /// <summary>
    /// In this stub there is no IPhotonPeerListener. Photon's peer calls its listener from Service,
    /// but here the owner pulls each message with TryTakeMessage.
    /// </summary>
    public class PhotonPeer
    {
        private readonly object _lock = new object();
        private readonly Queue<object> _queue = new Queue<object>();
        private Connection _connection;
        private volatile PeerStateValue _peerState;

        /// <summary> Becomes Connected or Disconnected when the status saying so is taken from the queue. </summary>
        public PeerStateValue PeerState
        {
            get { return _peerState; }
        }

        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            return Protocol.Register(customType, code, serializeMethod, constructor);
        }

        /// <summary> Starts connecting to "host:port" (loopback only); false unless disconnected. Reports StatusCode.Connect or ExceptionOnConnect. </summary>
        public bool Connect(string serverAddress)
        {
            lock (_lock)
            {
                if (_peerState != PeerStateValue.Disconnected)
                {
                    return false;
                }

                _peerState = PeerStateValue.Connecting;
                var connection = new Connection();
                _connection = connection;
                new Thread(() => Run(connection, serverAddress)) { IsBackground = true, Name = "PhotonPeer" }.Start();
                return true;
            }
        }

        /// <summary> Closes the connection; StatusCode.Disconnect is reported. </summary>
        public void Disconnect()
        {
            lock (_lock)
            {
                if (_peerState == PeerStateValue.Disconnected || _peerState == PeerStateValue.Disconnecting)
                {
                    return;
                }

                _peerState = PeerStateValue.Disconnecting;
                Close(_connection, StatusCode.Disconnect);
            }
        }

        /// <summary> Sends an operation on the connected server; false when not connected. </summary>
        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            Connection connection;
            lock (_lock)
            {
                connection = _connection;
                if (_peerState != PeerStateValue.Connected || connection.Closed)
                {
                    return false;
                }
            }

            // sendReliable is ignored and the frame is written at once in this stub. Photon's peer
            // can send unreliably over UDP, and it holds operations until SendOutgoingCommands or
            // Service runs.
            var frame = Protocol.Encode(new OperationRequest { OperationCode = customOpCode, Parameters = customOpParameters });
            try
            {
                lock (connection)
                {
                    connection.Stream.Write(frame, 0, frame.Length);
                }

                return true;
            }
            catch (Exception)
            {
                Close(connection, StatusCode.Exception);
                return false;
            }
        }

        /// <summary> The next queued message: a StatusCode, an OperationResponse or an EventData. </summary>
        public bool TryTakeMessage(out object message)
        {
            lock (_lock)
            {
                if (_queue.Count == 0)
                {
                    message = null;
                    return false;
                }

                message = _queue.Dequeue();
                if (message is StatusCode)
                {
                    if ((StatusCode)message != StatusCode.Connect)
                    {
                        _peerState = PeerStateValue.Disconnected;
                    }
                    else if (_peerState == PeerStateValue.Connecting)
                    {
                        _peerState = PeerStateValue.Connected;
                    }
                }

                return true;
            }
        }

        private void Run(Connection connection, string serverAddress)
        {
            try
            {
                var parts = serverAddress.Split(':');
                var address = parts[0] == "localhost" ? IPAddress.Loopback : IPAddress.Parse(parts[0]);
                // Unlike Photon's peer, which dials any host, this stub refuses every address that
                // is not loopback and reports the refusal as ExceptionOnConnect.
                if (!IPAddress.IsLoopback(address))
                {
                    throw new InvalidOperationException("Only loopback addresses are dialled: " + serverAddress);
                }

                var tcp = new TcpClient(address.AddressFamily) { NoDelay = true };
                lock (_lock)
                {
                    connection.Tcp = tcp;
                    if (connection.Closed)
                    {
                        tcp.Dispose();
                        return;
                    }
                }

                tcp.Connect(address, int.Parse(parts[1]));
                lock (_lock)
                {
                    if (connection.Closed)
                    {
                        return;
                    }

                    connection.Stream = tcp.GetStream();
                    _queue.Enqueue(StatusCode.Connect);
                }
            }
            catch (Exception)
            {
                Close(connection, StatusCode.ExceptionOnConnect);
                return;
            }

            var end = StatusCode.DisconnectByServer;
            try
            {
                object message;
                while ((message = Protocol.Read(connection.Stream)) != null)
                {
                    lock (_lock)
                    {
                        if (connection.Closed)
                        {
                            return;
                        }

                        _queue.Enqueue(message);
                    }
                }
            }
            catch (Exception)
            {
                end = StatusCode.Exception;
            }

            Close(connection, end);
        }

        /// <summary> Closes once; the status is queued only for the current connection. </summary>
        private void Close(Connection connection, StatusCode status)
        {
            lock (_lock)
            {
                if (connection.Closed)
                {
                    return;
                }

                connection.Closed = true;
                if (connection.Tcp != null)
                {
                    connection.Tcp.Dispose();
                }

                if (connection == _connection)
                {
                    _queue.Enqueue(status);
                }
            }
        }

        private sealed class Connection
        {
            public TcpClient Tcp;
            public NetworkStream Stream;
            public bool Closed;
        }
    }
}
