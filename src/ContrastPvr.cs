/*
 * Casts a ray each frame from this object toward the direction transform and acts on whatever
 * physics collider it hits. The imgObj marker moves to the hit point, and the trigger on
 * controller 0 or the left mouse button calls EventCollider on a hit object that carries
 * Contrast4ItemL. When nothing is hit, the marker is hidden and the EventSystem's selection is
 * cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ContrastPvr : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it points to the most recently started instance.
    /// </summary>
    public static ContrastPvr Instance;
    public Transform direction;
    public GameObject imgObj;
    Ray ray;
    bool noGOClick = false;
    bool noBTClick = false;

    void Start()
    {
        Instance = this;
        ray = new Ray();
        ray.origin = transform.position;
    }

    void Update()
    {
        KeyEventTest();
        SlideTest();
        ray.origin = transform.position;
        // The direction is recomputed each frame from the two positions, so the ray follows the
        // pointer as it moves.
        ray.direction = direction.position - transform.position;
        RayCastOfGameObject();
    }

    void KeyEventTest()
    {
    }

    //滑动事件测试
    void SlideTest()
    {
    }

    #region 第五章射线检测GameObject
    void RayCastOfGameObject()
    {
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo))
        {
            if (imgObj != null)
            {
                imgObj.transform.position = hitInfo.point;
                imgObj.SetActive(true);
            }

            Debug.DrawLine(ray.origin, hitInfo.point);
            GameObject hitObject = hitInfo.collider.gameObject;
            if (Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(0, Pvr_UnitySDKAPI.Pvr_KeyCode.TRIGGER) || Input.GetMouseButtonDown(0))
            {
                Debug.Log("点击的按钮：" + hitObject.name);
                noGOClick = true;
                if (hitObject.GetComponent<Contrast4ItemL>() != null)
                {
                    hitObject.GetComponent<Contrast4ItemL>().EventCollider();
                }
            }
        }
        else
        {
            noGOClick = false;
            if (imgObj != null)
            {
                imgObj.SetActive(false);
            }
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
            noBTClick = false;
        }
    }
    #endregion
}
