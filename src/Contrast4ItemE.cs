/*
 * Sets up one chart symbol as a RawImage: the texture is assigned, the item's RectTransform
 * becomes a size by size square, and the object is turned toward one of eight directions. SetImage
 * runs these three steps in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class Contrast4ItemE : MonoBehaviour
{
    public RectTransform itemRect;
    public RawImage image;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void SetImage(Texture sprite, float size, OrientationType orientationType)
    {
        SetImageSprite(sprite);
        SetSize(size);
        SetOrientation(orientationType);
    }
    public void SetSize(float size)
    {
        itemRect.sizeDelta = new Vector2(size, size);
    }
    public void SetImageSprite(Texture texture)
    {
        image.texture = texture;
    }
    public void SetOrientation(OrientationType orientationType)
    {
        // Right is 0 degrees and angles grow counterclockwise in 45-degree steps, so TopLeft is
        // 135 and DownRight is -45; an unlisted value stays at 0.
        int eulerAngles = 0;



        switch (orientationType)
        {
            case OrientationType.Top:
                eulerAngles = 90;
                break;
            case OrientationType.Down:
                eulerAngles = -90;
                break;
            case OrientationType.Left:
                eulerAngles = 180;
                break;
            case OrientationType.Right:
                eulerAngles = 0;
                break;
            case OrientationType.TopLeft:
                eulerAngles = 135;
                break;
            case OrientationType.TopRight:
                eulerAngles = 45;
                break;
            case OrientationType.DownLeft:
                eulerAngles = -135;
                break;
            case OrientationType.DownRight:
                eulerAngles = -45;
                break;
            default:
                break;
        }



        // Rotate adds to the current rotation, so the angle comes out exact only on an unrotated
        // instance, and a second call stacks onto the first.
        transform.Rotate(new Vector3(0, 0, eulerAngles));
    }
}
