/*
 * Binds one table's scene object to a PartyManager. Assigning PartyManager pushes this object, the
 * Game object and both prefabs into the manager, then gives the manager and its RoomManager to
 * Game's GameBehavior. Init assigns through that setter before calling PlacePlayerBehavior.Init,
 * so placement runs on a fully wired Game.
 */
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Room;
using UnityEngine;

namespace Assets.Scripts.Party
{
    public class PartyBehavior : MonoBehaviour 
    {
        public GameObject MainMenuPrefab;
        public GameObject SplashScreenPrefab;

        public GameObject Game;

        public GameObject Main { get; set; }
        public GameObject SplashScreen { get; set; }

        private PartyManager _partyManager;

        public PartyManager PartyManager { 
            get { return _partyManager; }
            set
            {
                // The setter reads Game and both prefab fields, so they must be assigned in the
                // inspector before any manager is set.
                _partyManager = value;
                _partyManager.PartyGameObject = this.gameObject;

                _partyManager.RoomGameObject = Game;

                _partyManager.SplashScreenPrefab = SplashScreenPrefab;
                _partyManager.MainPrefab = MainMenuPrefab;


                Game.GetComponent<GameBehavior>().PartyManager = _partyManager; 


                Game.GetComponent<GameBehavior>().RoomManager = _partyManager.RoomManager;
            }
        }


        public void Init(PartyManager partyManager)
        {
            PartyManager = partyManager;
            Game.GetComponent<PlacePlayerBehavior>().Init();
        }

   
    }
}
