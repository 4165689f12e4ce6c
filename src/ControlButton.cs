/*
 * Tracks whether a UI control is held: isPressed becomes true on pointer down, and false on
 * pointer up or when the pointer leaves, so sliding off the button releases it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ControlButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public bool isPressed;
	
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
    }

   void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
   {
        isPressed = false;
   }

   void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
   {
        isPressed = false;
   }
}
