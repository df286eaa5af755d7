/*
 * Empties the attached UI Text once at Start so it begins blank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room
{
    public class TextCopyPrivateLinkBehavior : MonoBehaviour
    {
        public void Start()
        {
            this.GetComponent<Text>().text = string.Empty;
        }
    }
}
