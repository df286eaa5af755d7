/*
 * Avatar picker pop-up. On Start it lays out a grid of avatar images inside the PopUp rect by
 * setting each instance's anchors as fractions of the pop-up size. It then gives each image its
 * id, its texture and a reference back to this dialogue. Facebook players get slot 0 with their
 * Facebook texture, and other players start at id 1. Ids above 16 are not placed, and the last
 * cell of the top row stays empty. Closing destroys the dialogue and tells
 * MyDialoguePropertyBehavior, which must already be assigned, to show its image again.
 */
using System;
using Assets._10_Scripts.Buisness;
using ClientServerCommuns.Enums;
using UnityEngine.UI;
using UnityEngine;

namespace Assets._10_Scripts.Main
{
    public class DialogueAvatarBehavior : MonoBehaviour
    {
        #region Private Fields

        private const int Cols = 5;

        private const int Rows = 4;

        /// <summary>
        /// Size of each gap as a fraction of the pop-up's width or height, used only to estimate
        /// the cell size.
        /// </summary>
        private const float MarginPerCent = 0.05f;

        /// <summary>
        /// Highest avatar id placed; both loops stop once idAvatar passes it.
        /// </summary>
        private const int AvatarMax = 16;

        public GameObject PopUp;
        public GameObject AvatarImagePrefab;

        #endregion

        #region Public Properties

        public DialoguePropertyBehavior MyDialoguePropertyBehavior { get; set; }

        #endregion

        #region Public Methods

        public void Start()
        {
            var rectTransform = PopUp.GetComponent<RectTransform>();
            int width = (int)rectTransform.rect.width;
            int height = (int)rectTransform.rect.height;

            // The height is split into Rows rows and Rows + 1 gaps, and the width into Cols columns
            // and Cols + 1 gaps.
            // For a 500x400 pop-up, sizeByHeight = (400-100)/4 = 75 and sizeByWidth = (500-150)/5
            // = 70, so size = 70.
            var sizeByHeight = (height - (height * MarginPerCent * (Rows + 1))) / Rows;
            var sizeByWidth = (width - (width * MarginPerCent * (Cols + 1))) / Cols;

            // Cells are square, so the smaller estimate is used and the cell fits both directions.
            var size = Math.Min(sizeByHeight, sizeByWidth);

            // Margins are recomputed from the chosen size so leftover space is spread evenly; for
            // 500x400 with size 70 this gives (500-350)/6 = 25 across and (400-280)/5 = 24 down.
            var marginLeftRight = (width - (size * Cols)) / (Cols + 1);
            var marginTopBottom = (height - (size * Rows)) / (Rows + 1);

            var idAvatar = 1;
            if (ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.LoginMode == LoginMode.Facebook)
            {
                idAvatar = 0;
            }
            // Anchor y runs bottom-up, so the first row's bottom edge sits one margin and one cell
            // below the top.
            var heightCounter = height - marginTopBottom - size;

            for (int i = 0; i <= Rows - 1; i++)
            {
                var widthCounter = marginLeftRight;
                if (idAvatar > AvatarMax) break;

                for (int j = 0; j <= Cols - 1; j++)
                {
                    if (idAvatar > AvatarMax) break;
                    // The last cell of the first row is skipped, so that row holds Cols - 1
                    // images.
                    if (i == 0 && j == Cols - 1) break;

                    // Anchors are fractions of the pop-up size; zeroing the offsets afterwards
                    // makes the image fill exactly the anchored rectangle.
                    Vector2 minAnchor = new Vector2(widthCounter / width, (heightCounter) / height);
                    Vector2 maxAnchor = new Vector2((widthCounter + size) / width, (heightCounter + size) / height);

                    var newAvatarImage = Instantiate(AvatarImagePrefab);
                    newAvatarImage.transform.SetParent(PopUp.transform);

                    var rect = newAvatarImage.GetComponent<RectTransform>();
                    rect.anchorMin = minAnchor;
                    rect.anchorMax = maxAnchor;

                    Vector2 offsetMax = new Vector2(0f, 0f);
                    rect.offsetMax = offsetMax;
                    rect.offsetMin = offsetMax;

                    widthCounter += (size + marginLeftRight);

                    var avatarGameBehaviour = newAvatarImage.GetComponent<AvatarGameBehavior>();
                    avatarGameBehaviour.ID = idAvatar;
                    // Id 0 uses the player's Facebook texture; any other id loads the Resources
                    // texture named "avatar" plus the id.
                    avatarGameBehaviour.Sprite = idAvatar == 0 ? ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.FacebookTexture : Resources.Load<Texture>("avatar" + idAvatar);
                    avatarGameBehaviour.Dialogue = this;
                    newAvatarImage.GetComponent<RawImage>().texture = avatarGameBehaviour.Sprite;
                    idAvatar++;
                }
                heightCounter -= (size + marginTopBottom);
            }
        }

        #endregion

        public void OnCloseButtonClick()
        {
            Destroy(gameObject);
            // Unity defers Destroy to the end of the frame, so this call still runs on a live
            // object.
            MyDialoguePropertyBehavior.ShowImage();
        }
    }
}
