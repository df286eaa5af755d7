using UnityEngine;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Strings kept on the device between runs, in the player preferences.
    /// </summary>
    public static class KeyValueStorage
    {
        /// <summary>
        /// Null when nothing was stored under key.
        /// </summary>
        public static string GetValue(string key)
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
        }

        public static void SetValue(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }
}
