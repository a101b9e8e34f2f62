/*
 * Toggles a check mark on click and lets the owning LiTiControllerGroup refuse to turn one on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LiTiController : MonoBehaviour, IPointerClickHandler
{
    public bool IsRight;
    public Transform Check;
    public int Score;

    public LiTiControllerGroup Group
    {
        get;
        set;
    }

    void Start()
    {
        if (Check == null)
        {
            Check = transform.Find("Check");
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Unchecking is always allowed, and only checking asks Group.CanActiveController, so Group
        // must be set before the first click.
        bool toCheck = !Check.gameObject.activeSelf;
        if (toCheck && !Group.CanActiveController())
        {
            return;
        }

        Check.gameObject.SetActive(toCheck);
    }
}
