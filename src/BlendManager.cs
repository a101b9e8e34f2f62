/*
 * Places a pair of canvases in response to MessageHandler messages. OK and Cancel commands slide
 * the canvases apart or together along x, and a ChangeImage command sets their depth and size. The
 * handler is subscribed only while the component is enabled. The sliding step comes from the last
 * ChangeImage distance and stays at 1 until one arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BlendManager : MonoBehaviour {
    public Canvas leftCanves;
    public Canvas rightCanves;
    private float juli;
    private float shibiao;
    private float imageSize;

    // ok 然后增减盒子的偏移量， offset偏移量，及轴上的坐标
    private float offset = 1f;

    // Use this for initialization
    void Start() {
        // 通过视距和视角 生成画布的宽高
        imageSize = Tools.GetImageSizeByDistanceAndAngle(50f,8f);
    }

    // Update is called once per frame
    void Update () {
	
	}

    void OnEnable()
    {
        MessageHandler.Instance.OnMsg += MoveCanvesActive;
    }

    /// <summary>
    /// Unsubscribing here pairs with the subscription in OnEnable, so each enable adds the handler
    /// once and a disabled component receives nothing.
    /// </summary>
    void OnDisable()
    {
        MessageHandler.Instance.OnMsg -= MoveCanvesActive;
    }

    public void MoveCanvesActive(BluethParams p)
    {
        switch (p.Type)
        {
            case Command.OK:
            case Command.Cancel:
                MoveCanves(p);
                break;
            case Command.ChangeImage:
                BluethParamsChangeImage changeImage = p as BluethParamsChangeImage;
                // ImageId is used directly as the viewing distance; an id of 3 reaches
                // ChangeDistance as 3f.
                int distance = changeImage.ImageId;
                ChangeDistance(distance);
                break;
            default:
                break;
        }
    }

    public void ChangeDistance(float distance)
    {
        // Half the image size at this distance, with angle 1, becomes the slide step. Both
        // canvases move to z = distance, but their size stays the imageSize worked out in Start
        // for 50 and 8.
        offset = Tools.GetImageSizeByDistanceAndAngle(distance,1) /2;
        leftCanves.transform.localPosition = new Vector3(0, 0,  distance);
        rightCanves.transform.localPosition = new Vector3(0, 0,  distance);

        leftCanves.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(imageSize, imageSize);
        rightCanves.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(imageSize, imageSize);
    }

    public void MoveCanves(BluethParams p)
    {
        switch (p.Type)
        {
            // OK moves the left canvas by -offset and the right by +offset, widening the gap by
            // twice the offset; Cancel reverses this. With offset 1 and both canvases at x 0, one
            // OK leaves them at -1 and 1.
            case Command.OK:
                leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x - offset, leftCanves.transform.localPosition.y,
                    leftCanves.transform.localPosition.z);
                rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x + offset, rightCanves.transform.localPosition.y,
                   rightCanves.transform.localPosition.z);
                break;
            case Command.Cancel:
                rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x - offset, rightCanves.transform.localPosition.y,
                   rightCanves.transform.localPosition.z);
                leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x + offset, leftCanves.transform.localPosition.y,
                   leftCanves.transform.localPosition.z);
                break;
            default:
                break;
        }
    }
}
