/*
 * Casts a ray each frame from this object toward the direction transform. When the Pvr controller
 * trigger or the left mouse button is pressed while the ray hits a collider on layer 10 that has a
 * Button, that button's onClick is invoked. When the ray hits nothing, the UI event system's
 * selection is cleared. Start sets Instance to whichever copy started last.
 */
using Pvr_UnitySDKAPI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Contrast_Pvr_Control : MonoBehaviour
{
    public static Contrast_Pvr_Control Instance;
    public Transform direction;
    private Ray ray;
    private bool noGOClick = false;
    private bool noBTClick;

    void Start()
    {
        Instance = this;
        ray = new Ray();
        ray.origin = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        KeyEventTest();
        SlideTest();
        ray.origin = transform.position;
        // The direction is worked out again every frame from the two positions, so moving either
        // transform steers the ray.
        ray.direction = direction.position - transform.position;
        RayCastOfGameObject();
    }

    private void KeyEventTest()
    {
    }
    private void SlideTest()
    {
        if (Controller.UPvr_GetSwipeDirection(0) == SwipeDirection.SwipeDown || Input.GetKeyDown(KeyCode.S))
        {
        }

        if (Controller.UPvr_GetSwipeDirection(0) == SwipeDirection.SwipeUp || Input.GetKeyDown(KeyCode.W))
        {
        }

        if (Controller.UPvr_GetSwipeDirection(0) == SwipeDirection.SwipeLeft || Input.GetKeyDown(KeyCode.A))
        {
        }

        if (Controller.UPvr_GetSwipeDirection(0) == SwipeDirection.SwipeRight || Input.GetKeyDown(KeyCode.D))
        {
        }
    }

    private void RayCastOfGameObject()
    {
        if (Physics.Raycast(ray, out RaycastHit hitInfo))
        {
            Debug.DrawLine(ray.origin, hitInfo.point);
            GameObject go = hitInfo.collider.gameObject;
            if (Controller.UPvr_GetKeyDown(0, Pvr_KeyCode.TRIGGER) || Input.GetMouseButtonDown(0))
            {
                Debug.Log("点击的按钮：" + go.name);
                noGOClick = true;
                // Only layer 10 objects that carry a Button react; any other hit is just logged by
                // name.
                if (go.layer == 10 && go.GetComponent<Button>() != null)
                {
                    go.GetComponent<Button>().onClick.Invoke();
                }
            }
        }
        else
        {
            noGOClick = false;
            // The UI selection is cleared whenever the ray leaves every collider, so an element
            // selected earlier doesn't stay selected.
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
            noBTClick = false;
        }
    }
}
