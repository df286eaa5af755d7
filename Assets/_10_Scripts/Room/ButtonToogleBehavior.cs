/*
 * Flips the isOn state of the child named "Toggle" whenever this object is clicked, so the whole
 * area works as that toggle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Assets._10_Scripts.Room
{
    public class ButtonToogleBehavior : MonoBehaviour, IPointerClickHandler
    {
         public void OnPointerClick(PointerEventData eventData)
         {
             Toggle timeBank = transform.FindChild("Toggle").GetComponent<Toggle>();
             timeBank.isOn = !timeBank.isOn;
         }
    }
}
