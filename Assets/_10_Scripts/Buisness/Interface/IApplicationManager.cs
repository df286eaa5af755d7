/*
 * Declares the application-wide contract: one global party manager plus an array of per-party
 * managers, a shared Facebook client, layout settings such as player size and four-way screen
 * division, and the screen GameObjects and prefabs. Its methods move between the splash, login and
 * main screens, and handle naming, avatars and start-up of private parties.
 */
using System;
using UnityEngine;
using Assets._10_Scripts.Party;

namespace Assets._10_Scripts.Buisness.Interface {
    public interface IApplicationManager {
        IPartyManager GlobalPartyManager { get; }
        IPartyManager[] PartysManagers { get; }
        FacebookClient Facebook { get; }
        MultiPartyBehavior MultiPartyBehavior { get; set; }
        bool ServiceEnabled { get; set; }
        float PlayerHeightFull { get; set; }
        bool ScreenDivBy4 { get; set; }
        float PlayerWidthFull { get; set; }
        GameObject MainGameObject { get; set; }
        GameObject SplashScreen { get; set; }
        GameObject LoginScreen { get; set; }
        GameObject SplashScreenPrefab { get; set; }
        GameObject Canvas { get; set; }
        RectTransform Screen { get; set; }
        GameObject LoginScreenPrefab { get; set; }
        string StartGameId { get; set; }
        /// <summary>
        /// Read together with StartGameId, this gives a party number for the game being started.
        /// </summary>
        int StartGamePartyNum { get; set; }
        string Version { get; }
        string DeviceUniqueIdentifier { get; }

        void GotoMain();
        void MergeName();
        void GotoSplashScreen(bool securityExceptionOnConnect);
        void GotoLoginScreen();
        /// <summary>
        /// The flag defaults to false, so callers may omit it; GotoSplashScreen here and
        /// IPartyManager.OnConnectError take the same flag with no default.
        /// </summary>
        void GlobalClientOnError(bool securityExceptionOnConnect = false);
        void ChangeAvatar(int id, Texture sprite);
        void SaveName(string text);
        void PropagatePlayerProperty(IPartyManager partyManager);
        void StartPrivateParty(string gameId);
    }
}
