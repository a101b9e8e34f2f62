/*
 * Lets the mouse drag a ShouYanDragController piece and triggers the group check when the drag
 * ends; the pointer-up, enter and exit handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// 使用拖拽的方式组成正确的垂直或者水平线
[RequireComponent(typeof(ShouYanDragController))]
public class ShouYanDragOnMouse : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    private ShouYanDragController controller;

    private Vector3 lastMousePos;

    void Start()
    {
        // RequireComponent guarantees the controller exists on the same object.
        controller = GetComponent<ShouYanDragController>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Reads Input.mousePosition rather than eventData.
        lastMousePos = Input.mousePosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 dir = Input.mousePosition - lastMousePos;
        lastMousePos = Input.mousePosition;
        // The piece goes to the pointer plus the last movement: moving from (100, 100) to (110,
        // 100) places it at (120, 100).
        controller.SetRectPosition(lastMousePos + dir);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        controller.Check();
    }

	public void OnPointerEnter(PointerEventData eventData) 
	{

	}
	public void OnPointerExit(PointerEventData eventData) 
	{

	}
}
