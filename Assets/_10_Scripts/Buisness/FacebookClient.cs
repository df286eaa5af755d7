/*
 * Logs the player into Facebook and loads the profile for the lobby session.
 * LoginFaceBookGlobalParty initializes the SDK if needed, then either goes straight to
 * OnFBLoggedIn or asks for a login through LoginFaceBookStep2. Once logged in, the user id is
 * copied into the lobby player's properties, the lobby client logs into the master server and the
 * profile query is sent. APICallback turns the answer into Profile, the first name and Friends.
 * LoginFaceBookParty is the entry for each table party: it polls every half second until the SDK
 * is initialized and logged in, then logs that party's client into the master server.
 */
namespace Assets._10_Scripts.Buisness
{
    using System.Collections.Generic;
    using Facebook;
    using Interface;
    using Scripts.Enums;
    using Scripts.Utils;
    using UnityEngine;

    public class FacebookClient
    {
        /// <summary>
        /// Graph query for the user's id and first name, plus up to 100 friends and 100 invitable
        /// friends, each with first name, id and a 128 by 128 picture; APICallback reuses it when
        /// it retries.
        /// </summary>
        private const string MeQueryString = "/v2.0/me?fields=id,first_name,friends.limit(100).fields(first_name,id,picture.width(128).height(128)),invitable_friends.limit(100).fields(first_name,id,picture.width(128).height(128))";

        /// <summary>
        /// Filled on first use by LoginFaceBookParty, so the component lookup on the main object
        /// happens only once.
        /// </summary>
        private WaiterBehavior _waiter;
        public FacebookClient()
        {
        }

        public Dictionary<string, string> Profile { get; set; }

        public object Friends { get; set; }

        PokerPlayer Player
        {
            get
            {
                return ApplicationManager.Instance.GlobalPartyManager.PokerPlayer;
            }
        }
        public string ImageUrl { get; set; }



        internal void LoginFaceBookGlobalParty()
        {

            // The logged-in check is repeated inside the init callback, so both paths end in
            // OnFBLoggedIn or a login request.
            if (FB.IsInitialized)
            {
                if (!FB.IsLoggedIn)
                {
                    LoginFaceBookStep2();
                }
                else
                {
                    OnFBLoggedIn();
                }
            }
            else
            {
                FB.Init(() =>
                {
                    if (FB.IsLoggedIn)
                    {
                        OnFBLoggedIn();
                    }
                    else
                    {
                        LoginFaceBookStep2();
                    }
                });
            }

        }


        void LoginFaceBookStep2()
        {
            // Only the public profile permission is requested; if the login is refused or fails,
            // IsLoggedIn stays false and OnFBLoggedIn is never reached.
            FB.Login("public_profile", (result) =>
            {
                if (FB.IsLoggedIn)
                {
                    OnFBLoggedIn();
                }

            });
        }


        void OnFBLoggedIn()
        {
            KGFDebug.LogInfo("Logged in. ID: " + FB.UserId, KGFCategories.Facebook);
            // The id is stored before the master login and the profile query; PartyManager's
            // constructor later copies it from this lobby player.
            ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.FacebookId = FB.UserId;
            ApplicationManager.Instance.GlobalPartyManager.Client.OpLoginMaster();
            FB.API(MeQueryString, HttpMethod.GET, APICallback);
        }

        void APICallback(FBResult result)
        {
            // On error the same query is sent again 10 seconds later, until it succeeds.
            if (result.Error != null)
            {
                KGFDebug.LogInfo(result.Error, KGFCategories.Facebook);
                ApplicationManager.Instance.MainGameObject.GetComponent<WaiterBehavior>().Wait(query => FB.API(query, HttpMethod.GET, APICallback), MeQueryString, 10f);
                return;
            }
            // Profile and Friends are both parsed from the same response text.
            Profile = FacebookUtil.DeserializeJSONProfile(result.Text);

            string prenom;
            // The name is merged only when the profile carries a first name; otherwise
            // FacebookName keeps its previous value.
            if (Profile.TryGetValue(FacebookAttributs.FirstName, out prenom))
            {
                ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.FacebookName = prenom;
                ApplicationManager.Instance.MergeName();
            }
            Friends = FacebookUtil.DeserializeJSONFriends(result.Text);

        }

        public void LoginFaceBookParty(IPartyManager partyManager)
        {
            // Both conditions must hold; otherwise the method schedules itself again with the same
            // party manager 0.5 seconds later, and repeats until the lobby login has finished.
            if (FB.IsInitialized && FB.IsLoggedIn)
                partyManager.Client.OpLoginMaster();
            else
            {
                if (_waiter == null)
                {
                    _waiter = ApplicationManager.Instance.MainGameObject.GetComponent<WaiterBehavior>();
                }
                _waiter.Wait(this.LoginFaceBookParty, partyManager, 0.5f);
            }


        }
    }
}
