/*
 * Builds and places the nine seat UI objects around the table, then maps server seat positions to
 * screen slots. The mapping is rotated so the local player sits in slot 0. Start uses the prefab
 * itself plus eight clones, then PlaceUI copies each anchor's placement and initialises the seats.
 * PlacePlayer, called from GameBehavior.UpdateUI, links each slot to the PokerPlayer at that seat.
 * Enabled is passed on to every seat's PlayerBehavior.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room {
    public class PlacePlayerBehavior : MonoBehaviour {
        private bool _enabled;
        public GameObject PlayerPrefab;

        public RectTransform ImageTable;
        public List<GameObject> PlayersGameObjects;
        public List<GameObject> PlacePlayerGameObjects;
        public RoomManager RoomManager { get { return GetComponent<GameBehavior>().RoomManager; } }

        public IPartyManager PartyManager { get { return GetComponent<GameBehavior>().PartyManager; } }

        public bool Enabled {
            get { return _enabled; }
            set {
                _enabled = value;
                foreach (var playerGameObject in PlayersGameObjects)
                    playerGameObject.GetComponent<PlayerBehavior>().Enabled = _enabled;
            }
        }

        public void Start() {
            // Slot 0 is the prefab instance itself, not a clone, so nine objects exist in total.
            PlayersGameObjects = new List<GameObject> {
                PlayerPrefab
            };
            PlayerPrefab.GetComponent<PlayerBehavior>().Enabled = _enabled;
            for (int i = 0; i < 8; i++) {
                GameObject instance;
                PlayersGameObjects.Add(instance = Instantiate(PlayerPrefab));
                instance.GetComponent<RectTransform>().SetParent(ImageTable);
                instance.GetComponent<PlayerBehavior>().Enabled = _enabled;
                // Clone i gets Position i+1, so the prefab keeps the seat for slot 0.
                instance.GetComponent<PlayerBehavior>().Position = (short)(i+1);
            }
            PlaceUI();
        }

        public void Init() {
            foreach (var playerGameObject in PlayersGameObjects) {
                playerGameObject.GetComponent<PlayerBehavior>().PartyManager = PartyManager;
                playerGameObject.GetComponent<PlayerBehavior>().RoomManager = RoomManager;
            }
        }

        /// <summary>
        /// Needs at least nine entries in PlacePlayerGameObjects, one anchor per slot. UpdateUI
        /// runs between positioning and each seat's Init.
        /// </summary>
        public void PlaceUI() {
            // position
            for (int i = 0; i < 9; i++) {
                PlayersGameObjects[i].GetComponent<RectTransform>().ClonePlace(PlacePlayerGameObjects[i].GetComponent<RectTransform>());
            }
            GetComponent<GameBehavior>().UpdateUI();
            for (short i = 0; i < 9; i++) {
                var playerBehavior = PlayersGameObjects[i].GetComponent<PlayerBehavior>();
                playerBehavior.Init();
            }
        }



        private void CalcInitSize() {
        }

        public void PlacePlayer() {
            var positionCentral = PartyManager.PokerPlayer.BasePlayer.Position;
            // A position of -1 is treated as seat 0, so the rotation still starts at seat 0.
            if (positionCentral == -1)
                positionCentral = 0;

            // Only remaps when all nine seat objects exist, which Start guarantees.
            if (PlayersGameObjects.Count == 9) {
                for (short position = 0; position < 9; position++) {
                    // Rotates seats so the central seat lands on slot 0. For example, central 3
                    // and seat 1 give -2, which wraps to 7.
                    var screenPosition = position - positionCentral;
                    if (screenPosition < 0) {
                        screenPosition = 9 + screenPosition;
                    }

                    var playerBehaviour = PlayersGameObjects[screenPosition].GetComponent<PlayerBehavior>();
                    // When no player holds this seat, FirstOrDefault returns a default pair whose
                    // Value is null, and the slot is left empty.
                    var player = PartyManager.PokerPlayer.RoomReference.Players.FirstOrDefault(el => ((Buisness.PokerPlayer)el.Value).BasePlayer.Position == position).Value;
                    playerBehaviour.Player = (Buisness.PokerPlayer)player;
                    playerBehaviour.ScreenPosition = screenPosition;
                    playerBehaviour.Position = position;

                    if (playerBehaviour.Player !=null ) {
                        // Back-links the player to its slot and its winner animation, so
                        // StopWinAnim can reach them later.
                        playerBehaviour.Player.PlayerUI = playerBehaviour;
                        playerBehaviour.Player.PlayerWinnerBehavior =
                            PlayersGameObjects[screenPosition].GetComponent<PlayerWinnerBehavior>();
                    }
                    playerBehaviour.PartyManager = PartyManager;
                    playerBehaviour.RoomManager = RoomManager;
                }
            }
        }

        private void Update() {

        }


        /// <summary>
        /// Stops the win animation only for slots holding a player that has a winner behavior.
        /// </summary>
        public void StopWinAnim() {
            foreach (var playerGameObject in PlayersGameObjects) {
                var pb = playerGameObject.GetComponent<PlayerBehavior>();
                if (pb.Player != null && pb.Player.PlayerWinnerBehavior != null)
                    pb.Player.PlayerWinnerBehavior.StopWinAnim();
            }

        }
    }
}
