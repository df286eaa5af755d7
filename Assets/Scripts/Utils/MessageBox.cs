using System;
using System.Collections.Generic;
using Assets._10_Scripts.Buisness;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// A box with a caption, a text and one button per choice, built on the canvas. Boxes are
    /// shown one at a time: a box opened while another is showing waits, hidden, until the boxes
    /// before it are closed.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// The open boxes in the order they were opened; the first one is the one shown.
        /// </summary>
        private static readonly List<GameObject> Boxes = new List<GameObject>();

        /// <summary>
        /// The callback, when not null, is given the pressed button's result once the box is
        /// closed.
        /// </summary>
        public static void Show(string text, string caption, Action<DialogResult> callback, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            // Boxes destroyed from outside (a scene reset) no longer count.
            Boxes.RemoveAll(box => box == null);

            var root = new GameObject("MessageBox", typeof(RectTransform));
            var canvas = ApplicationManager.Instance.Canvas;
            if (canvas != null)
            {
                root.GetComponent<RectTransform>().SetParentFullSizeStrech(canvas.GetComponent<RectTransform>());
            }
            root.AddComponent<CanvasGroup>().Visible(Boxes.Count == 0);

            CreateChild("Caption", root).AddComponent<Text>().text = caption ?? string.Empty;
            CreateChild("Text", root).AddComponent<Text>().text = text ?? string.Empty;
            foreach (var result in Choices(buttons))
            {
                CreateChild(result.ToString(), root).AddComponent<Button>().onClick.AddListener(() => Close(root, result, callback));
            }

            Boxes.Add(root);
        }

        private static DialogResult[] Choices(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        private static GameObject CreateChild(string name, GameObject parent)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.GetComponent<RectTransform>().SetParentFullSizeStrech(parent.GetComponent<RectTransform>());
            return child;
        }

        /// <summary>
        /// Only the box shown reacts. The callback runs before the next box is shown, so a box it
        /// opens goes after those already waiting.
        /// </summary>
        private static void Close(GameObject box, DialogResult result, Action<DialogResult> callback)
        {
            Boxes.RemoveAll(other => other == null);
            if (Boxes.Count == 0 || Boxes[0] != box)
            {
                return;
            }

            Boxes.RemoveAt(0);
            Object.Destroy(box);
            if (callback != null)
            {
                callback(result);
            }

            if (Boxes.Count > 0)
            {
                Boxes[0].GetComponent<CanvasGroup>().Visible(true);
            }
        }
    }
}
