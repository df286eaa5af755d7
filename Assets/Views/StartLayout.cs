// The client's start scene (what Unity loaded from the scene file): the prefabs, then the start layout.
using Assets._10_Scripts.Main;
using Assets._10_Scripts.Party;
using Assets._10_Scripts.SplashScreen;
using Assets.Scripts.Party;
using Assets.Scripts.Sound;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Views
{
    /// <summary>
    /// What the start scene holds: the prefabs, then the objects of the start layout, made in
    /// the order their Starts must run (the main object's MultiPartyBehavior makes the four
    /// tables that InitSplachScreen on the canvas then uses).
    /// </summary>
    public static class StartLayout
    {
        /// <summary>
        /// Builds the prefabs and the start layout; returns the canvas. The level name must be
        /// set before, since the main object's Awake picks the application manager.
        /// </summary>
        public static GameObject Build()
        {
            GameObject splash, login, profile, store, table;
            using (EngineHost.PrefabScope())
            {
                splash = LobbyViews.Splash();
                login = LobbyViews.Login();
                profile = LobbyViews.Profile();
                store = LobbyViews.Store();
                table = TableViews.Table(splash, LobbyViews.Lobby(), profile);
            }

            var main = Main(table, profile, store);
            var sound = new GameObject("Sound");
            var sounds = sound.AddComponent<SoundBehaviour>();
            sounds.DropSound = Resources.Load<AudioClip>("Sounds/Drop");
            sounds.CheckSound = Resources.Load<AudioClip>("Sounds/Check");
            sounds.OneMoneySound = Resources.Load<AudioClip>("Sounds/OneMoney");
            sounds.BigMoneySound = Resources.Load<AudioClip>("Sounds/BigMoney");

            // The canvas is the screen the splash and login screens are stretched over.
            var canvas = Ui.Node("Canvas", null);
            var init = canvas.AddComponent<InitSplachScreen>();
            init.SplashScreenPrefab = splash;
            init.LoginScreenPrefab = login;
            init.MainGameObject = main;
            init.SoundObject = sound;
            init.Screen = (RectTransform)canvas.transform;
            main.transform.SetParent(canvas.transform, false);

            // Reads the start address once the application is set up.
            main.AddComponent<RequestParametersBehavior>();
            return canvas;
        }

        /// <summary>
        /// The main object: the top bar, the tables' area and the four table buttons.
        /// </summary>
        private static GameObject Main(GameObject table, GameObject profile, GameObject store)
        {
            var main = Ui.Node("Main", null);
            var tables = main.AddComponent<MultiPartyBehavior>();
            var top = main.AddComponent<TopMainUIActionBehaviour>();
            main.AddComponent<WaiterBehavior>();

            var bar = Ui.Node("TopBar", main);
            top.DialoguePropertyPrefab = profile;
            top.DialogueBuyPrefab = store;
            top.TextAmount = Ui.Label("TextAmount", bar);
            top.PlayerName = Ui.Label("PlayerName", bar);
            top.TextLevel = Ui.Label("TextLevel", bar);
            top.ProgressBarLevel = Ui.Bar("ProgressBarLevel", bar);
            top.PlayerImage = Ui.Button("ButtonProfile", bar, top.OnButtonDialoguePropertyClick).AddComponent<RawImage>();
            Ui.Button("ButtonStore", bar, top.OnButtonBuyClick);
            top.LoginButton = Ui.Group(Ui.Button("ButtonLogin", bar, top.OnButtonLoginClick));
            Ui.Button("ButtonLogout", bar, top.Logout);
            top.SwitchScreen1And4GameObject = Ui.Group(Ui.Node("Switch", bar));
            tables.Button1Party = Ui.Button("Button1Table", top.SwitchScreen1And4GameObject, tables.Button1PartyClick);
            tables.Button1Party.AddComponent<RawImage>();
            tables.Button4Party = Ui.Button("Button4Tables", top.SwitchScreen1And4GameObject, tables.Button4PartyClick);
            tables.Button4Party.AddComponent<RawImage>();

            // One table takes the area right of the table buttons; four share all of it.
            tables.PartyParent = Ui.Node("Tables", main, 0.106875f, 0f, 1f, 1f);
            tables.PartyPrefab = table;
            tables.ButtonsSwitchParty = Ui.Group(Ui.Node("TableButtons", main, 0f, 0f, 0.106875f, 1f));
            tables.PartyButton1 = TableButton(1, tables.ButtonsSwitchParty, tables.ButtonParty1Click);
            tables.PartyButton2 = TableButton(2, tables.ButtonsSwitchParty, tables.ButtonParty2Click);
            tables.PartyButton3 = TableButton(3, tables.ButtonsSwitchParty, tables.ButtonParty3Click);
            tables.PartyButton4 = TableButton(4, tables.ButtonsSwitchParty, tables.ButtonParty4Click);
            return main;
        }

        /// <summary>
        /// Shows table number; its "Image" and that image's "Text" take the selection colours,
        /// the red coin marks a table waiting for the next hand.
        /// </summary>
        private static GameObject TableButton(int number, GameObject parent, UnityAction onClick)
        {
            var button = Ui.Button("ButtonTable" + number, parent, onClick);
            var image = Ui.Picture("Image", button);
            Ui.Label("Text", image).text = number.ToString();
            button.AddComponent<PartyButtonBehavior>().CoinRouge = Ui.Group(Ui.Node("CoinRouge", button), false);
            return button;
        }
    }
}
