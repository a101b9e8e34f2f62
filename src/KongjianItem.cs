/*
 * Sizes a BoxCollider to this UI element's RectTransform on Awake, reusing an existing collider or
 * adding one.
 */
using UnityEngine;

public class KongjianItem : MonoBehaviour
{
    private BoxCollider boxCollider;
    public bool isDiff = false;
    private void Awake()
    {
        boxCollider = transform.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }
        // Needs a RectTransform; sizeDelta matches the rect size only when the anchors do not
        // stretch.
        var rectSize = transform.GetComponent<RectTransform>().sizeDelta;
        boxCollider.size = new Vector3(rectSize.x, rectSize.y, 1);
        // Offset -5 on z puts the collider in front of the rect plane.
        boxCollider.center = new Vector3(0, 0, -5);
    }
}
