/*
 * Declares what one party manager exposes: its poker player, its Client connection, the Unity
 * objects for room, party, button and splash screen, and per-party state such as current screen,
 * party number, mute and game properties. Its methods start play, connect, and switch the party
 * between its screens.
 */
using UnityEngine;
using ClientServerCommuns.Enums;
using Assets.Scripts.Enums;
using ClientServerCommuns.Serializable;

namespace Assets._10_Scripts.Buisness.Interface {
    public interface IPartyManager {
        PokerPlayer PokerPlayer { get; }

        #region TcpClientImplementation
        Client Client { get; }
        #endregion

        #region Unity
        GameObject RoomGameObject { get; set; }
        GameObject PartyGameObject { get; set; }
        RoomManager RoomManager { get; set; }
        GameObject ButtonGameObject { get; set; }
        GameObject SplashScreenGameObject { get; set; }
        #endregion

        PartyScreen Screen { get; set; }
        bool BindAuto { get; set; }
        bool GlobalClientOnError { get; set; }
        int PartyNum { get; set; }
        CustomGameProperties GameProperty { get; set; }
        bool Mute { get; set; }

        /// <summary>
        /// Only gameId is optional and defaults to null; both flags, the game type and both ids
        /// must always be passed.
        /// </summary>
        void Play(
            bool privateParty,
            bool bindAuto,
            GameType gameType,
            int bindId,
            int caveId,
            string gameId = null
            );

        /// <summary>
        /// Defaults to false, matching IApplicationManager.GlobalClientOnError; OnConnectError
        /// requires the same flag.
        /// </summary>
        void ConnectMain(bool securityExceptionOnConnect = false);

        void OnConnectError(bool securityExceptionOnConnect);

        void GotoRoom(bool dontUpateUIRoom = false);
        void GotoMain();
        void GotoSplashScreen(bool securityExceptionOnConnect);
        void GotoSplashScreenGame();
        void Services();
        void ServiceConnectMain();
    }
}
