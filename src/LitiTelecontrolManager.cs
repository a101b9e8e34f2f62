/*
 * Casts a ray every frame from this object toward the direction transform and clicks what it hits.
 * When controller 0's trigger or the left mouse button is pressed that frame, a LitiItemNew on the
 * hit object gets OnClick and a Button on it has its onClick invoked. Both are called when both
 * are present.
 */
using UnityEngine;
using UnityEngine.UI;
using Pvr_UnitySDKAPI;

public class LitiTelecontrolManager : MonoBehaviour
{
    public Transform direction;
    private Ray ray;

    private bool noGOClick;
    private bool noBTClick;

    private void Start()
    {
        ray = new Ray();
        ray.origin = transform.position;
    }

    private void Update()
    {
        ray.origin = transform.position;
        // The ray points from this object toward direction, so moving the direction transform aims
        // the ray, and the distance between them does not matter.
        ray.direction = direction.position - transform.position;
        RayCastOfGameObject();
    }

    /// <summary>
    /// 射线检测GameObject的使用
    /// </summary>
    private void RayCastOfGameObject()
    {
        RaycastHit hitInfo;

        // With no distance given, the ray has no length limit, and only objects with colliders can
        // be hit, so a Button needs a collider to be clicked this way.
        if (Physics.Raycast(ray, out hitInfo))
        {
            Debug.DrawLine(ray.origin, hitInfo.point);
            GameObject hitObject = hitInfo.collider.gameObject;

            Debug.Log(hitObject.name);

            // Either input clicks the hit object, and the press is read only on a frame when the
            // ray hits something.
            if (Controller.UPvr_GetKeyDown(0, Pvr_KeyCode.TRIGGER) || Input.GetMouseButtonDown(0))
            {
                if (hitObject.GetComponent<LitiItemNew>() != null)
                {
                    hitObject.GetComponent<LitiItemNew>().OnClick();
                }

                if (hitObject.GetComponent<Button>() != null)
                {
                    hitObject.GetComponent<Button>().onClick.Invoke();
                }
            }
        }
    }
}
