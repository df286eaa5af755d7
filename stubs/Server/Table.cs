// Poker server stand-in: a table (room), its seats and a simple dealing loop that ranks no hands.
namespace PokerServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using ClientServerCommuns.Code;
    using ClientServerCommuns.Enums;
    using ClientServerCommuns.Serializable;

    using PokerServer.Net;

    /// <summary> A logged-in connection: the player, and on a game server his table and seat. </summary>
    internal sealed class Session
    {
        public ServerPeer Peer { get; set; }
        public PlayerProperties Player { get; set; }
        public Table Table { get; set; }
        public BasePlayer Base { get; set; }
        public byte Card0 { get; set; }
        public byte Card1 { get; set; }
        public bool Acted { get; set; }
        public bool Dealt { get; set; }
    }

    /// <summary>
    /// One table. The button, blinds and turn move round the seats; drop, call and raise move the
    /// turn on; the board is revealed street by street; the last player left, or at showdown the
    /// first seat still in, takes the pot.
    /// </summary>
    internal sealed class Table
    {
        private static readonly Random Random = new Random();
        private readonly GameData _data;
        private readonly object _sync;
        private readonly byte[] _board = new byte[5];
        private Timer _timer;
        private int _timerId;
        private bool _handRunning;
        private int _street;
        private long _pot;
        private int _handsPlayed;

        public Table(string name, CustomGameProperties props, Stake stake, SitAndGo sitAndGo, GameData data, object sync)
        {
            Name = name;
            Props = props;
            Stake = stake;
            SitAndGo = sitAndGo;
            _data = data;
            _sync = sync;
            Sessions = new List<Session>();
            Game = new BaseGame { BigBind = stake.BigBlind, CurrentPlayingPosition = -1, ButtonPosition = -1, LittleBindPosition = -1, BigBindPosition = -1, RemanigTime = data.TurnSeconds * 1000 };
        }

        public string Name { get; private set; }
        public CustomGameProperties Props { get; private set; }
        public Stake Stake { get; private set; }
        public SitAndGo SitAndGo { get; private set; }
        public List<Session> Sessions { get; private set; }
        public BaseGame Game { get; private set; }

        private IEnumerable<Session> Seated
        {
            get { return Sessions.Where(s => s.Base.Position >= 0).OrderBy(s => s.Base.Position); }
        }

        private List<Session> Live
        {
            get { return Seated.Where(s => IsLive(s.Base.Status)).ToList(); }
        }

        public object[] BasePlayers()
        {
            foreach (var session in Sessions)
            {
                session.Base.GlobalAmount = session.Player.GlobalAmount;
            }

            return Sessions.Select(s => (object)s.Base).ToArray();
        }

        /// <summary> Seats a player; returns the error code, Ok when seated. </summary>
        public PokerErrorCode Sit(Session session, bool auto, short position, long amount)
        {
            var cost = SitAndGo != null ? SitAndGo.BuyIn + SitAndGo.Fee : amount;
            if (session.Base.Position >= 0 || (SitAndGo != null && Game.TournamentStarted) || cost <= 0 || cost > session.Player.GlobalAmount)
            {
                return PokerErrorCode.InsuffisanteAmount;
            }

            if (auto || position < 0 || position >= _data.SeatsPerTable || At(position) != null)
            {
                position = Enumerable.Range(0, _data.SeatsPerTable).Select(i => (short)i).Where(i => At(i) == null).DefaultIfEmpty((short)-1).First();
                if (position < 0)
                {
                    return PokerErrorCode.InsuffisanteAmount;
                }
            }

            session.Player.GlobalAmount -= cost;
            session.Base.Position = position;
            session.Base.GameAmount = SitAndGo != null ? SitAndGo.BuyIn : amount;
            session.Base.Status = ActivePlayerStatus.WaitingNextGame;
            Props.GameFull = Seated.Count() >= _data.SeatsPerTable;
            if (!_handRunning && Seated.Count(s => s.Base.GameAmount > 0) >= 2)
            {
                Schedule(1000, StartHand);
            }

            return PokerErrorCode.Ok;
        }

        /// <summary> Stands a player up: his bet stays in the pot; a standard game gives back his stack. </summary>
        public void Stand(Session session)
        {
            var seat = session.Base;
            if (seat.Position < 0)
            {
                return;
            }

            var wasCurrent = seat.Status == ActivePlayerStatus.CurrentPlayer;
            var position = seat.Position;
            _pot += seat.OnTableAmount;
            Game.AmountOnTheTable = _pot;
            if (SitAndGo == null)
            {
                session.Player.GlobalAmount += seat.GameAmount;
            }

            seat.GameAmount = 0;
            seat.OnTableAmount = 0;
            seat.PlayedAmount = 0;
            seat.Position = -1;
            session.Dealt = false;
            Props.GameFull = false;
            if (_handRunning)
            {
                if (Live.Count <= 1)
                {
                    EndHand(Live.FirstOrDefault(), false);
                }
                else if (wasCurrent)
                {
                    Advance(position);
                }
            }
        }

        /// <summary> Drop, call or raise by the player whose turn it is; false when it is not his turn. </summary>
        public bool Play(Session session, OperationCode operation, long betAmount)
        {
            var seat = session.Base;
            if (!_handRunning || seat.Status != ActivePlayerStatus.CurrentPlayer)
            {
                return false;
            }

            var toCall = Game.CurrentBet - seat.OnTableAmount;
            GameOperationType type;
            if (operation == OperationCode.Drop)
            {
                seat.Status = ActivePlayerStatus.Droped;
                type = GameOperationType.Drop;
            }
            else if (operation == OperationCode.Raise && seat.OnTableAmount + Math.Min(betAmount, seat.GameAmount) > Game.CurrentBet)
            {
                // The bet amount is what the player adds now (the client's slider runs up to his stack).
                Bet(session, betAmount);
                Game.CurrentBet = seat.OnTableAmount;
                foreach (var other in Sessions.Where(s => s != session))
                {
                    other.Acted = false;
                }

                type = GameOperationType.Raise;
            }
            else
            {
                Bet(session, toCall);
                type = toCall > 0 ? GameOperationType.Call : GameOperationType.Check;
            }

            session.Acted = true;
            if (seat.Status == ActivePlayerStatus.CurrentPlayer)
            {
                seat.Status = ActivePlayerStatus.WaitingHisTurn;
            }

            SendAll(EventCode.PlayerOperation, new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.GameOperation, (byte)type },
                    { (byte)PokerEventParameterCode.AllIn, seat.Status == ActivePlayerStatus.AllIn }
                });
            Advance(seat.Position);
            return true;
        }

        /// <summary> The players' properties, keyed by actor number, to everyone at the table. </summary>
        public void SendProperties()
        {
            var properties = new System.Collections.Hashtable();
            foreach (var session in Sessions)
            {
                properties[session.Base.ActorNr] = session.Player;
            }

            SendAll(EventCode.PlayerProperties, new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.PlayersProperties, new PlayersProperties { ThePlayersProperties = properties } }
                });
        }

        public void SendStatus()
        {
            SendAll(EventCode.RoomStatusChange, StatusParameters());
        }

        public void Stop()
        {
            _timerId++;
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        private static bool IsLive(ActivePlayerStatus status)
        {
            return status == ActivePlayerStatus.WaitingHisTurn || status == ActivePlayerStatus.CurrentPlayer || status == ActivePlayerStatus.AllIn;
        }

        private static bool CanAct(Session session)
        {
            return session.Base.Status == ActivePlayerStatus.WaitingHisTurn || session.Base.Status == ActivePlayerStatus.CurrentPlayer;
        }

        private Session At(short position)
        {
            return Sessions.FirstOrDefault(s => s.Base.Position == position);
        }

        /// <summary> The first seated player after the position (round the table) that matches. </summary>
        private Session Next(short position, Func<Session, bool> match)
        {
            for (var i = 1; i <= _data.SeatsPerTable; i++)
            {
                var session = At((short)((position + i + _data.SeatsPerTable) % _data.SeatsPerTable));
                if (session != null && match(session))
                {
                    return session;
                }
            }

            return null;
        }

        private void Bet(Session session, long amount)
        {
            var seat = session.Base;
            amount = Math.Max(0, Math.Min(amount, seat.GameAmount));
            seat.GameAmount -= amount;
            seat.OnTableAmount += amount;
            seat.PlayedAmount += amount;
            if (seat.GameAmount == 0)
            {
                seat.Status = ActivePlayerStatus.AllIn;
            }
        }

        private void StartHand()
        {
            var players = Seated.Where(s => s.Base.GameAmount > 0).ToList();
            if (_handRunning || players.Count < 2)
            {
                return;
            }

            _handRunning = true;
            _street = 0;
            _pot = 0;
            Game.TournamentStarted = Props.TournamentStarted = SitAndGo != null;
            foreach (var session in Seated)
            {
                session.Dealt = session.Base.GameAmount > 0;
                session.Acted = false;
                session.Base.OnTableAmount = 0;
                session.Base.PlayedAmount = 0;
                session.Base.WinAmount = 0;
                session.Base.Status = session.Dealt ? ActivePlayerStatus.WaitingHisTurn : ActivePlayerStatus.WaitingNextGame;
            }

            // The small blind is always the next dealt seat after the button and the big blind the
            // one after it, even with two players, so the button posts the big blind heads-up; in
            // standard hold'em heads-up the button posts the small blind and acts first before the
            // flop.
            var button = Next(Game.ButtonPosition, s => s.Dealt);
            var small = Next(button.Base.Position, s => s.Dealt);
            var big = Next(small.Base.Position, s => s.Dealt);
            Game.ButtonPosition = button.Base.Position;
            Game.LittleBindPosition = small.Base.Position;
            Game.BigBindPosition = big.Base.Position;
            Game.AmountOnTheTable = 0;
            Game.Card0 = Game.Card1 = Game.Card2 = Game.Card3 = Game.Card4 = 255;
            Bet(small, Stake.SmallBlind);
            Bet(big, Stake.BigBlind);
            Game.CurrentBet = Math.Max(small.Base.OnTableAmount, big.Base.OnTableAmount);

            var deck = Enumerable.Range(0, 52).Select(i => (byte)i).OrderBy(i => Random.Next()).ToList();
            foreach (var session in Sessions)
            {
                session.Card0 = session.Card1 = 255;
            }

            foreach (var session in players)
            {
                session.Card0 = deck[0];
                session.Card1 = deck[1];
                deck.RemoveRange(0, 2);
            }

            deck.CopyTo(0, _board, 0, 5);

            var first = Next(big.Base.Position, s => CanAct(s) && (!s.Acted || s.Base.OnTableAmount < Game.CurrentBet));
            if (first != null)
            {
                SetCurrent(first);
            }

            foreach (var session in Sessions)
            {
                var parameters = StatusParameters();
                parameters[(byte)PokerEventParameterCode.Card0] = session.Card0;
                parameters[(byte)PokerEventParameterCode.Card1] = session.Card1;
                session.Peer.SendEvent((byte)EventCode.StartHand, parameters);
            }

            if (first == null)
            {
                NextStreet();
            }
        }

        private void SetCurrent(Session session)
        {
            session.Base.Status = ActivePlayerStatus.CurrentPlayer;
            Game.CurrentPlayingPosition = session.Base.Position;
            Schedule(_data.TurnSeconds * 1000, () => Play(session, Game.CurrentBet > session.Base.OnTableAmount ? OperationCode.Drop : OperationCode.Call, 0));
        }

        /// <summary> After a move: the hand ends, the turn moves on, or the street is over. </summary>
        private void Advance(short position)
        {
            Game.CurrentPlayingPosition = -1;
            if (Live.Count <= 1)
            {
                EndHand(Live.FirstOrDefault(), false);
                return;
            }

            var next = Next(position, s => CanAct(s) && (!s.Acted || s.Base.OnTableAmount < Game.CurrentBet));
            if (next != null)
            {
                SetCurrent(next);
                SendStatus();
                return;
            }

            NextStreet();
        }

        /// <summary> Bets to the pot, then flop, turn and river; streets nobody can bet on are dealt at once. </summary>
        private void NextStreet()
        {
            CollectBets();
            while (true)
            {
                if (_street == 3)
                {
                    EndHand(Live.FirstOrDefault(), true);
                    return;
                }

                _street++;
                Game.Card0 = _board[0];
                Game.Card1 = _board[1];
                Game.Card2 = _board[2];
                Game.Card3 = _street >= 2 ? _board[3] : (byte)255;
                Game.Card4 = _street >= 3 ? _board[4] : (byte)255;
                Game.CurrentBet = 0;
                foreach (var session in Sessions)
                {
                    session.Acted = false;
                }

                if (Live.Count(CanAct) >= 2)
                {
                    SetCurrent(Next(Game.ButtonPosition, CanAct));
                    SendStatus();
                    return;
                }

                SendStatus();
            }
        }

        private void CollectBets()
        {
            var betting = Seated.Where(s => s.Base.OnTableAmount > 0).ToList();
            if (betting.Count == 0)
            {
                return;
            }

            SendAll(EventCode.MoneyToPot, new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.ActorsNum, betting.Select(s => s.Base.ActorNr).ToArray() }
                });
            foreach (var session in betting)
            {
                _pot += session.Base.OnTableAmount;
                session.Base.OnTableAmount = 0;
            }

            Game.AmountOnTheTable = _pot;
        }

        /// <summary> The winner takes the pot; win event, table status, players' properties; then the next hand or the sit-and-go end. </summary>
        private void EndHand(Session winner, bool showdown)
        {
            CollectBets();
            var dealt = Seated.Where(s => s.Dealt).ToList();
            if (winner != null)
            {
                // The winner takes the whole pot, with no side pots, even when he was all-in for
                // less than the others put in; standard poker would split off side pots for the
                // chips he could not match.
                winner.Base.GameAmount += _pot;
                winner.Base.WinAmount = _pot;
                var cards = new System.Collections.Hashtable();
                if (showdown)
                {
                    foreach (var session in Live)
                    {
                        cards[session.Base.ActorNr] = new[] { session.Card0, session.Card1 };
                    }

                    if (_pot >= winner.Player.MaxPot)
                    {
                        // The recorded best hand is just the winner's two hole cards plus the
                        // first three board cards, with a fixed description, not a ranked best
                        // five-card hand from the seven cards.
                        winner.Player.Cards = new uint[] { winner.Card0, winner.Card1, _board[0], _board[1], _board[2] };
                        winner.Player.HandDescription = "Biggest pot";
                    }
                }

                winner.Player.NbWinnedHand++;
                winner.Player.MaxPot = Math.Max(winner.Player.MaxPot, _pot);
                var winners = new System.Collections.Hashtable { { 0, new[] { winner.Base.ActorNr } } };
                SendAll(EventCode.WinEvent, new Dictionary<byte, object>
                    {
                        { (byte)PokerEventParameterCode.WinnersId, new Winners { WinnersId = winners } },
                        { (byte)PokerEventParameterCode.WinAnimDuration, _data.WinAnimMs },
                        { (byte)PokerEventParameterCode.PlayersCards, new PlayersCards { PlayersCard = cards } }
                    });
            }

            foreach (var session in dealt)
            {
                var player = session.Player;
                player.NbPlayedHand++;
                player.Xp += _data.XpPerHand;
                while (player.NextLevelXp > 0 && player.Xp >= player.NextLevelXp)
                {
                    player.Xp -= player.NextLevelXp;
                    player.Level++;
                }
            }

            _pot = 0;
            _handRunning = false;
            _handsPlayed++;
            Game.AmountOnTheTable = 0;
            Game.CurrentBet = 0;
            Game.CurrentPlayingPosition = -1;
            foreach (var session in Seated)
            {
                session.Dealt = false;
                session.Base.Status = ActivePlayerStatus.WaitingNextGame;
                if (SitAndGo == null && session.Base.GameAmount == 0)
                {
                    session.Base.Position = -1;
                }
            }

            SendStatus();
            SendProperties();
            Schedule(_data.HandPauseMs, NextHandOrEnd);
        }

        private void NextHandOrEnd()
        {
            if (SitAndGo != null && Game.TournamentStarted && (_handsPlayed >= _data.HandsPerSitAndGo || Seated.Count(s => s.Base.GameAmount > 0) < 2))
            {
                EndSitAndGo();
                return;
            }

            StartHand();
        }

        /// <summary> Ranks the seats by stack; places 1..3 win their share of buy-in * seats; the table starts afresh. </summary>
        private void EndSitAndGo()
        {
            var ranked = Seated.OrderByDescending(s => s.Base.GameAmount).ThenBy(s => s.Base.Position).ToList();
            for (var i = 0; i < ranked.Count; i++)
            {
                var amount = i < _data.PrizeShares.Length ? (long)(SitAndGo.BuyIn * _data.SeatsPerTable * _data.PrizeShares[i]) : 0L;
                ranked[i].Player.GlobalAmount += amount;
                ranked[i].Peer.SendEvent((byte)EventCode.TournamentWinne, new Dictionary<byte, object>
                    {
                        { (byte)PokerEventParameterCode.Rank, i + 1 },
                        { (byte)PokerEventParameterCode.Amount, amount }
                    });
                ranked[i].Base.GameAmount = 0;
                ranked[i].Base.Position = -1;
            }

            _handsPlayed = 0;
            Game.TournamentStarted = Props.TournamentStarted = false;
            Props.GameFull = false;
            SendStatus();
            SendProperties();
        }

        private Dictionary<byte, object> StatusParameters()
        {
            return new Dictionary<byte, object>
                {
                    { (byte)PokerEventParameterCode.BasePlayers, BasePlayers() },
                    { (byte)PokerEventParameterCode.BaseGame, Game }
                };
        }

        private void SendAll(EventCode code, Dictionary<byte, object> parameters)
        {
            foreach (var session in Sessions)
            {
                session.Peer.SendEvent((byte)code, parameters);
            }
        }

        /// <summary> One pending timer per table (a turn or the pause between hands); a newer one replaces it. </summary>
        private void Schedule(int milliseconds, Action action)
        {
            var id = ++_timerId;
            if (_timer != null)
            {
                _timer.Dispose();
            }

            _timer = new Timer(
                state =>
                {
                    lock (_sync)
                    {
                        try
                        {
                            if (id == _timerId)
                            {
                                action();
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine("poker stand-in: table {0}: {1}", Name, ex);
                        }
                    }
                },
                null,
                milliseconds,
                Timeout.Infinite);
        }
    }
}
