/*
 * Shows the game's short link in an input field, selected and focused so it can be copied, and
 * shows "Erreur" when there is no link. OnTryModify reruns Start, so any edit is replaced by the
 * link again. RomManager must be set before Start runs.
 */
using Assets._10_Scripts.Buisness;
using Assets._10_Scripts.Buisness.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room
{
    public class DialoguePrivateLinkBehavior : MonoBehaviour
    {
        public InputField InputURL;

        public RoomManager RomManager { get; set; }

        // Use this for initialization
        public void Start()
        {
            InputURL.text = RomManager.BaseGame.ShortLink ?? "Erreur";
            InputURL.GetComponent<InputField>().Select();
            InputURL.GetComponent<InputField>().ActivateInputField();
        }

        public void OnButtonCloseClick()
        {
            Destroy(gameObject);
        }

        public void OnTryModify()
        {
            Start();
        }
    }
}
