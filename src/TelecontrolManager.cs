/*
 * Each frame, passes a pointer position to YanWeiDragController, taken from the controller ray
 * first and the mouse second. It adds a target point on a trigger press or a left click.
 */
using UnityEngine;
using Pvr_UnitySDKAPI;

/// <summary>
/// 眼位（YanWei）的指针：controller 是当前的 YanWeiDragController（由 YanWeiDragOnMouse 设置）。
/// 手柄扳机：从本物体向 direction 发射线，打到目标区域（controller 物体或其子物体的 Collider）时在命中点加一个点。
/// 鼠标左键：点在目标区域（controller 的 RectTransform 或 Collider）上时在鼠标位置加一个点。
/// 指向目标区域时每帧把位置交给 SetRectPosition。
/// </summary>
public class TelecontrolManager : UnitySingleton<TelecontrolManager>
{
    public Transform direction;
    public YanWeiDragController controller;

    void Update()
    {
        if (controller == null)
        {
            return;
        }

        Vector3 position;
        // The ray is checked first. A trigger press adds a point and returns, so the mouse cannot
        // add a second point in the same frame; without a press, the mouse check below may still
        // overwrite the rect position.
        if (direction != null && RayCastTarget(out position))
        {
            controller.SetRectPosition(position);
            if (Controller.UPvr_GetKeyDown(0, Pvr_KeyCode.TRIGGER))
            {
                controller.AddTargetPosition(position);
                return;
            }
        }

        if (MouseOnTarget(out position))
        {
            controller.SetRectPosition(position);
            if (Input.GetMouseButtonDown(0))
            {
                controller.AddTargetPosition(position);
            }
        }
    }

    bool RayCastTarget(out Vector3 position)
    {
        position = Vector3.zero;
        // direction is used as a point to aim at, so the ray runs from this object through it.
        // Only the nearest hit is tested, so another collider in front hides the target.
        var ray = new Ray(transform.position, direction.position - transform.position);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo) && IsTarget(hitInfo.collider.transform))
        {
            position = hitInfo.point;
            return true;
        }
        return false;
    }

    bool MouseOnTarget(out Vector3 position)
    {
        position = Input.mousePosition;
        var rect = controller.transform as RectTransform;
        if (rect != null)
        {
            // For a RectTransform target the position stays in screen pixels and is tested with a
            // null camera, while both raycast paths give world points.
            return RectTransformUtility.RectangleContainsScreenPoint(rect, Input.mousePosition, null);
        }

        if (Camera.main == null)
        {
            return false;
        }
        RaycastHit hitInfo;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo) && IsTarget(hitInfo.collider.transform))
        {
            position = hitInfo.point;
            return true;
        }
        return false;
    }

    bool IsTarget(Transform hit)
    {
        return hit == controller.transform || hit.IsChildOf(controller.transform);
    }
}
