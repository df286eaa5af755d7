/*
 * When an avatar is pressed, its ID and texture are applied through ApplicationManager and the
 * owning dialogue is closed. ID, Sprite and Dialogue must be set before a press.
 */
using Assets._10_Scripts.Buisness;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._10_Scripts.Main
{
    public class AvatarGameBehavior : MonoBehaviour, IPointerDownHandler
    {
        public int ID { get; set; }
        public Texture Sprite { get; set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            ApplicationManager.Instance.ChangeAvatar(ID, Sprite);
            Dialogue.OnCloseButtonClick();
        }

        public DialogueAvatarBehavior Dialogue;

    }
}
