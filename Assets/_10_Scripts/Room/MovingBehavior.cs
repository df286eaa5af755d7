/*
 * Gives subclasses a coroutine that slides the object toward a target at constant speed, then
 * calls a callback.
 */
using System.Collections;
using UnityEngine;

namespace Assets._10_Scripts.Room {
    public class MovingBehavior : MonoBehaviour {
        protected IEnumerator Move(Vector3 endPosition, float duration, System.Action callbackAction) {
            float remandingDistance = (transform.position - endPosition).magnitude;
            // The speed is chosen so the starting distance takes the given duration. For example,
            // 300 units over 0.5 s gives 600 units per second.
            float unitPerSecond = remandingDistance*1f/duration;

            // Stops once within 1 unit and does not snap to endPosition. The callback runs after
            // the last frame's step.
            while (remandingDistance > 1f) {
                Vector3 newPos = Vector3.MoveTowards(transform.position, endPosition, unitPerSecond * Time.deltaTime);
                transform.position = newPos;
                remandingDistance = (transform.position - endPosition).magnitude;
                yield return null;
            }
            callbackAction.Invoke();
        }

    }
}
