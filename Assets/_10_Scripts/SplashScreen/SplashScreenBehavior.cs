/*
 * Unity component for the splash screen that shows or hides a dialogue through the CanvasGroup on
 * DialogueImage and, on retry, asks the assigned PartyManager to connect again.
 */
using Assets.Scripts.Utils;
using Assets._10_Scripts.Buisness.Interface;

using UnityEngine;

namespace Assets._10_Scripts.SplashScreen {
    public class SplashScreenBehavior : MonoBehaviour {

        public bool WaitForDisconnect { get; set; }
		public IPartyManager PartyManager { get; set; }
        private bool _globalClientOnError = false;
        private bool _ipOk;
        private bool _wwwForIp;
        private bool _enabled = true;
        public RectTransform DialogueImage;
        /// <summary>
        /// Start this instance. Start 是built-in method, 
        /// </summary>
        public void Start() {
        }

        public void OnButtonRetryClick() {
            // PartyManager must be assigned before a retry click, because it is dereferenced with
            // no null check.
            PartyManager.ConnectMain(false);
            KGFDebug.LogDebug("OnButtonRetryClick");
        }

        public void HideDialogue() {
			DialogueImage.GetComponent<CanvasGroup>().Visible(false);
        }

        public void ShowDialogue() {
			DialogueImage.GetComponent<CanvasGroup>().Visible(true);
            // Both the world position and the anchored position are reset to zero when the
            // dialogue is shown.
            DialogueImage.transform.position = new Vector3(0, 0);
            DialogueImage.anchoredPosition = new Vector3(0, 0);
        }

    }
}
