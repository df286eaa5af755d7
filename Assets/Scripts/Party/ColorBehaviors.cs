/*
 * Tints the Image component on this GameObject with the color passed to ChangeColor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Party
{
    public class ColorBehaviors : MonoBehaviour
    {
        public void ChangeColor(Color32 color)
        {
            var colorTable = GetComponent<Image>();
            colorTable.color = color;
        }

    }
}
