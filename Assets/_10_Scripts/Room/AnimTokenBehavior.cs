/*
 * Animates a cloned chip object either from a player to the pot or from the pot to a player. Both
 * entry points call Init, which parents the chip under ImageParent, gives it clonedObject's size,
 * shows it and places it at the start object. They then move it with duration MoneyAnimDuration.
 * EndAnim destroys the object, so each instance plays one animation.
 */
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets._10_Scripts.Room
{
    public class AnimTokenBehavior : MovingBehavior
    {
        public const float MoneyAnimDuration = 1f;
        public GameObject ImageParent;

        
        public bool Playing { get; set; }

        public void PlayTokenToPot(GameObject playerUI, GameObject orginalPlace, GameObject destination, GameObject clonedObject)
        { 
            Init(clonedObject, orginalPlace);

            float widtPotToken = destination.GetComponent<RectTransform>().rect.width/2;
            
            // Seats 0–5 aim half the pot's width to the left of its position, and the other seats
            // aim half to the right. Example: with a pot 80 wide, seat 3 targets 40 units left.
            Vector3 decal = playerUI.GetComponent<PlayerBehavior>().Position <= 5 ?  
                            new Vector3(-widtPotToken, 0f, 0f) : 
                            new Vector3(widtPotToken, 0f, 0f);
 
     
            StartCoroutine(Move(destination.transform.position + decal, MoneyAnimDuration, EndAnim));
        }

        public void PlayPotToPlayer(GameObject playerUI, GameObject orginalPlace, GameObject clonedObject)
        {
            Init(clonedObject, orginalPlace);
                    
            float  width= playerUI.GetComponent<PlayerBehavior>().ImageBackGround.GetComponent<RectTransform>().rect.width;
            float height = playerUI.GetComponent<PlayerBehavior>().ImageBackGround.GetComponent<RectTransform>().rect.height; 
            Vector3 playerToToken = new Vector3();

            // The offset from the background's position depends on the seat group. Any position
            // outside 0–8 keeps a zero offset, so the chip lands on the background's position
            // itself.
            switch (playerUI.GetComponent<PlayerBehavior>().Position)
            {
                case 0:
                case 1:
                case 8:
                    playerToToken = new Vector3(width/2f, height);
                    break;
                case 2:
                case 3:
                    playerToToken = new Vector3(width, height/2f);
                    break;
                case 4:
                case 5:
                    playerToToken = new Vector3(width/2f, 0f);
                    break;
                case 6:
                case 7:
                    playerToToken = new Vector3(0f, height/2f);
                    break;
            }
            
            StartCoroutine(Move(playerUI.GetComponent<PlayerBehavior>().ImageBackGround.transform.position + playerToToken, MoneyAnimDuration, EndAnim));
        }

        private void Init(GameObject clonedObject, GameObject orginalPlace)
        {
            GetComponent<RectTransform>().SetParent(ImageParent.GetComponent<RectTransform>());

            // Zero-inset Left and Bottom calls give the chip the clone's width and height; the
            // world position set afterwards overrides where those calls placed it.
            GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, clonedObject.GetComponent<RectTransform>().rect.width);
            GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0f, clonedObject.GetComponent<RectTransform>().rect.height);
            GetComponent<CanvasGroup>().Visible(true);
            GetComponent<Transform>().position = orginalPlace.GetComponent<Transform>().position;
        }

        private void EndAnim()
        {
            Playing = false;
            Destroy(gameObject);
        }
    }
}
