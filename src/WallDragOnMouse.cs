/*
 * Feeds mouse drags to the WallDragController on the same object. The object follows the pointer
 * during a drag, and the controller checks the drop point when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(WallDragController))]
public class WallDragOnMouse : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    WallDragController controller;
    Vector3 lastMousePos;

    // Use this for initialization
    void Start()
    {
        controller = GetComponent<WallDragController>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        lastMousePos = Input.mousePosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // If the mouse moved from (100,50) to (110,50) since the last event, the position set is
        // (120,50,0): the current point plus the latest delta.
        var delta = Input.mousePosition - lastMousePos;
        lastMousePos = Input.mousePosition;

        controller.SetRectPosition(lastMousePos + delta);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        CheckDragRight();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    void CheckDragRight()
    {
        // The drop is tested at the mouse position, not at the dragged object's position.
        controller.DoCheckDragRight(Input.mousePosition);
    }
}
