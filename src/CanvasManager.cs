/*
 * Moves one of two canvases in small steps, either from its own buttons or from commands received
 * through MessageHandler. Button presses are also sent to the peer through BLManager's send queue.
 * ismovelaohu picks the target, and the ChangeEye_CL and NotSee_CL commands switch it.
 * ChangeDistance places both canvases at a depth, resets their positions and sizes them from
 * values Start computes with Tools.
 */
using UnityEngine;

public class CanvasManager : MonoBehaviour
{
    public BLManager bLManager;
    public Canvas leftCanves;
    public Canvas rightCanves;
    /// <summary>
    /// Step per move. It stays 1 until ChangeDistance replaces it with imageSize / imagePixel.
    /// </summary>
    private float offset = 1;
    /// <summary>
    /// True moves rightCanves, false moves leftCanves, for every button and command.
    /// </summary>
    private bool ismovelaohu = true;
    private float juli;
    private float shibiao;
    private float imageSize;
    private float imagePixel;
    public float ping;

    private void Start()
    {
        // Uses the BLManager on the object named MainManager(Clone) when present, otherwise
        // constructs one directly.
        if (GameObject.Find("MainManager(Clone)") != null)
        {
            bLManager = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
        }
        else
        {
            bLManager = new BLManager();
        }

        // Computed once from the arguments 50 and 8 and reused by every ChangeDistance call.
        imagePixel = Tools.GetPixelByDistanceAndAngle(50, 8);
        imageSize = Tools.GetImageSizeByDistanceAndAngle(50, 8);
        Debug.Log("imageSize:"+ imageSize +" imagePixel:"+ imagePixel);
    }

    private bool isButton;
    private float keyDistance;
    void Update()
    {
        // Each press of Y adds 10 to keyDistance and applies it, so successive presses give depths
        // 10, 20, 30 and so on.
        if (Input.GetKeyDown(KeyCode.Y))
        {
            keyDistance += 10;
            ChangeDistance(keyDistance);
        }
    }

    private int btnItem;
    public void LongPressDown(int item)
    {
        btnItem = item;
        isButton = true;
    }

    public void LongPressUp(int item)
    {
        btnItem = item;
        isButton = false;
    }

    private void OnEnable()
    {
        // Paired with OnDisable, so a disabled manager stops reacting to commands and isn't left
        // registered.
        MessageHandler.Instance.OnMsg += MoveCanvesActive;
    }

    private void OnDisable()
    {
        MessageHandler.Instance.OnMsg -= MoveCanvesActive;
    }

    /// <summary>
    /// Sends OK through the queue, then moves the selected canvas left by offset locally. An
    /// incoming OK in MoveCanves does the same.
    /// </summary>
    public void Left()
    {
        var data = new BluethParamsOK();
        var bytes = data.GenerateBits();
        bLManager.SendCommand(bytes, () => { });
        if (ismovelaohu)
        {
            rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x - offset, rightCanves.transform.localPosition.y, rightCanves.transform.localPosition.z);
        }
        else
        {
            leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x - offset, leftCanves.transform.localPosition.y, leftCanves.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Sends Cancel and moves right, matching how MoveCanves handles Cancel.
    /// </summary>
    public void Right()
    {
        var data = new BluethParamsCancel();
        var bytes = data.GenerateBits();
        bLManager.SendCommand(bytes, () => { });
        if (ismovelaohu)
        {
            rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x + offset, rightCanves.transform.localPosition.y, rightCanves.transform.localPosition.z);
        }
        else
        {
            leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x + offset, leftCanves.transform.localPosition.y, leftCanves.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Sends Last and moves up, matching how MoveCanves handles Last.
    /// </summary>
    public void Up()
    {
        var data = new BluethParamsLast();
        var bytes = data.GenerateBits();
        bLManager.SendCommand(bytes, () => { });
        if (ismovelaohu)
        {
            rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x, rightCanves.transform.localPosition.y + offset, rightCanves.transform.localPosition.z);
        }
        else
        {
            leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x, leftCanves.transform.localPosition.y + offset, leftCanves.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Sends Next and moves down, matching how MoveCanves handles Next.
    /// </summary>
    public void Down()
    {
        var data = new BluethParamsNext();
        var bytes = data.GenerateBits();
        bLManager.SendCommand(bytes, () => { });
        if (ismovelaohu)
        {
            rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x, rightCanves.transform.localPosition.y - offset, rightCanves.transform.localPosition.z);
        }
        else
        {
            leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x, leftCanves.transform.localPosition.y - offset, leftCanves.transform.localPosition.z);
        }
    }

    public void MoveCanvesActive(BluethParams p)
    {
        // The four movement commands go to MoveCanves. ChangeImage uses its ImageId as the depth.
        // The two eye commands only flip ismovelaohu.
        switch (p.Type)
        {
            case Command.Next:
            case Command.Last:
            case Command.OK:
            case Command.Cancel:
                MoveCanves(p);
                break;
            case Command.ChangeImage:
                var data = p as BluethParamsChangeImage;
                // The id is used as a depth: ImageId 40 places both canvases at z = 40.
                ChangeDistance(data.ImageId);
                break;
            case Command.ChangeEye_CL:
                ismovelaohu = true;
                break;
            case Command.NotSee_CL:
                ismovelaohu = false;
                break;
            default:
                break;
        }
    }

    public void ChangeDistance(float distance)
    {
        // x and y of both canvases go back to 0, so earlier moves are lost. Both become squares
        // imageSize wide, and the step becomes, for example, 20 / 400 = 0.05.
        offset = imageSize / imagePixel;
        leftCanves.transform.localPosition = new Vector3(0, 0, distance);
        rightCanves.transform.localPosition = new Vector3(0, 0, distance);
        leftCanves.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(imageSize, imageSize);
        rightCanves.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(imageSize, imageSize);
    }

    public void MoveCanves(BluethParams p)
    {
        // Next moves down, Last up, OK left and Cancel right, each by offset on the canvas chosen
        // by ismovelaohu. Other commands are ignored.
        switch (p.Type)
        {
            case Command.Next:
                if (ismovelaohu)
                {
                    rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x, rightCanves.transform.localPosition.y - offset, rightCanves.transform.localPosition.z);
                }
                else
                {
                    leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x, leftCanves.transform.localPosition.y - offset, leftCanves.transform.localPosition.z);
                }
                break;
            case Command.Last:
                if (ismovelaohu)
                {
                    rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x, rightCanves.transform.localPosition.y + offset, rightCanves.transform.localPosition.z);
                }
                else
                {
                    leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x, leftCanves.transform.localPosition.y + offset, leftCanves.transform.localPosition.z);
                }
                break;
            case Command.OK:
                if (ismovelaohu)
                {
                    rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x - offset, rightCanves.transform.localPosition.y, rightCanves.transform.localPosition.z);
                }
                else
                {
                    leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x - offset, leftCanves.transform.localPosition.y, leftCanves.transform.localPosition.z);
                }
                break;
            case Command.Cancel:
                if (ismovelaohu)
                {
                    rightCanves.transform.localPosition = new Vector3(rightCanves.transform.localPosition.x + offset, rightCanves.transform.localPosition.y, rightCanves.transform.localPosition.z);
                }
                else
                {
                    leftCanves.transform.localPosition = new Vector3(leftCanves.transform.localPosition.x + offset, leftCanves.transform.localPosition.y, leftCanves.transform.localPosition.z);
                }
                break;
            default:
                break;
        }
    }
}
