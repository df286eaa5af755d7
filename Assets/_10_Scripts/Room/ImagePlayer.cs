/*
 * Passes a pointer-down on the player image to its PlayerBehavior's OnClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room {
    public class ImagePlayer : MonoBehaviour, IPointerDownHandler {
        public PlayerBehavior Player;
        private void Start() {

        }

        private void Update() {
        }

        public void OnPointerDown(PointerEventData eventData) {
            Player.OnClick();
        }
    }
}
