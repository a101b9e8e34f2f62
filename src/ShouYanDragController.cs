/*
 * One draggable piece of a ShouYanDragGroup; it moves to a given world position and asks its group
 * to check after a drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShouYanDragController : MonoBehaviour
{
    /// <summary>
    /// Assigned by ShouYanDragGroup.Start; while it is null, Check does nothing.
    /// </summary>
    public ShouYanDragGroup Group { get; set; }

    private Vector3 originPos;

    void Start()
    {
        originPos = transform.position;
    }

    void OnEnable()
    {
        // The position is recorded again on every enable.
        originPos = transform.position;
    }

    public void BackOriginPos()
    {
        originPos = gameObject.transform.position;
    }

    public virtual void SetRectPosition(Vector3 position)
    {
        gameObject.transform.position = position;
    }

    // 检测对应的组是否有完成的
    public void Check()
    {
        if (Group != null)
        {
            Group.Check(this);
        }
    }
}
