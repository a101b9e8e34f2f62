/*
 * Answers two UI questions: whether a screen point hits any UI graphic or a graphic with a given
 * name, and where the mouse or a screen point falls in a RectTransform's local space. Start fills
 * the raycaster and canvas from the same object when they are unset, and stores this object's
 * RectTransform in a static field. The instance-free overloads go through the singleton. They
 * return false, or Vector2.one, when there is no instance or canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIHelper : UnitySingleton<UIHelper>
{
    /// <summary>
    /// 启动后，自动将GraphicRaycaster赋值，主要是用来检测是否点击到了UI
    /// </summary>
    public GraphicRaycaster Raycaster;

    /// <summary>
    /// 启动后，自动将TargetCanvas赋值，主要是用来配合ScreenPointToLocalPointInRectangle方法用的
    /// </summary>
    public Canvas TargetCanvas;
    public static RectTransform canvasRect;
    private void Start()
    {
        if (Raycaster == null)
        {
            Raycaster = GetComponent<GraphicRaycaster>();
        }
        if (TargetCanvas == null)
        {
            TargetCanvas = GetComponent<Canvas>();
        }
        //获取画布大小
        canvasRect = GetComponent<RectTransform>();
    }
    /// <summary>
    /// Builds pointer data at screenPosition for the current EventSystem and collects every graphic
    /// the raycaster hits there. A null or empty uiName accepts any hit. Otherwise, a hit object's
    /// name must match exactly.
    /// </summary>
    public static bool IsPointerOverUIObject(GraphicRaycaster uiRaycaster, Vector2 screenPosition, string uiName)
    {
        //1、当前坐标转换成UI坐标
        Vector2 localPos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, null, out localPos))
        {
        }
        //2、判定UI坐标是否和当前界面有重叠的
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = screenPosition;
        List<RaycastResult> results = new List<RaycastResult>();
        uiRaycaster.Raycast(eventData, results);

        //3、判定UI坐标是否和当前界面有重叠的
        if (string.IsNullOrEmpty(uiName))
        {
            return results.Count > 0;
        }

        //遍历，挨个判定坐标有没重叠的
        foreach (var result in results)
        {
            if (result.gameObject.name == uiName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the singleton's Raycaster, and reports false when there is no instance.
    /// </summary>
    public static bool IsPointerOverUIObject(Vector2 screenPosition, string uiName)
    {
        if (UnitySingleton<UIHelper>.Instance == null)
        {
            return false;
        }

        return IsPointerOverUIObject(UnitySingleton<UIHelper>.Instance.Raycaster, screenPosition, uiName);
    }
    /// <summary>
    /// 把指确的像素坐标位置转化为target里的坐标
    /// 注意：如果target是空的话，则会返回设置UIHelper时的targetTransform
    /// </summary>
    /// <param name="target">你想要显示在哪个层级RectTransform，一般是用当前物体就行了</param>
    /// <returns></returns>
    public static Vector2 ScreenPointToLocalPointInRectangle(RectTransform target)
    {
        Vector2 pos = Vector2.one;
        // Vector2.one is returned when no UIHelper instance or canvas exists.
        if (!UnitySingleton<UIHelper>.Instance || !UnitySingleton<UIHelper>.Instance.TargetCanvas)
        {
            return pos;
        }

        //点击某一个UI坐标转换坐标---比如说Sprite
        if (null == target)
        {
            // A null target falls back to the canvas's own RectTransform, so the result is in
            // canvas-local units.
            target = UnitySingleton<UIHelper>.Instance.TargetCanvas.transform as RectTransform;
        }
        // The canvas's worldCamera is passed as the camera, and the success flag of the conversion
        // is not checked.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(target, Input.mousePosition, UnitySingleton<UIHelper>.Instance.TargetCanvas.worldCamera, out pos);

        return pos;
    }

    /// <summary>
    /// 把指确的像素坐标位置转化为target里的坐标
    /// 注意：如果target是空的话，则会返回设置UIHelper时的targetTransform
    /// </summary>
    /// <param name="target">你想要显示在哪个层级RectTransform，一般是用当前物体就行了</param>
    /// <returns></returns>
    public static Vector2 ScreenPointToLocalPointInRectangle(RectTransform target, Vector3 screenPos)
    {
        Vector2 pos = Vector2.one;
        if (!UnitySingleton<UIHelper>.Instance || !UnitySingleton<UIHelper>.Instance.TargetCanvas)
        {
            return pos;
        }

        //点击某一个UI坐标转换坐标---比如说Sprite
        if (null == target)
        {
            target = UnitySingleton<UIHelper>.Instance.TargetCanvas.transform as RectTransform;
        }
        // Works like the mouse version but converts the given screenPos. Its z is dropped in the
        // conversion to Vector2.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(target, screenPos, UnitySingleton<UIHelper>.Instance.TargetCanvas.worldCamera, out pos);

        return pos;
    }
}
