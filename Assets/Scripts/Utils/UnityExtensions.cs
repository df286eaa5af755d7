using UnityEngine;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Small helpers on the UI components.
    /// </summary>
    public static class UnityExtensions
    {
        /// <summary>
        /// Shows (alpha 1) or hides (alpha 0) everything under the group.
        /// </summary>
        public static void Visible(this CanvasGroup canvasGroup, bool visible)
        {
            canvasGroup.alpha = visible ? 1f : 0f;
        }

        /// <summary>
        /// Puts rect under parent and stretches it over the whole of the parent.
        /// </summary>
        public static void SetParentFullSizeStrech(this RectTransform rect, RectTransform parent)
        {
            rect.SetParent(parent);
            rect.anchorMin = new Vector2(0f, 0f);
            rect.anchorMax = new Vector2(1f, 1f);
            rect.offsetMin = new Vector2(0f, 0f);
            rect.offsetMax = new Vector2(0f, 0f);
            rect.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Gives rect the same anchors and offsets as other, so that under the same parent it
        /// covers the same place.
        /// </summary>
        public static void ClonePlace(this RectTransform rect, RectTransform other)
        {
            rect.anchorMin = other.anchorMin;
            rect.anchorMax = other.anchorMax;
            rect.offsetMin = other.offsetMin;
            rect.offsetMax = other.offsetMax;
        }
    }
}
