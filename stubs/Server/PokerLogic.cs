// Poker server stand-in: the poker operations of the master and game servers (players, lists, store, matchmaking, tables).
namespace PokerServer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using ClientServerCommuns.Code;
    using ClientServerCommuns.Enums;
    using ClientServerCommuns.Serializable;

    using ExitGames.Client.Photon;

    using PokerServer.Net;

    using Hashtable = ExitGames.Client.Photon.Hashtable;

    /// <summary>
    /// Answers every poker operation from the data file. Players (by device id or Facebook id),
    /// their chips and the login mode of each device live in memory only.
    /// </summary>
    internal sealed class PokerLogic : IPokerHandler
    {
        private readonly GameData _data;
        private readonly Func<string, string> _shortLinkOf;
        private readonly Dictionary<long, PlayerProperties> _players = new Dictionary<long, PlayerProperties>();
        private readonly Dictionary<string, long> _byDevice = new Dictionary<string, long>();
        private readonly Dictionary<string, long> _byFacebook = new Dictionary<string, long>();
        private readonly Dictionary<string, LoginMode> _loginModes = new Dictionary<string, LoginMode>();
        private readonly HashSet<long> _giftsToShow = new HashSet<long>();
        private readonly Dictionary<string, Table> _tables = new Dictionary<string, Table>();
        private long _nextPlayer;
        private int _nextTable;

        public PokerLogic(GameData data, Func<string, string> shortLinkOf)
        {
            _data = data;
            _shortLinkOf = shortLinkOf;
        }

        /// <summary> The network layer's lock, taken by the tables' timers. </summary>
        public object Sync { get; set; }

        public void OnOperation(ServerPeer peer, OperationRequest request)
        {
            var parameters = request.Parameters ?? new Dictionary<byte, object>();
            try
            {
                Dispatch(peer, (OperationCode)request.OperationCode, parameters);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("poker stand-in: operation {0} failed: {1}", request.OperationCode, ex);
                peer.SendResponse(request.OperationCode, (short)PokerErrorCode.InternalServerError, null, ex.Message);
            }
        }

        public void OnJoinedRoom(ServerPeer peer, GameRoom room)
        {
            if (!_tables.ContainsKey(room.Name))
            {
                var props = room.CustomProperties != null && room.CustomProperties.ContainsKey(PokerGameProperties.PokerGameCustomProperties)
                    ? room.CustomProperties[PokerGameProperties.PokerGameCustomProperties] as CustomGameProperties
                    : null;
                CreateTable(room.Name, props ?? new CustomGameProperties());
            }
        }

        public void OnLeft(ServerPeer peer, GameRoom room)
        {
            var session = peer.State as Session;
            if (session == null || session.Table == null)
            {
                return;
            }

            var table = session.Table;

            // Off the table before he stands up: the others already had the Leave event, so the
            // status and properties sent by a hand that his leaving ends must not name him.
            table.Sessions.Remove(session);
            try
            {
                table.Stand(session);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("poker stand-in: leaving {0}: {1}", table.Name, ex);
            }

            session.Table = null;
            if (room == null || room.Peers.Count == 0)
            {
                table.Stop();
                _tables.Remove(table.Name);
            }
            else
            {
                table.SendStatus();
            }
        }

        public void Stop()
        {
            foreach (var table in _tables.Values)
            {
                table.Stop();
            }
        }

        private static T Get<T>(Dictionary<byte, object> parameters, PokerEventParameterCode code, T missing = default(T))
        {
            object value;
            return parameters.TryGetValue((byte)code, out value) && value is T ? (T)value : missing;
        }

        private static void Respond(ServerPeer peer, OperationCode operation, PokerErrorCode code, Dictionary<byte, object> parameters = null)
        {
            peer.SendResponse((byte)operation, (short)code, parameters ?? new Dictionary<byte, object>());
        }

        private void Dispatch(ServerPeer peer, OperationCode operation, Dictionary<byte, object> parameters)
        {
            var session = peer.State as Session;
            switch (operation)
            {
                case OperationCode.GetLastLoginMode:
                    LoginMode mode;
                    _loginModes.TryGetValue(Get<string>(parameters, PokerEventParameterCode.DeviceId) ?? string.Empty, out mode);
                    Respond(peer, operation, PokerErrorCode.Ok, new Dictionary<byte, object> { { (byte)PokerEventParameterCode.LoginMode, (byte)mode } });
                    return;
                case OperationCode.Login:
                    Login(peer, parameters);
                    return;
                case OperationCode.GetListBinds:
                    Respond(peer, operation, PokerErrorCode.Ok, ListBinds());
                    return;
                case OperationCode.GetStore:
                    Respond(peer, operation, PokerErrorCode.Ok, new Dictionary<byte, object>
                        {
                            { (byte)PokerEventParameterCode.CurencyPacks, _data.Currencies.ToArray() },
                            { (byte)PokerEventParameterCode.NbRoundPerTournamentSitNGo, _data.HandsPerSitAndGo },
                            { (byte)PokerEventParameterCode.VirtualCurrencyPacks, _data.Packs.ToArray() }
                        });
                    return;
                case OperationCode.LoginPlayer:
                    LoginPlayer(peer, parameters);
                    return;
            }

            if (session == null)
            {
                Respond(peer, operation, PokerErrorCode.OperationNeedLogin);
                return;
            }

            switch (operation)
            {
                case OperationCode.JoinGame:
                    FindGame(peer, session, parameters);
                    break;
                case OperationCode.SetPosition:
                    SetPosition(peer, session, parameters);
                    break;
                case OperationCode.Drop:
                case OperationCode.Call:
                case OperationCode.Raise:
                    var played = session.Table != null && session.Table.Play(session, operation, Get<long>(parameters, PokerEventParameterCode.BetAmount));
                    Respond(peer, operation, played ? PokerErrorCode.Ok : PokerErrorCode.OperationDenied);
                    break;
                case OperationCode.SetAvatarId:
                    session.Player.AvatarID = Get(parameters, PokerEventParameterCode.AvatarID, session.Player.AvatarID);
                    Respond(peer, operation, PokerErrorCode.Ok);
                    SendPropertiesOf(session.Player);
                    break;
                case OperationCode.SetPlayerName:
                    session.Player.FirstName = Get(parameters, PokerEventParameterCode.FirstName, session.Player.FirstName);
                    session.Player.NameChanged = Get(parameters, PokerEventParameterCode.NameChanged, session.Player.NameChanged);
                    Respond(peer, operation, PokerErrorCode.Ok);
                    SendPropertiesOf(session.Player);
                    break;
                case OperationCode.Buy:
                    Buy(peer, session, Get<string>(parameters, PokerEventParameterCode.ItemId));
                    break;
                default:
                    Respond(peer, operation, PokerErrorCode.OperationInvalid);
                    break;
            }
        }

        /// <summary> Finds or makes the player: by Facebook id in Facebook mode, else by device id. </summary>
        private void Login(ServerPeer peer, Dictionary<byte, object> parameters)
        {
            var mode = (LoginMode)Get<byte>(parameters, PokerEventParameterCode.LoginMode);
            var facebookId = Get<string>(parameters, PokerEventParameterCode.FaceBookId);
            var deviceId = Get<string>(parameters, PokerEventParameterCode.DeviceId) ?? string.Empty;
            var byFacebook = mode == LoginMode.Facebook && !string.IsNullOrEmpty(facebookId);
            var index = byFacebook ? _byFacebook : _byDevice;
            var key = byFacebook ? facebookId : deviceId;
            if (mode == LoginMode.NotLogged)
            {
                Respond(peer, OperationCode.Login, PokerErrorCode.InvalidLoginRequest);
                return;
            }

            long id;
            if (!index.TryGetValue(key, out id))
            {
                id = ++_nextPlayer;
                index[key] = id;
                var start = _data.NewPlayer;
                _players[id] = new PlayerProperties
                {
                    PokerUserId = id,
                    FirstName = start.FirstName + " " + id,
                    FacebookId = byFacebook ? facebookId : null,
                    AvatarID = start.AvatarId,
                    GlobalAmount = start.Chips + _data.Gifts.Sum(gift => gift.Chips),
                    Level = start.Level,
                    Xp = start.Xp,
                    NextLevelXp = start.NextLevelXp
                };
                _giftsToShow.Add(id);
            }

            _loginModes[deviceId] = mode;
            var player = _players[id];
            peer.State = new Session { Peer = peer, Player = player };
            var answer = new Dictionary<byte, object> { { (byte)PokerEventParameterCode.PlayerProperties, player } };
            if (Get<bool>(parameters, PokerEventParameterCode.GetMessages))
            {
                answer[(byte)PokerEventParameterCode.Messages] = _data.Messages.Select(note => new[] { note.Text, note.Caption }).ToArray();
                if (_giftsToShow.Remove(id))
                {
                    answer[(byte)PokerEventParameterCode.Gifts] = _data.Gifts.Select(note => new[] { note.Text, note.Caption }).ToArray();
                }
            }

            Respond(peer, OperationCode.Login, PokerErrorCode.Ok, answer);
        }

        /// <summary> Stakes and sit-and-go buy-ins keyed by id, each a table of BindElementCode bytes; and the prize shares. </summary>
        private Dictionary<byte, object> ListBinds()
        {
            var binds = new Hashtable();
            foreach (var stake in _data.Stakes)
            {
                binds[stake.Id] = new Hashtable
                    {
                        { (byte)BindElementCode.LowBind, stake.SmallBlind },
                        { (byte)BindElementCode.HightBind, stake.BigBlind },
                        { (byte)BindElementCode.MinBuyIn, stake.MinBuyIn },
                        { (byte)BindElementCode.MaxBuyIn, stake.MaxBuyIn },
                        { (byte)BindElementCode.BindId, stake.Id }
                    };
            }

            var caves = new Hashtable();
            foreach (var sitAndGo in _data.SitAndGos)
            {
                caves[sitAndGo.Id] = new Hashtable
                    {
                        { (byte)BindElementCode.CaveId, sitAndGo.Id },
                        { (byte)BindElementCode.Cave, sitAndGo.BuyIn },
                        { (byte)BindElementCode.Frais, sitAndGo.Fee }
                    };
            }

            return new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.ListBind, binds },
                    { (byte)PokerEventParameterCode.ListCave, caves },
                    { (byte)PokerEventParameterCode.GainRate, _data.PrizeShares }
                };
        }

        /// <summary>
        /// Matchmaking: the first table whose CustomGameProperties equal the wanted ones, else a new
        /// table. Without a BindId / CaveId the dearest level the player can afford is taken.
        /// </summary>
        private void FindGame(ServerPeer peer, Session session, Dictionary<byte, object> parameters)
        {
            var custom = Get<IDictionary>(parameters, PokerEventParameterCode.CustomProperty);
            var chips = session.Player.GlobalAmount;
            var wanted = new CustomGameProperties { GameType = (GameType)Get<byte>(parameters, PokerEventParameterCode.GameType) };
            if (wanted.GameType == GameType.Tounament)
            {
                var sitAndGo = custom != null && custom.Contains(PokerGameProperties.CaveId)
                    ? _data.FindSitAndGo((int)custom[PokerGameProperties.CaveId])
                    : _data.SitAndGos.Where(s => s.BuyIn + s.Fee <= chips).OrderByDescending(s => s.BuyIn).FirstOrDefault() ?? _data.SitAndGos.OrderBy(s => s.BuyIn).FirstOrDefault();
                if (sitAndGo == null)
                {
                    Respond(peer, OperationCode.JoinGame, PokerErrorCode.NoCaveFound);
                    return;
                }

                wanted.CaveId = sitAndGo.Id;
            }
            else
            {
                wanted.GameType = GameType.Standard;
                var stake = custom != null && custom.Contains(PokerGameProperties.BindId)
                    ? _data.FindStake((int)custom[PokerGameProperties.BindId])
                    : _data.Stakes.Where(s => Math.Min(chips / 4, s.MaxBuyIn) >= s.MinBuyIn).OrderByDescending(s => s.MinBuyIn).FirstOrDefault() ?? _data.Stakes.OrderBy(s => s.MinBuyIn).FirstOrDefault();
                if (stake == null)
                {
                    Respond(peer, OperationCode.JoinGame, PokerErrorCode.NoBindFound);
                    return;
                }

                wanted.BindID = stake.Id;
            }

            var table = _tables.Values.FirstOrDefault(t => t.Props.Equals(wanted)) ?? CreateTable("table-" + ++_nextTable, wanted);
            Respond(peer, OperationCode.JoinGame, PokerErrorCode.Ok, new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.GameId, table.Name },
                    { (byte)PokerEventParameterCode.BindId, table.Props.BindID },
                    { (byte)PokerEventParameterCode.CaveId, table.Props.CaveId }
                });
        }

        /// <summary>
        /// A table from wanted properties (a private room's own, or matchmaking's). A game joined by
        /// id before it exists (type Unknow) becomes a standard one. A private table gets a short link.
        /// </summary>
        private Table CreateTable(string name, CustomGameProperties props)
        {
            SitAndGo sitAndGo = null;
            if (props.GameType == GameType.Tounament)
            {
                sitAndGo = _data.FindSitAndGo(props.CaveId) ?? _data.SitAndGos.First();
                props.CaveId = sitAndGo.Id;
                props.BindID = sitAndGo.StakeId;
            }
            else
            {
                props.GameType = GameType.Standard;
            }

            var stake = _data.FindStake(props.BindID) ?? _data.Stakes.First();
            props.BindID = stake.Id;
            props.GameFull = false;
            props.TournamentStarted = false;
            var table = new Table(name, props, stake, sitAndGo, _data, Sync);
            if (props.Private)
            {
                table.Game.ShortLink = _shortLinkOf(name);
            }

            _tables[name] = table;
            return table;
        }

        /// <summary> Game login: the peer becomes a watcher of its room's table. </summary>
        private void LoginPlayer(ServerPeer peer, Dictionary<byte, object> parameters)
        {
            PlayerProperties player;
            long facebookUser;
            var facebookId = Get<string>(parameters, PokerEventParameterCode.FaceBookId);
            if (!_players.TryGetValue(Get<long>(parameters, PokerEventParameterCode.ActorNumber), out player)
                && facebookId != null && _byFacebook.TryGetValue(facebookId, out facebookUser))
            {
                player = _players[facebookUser];
            }

            Table table = null;
            if (player == null || peer.Room == null || !_tables.TryGetValue(peer.Room.Name, out table))
            {
                Respond(peer, OperationCode.LoginPlayer, player == null ? PokerErrorCode.PokerUserIdNotFound : PokerErrorCode.RoomNotJoined);
                return;
            }

            var old = peer.State as Session;
            if (old != null && old.Table != null)
            {
                old.Table.Stand(old);
                old.Table.Sessions.Remove(old);
            }

            var session = new Session { Peer = peer, Player = player, Table = table, Base = new BasePlayer(peer.ActorNr) { FacebookId = player.FacebookId }, Card0 = 255, Card1 = 255 };
            peer.State = session;
            table.Sessions.Add(session);
            Respond(peer, OperationCode.LoginPlayer, PokerErrorCode.Ok, new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.BasePlayers, table.BasePlayers() },
                    { (byte)PokerEventParameterCode.BaseGame, table.Game },
                    { (byte)PokerEventParameterCode.CustomGameProperty, table.Props }
                });
            table.SendProperties();
        }

        /// <summary> Sit (a position, or any free seat with SitAuto) or stand up (position -1). </summary>
        private void SetPosition(ServerPeer peer, Session session, Dictionary<byte, object> parameters)
        {
            var table = session.Table;
            var auto = Get<bool>(parameters, PokerEventParameterCode.SitAuto);
            var position = Get(parameters, PokerEventParameterCode.Position, (short)-1);
            if (table == null)
            {
                Respond(peer, OperationCode.SetPosition, PokerErrorCode.InsuffisanteAmount);
                return;
            }

            var code = PokerErrorCode.Ok;
            if (!auto && position < 0)
            {
                table.Stand(session);
            }
            else
            {
                code = table.Sit(session, auto, position, Get<long>(parameters, PokerEventParameterCode.GameAmount));
            }

            Respond(peer, OperationCode.SetPosition, code);
            if (code == PokerErrorCode.Ok)
            {
                table.SendStatus();
                table.SendProperties();
            }
        }

        /// <summary>
        /// Credits a pack. The buyer's tables get his properties, then a store refresh (a refresh
        /// re-syncs the client's chips with the properties it holds, which only tables in a room get).
        /// </summary>
        private void Buy(ServerPeer peer, Session session, string itemId)
        {
            var pack = _data.Packs.FirstOrDefault(p => p.ItemId == itemId);
            if (pack == null)
            {
                Respond(peer, OperationCode.Buy, PokerErrorCode.OperationInvalid);
                return;
            }

            session.Player.GlobalAmount += pack.CurrencyAmount;
            Respond(peer, OperationCode.Buy, PokerErrorCode.Ok);
            SendPropertiesOf(session.Player);
            foreach (var table in _tables.Values)
            {
                foreach (var seat in table.Sessions.Where(s => s.Player == session.Player))
                {
                    seat.Peer.SendEvent((byte)EventCode.RefreshStore, new Dictionary<byte, object>());
                }
            }
        }

        private void SendPropertiesOf(PlayerProperties player)
        {
            foreach (var table in _tables.Values.Where(t => t.Sessions.Any(s => s.Player == player)))
            {
                table.SendProperties();
            }
        }
    }
}
