/*
 * Handles one draggable item in a drag-to-target game. After a drop it raycasts from the screen
 * point and counts a hit only when the collider's name equals level. It then snaps back to
 * originPos and reports a right or error result to WallDragManager. A hit is reported as right
 * only when IsRight is set, so a wrong item dropped on the target still counts as an error.
 */
using UnityEngine;

public class WallDragController : MonoBehaviour
{
    public string level = "Guan01";
    public bool IsRight = false;

    Vector3 originPos;

    // Use this for initialization
    void Start()
    {
        originPos = transform.position;
    }

    void OnEnable()
    {
        originPos = transform.position;
    }

    /// <summary>
    /// Records the current position as the return point rather than moving the object.
    /// WallDragGroup calls it after shuffling positions.
    /// </summary>
    public void BackOriginPos()
    {
        originPos = transform.position;
    }

    public virtual void SetRectPosition(Vector3 position)
    {
        transform.position = position;
    }

    public virtual void DoCheckDragRight(Vector3 screenPosition)
    {
        bool isHit = false;

        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        RaycastHit hitInfo;

        // A ray that hits nothing, or hits any other collider, goes to DoCheckError.
        if (Physics.Raycast(ray, out hitInfo))
        {
            if (hitInfo.collider.name == level)
            {
                isHit = true;
            }
        }

        Debug.Log(string.Format("WallDragController DoCheckDragRight {0} Hit:{1} Right:{2}", name, isHit, IsRight));

        if (isHit)
        {
            DoCheckRight();
        }
        else
        {
            DoCheckError();
        }
    }

    public virtual void DoCheckRight()
    {
        SetRectPosition(originPos);

        if(IsRight)
        {
            UnitySingleton<WallDragManager>.Instance.CheckRight(level);
        }
        else
        {
            UnitySingleton<WallDragManager>.Instance.CheckError(level);
        }
    }

    public virtual void DoCheckError()
    {
        SetRectPosition(originPos);
        UnitySingleton<WallDragManager>.Instance.CheckError(level);
    }
}
