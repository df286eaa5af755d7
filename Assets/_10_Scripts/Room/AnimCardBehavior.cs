/*
 * Plays a dealt-card animation. Play records where the card object sits, jumps it to ImageTable's
 * position raised by half its height, and moves it back with MovingBehavior.Move using duration
 * 0.2. When the animation flagged as last finishes, EndAnim clears the RoomManager's
 * DistributingCard flag.
 */
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets._10_Scripts.Room
{
    public class AnimCardBehavior : MovingBehavior
    {
        public GameObject ImageTable;

        private PlayerBehavior _playerBehavior;
        private Vector3 _place;
        private Vector3 _originalPlace;
        private bool _lastAnim;

        public void Play(PlayerBehavior playerBehavior, bool lastAnim)
        {
            GetComponent<CanvasGroup>().Visible(true);
            _playerBehavior = playerBehavior;
            _originalPlace = GetComponent<RectTransform>().position;

            var size = ImageTable.GetComponent<RectTransform>();
            _place = size.position +
                     new Vector3(0f, size.rect.height / 2f);
               
            _lastAnim = lastAnim;

            transform.position = _place;
            StartCoroutine(Move(_originalPlace, 0.2f, EndAnim ));
        }


        private void EndAnim()
        {
            if (_lastAnim)
            {
                // Only the final card of a deal clears the flag, so earlier cards finishing do not
                // end the distribution.
                _playerBehavior.RoomManager.DistributingCard = false;
            }
        }
    }
}
