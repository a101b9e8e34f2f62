/*
 * Runs a single-symbol contrast test shown to one eye at a time. SyncPoint messages carry the eye,
 * contrast level and orientation in a point's x, y and z. ShowImage moves this object's hierarchy
 * onto that eye's layer, sets both camera backgrounds and the symbol's gray, and rotates the
 * symbol. Return compares an answer with curOrientation, sends OK or Cancel through BLManager and
 * hides the symbol once the send completes. SetCanves sizes the symbol canvas from a visual angle
 * and a distance.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Constant;

public class ContrastManager : MonoBehaviour
{
    public Camera left_camera;
    public Camera right_camera;
    public Canvas ECanves;
    public Image image;
    public Text warring;
    public BLManager bLManager;
    private int gradeA;//级数
    private int gradeB;
    /// <summary>
    /// Orientation last applied by SetImageRotation, and the value Return compares against; it is 0
    /// until the first valid orientation.
    /// </summary>
    private int curOrientation;

    public GameObject Over;

    /// <summary>
    /// 每级图片透明度
    /// </summary>
    public float[] colorArray = new float[] { 1, 0.66f, 0.45f, 0.3f, 0.2f, 0.12f, 0.09f, 0.06f, 0.01f };

    /// <summary>
    /// Cleared by Return and set again by Start and ShowImage, so only the first answer per shown
    /// symbol is sent.
    /// </summary>
    public bool canBtn = true;

    private void Start()
    {
        // Looks up the shared main manager object by its instance name; the BLManager found there
        // sends the answers in Return.
        if (GameObject.Find("MainManager(Clone)").GetComponent<BLManager>() != null)
        {
            bLManager = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
        }
        Debug.Log("添加 ContrastVRActive;");
        // Subscribed in Start and removed only in OnDestroy, so messages still arrive while the
        // component is disabled.
        MessageHandler.Instance.OnMsg += ContrastVRActive;

        Over.SetActive(false);

        canBtn = true;
        // Initial canvas: 3 degrees at distance 50.
        SetCanves(3, 50);
    }

    private void OnEnable()
    {
    }

    private void OnDestroy()
    {
        Debug.Log("移除 ContrastVRActive;");
        MessageHandler.Instance.OnMsg -= ContrastVRActive;
    }

    /// <summary>
    /// 根据距离矫正ECanves的大小
    /// </summary>
    public float SetCanves(float _shibiao, float _juli)
    {
        // The width is twice the opposite side of a right triangle with angle _shibiao degrees and
        // adjacent side _juli, so the square spans twice that angle from the eye. For example, 3
        // and 50 give tan(3°)*100 ≈ 5.24 units, placed at z 50.
        float wh = Mathf.Tan((Mathf.PI * _shibiao) / 180f) * _juli * 2;
        ECanves.transform.localPosition = new Vector3(0, 0, _juli);
        ECanves.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(wh, wh);

        return wh;
    }

    public void ContrastVRActive(BluethParams p)
    {
        Debug.Log("VR收到BluethParams:" + p.Type);
        switch (p.Type)
        {
            // x selects the eye (0 left, 1 right, 2 end), y the contrast level and z the
            // orientation, each truncated to int.
            case Command.SyncPoint://同步距离
                BluethParamsSyncPoint bluethParamsSyncPoint = (BluethParamsSyncPoint)p;
                Debug.Log("X:" + (int)bluethParamsSyncPoint.Point.x + "Y:" + (int)bluethParamsSyncPoint.Point.y + "Z:" + (int)bluethParamsSyncPoint.Point.z);
                ShowImage((int)bluethParamsSyncPoint.Point.x, (int)bluethParamsSyncPoint.Point.y, (int)bluethParamsSyncPoint.Point.z);
                break;
            case Command.Cancel:
                // Ends the test by showing the Over object and hiding the symbol.
                Over.SetActive(true);
                image.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
        {
            ChangeImage(true);
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            ChangeImage(false);
        }
    }

    public void ChangeImage(bool isOk)
    {
    }

    private void ChangeLayer(Transform trans, string targetLayer)
    {
        // NameToLayer returns -1 for an unknown name; returning here keeps objects from being
        // given an invalid layer.
        if (LayerMask.NameToLayer(targetLayer) == -1)
        {
            Debug.Log("Layer中不存在,请手动添加LayerName");
            return;
        }

        trans.gameObject.layer = LayerMask.NameToLayer(targetLayer);
        // Recurses depth first, so every descendant, not only direct children, ends up on the
        // layer.
        foreach (Transform t in trans)
        {
            ChangeLayer(t, targetLayer);
            Debug.Log(t.name + "子对象Layer更改成功！");
        }
    }

    /// <summary>
    /// 创建对比面板
    /// </summary>
    /// <param name="leftOrRight">0左1右</param>
    /// <param name="colorId">透明度级数</param>
    /// <param name="orientation">方向</param>
    public void ShowImage(int leftOrRight, int colorId, int orientation)
    {
        canBtn = true;
        // For eyes 0 and 1, the tested eye's camera gets a 0.5 gray background and the other
        // camera black. Case 2 returns to Default with white backgrounds; other values change
        // nothing but still activate the symbol.
        switch (leftOrRight)
        {
            case 0:
                warring.text = "左眼";
                ChangeLayer(transform, "left");
                right_camera.backgroundColor = new Color(0, 0, 0);
                left_camera.backgroundColor = new Color(0.5f, 0.5f, 0.5f);
                Debug.Log("leftOrRight:" + leftOrRight + " gradeA:" + gradeA + " orientation:" + orientation);
                // The symbol's gray is 0.5 minus half the level's colorArray entry. Level 0 gives
                // 0, level 4 gives 0.4 and level 8 gives 0.495, almost the background. colorId
                // must be 0..8.
                image.color = new Color(0.5f - colorArray[colorId] * 0.5f, 0.5f - colorArray[colorId] * 0.5f, 0.5f - colorArray[colorId] * 0.5f);
                Debug.Log("color:r:" + image.color.r + "color:g:" + image.color.g + "color:b:" + image.color.b);
                SetImageRotation(orientation);
                break;
            case 1:
                warring.text = "右眼";
                ChangeLayer(transform, "right");
                left_camera.backgroundColor = new Color(0, 0, 0);
                right_camera.backgroundColor = new Color(0.5f, 0.5f, 0.5f);
                Debug.Log("leftOrRight:" + leftOrRight + " gradeB:" + gradeB + " orientation:" + orientation);
                image.color = new Color(0.5f - colorArray[colorId] * 0.5f, 0.5f - colorArray[colorId] * 0.5f, 0.5f - colorArray[colorId] * 0.5f);
                SetImageRotation(orientation);
                break;
            case 2:
                ChangeLayer(transform, "Default");
                right_camera.backgroundColor = new Color(1f, 1f, 1f);
                left_camera.backgroundColor = new Color(1f, 1f, 1f);
                warring.text = "结束";
                break;
            default:
                break;
        }
        image.gameObject.SetActive(true);
    }
    /// <summary>
    /// 回车
    /// </summary>
    /// <param name="orientation"></param>
    public void Return(int orientation)
    {
        // A matching orientation sends OK and any other sends Cancel; in both cases the symbol is
        // hidden only in the callback passed to SendCommand.
        Debug.Log("Return:149");
        if (canBtn)
        {
            Debug.Log("Return:152");
            canBtn = false;
            if (curOrientation.Equals(orientation))
            {
                Debug.Log("Return:156");
                BluethParamsOK bluethParamsOK = new BluethParamsOK();
                Debug.Log("Return:158");
                byte[] bytes = bluethParamsOK.GenerateBits();
                Debug.Log("Return:160");
                bLManager.SendCommand(bytes, () =>
                {
                    Debug.Log("Return:162");
                    image.gameObject.SetActive(false);
                });
            }
            else
            {
                Debug.Log("Return:168");
                BluethParamsCancel bluethParamsCancel = new BluethParamsCancel();
                Debug.Log("Return:170");
                byte[] bytes = bluethParamsCancel.GenerateBits();
                Debug.Log("Return:172");
                bLManager.SendCommand(bytes, () =>
                {
                    Debug.Log("Return:174");
                    image.gameObject.SetActive(false);
                });
            }
        }
    }
    /// <summary>
    /// 设置外环方向
    /// </summary>
    /// <param name="orientation"></param>
    public void SetImageRotation(int orientation)
    {
        // Uses absolute local Euler angles, so repeated calls do not add up: 0 is 90 degrees, 1 is
        // -90, 2 is -180 and 3 is 0. Other values leave both the rotation and curOrientation
        // unchanged.
        switch (orientation)
        {
            case 0:
                Debug.Log("方向：上");
                image.transform.localEulerAngles = new Vector3(0, 0, 90);
                curOrientation = 0;
                break;
            case 1:
                Debug.Log("方向：下");
                image.transform.localEulerAngles = new Vector3(0, 0, -90);
                curOrientation = 1;
                break;
            case 2:
                Debug.Log("方向：左");
                image.transform.localEulerAngles = new Vector3(0, 0, -180);
                curOrientation = 2;
                break;
            case 3:
                Debug.Log("方向：右");
                image.transform.localEulerAngles = new Vector3(0, 0, 0);
                curOrientation = 3;
                break;
            default:
                break;
        }
    }
}
