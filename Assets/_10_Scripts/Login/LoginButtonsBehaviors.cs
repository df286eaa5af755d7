/*
 * Each login button records its chosen LoginMode on the global PokerPlayer before leaving the
 * login screen. Leaving resumes connecting on every room party manager and on the global one. It
 * then turns off auto-login on the global client and moves to the splash screen.
 */
using Assets._10_Scripts.Buisness;
using ClientServerCommuns.Enums;
using UnityEngine;

namespace Assets._10_Scripts.Login
{
    public class LoginButtonsBehaviors : MonoBehaviour {
        public void ButtonFacebookClick()
        {
            ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.LoginMode = LoginMode.Facebook;

            ExitLoginScreen();
        }
        public void ButtonGuestClick()
        {
            ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.LoginMode = LoginMode.Guest;

            ExitLoginScreen();
        }

        /// <summary>
        /// Both callers set the login mode first, so the mode is already in place when connections
        /// resume.
        /// </summary>
        void ExitLoginScreen()
        {
            foreach (var managers in ApplicationManager.Instance.PartysManagers)
            {
                managers.Client.PauseConnect = false;
            }
            ApplicationManager.Instance.GlobalPartyManager.Client.PauseConnect = false;
            ApplicationManager.Instance.GlobalPartyManager.Client.AutoLogin = false;
            ApplicationManager.Instance.GlobalPartyManager.GotoSplashScreen(false);
        }
	
        void Start () {
	
        }

	
        void Update () {
	
        }
    }
}
