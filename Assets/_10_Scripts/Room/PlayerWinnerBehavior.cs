/*
 * Shows a one-off particle burst over Backgroud when a player wins. Win creates the burst only if
 * none exists, places and scales it to the background rect, and starts Tempo to remove it after
 * the given duration. StopWinAnim, which also runs when the component is destroyed, removes the
 * burst early and clears _particle so a later Win can create a new one.
 */
using UnityEngine;

namespace Assets._10_Scripts.Room
{
    public class PlayerWinnerBehavior : MonoBehaviour
    {
        /// <summary>
        /// Reference size for scaling: scale equals the current rect size divided by these values.
        /// For example, a width of 210.8 gives an x scale of 2.
        /// </summary>
        private const float OriginalHeight = 127.5f;
        private const float OriginalWidth = 105.4f;
        public GameObject ParticlePrefab;
        public GameObject Backgroud;
        private GameObject _particle;

        public void Win(float duration)
        {
            // A Win call while a burst already exists is ignored, including its duration.
            if (this._particle == null)
            {
                var rect = this.Backgroud.GetComponent<RectTransform>().rect;

                this._particle = Instantiate(this.ParticlePrefab);
                this._particle.transform.position = this.Backgroud.transform.position +
                                                    new Vector3(rect.width/2,
                                                        rect.height/2);

                // Advances the system by 5 ms, children included, before playing.
                this._particle.GetComponent<ParticleSystem>().Simulate(0.005f, true);
                this._particle.GetComponent<ParticleSystem>().Play(true);

                // to scale local particle
                var l = rect.width/OriginalWidth;
                var h = rect.height/OriginalHeight;

                this._particle.transform.localScale = new Vector3(l, h);

                this.StartCoroutine(this.Tempo(duration));
            }
        }

        private System.Collections.IEnumerator Tempo(float duration)
        {
            // Remembers which burst this timer belongs to.
            var particle = this._particle;
            yield return new WaitForSeconds(duration);

            // A burst stopped and started again meanwhile is left to its own timer.
            if (this._particle == particle)
            {
                this.StopWinAnim();
            }
        }

        public void OnDestroy()
        {
            this.StopWinAnim();
        }

        public void StopWinAnim()
        {
            Destroy(this._particle);
            this._particle = null;
        }
    }
}
