/*
 * Turns a screen position into a target point for YanWeiManager, filed under this object's
 * ControllerName, unless the position lies over one of three named UI objects. The companion
 * YanWeiDragOnMouse component makes its controller the TelecontrolManager's current controller on
 * every frame it updates.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class YanWeiDragController : MonoBehaviour 
{
	/// <summary>
	/// ControllerName is the key YanWeiManager groups points under, so two controllers with the
	/// same name add to one shape.
	/// </summary>
	public string ControllerName;
	private Vector3 originPos;

	private void Start()
	{
		originPos = this.transform.position;		
	}

	private void OnEnable()
	{
		originPos = this.transform.position;
	}

	public void BackOriginPos()
	{
		originPos = this.transform.position;
	}

	public virtual void SetRectPosition(Vector3 position) { }
	
	public virtual void AddTargetPosition(Vector3 position)
	{		
		// A tap over one of those UI elements is dropped with a warning, so pressing one of them
		// does not also place a point.
		if (OverUI(position))
		{
			Debug.LogWarning("YanWeiDragController AddTargetPosition: Pass, Over UI.");
			return;
		}

		UnitySingleton<YanWeiManager>.Instance.AddTargetPosition(ControllerName, position);
	}

	public bool OverUI(Vector3 position)
	{
		// Finding the pointer over any one of the three names is enough to block the point.
		return UIHelper.IsPointerOverUIObject(position, "CannotSee") || UIHelper.IsPointerOverUIObject(position, "BackMainMenu") || UIHelper.IsPointerOverUIObject(position, "BackMainBtn");
	}
}

[RequireComponent(typeof(YanWeiDragController))]
public class YanWeiDragOnMouse : MonoBehaviour , IPointerDownHandler , IDragHandler,IPointerUpHandler , IEndDragHandler , IPointerEnterHandler , IPointerExitHandler , IEventSystemHandler
{
	private YanWeiDragController controller;
	private Vector3 lastMousePos;

	private void Start()
	{
		this.controller = GetComponent<YanWeiDragController>();
	}

	private void Update()
	{
		// If several of these components are active, whichever updates last in a frame holds the
		// TelecontrolManager slot.
		if (TelecontrolManager.Instance.controller != controller)
		{
			TelecontrolManager.Instance.controller = controller;
		}
	}

    public void OnPointerDown(PointerEventData eventData)
    {  }
    public void OnDrag(PointerEventData eventData)
    { }
    public void OnPointerUp(PointerEventData eventData)
    { }
    public void OnEndDrag(PointerEventData eventData)
    { }
    public void OnPointerEnter(PointerEventData eventData)
    { }
    public void OnPointerExit(PointerEventData eventData) 
    { }
} 
