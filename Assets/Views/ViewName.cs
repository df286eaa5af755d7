// Names of the views' instances (what Unity's editor gave them), reachable by console paths.
using Assets._10_Scripts.Main;
using UnityEngine;

namespace Assets.Views
{
    /// <summary>
    /// Names an instance so that a console path can reach it: the prefab's name without the
    /// "(Clone)" that Instantiate adds, followed, for objects that sit side by side (tables,
    /// seats, store packs, avatars), by their number.
    /// </summary>
    internal class ViewName : MonoBehaviour
    {
        public string BaseName;
        public bool Numbered;
        /// <summary>
        /// The number of the first one among its siblings.
        /// </summary>
        public int First;

        public void Awake()
        {
            name = BaseName;
        }

        /// <summary>
        /// An avatar is numbered by its avatar id; the others by their place among the siblings
        /// of the same base name.
        /// </summary>
        public void Start()
        {
            if (!Numbered)
            {
                return;
            }
            var avatar = GetComponent<AvatarGameBehavior>();
            if (avatar != null)
            {
                name = BaseName + avatar.ID;
                return;
            }
            var number = First;
            var parent = transform.parent;
            for (var i = 0; parent != null && parent.GetChild(i) != transform; i++)
            {
                var other = parent.GetChild(i).GetComponent<ViewName>();
                if (other != null && other.BaseName == BaseName)
                {
                    number++;
                }
            }
            name = BaseName + number;
        }
    }
}
