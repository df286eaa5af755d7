/*
 * Exposes a plain read/write Enabled flag on a component; setting it has no other effect.
 */
using UnityEngine;

namespace Assets._10_Scripts.Login
{
    public class LoginBehavior: MonoBehaviour {
        bool _enabled;
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
            }
        }
    }
}
