// The client's prefabs outside the tables (what Unity loaded from prefab files): splash, login, lobby, dialogs.
using Assets._10_Scripts.Login;
using Assets._10_Scripts.Main;
using Assets._10_Scripts.Main.Buy;
using Assets._10_Scripts.SplashScreen;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Views
{
    /// <summary>
    /// The prefabs of the screens outside the tables: splash, login, a table's lobby and its
    /// dialogs, the store and the profile. Built inside EngineHost.PrefabScope.
    /// </summary>
    internal static class LobbyViews
    {
        /// <summary>
        /// The connecting screen with its loading ring, and the retry dialog shown when a connection times out.
        /// </summary>
        internal static GameObject Splash()
        {
            var splash = Ui.Prefab("Splash");
            // The behaviour is added before the buttons because its OnButtonRetryClick is bound
            // below as a delegate on this very instance.
            var behaviour = splash.AddComponent<SplashScreenBehavior>();
            // The loading ring is the bar's own game object, turned by an AnimProgressBehavior
            // whose RotatateTime is set here.
            Ui.Bar("Progress", splash).gameObject.AddComponent<AnimProgressBehavior>().RotatateTime = 2000;
            var dialogue = Ui.Group(Ui.Node("Dialogue", splash), false);
            // The cast needs the dialogue node to carry a RectTransform; otherwise it throws
            // InvalidCastException while the prefab is being built.
            behaviour.DialogueImage = (RectTransform)dialogue.transform;
            Ui.Button("ButtonRetry", dialogue, behaviour.OnButtonRetryClick);
            return splash;
        }

        internal static GameObject Login()
        {
            var login = Ui.Prefab("Login");
            // No reference to LoginBehavior is kept; both buttons are bound to the separate
            // LoginButtonsBehaviors component added next.
            login.AddComponent<LoginBehavior>();
            var buttons = login.AddComponent<LoginButtonsBehaviors>();
            Ui.Button("ButtonGuest", login, buttons.ButtonGuestClick);
            Ui.Button("ButtonFacebook", login, buttons.ButtonFacebookClick);
            return login;
        }

        /// <summary>
        /// A table's lobby: quick play, the stakes dialog, sit-and-go and private games.
        /// </summary>
        internal static GameObject Lobby()
        {
            var lobby = Ui.Prefab("Lobby");
            // The three dialogs are built by their own methods and handed over as prefabs, so each
            // Lobby() call makes a fresh set.
            var menu = lobby.AddComponent<MainUIActionBehaviour>();
            // Field and builder names differ: BindsDialoguePrefab takes the stakes dialog,
            // CaveDialoguePrefab the sit-and-go dialog.
            menu.BindsDialoguePrefab = Stakes();
            menu.CaveDialoguePrefab = SitAndGo();
            menu.PrivatePartyDialoguePrefab = Private();
            // Object names and handlers pair as written, e.g. ButtonStakes calls
            // OnButtonShowBindDialogueClick and ButtonSitAndGo calls
            // OnButtonShowTournamenentDialogueClick, all on the same MainUIActionBehaviour.
            Ui.Button("ButtonQuickPlay", lobby, menu.OnButtonPlayEnterClick);
            Ui.Button("ButtonStakes", lobby, menu.OnButtonShowBindDialogueClick);
            Ui.Button("ButtonQuickSitAndGo", lobby, menu.OnButtonTournamenentEnterClick);
            Ui.Button("ButtonSitAndGo", lobby, menu.OnButtonShowTournamenentDialogueClick);
            Ui.Button("ButtonPrivate", lobby, menu.OnButtonShowPrivateClick);
            return lobby;
        }

        private static GameObject Stakes()
        {
            var dialogue = Ui.Prefab("DialogueStakes");
            var binds = dialogue.AddComponent<DialogueBindsBehavior>();
            // The slider's value is dropped and OnSlidePlayChange is called with no argument; the
            // lambda captures binds, assigned on the line before, so it is set before the slider
            // can fire.
            binds.Slider = Ui.Slider("Slider", dialogue, value => binds.OnSlidePlayChange());
            binds.TextBinds = Ui.Label("TextBinds", dialogue);
            binds.TextBuyIn = Ui.Label("TextBuyIn", dialogue);
            Ui.Button("ButtonPlay", dialogue, binds.OnButtonPlayClick);
            Ui.Button("ButtonClose", dialogue, binds.OnButtonClose);
            return dialogue;
        }

        private static GameObject SitAndGo()
        {
            var dialogue = Ui.Prefab("DialogueSitAndGo");
            var cave = dialogue.AddComponent<DialogueCaveBehavior>();
            // As in the stakes dialog, the slider's new value is not passed on to the handler.
            cave.Slider = Ui.Slider("Slider", dialogue, value => cave.OnSlidePlayChange());
            // Object names and fields differ here: TextBuyIn fills TextCave, TextFee fills
            // TextFrais, and TextPrize1 to TextPrize3 fill TextGagnant1 to TextGagnant3.
            cave.TextCave = Ui.Label("TextBuyIn", dialogue);
            cave.TextFrais = Ui.Label("TextFee", dialogue);
            cave.TextGagnant1 = Ui.Label("TextPrize1", dialogue);
            cave.TextGagnant2 = Ui.Label("TextPrize2", dialogue);
            cave.TextGagnant3 = Ui.Label("TextPrize3", dialogue);
            Ui.Button("ButtonPlay", dialogue, cave.OnButtonPlayClick);
            Ui.Button("ButtonClose", dialogue, cave.OnButtonClose);
            return dialogue;
        }

        private static GameObject Private()
        {
            var dialogue = Ui.Prefab("DialoguePrivate");
            var games = dialogue.AddComponent<DialoguePrivateBehavior>();
            // The join dialog is a prefab held by this dialog, built anew on each Private() call.
            games.DialogueInputPrivatePrefab = JoinPrivate();
            // These four buttons reuse the lobby's object names but call DialoguePrivateBehavior's
            // own handlers, so a rename in one dialog does not carry over to the other.
            Ui.Button("ButtonQuickPlay", dialogue, games.OnButtonPlayEnterClick);
            Ui.Button("ButtonStakes", dialogue, games.OnButtonShowBindDialogueClick);
            Ui.Button("ButtonQuickSitAndGo", dialogue, games.OnButtonTournamenentEnterClick);
            Ui.Button("ButtonSitAndGo", dialogue, games.OnButtonShowTournamenentDialogueClick);
            Ui.Button("ButtonJoin", dialogue, games.OnDialogueInputPrivateClick);
            Ui.Button("ButtonClose", dialogue, games.OnButtonCloseClick);
            return dialogue;
        }

        /// <summary>
        /// Asks for a private game's short link.
        /// </summary>
        private static GameObject JoinPrivate()
        {
            var dialogue = Ui.Prefab("DialogueJoinPrivate");
            var join = dialogue.AddComponent<DialogueInputPrivateBehavior>();
            join.ShortUrlInput = Ui.Input("InputUrl", dialogue);
            Ui.Button("ButtonOk", dialogue, join.OnOkClick);
            Ui.Button("ButtonClose", dialogue, join.OnButtonCloseClick);
            return dialogue;
        }

        /// <summary>
        /// The store: the first pack row is the template the dialog clones one row lower for
        /// each further pack, so its height is a fraction of the pop-up's.
        /// </summary>
        internal static GameObject Store()
        {
            var dialogue = Ui.Prefab("DialogueStore");
            var store = dialogue.AddComponent<DialogueBuyBehavior>();
            var popUp = Ui.Node("PopUp", dialogue);
            // ImagePopUp is given the pop-up's Transform, the parent of both pack rows.
            store.ImagePopUp = popUp.transform;
            // Pack returns the row itself, so AssetBuy holds the row's GameObject carrying an
            // AssetBuyInStore, not the component; only this row goes through Ui.Named, the ad row
            // does not.
            store.AssetBuy = Pack<AssetBuyInStore>(Ui.Named(Ui.Node("Pack", popUp, 0f, 0.8f, 1f, 0.95f), "Pack", true, 1), dialogue);
            // The ad row gets the same parts as a store pack, since both go through Pack<T>, but
            // with AssetBuyUnityAdd as its component.
            store.AssetAds = Pack<AssetBuyUnityAdd>(Ui.Node("PackAd", popUp, 0f, 0f, 1f, 0.1f), dialogue);
            Ui.Button("ButtonClose", dialogue, store.OnButtonCloseClick);
            return dialogue;
        }

        /// <summary>
        /// The constraint on T lets one wiring serve both pack kinds through the fields they share
        /// from AssetBuyBehaviour.
        /// </summary>
        private static GameObject Pack<T>(GameObject row, GameObject dialogue) where T : AssetBuyBehaviour
        {
            var pack = row.AddComponent<T>();
            // Each pack keeps the whole store dialog object, not its DialogueBuyBehavior.
            pack.DialogueBuy = dialogue;
            pack.ImageFond = Ui.Picture("ImageBackground", row);
            pack.ImageGold = Ui.Picture("ImageGold", row);
            pack.ImageBestOffert = Ui.Group(Ui.Node("ImageBestOffer", row));
            // Text parts are stored as their game objects rather than Text components, unlike the
            // labels of the stakes dialog.
            pack.TextName = Ui.Label("TextName", row).gameObject;
            pack.TextDescription = Ui.Label("TextDescription", row).gameObject;
            pack.TextPrice = Ui.Label("TextPrice", row).gameObject;
            // The buy button is given null as handler, so no click handler is bound here.
            pack.ButtonBuy = Ui.Button("ButtonBuy", row, null);
            return row;
        }

        /// <summary>
        /// A player's profile; the picture and name buttons are for the logged-in player only.
        /// </summary>
        internal static GameObject Profile()
        {
            var dialogue = Ui.Prefab("DialogueProfile");
            var profile = dialogue.AddComponent<DialoguePropertyBehavior>();
            // Each Profile() call builds its own avatar dialog prefab for the profile to hold.
            profile.DialogueAvatarPrefab = Avatars();
            profile.PlayerImage = Ui.Picture("PlayerImage", dialogue);
            // ChangePicture and ChangeName keep the result of Ui.Group on each button, while the
            // clicks go to OnButtonAvatarsClick and OnButtonEditNameClick.
            profile.ChangePicture = Ui.Group(Ui.Button("ButtonChangePicture", dialogue, profile.OnButtonAvatarsClick));
            profile.NameInput = Ui.Input("InputName", dialogue);
            profile.ChangeName = Ui.Group(Ui.Button("ButtonChangeName", dialogue, profile.OnButtonEditNameClick));
            profile.Level = Ui.Node("Level", dialogue);
            // TextLevel and ProgressBarLevel are made under the Level node rather than the dialog,
            // so deactivating Level's object hides both with it.
            profile.TextLevel = Ui.Label("TextLevel", profile.Level);
            profile.ProgressBarLevel = Ui.Bar("ProgressBarLevel", profile.Level);
            // The five card pictures each go through Ui.Group, as do the best hand and the two
            // hand counts below; TextMaxPot and the two id labels do not.
            profile.Card1 = Ui.Group(Ui.Picture("Card1", dialogue));
            profile.Card2 = Ui.Group(Ui.Picture("Card2", dialogue));
            profile.Card3 = Ui.Group(Ui.Picture("Card3", dialogue));
            profile.Card4 = Ui.Group(Ui.Picture("Card4", dialogue));
            profile.Card5 = Ui.Group(Ui.Picture("Card5", dialogue));
            profile.TextBestHand = Ui.Group(Ui.Label("TextBestHand", dialogue).gameObject);
            profile.TextNbMainsJouees = Ui.Group(Ui.Label("TextHandsPlayed", dialogue).gameObject);
            profile.TextNbMainsRemporte = Ui.Group(Ui.Label("TextHandsWon", dialogue).gameObject);
            profile.TextMaxPot = Ui.Label("TextMaxPot", dialogue).gameObject;
            profile.TextIdJoueur = Ui.Label("TextPlayerId", dialogue).gameObject;
            profile.TextIdMachine = Ui.Label("TextMachineId", dialogue).gameObject;
            Ui.Button("ButtonClose", dialogue, profile.OnButtonCloseClick);
            return dialogue;
        }

        /// <summary>
        /// The avatar grid; the dialog fills its pop-up with avatar cells at start.
        /// </summary>
        private static GameObject Avatars()
        {
            var dialogue = Ui.Prefab("DialogueAvatars");
            var avatars = dialogue.AddComponent<DialogueAvatarBehavior>();
            avatars.PopUp = Ui.Node("PopUp", dialogue);
            // The cell is built with null instead of the dialog as parent, so it stays outside the
            // dialog's tree and serves as the template kept in AvatarImagePrefab.
            var cell = Ui.Named(Ui.Picture("Avatar", null), "Avatar", true);
            // AvatarGameBehavior is added before the cell is stored, so every copy instantiated
            // from it carries one.
            cell.AddComponent<AvatarGameBehavior>();
            avatars.AvatarImagePrefab = cell;
            Ui.Button("ButtonClose", dialogue, avatars.OnCloseButtonClick);
            return dialogue;
        }
    }
}
