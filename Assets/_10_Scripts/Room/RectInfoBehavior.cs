/*
 * Places a player's info box (bet text, token and dealer images) against one edge of its parent
 * and shows or hides it through its CanvasGroup. Place measures the box once, stores that size
 * scaled to full screen, and then sets the box just outside the chosen edge. For the left and
 * right edges it also moves the token and dealer images to matching anchor objects and aligns the
 * text. BeforeResize pins the box to the top-left at its current size.
 */
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room
{
    public class RectInfoBehavior : MonoBehaviour
    {
        /// <summary>
        /// Full-scale size measured on the first Place call; null until then.
        /// </summary>
        private float? _heigth;
        private float? _width;
        public GameObject TxtInfo;
        public GameObject ImageToken;
        public GameObject ImageDealer;
        public GameObject ImageDealerRight;
        public GameObject ImageTokenRight;
        public GameObject ImageDealerLeft;
        public GameObject ImageTokenLeft;
        private bool _visible;

        public void Place(RectTransform.Edge place)
        {
            // When ScreenDivBy4 is set, the stored size is doubled on measuring and halved on
            // placing. For example, a 100-wide box is stored as 200 and placed at 100. If the flag
            // is off later, the box is placed at 200.
            var divBy = 1;
            if (Buisness.ApplicationManager.Instance.ScreenDivBy4)
            {
                divBy = 2;
            }

            var infoRect = this.GetComponent<RectTransform>();

            if (this._width == null || this._heigth == null)
            {
                this._width = infoRect.rect.width*divBy;
                this._heigth = infoRect.rect.height*divBy;
            }

            var x = this._width.Value/divBy;
            var y = this._heigth.Value/divBy;

            this.Visible = true;

            switch (place)
            {
                case RectTransform.Edge.Bottom:
                    // A negative inset puts the box outside the parent's bottom edge with height
                    // y; the left inset 0 gives it width x.
                    infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, -y, y);
                    infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, x);
                    break;
                case RectTransform.Edge.Top:
                    infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, -y, y);
                    infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, x);
                    break;
                case RectTransform.Edge.Left:
                    // Left and right placements copy the token and dealer positions from the
                    // *Right or *Left objects and set the text alignment. Top and bottom
                    // placements keep whatever an earlier left or right call set.
                    infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, -x, x);
                    infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, y);
                    this.ImageToken.transform.position = this.ImageTokenRight.transform.position;
                    this.ImageDealer.transform.position = this.ImageDealerRight.transform.position;

                    this.TxtInfo.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
                    break;
                case RectTransform.Edge.Right:
                    infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, -x, x);
                    infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, y);
                    this.ImageToken.transform.position = this.ImageTokenLeft.transform.position;
                    this.ImageDealer.transform.position = this.ImageDealerLeft.transform.position;
                    this.TxtInfo.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
                    break;
            }
        }

        /// <summary>
        /// The setter keeps the field and the CanvasGroup in step; Place always sets it to true.
        /// </summary>
        public bool Visible
        {
            get { return this._visible; }
            set
            {
                this._visible = value;
                this.GetComponent<CanvasGroup>().Visible(value);
            }
        }

        /// <summary>
        /// Re-anchors the box from the top and left edges with zero inset, keeping its current
        /// height and width.
        /// </summary>
        public void BeforeResize()
        {
            var infoRect = this.GetComponent<RectTransform>();
            infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0,
                infoRect.rect.height);
            infoRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0,
                infoRect.rect.width);
        }
    }
}
