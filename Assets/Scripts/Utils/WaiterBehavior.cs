using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Runs an action later, on the frame loop.
    /// </summary>
    public class WaiterBehavior : MonoBehaviour
    {
        /// <summary>
        /// Calls action with argument once the given number of seconds has passed.
        /// </summary>
        public void Wait<T>(Action<T> action, T argument, float seconds)
        {
            StartCoroutine(WaitThenCall(action, argument, seconds));
        }

        private IEnumerator WaitThenCall<T>(Action<T> action, T argument, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            action(argument);
        }
    }
}
