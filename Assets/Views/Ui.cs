// Builders for the client's views (what Unity's editor did): UI objects and controls wired to their handlers.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Views
{
    /// <summary>
    /// Small builders for the views: UI objects, labels and controls wired to their handlers.
    /// Handlers are given as method groups, or lambdas that capture the behaviour itself, so that
    /// Instantiate points a clone's listeners at the clone's behaviour.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// A UI object under parent (null: a root), stretched over the part of the parent given
        /// by the anchors (fractions of the parent: left, bottom, right, top).
        /// </summary>
        internal static GameObject Node(string name, GameObject parent, float left = 0f, float bottom = 0f, float right = 1f, float top = 1f)
        {
            var node = new GameObject(name, typeof(RectTransform));
            var rect = (RectTransform)node.transform;
            if (parent != null)
            {
                rect.SetParent(parent.transform, false);
            }
            rect.anchorMin = new Vector2(left, bottom);
            rect.anchorMax = new Vector2(right, top);
            rect.offsetMin = new Vector2(0f, 0f);
            rect.offsetMax = new Vector2(0f, 0f);
            return node;
        }

        /// <summary>
        /// The root of a prefab, whose instances keep its name (see ViewName).
        /// </summary>
        internal static GameObject Prefab(string name)
        {
            return Named(Node(name, null), name);
        }

        /// <summary>
        /// Instances of the object are named baseName, followed by their number when numbered.
        /// </summary>
        internal static GameObject Named(GameObject node, string baseName, bool numbered = false, int first = 0)
        {
            var viewName = node.AddComponent<ViewName>();
            viewName.BaseName = baseName;
            viewName.Numbered = numbered;
            viewName.First = first;
            return node;
        }

        /// <summary>
        /// Gives node a CanvasGroup, shown or hidden.
        /// </summary>
        internal static GameObject Group(GameObject node, bool visible = true)
        {
            node.AddComponent<CanvasGroup>().alpha = visible ? 1f : 0f;
            return node;
        }

        internal static Text Label(string name, GameObject parent)
        {
            return Node(name, parent).AddComponent<Text>();
        }

        internal static GameObject Picture(string name, GameObject parent)
        {
            var node = Node(name, parent);
            node.AddComponent<RawImage>();
            return node;
        }

        internal static Image Bar(string name, GameObject parent)
        {
            return Node(name, parent).AddComponent<Image>();
        }

        /// <summary>
        /// A button; onClick may be null when the code adds the listener itself.
        /// </summary>
        internal static GameObject Button(string name, GameObject parent, UnityAction onClick)
        {
            var node = Node(name, parent);
            var button = node.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return node;
        }

        internal static Toggle Toggle(string name, GameObject parent, UnityAction<bool> onChange)
        {
            var toggle = Node(name, parent).AddComponent<Toggle>();
            toggle.onValueChanged.AddListener(onChange);
            return toggle;
        }

        internal static Slider Slider(string name, GameObject parent, UnityAction<float> onChange)
        {
            var slider = Node(name, parent).AddComponent<Slider>();
            slider.onValueChanged.AddListener(onChange);
            return slider;
        }

        internal static InputField Input(string name, GameObject parent, UnityAction<string> onChange = null)
        {
            var input = Node(name, parent).AddComponent<InputField>();
            if (onChange != null)
            {
                input.onValueChanged.AddListener(onChange);
            }
            return input;
        }
    }
}
