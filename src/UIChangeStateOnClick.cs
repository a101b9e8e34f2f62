/*
 * Enters its game state either on a pointer click from the event system or on Unity's OnMouseUp
 * for its collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIChangeStateOnClick : EnterGameStateAction,IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        EnterGameState();
    }
    void OnMouseUp()
    {
        EnterGameState();
    }
}
