// The client's table prefab (what Unity loaded from a prefab file): room screen, nine seats, room dialogs.
using System.Collections.Generic;
using Assets._10_Scripts.Room;
using Assets.Scripts.Party;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Views
{
    /// <summary>
    /// The table prefab (what MultiPartyBehavior instantiates per table) with its room screen,
    /// its nine seats and the room's dialogs. Built inside EngineHost.PrefabScope.
    /// </summary>
    internal static class TableViews
    {
        /// <summary>
        /// A table: its splash and lobby are instantiated over it, its room screen (Game) is
        /// part of it, hidden until the table is in a room.
        /// </summary>
        internal static GameObject Table(GameObject splash, GameObject lobby, GameObject profile)
        {
            var table = Ui.Named(Ui.Node("Table", null), "Table", true, 1);
            table.AddComponent<Image>();
            table.AddComponent<ColorBehaviors>();
            var party = table.AddComponent<PartyBehavior>();
            party.SplashScreenPrefab = splash;
            party.MainMenuPrefab = lobby;
            party.Game = Game(table, profile);
            return table;
        }

        private static GameObject Game(GameObject table, GameObject profile)
        {
            var game = Ui.Group(Ui.Node("Game", table), false);
            var room = game.AddComponent<GameBehavior>();
            var actions = game.AddComponent<GameUIActionBehaviour>();
            var places = game.AddComponent<PlacePlayerBehavior>();
            var animation = game.AddComponent<TableAnimationBehavior>();
            room.DialogueBuyInPrefab = BuyIn();
            room.DialogueWinPrefab = SitAndGoResult();
            actions.PrivateLinkDialoguePrefab = PrivateLink();

            // The shared cards and the pot.
            room.ImageCard0 = Card("Card0", game);
            room.ImageCard1 = Card("Card1", game);
            room.ImageCard2 = Card("Card2", game);
            room.ImageCard3 = Card("Card3", game);
            room.ImageCard4 = Card("Card4", game);
            room.ImagePot = animation.Pot = Ui.Group(Ui.Node("Pot", game), false);
            room.TextPot = Ui.Label("TextPot", room.ImagePot).gameObject;

            // The seats: seat 0 is the one the table clones for the eight others, each placed
            // as the place of the same number.
            var seats = Ui.Node("Seats", game);
            places.ImageTable = (RectTransform)seats.transform;
            places.PlacePlayerGameObjects = new List<GameObject>();
            for (var i = 0; i < 9; i++)
            {
                places.PlacePlayerGameObjects.Add(Ui.Node("Place" + i, seats));
            }
            places.PlayerPrefab = Seat(seats, profile, WinParticle());

            // The chip token the table clones for each move of chips.
            var token = Ui.Named(Ui.Group(Ui.Node("Token", game), false), "Token");
            token.AddComponent<AnimTokenBehavior>().ImageParent = game;
            Ui.Label("TextAmount", token);
            animation.ImageToken = token;

            // The player's turn: drop, call (or check, or all-in), raise with its slider.
            room.ImageCoinRouge = Ui.Group(Ui.Node("CoinRouge", game), false);
            room.BouttonsCurrentPlayer = Ui.Group(Ui.Node("Turn", game), false);
            room.ButtonDrop = Ui.Button("ButtonDrop", room.BouttonsCurrentPlayer, actions.OnDropClick);
            room.ButtonCall = Ui.Button("ButtonCall", room.BouttonsCurrentPlayer, actions.OnCallClick);
            room.TextCall = Ui.Label("TextCall", room.ButtonCall).gameObject;
            room.TextCallAmount = Ui.Group(Ui.Label("TextCallAmount", room.ButtonCall).gameObject, false);
            room.ButtonRaise = Ui.Group(Ui.Button("ButtonRaise", room.BouttonsCurrentPlayer, actions.OnRaiseClick));
            actions.SliderRaise = Ui.Slider("SliderRaise", room.BouttonsCurrentPlayer, value => actions.OnRaiseSilderChange());
            Ui.Group(actions.SliderRaise.gameObject, false);
            actions.TextRaise = Ui.Group(Ui.Label("TextRaise", room.BouttonsCurrentPlayer).gameObject, false);

            // The actions chosen ahead, while waiting for the turn.
            room.ButtonsWaitingTurn = Ui.Group(Ui.Node("Waiting", game), false);
            room.ButtonParole = Ahead("ButtonCheck", room.ButtonsWaitingTurn, on => room.OnToogleParoleChange());
            room.ButtonSuivre = Ahead("ButtonCall", room.ButtonsWaitingTurn, on => room.OnToogleSuivreChange());
            room.TextSuivre = Ui.Label("TextCall", room.ButtonSuivre).gameObject;
            room.ButtonToutSuivre = Ahead("ButtonCallAny", room.ButtonsWaitingTurn, on => room.OnToogleToutSuivreChange());
            room.ButtonSeCoucher = Ahead("ButtonDrop", room.ButtonsWaitingTurn, on => room.OnToogleSeCoucherChange());
            room.ButtonParoleCoucher = Ahead("ButtonCheckDrop", room.ButtonsWaitingTurn, on => room.OnToogleParoleCoucherChange());

            Ui.Button("ButtonStandUp", game, actions.OnStandUpClick);
            Ui.Button("ButtonLobby", game, actions.OnLobbyClick);
            room.ButtonLienPrive = Ui.Group(Ui.Button("ButtonPrivateLink", game, actions.OnButtonPivateLinkClick), false);
            return game;
        }

        /// <summary>
        /// One seat: avatar (pressed to sit or to see the player's profile), name, chips, hole
        /// cards, turn timer, and the info panel (bet, dealer, token) placed by screen position.
        /// </summary>
        private static GameObject Seat(GameObject seats, GameObject profile, GameObject particle)
        {
            var seat = Ui.Named(Ui.Node("Seat0", seats), "Seat", true);
            var player = seat.AddComponent<PlayerBehavior>();
            var winner = seat.AddComponent<PlayerWinnerBehavior>();
            player.DialoguePropertyPrefab = profile;
            player.ImageBackGround = winner.Backgroud = Ui.Node("Background", seat);
            winner.ParticlePrefab = particle;

            var avatar = Ui.Node("Avatar", seat);
            player.ImageAvatar = avatar.AddComponent<RawImage>();
            avatar.AddComponent<ImagePlayer>().Player = player;
            player.ImageTimer = Ui.Bar("Timer", seat).gameObject;
            player.ImageDrop = Ui.Group(Ui.Node("Drop", seat), false);
            player.TextName = Ui.Label("TextName", seat).gameObject;
            player.TextAmount = Ui.Label("TextAmount", seat).gameObject;
            player.Card0 = Card("Card0", seat);
            player.Card1 = Card("Card1", seat);
            var back = Ui.Group(Ui.Node("CardBack", seat), false);
            back.AddComponent<AnimCardBehavior>().ImageTable = seats;
            player.ImageCardBack = (RectTransform)back.transform;

            var info = Ui.Group(Ui.Node("Info", seat));
            var panel = info.AddComponent<RectInfoBehavior>();
            panel.TxtInfo = Ui.Label("TextInfo", info).gameObject;
            panel.ImageToken = Ui.Group(Ui.Node("Token", info), false);
            panel.ImageDealer = Ui.Group(Ui.Node("Dealer", info), false);
            panel.ImageTokenLeft = Ui.Node("TokenLeft", info);
            panel.ImageTokenRight = Ui.Node("TokenRight", info);
            panel.ImageDealerLeft = Ui.Node("DealerLeft", info);
            panel.ImageDealerRight = Ui.Node("DealerRight", info);
            player.RectInfo = info;
            player.RectInfoPlayer129 = Ui.Node("InfoPlace129", seat);
            player.RectInfoPlayer3 = Ui.Node("InfoPlace3", seat);
            player.RectInfoPlayer4 = Ui.Node("InfoPlace4", seat);
            player.RectInfoPlayer5 = Ui.Node("InfoPlace5", seat);
            player.RectInfoPlayer6 = Ui.Node("InfoPlace6", seat);
            player.RectInfoPlayer7 = Ui.Node("InfoPlace7", seat);
            player.RectInfoPlayer8 = Ui.Node("InfoPlace8", seat);
            return seat;
        }

        private static GameObject Card(string name, GameObject parent)
        {
            return Ui.Group(Ui.Picture(name, parent), false);
        }

        /// <summary>
        /// An action chosen ahead: pressing the button flips its child toggle "Toggle".
        /// </summary>
        private static GameObject Ahead(string name, GameObject parent, UnityEngine.Events.UnityAction<bool> onChange)
        {
            var button = Ui.Group(Ui.Node(name, parent));
            button.AddComponent<ButtonToogleBehavior>();
            Ui.Toggle("Toggle", button, onChange);
            return button;
        }

        private static GameObject WinParticle()
        {
            var particle = Ui.Named(new GameObject("WinParticle"), "WinParticle");
            particle.AddComponent<ParticleSystem>();
            return particle;
        }

        private static GameObject BuyIn()
        {
            var dialogue = Ui.Prefab("DialogueBuyIn");
            var buyIn = dialogue.AddComponent<DialogueBuyInBehavior>();
            buyIn.Slider = Ui.Slider("Slider", dialogue, value => buyIn.OnSliderChangeChange());
            buyIn.TextMinBuyIn = Ui.Label("TextMinBuyIn", dialogue);
            buyIn.TextMaxBuyIn = Ui.Label("TextMaxBuyIn", dialogue);
            buyIn.TextBuyIn = Ui.Label("TextBuyIn", dialogue);
            Ui.Button("ButtonBuyIn", dialogue, buyIn.OnBuyInClick);
            Ui.Button("ButtonClose", dialogue, buyIn.OnButtonCloseClick);
            return dialogue;
        }

        /// <summary>
        /// The sit-and-go result: place and gain.
        /// </summary>
        private static GameObject SitAndGoResult()
        {
            var dialogue = Ui.Prefab("DialogueSitAndGoResult");
            var result = dialogue.AddComponent<WinTournamentDialogueBehavior>();
            result.TextPlace = Ui.Label("TextPlace", dialogue).gameObject;
            result.TextGain = Ui.Label("TextGain", dialogue).gameObject;
            Ui.Button("ButtonClose", dialogue, result.OnButtonCloseClick);
            return dialogue;
        }

        /// <summary>
        /// Shows a private game's short link; any edit puts the link back.
        /// </summary>
        private static GameObject PrivateLink()
        {
            var dialogue = Ui.Prefab("DialoguePrivateLink");
            var link = dialogue.AddComponent<DialoguePrivateLinkBehavior>();
            link.InputURL = Ui.Input("InputUrl", dialogue, text => link.OnTryModify());
            Ui.Label("TextCopy", dialogue).gameObject.AddComponent<TextCopyPrivateLinkBehavior>();
            Ui.Button("ButtonClose", dialogue, link.OnButtonCloseClick);
            return dialogue;
        }
    }
}
