/*
 * Runs a chart of rows of oriented symbols for one eye at a time. Messages from MessageHandler and
 * keyboard keys set the symbol-style flags, the viewing distance and the seed, and they trigger
 * rebuilds. A seed and the row layout chosen from the distance produce countDict, which maps each
 * row index to a map from position to OrientationType. CreateLine draws that whole chart and
 * CreateOne draws a single row, each as Contrast4ItemL rows whose size comes from the distance.
 * Clicking a row calls SendLineIndex, which sends a command through BLManager and switches between
 * the full chart and that row.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Constant;

public class Contrast4Manager : MonoBehaviour
{
    public GameObject leftCamera, rightCamera;
    public GameObject cavobj;
    public Image img_pos;
    /// <summary>
    /// Last distance passed to ChangeDistance, without disOffset. GetSize scales symbols by it, so
    /// every symbol has size 0 until the first distance arrives.
    /// </summary>
    private float curDistance;
    public Texture[] textures;
    public Sprite[] sprites;
    public GameObject lintItemPrefab;
    public GameObject itemPrefab;
    public GameObject itemPrefabSVG;
    public Transform content;
    public Text warring;
    /// <summary>
    /// Picks the row layout in dataArr by its integer value. Only ChangeDistance sets it, so data
    /// built before any distance arrives uses dataArr[0].
    /// </summary>
    private CountType curCountType;
    /// <summary>
    /// True limits orientations to 0..3 and uses textures[0] or sprites[0]; false allows 0..7 and
    /// uses index 1.
    /// </summary>
    public bool isE = false;//过滤器选择E或星标
    /// <summary>
    /// True draws rows with Init2, sprites and itemPrefabSVG; false draws them with Init, textures
    /// and itemPrefab.
    /// </summary>
    public bool isStar = false;
    private int curIndex = 0;
    public BLManager bLManager;
    /// <summary>
    /// 单行状态
    /// </summary>
    private bool isOneLine = false;
    #region 数据
    private bool isLeft = true;//当前展示左眼

    /// <summary>
    /// mins, fives and angles are parallel 24-entry tables read at the same chart position. Rows
    /// are aligned to the end of the tables, so the last row of any layout uses index 23.
    /// </summary>
    private float[] mins = new float[] { 0.01f, 0.012f, 0.015f, 0.02f, 0.025f, 0.03f, 0.04f, 0.05f, 0.06f, 0.08f, 0.1f, 0.12f, 0.15f, 0.2f, 0.25f, 0.3f, 0.4f, 0.5f, 0.6f, 0.8f, 1f, 1.2f,1.5f,2f };
    private float[] fives = new float[] { 3f, 3.1f, 3.2f, 3.3f,3.4f,3.5f,3.6f,3.7f,3.8f,3.9f,4f,4.1f,4.2f,4.3f,4.4f,4.5f,4.6f,4.7f,4.8f,4.9f,5f,5.1f,5.2f,5.3f };
    //角度
    private float[] angles=new float[] { 100, 79.433f, 63.096f, 50.119f, 39.811f, 31.623f, 25.119f, 19.953f, 15.849f, 12.589f, 10f, 7.943f, 6.31f, 5.012f, 3.981f, 3.162f, 2.512f, 1.995f, 1.585f, 1.259f, 1f, 0.794f, 0.631f, 0.501f };

    private Dictionary<int, int> leftDict = new Dictionary<int, int>();
    private Dictionary<int, int> rightDict = new Dictionary<int, int>();
    /// <summary>
    /// Row layouts: each array gives the symbol count per row, and its length (24, 22, 20, 18, 16
    /// or 14) is the number of rows.
    /// </summary>
    List<int[]> dataArr = new List<int[]>();
    /// <summary>
    /// 图片数据
    /// 8个方向
    /// </summary>
    Dictionary<int, Dictionary<int, OrientationType>> countDict = new Dictionary<int, Dictionary<int, OrientationType>>();
    
    /// <summary>
    /// Row objects currently on screen; DesObj destroys them before each redraw so only one layout
    /// exists at a time.
    /// </summary>
    List<GameObject> tempObj = new List<GameObject>();
    /// <summary>
    /// Added to the distance when placing cavobj on z and replaced by SyncPoint messages; scaOffset
    /// multiplies every symbol size and is replaced by SyncRotate messages.
    /// </summary>
    private float disOffset = 10;
    private float scaOffset = 4;
    #endregion


    private void Start()
    {
        // Uses the BLManager on the shared main manager object when that object exists, otherwise
        // a locally constructed one, so SendLineIndex has an instance to call.
        if(GameObject.Find("MainManager(Clone)") != null)
        {
            bLManager = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
        }
        else
        {
            bLManager = new BLManager();
        }
        // Order matters: CreateData indexes this list by the integer value of curCountType.
        dataArr.Add(new int[] { 2,2,2,3,3,4,4,5,5,5,5,5,5,10,10,10,10,10,10,10,10,10,10,10 });
        dataArr.Add(new int[] { 2,2,2,3,3,3,4,4,5,5,6,6,7,7,8,8,8,8,8,10,10,10 });
        dataArr.Add(new int[] { 2,2,2,3,3,4,4,5,5,6,6,7,7,8,8,8,8,8,10,10 });
        dataArr.Add(new int[] { 2,2,2,3,3,3,4,4,5,5,6,6,7,7,8,8,8,8 });
        dataArr.Add(new int[] { 2,2,3,3,4,4,5,5,6,6,7,7,8,8,8,8});
        dataArr.Add(new int[] { 2,2,2,3,3,4,5,6,7,7,8,8,8,8});
        // Left eye starts visible and right eye hidden; ChangeLeftToRight swaps them once.
        SetCamera(leftCamera.GetComponent<Camera>(), true);
        SetCamera(rightCamera.GetComponent<Camera>(), false);
    }
    private void OnEnable()
    {
        // Subscribed only while enabled and removed in OnDisable, so commands are ignored while
        // the component is inactive.
        MessageHandler.Instance.OnMsg += Contrast4Active;
    }
    private void OnDisable()
    {
        MessageHandler.Instance.OnMsg -= Contrast4Active;
    }
    /// <summary>
    /// OK/Cancel set isE and Add/Reduce set isStar, but those flags only take effect at the next
    /// rebuild; the other commands act at once.
    /// </summary>
    public void Contrast4Active(BluethParams p)
    {
        switch (p.Type)
        {
            case Command.OK:
                isE = true;
                break;
            case Command.Cancel:
                isE = false;
                break;
            case Command.Add:
                isStar = false;
                break;
            case Command.Reduce:
                isStar = true;
                break;
            case Command.Distance://改变距离
                BluethParamsDistance bluethParamsDistance = (BluethParamsDistance)p;
                Debug.Log("收到Distance:" + bluethParamsDistance.Distance);
                ChangeDistance(bluethParamsDistance.Distance);
                break;
            case Command.ChangeEye_CL:

                Debug.Log("收到ChangeEye_CL");
                ChangeLeftToRight();
                break;
            case Command.ChangeImage:
                BluethParamsChangeImage bluethParamsChangeImage = (BluethParamsChangeImage)p;
                Debug.Log("收到changeImage:" + bluethParamsChangeImage.ImageId);
                SetSeed(bluethParamsChangeImage.ImageId);
                break;
            case Command.SyncPoint:
                BluethParamsSyncPoint bluethParamsSyncPoint = (BluethParamsSyncPoint)p;
                Debug.Log("收到changeSyncPoint:" + bluethParamsSyncPoint.Point.z);
                // The point's z replaces disOffset and the current distance is applied again; for
                // example, curDistance 300 with z 15 puts cavobj at z 315.
                disOffset = bluethParamsSyncPoint.Point.z;
                ChangeDistance((int)curDistance);
                break;
            case Command.SyncRotate:
                BluethParamsSyncRotate bluethParamsSyncRotate = (BluethParamsSyncRotate)p;
                Debug.Log("收到changeSyncRotate:" + bluethParamsSyncRotate.Rotate.x);
                // The rotation's x becomes the size multiplier, and the existing countDict is
                // redrawn without new random data.
                scaOffset = bluethParamsSyncRotate.Rotate.x;
                CreateLine(countDict);
                break;
            case Command.SetLitiImage:
                BluethParamsLiTiImage bluethParamsLiTiImage = (BluethParamsLiTiImage)p;
                Debug.Log("收到changeOne:" + bluethParamsLiTiImage.ImageId);
                // Matches SendLineIndex on the sending side: IsFar true isolates that row, false
                // returns to the full chart.
                if (bluethParamsLiTiImage.IsFar)
                {
                    CreateOne(bluethParamsLiTiImage.ImageId);
                }
                else
                {
                    CreateLine(countDict);
                }
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        // S forces the E symbol set and applies the canvas's current z as the distance; C rebuilds
        // with seed 6.
        if (Input.GetKeyDown(KeyCode.S))
        {
            isE = true;
            ChangeDistance((int)cavobj.transform.localPosition.z);
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            SetSeed(6);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            // The row shown is the index before the step, then the index is clamped to
            // 0..countDict.Count-1; at 0, Up shows row 0 and stays at 0.
            CreateOne(curIndex--);
            if(curIndex<0)
            {
                curIndex = 0;
            }
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            CreateOne(curIndex++);
            if(curIndex > countDict.Count-1)
            {
                curIndex = countDict.Count - 1;
            }
        }
    }

    public void SetCamera(Camera camera, bool isShow)
    {
        // A shown camera clears to its solid color and renders every layer (mask -1). A hidden one
        // clears only depth and renders no layer (mask 0).
        if (isShow)
        {
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.cullingMask = -1;
        }
        else
        {
            camera.clearFlags = CameraClearFlags.Depth;
            camera.cullingMask = 0;
        }
    }


    public void ChangeLeftToRight()
    {
        // Only one switch happens: the first call moves from the left eye to the right, and every
        // later call just shows the end text.
        if (isLeft)
        {
            warring.text = "右眼";
            SetCamera(leftCamera.GetComponent<Camera>(), false);
            SetCamera(rightCamera.GetComponent<Camera>(), true);
            isLeft = false;
        }
        else
        {
            warring.text = "结束";
        }
    }

    IEnumerator CreateIE(int seed)
    {
        // Data is generated now from the current curCountType and isE, but rows are drawn one
        // second later from whatever countDict holds then.
        countDict = CreateData(seed);
        yield return new WaitForSeconds(1f);
        CreateLine(countDict);
    }

    public List<int[]> CreateRandom(int seed)
    {
        // Reseeds Unity's global Random and returns 6 arrays of 9 values in 0..2, because Range's
        // integer upper bound is exclusive.
        Random.InitState(seed);
        List<int[]> temp = new List<int[]>();
        for (int i = 0; i < 6; i++)
        {
            int[] tempInt = new int[9];
            for (int j = 0; j < 9; j++)
            {
                tempInt[j] = Random.Range(0, 3);
            }
            temp.Add(tempInt);
        }
        return temp;
    }

    /// <summary>
    /// 距离改变
    /// </summary>
    /// <param name="distance"></param>
    public void ChangeDistance(int distance)
    {
        // Example: distance 300 with disOffset 10 puts cavobj at z 310 and selects CountType.Dis3.
        // Rows are not redrawn here, so the new layout and sizes appear at the next CreateLine or
        // CreateOne.
        cavobj.transform.localPosition = new Vector3(0, 0, distance + disOffset);
        curDistance = distance;
        curCountType = ReturnCount(distance);
    }

    /// <summary>
    /// 修改种子
    /// </summary>
    /// <param name="seed"></param>
    public void SetSeed(int seed)
    {
        // Runs through CreateIE, so the new chart appears one second after the call.
        StartCoroutine(CreateIE(seed));
    }

    /// <summary>
    /// 根据当前距离返回行数据
    /// </summary>
    /// <param name="dis"></param>
    /// <returns></returns>
    public CountType ReturnCount(float dis)
    {
        // Thresholds are checked from largest down; 400 and above gives Dis4T5, and anything below
        // 50, negatives included, gives Dis0_25.
        if (dis >= 400)
        {
            return CountType.Dis4T5;
        }
        else if (dis >= 300)
        {
            return CountType.Dis3;
        }
        else if (dis >= 200)
        {
            return CountType.Dis2;
        }
        else if (dis >= 100)
        {
            return CountType.Dis1;
        }
        else if (dis >= 50)
        {
            return CountType.Dis0_5;
        }
        else if (dis >= 25)
        {
            return CountType.Dis0_25;
        }
        return CountType.Dis0_25;
    }

    /// <summary>
    /// 创建数据
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, Dictionary<int, OrientationType>> CreateData(int seed)
    {
        // Reseeding through SetRange before the loop makes the chart repeatable: the same seed,
        // layout and isE give the same orientations. Rows are keyed 0..n-1.
        Dictionary<int, Dictionary<int, OrientationType>> reDict = new Dictionary<int, Dictionary<int, OrientationType>>();
        SetRange(seed, dataArr[((int)curCountType)].Length);
        for (int i = 0; i < dataArr[((int)curCountType)].Length; i++)
        {
            reDict.Add(i, GetLineData(dataArr[((int)curCountType)][i]));
        }
        return reDict;
    }
    /// <summary>
    /// 获取对应长度的一行数据
    /// </summary>
    /// <param name="dataCount"></param>
    /// <returns></returns>
    public Dictionary<int, OrientationType> GetLineData(int dataCount)
    {
        // Draws from the global Random stream seeded by SetRange, so each row depends on the rows
        // before it. Each position gets Range(0,4), giving 0..3, when isE is set, and Range(0,8),
        // giving 0..7, otherwise.
        Dictionary<int, OrientationType> temp = new Dictionary<int, OrientationType>();
        for (int i = 0; i < dataCount; i++)
        {
            if (isE)
            {
                temp.Add(i, (OrientationType)Random.Range(0, 4));
            }
            else
            {
                temp.Add(i, (OrientationType)Random.Range(0, 8));
            }
        }
        return temp;
    }

    public void SetRange(int seed, int lenght)
    {
        // Mixes the layout into the seed through the first fives entry that layout uses. Length 14
        // gives fives[10] = 4 and adds 40; length 24 gives fives[0] = 3 and adds 30. Length must
        // be 1..24 to stay inside fives.
        int start = (int)(fives[fives.Length - lenght] * 10);
        Random.InitState(seed+ start);
    }
    /// <summary>
    /// 创建一组行
    /// </summary>
    public void CreateLine(Dictionary<int, Dictionary<int, OrientationType>> temp)
    {
        // With 14 rows start is 10, so row 0 reads mins[10], fives[10] and angles[10].
        int start = fives.Length - temp.Count;
        DesObj();
        for (int i = 0; i < temp.Count; i++)
        {
            GameObject obj = Instantiate(lintItemPrefab, content);
            if (isStar)
            {
                // Each row receives its index, its table values, symbol count and size, the symbol
                // asset, its orientation map, the cell prefab and SendLineIndex as the click
                // callback.
                obj.GetComponent<Contrast4ItemL>()
                .Init2(i, mins[i + start], fives[i + start], temp[i].Count, GetSize(i + start, (int)curDistance), isE ? sprites[0] : sprites[1], temp[i], itemPrefabSVG, SendLineIndex).Create();
            }
            else
            {
                obj.GetComponent<Contrast4ItemL>()
                .Init(i, mins[i + start], fives[i + start], temp[i].Count, GetSize(i + start, (int)curDistance), isE ? textures[0] : textures[1], temp[i], itemPrefab, SendLineIndex).Create();
            }
            tempObj.Add(obj);
        }
        // Marks full-chart mode so the next row click isolates that row; RefShowList then briefly
        // hides the content and shows it again.
        isOneLine = false;
        StartCoroutine(RefShowList());
    }
    /// <summary>
    /// 创建一行
    /// </summary>
    /// <param name="i">行数</param>
    public void CreateOne(int i)
    {
        Debug.Log("CreateOne:" + i);
        // Uses the same start offset as CreateLine, so a single row keeps the size and table
        // values it has in the full chart; i must be a key of countDict.
        int start = fives.Length - countDict.Count;
        DesObj();
        GameObject obj = Instantiate(lintItemPrefab, content);
        if (isStar)
        {
            obj.GetComponent<Contrast4ItemL>()
                .Init2(i, mins[i+start], fives[i+start], countDict[i].Count, GetSize(i + start, (int)curDistance), isE ? sprites[0] : sprites[1], countDict[i], itemPrefabSVG, SendLineIndex).Create();
        }
        else
        {
            obj.GetComponent<Contrast4ItemL>()
                .Init(i, mins[i+start], fives[i+start], countDict[i].Count, GetSize(i + start, (int)curDistance), isE ? textures[0] : textures[1], countDict[i], itemPrefab, SendLineIndex).Create();
        }
        tempObj.Add(obj);
        // Single-row mode: the next click on this row returns to the full chart.
        isOneLine = true;
    }

    public void SendLineIndex(int lineIndex)
    {
        // The row index fills all three constructor arguments; the last argument is false when
        // returning to the full chart and true when isolating a row. The local view changes as
        // soon as SendCommand returns.
        if (isOneLine)
        {
            BluethParamsLiTiImage bluethParamsIndex = new BluethParamsLiTiImage(lineIndex,lineIndex,lineIndex,false);
            bLManager.SendCommand(bluethParamsIndex.GenerateBits());
            CreateLine(countDict);
        }
        else
        {
            BluethParamsLiTiImage bluethParamsIndex = new BluethParamsLiTiImage(lineIndex, lineIndex, lineIndex, true);
            bLManager.SendCommand(bluethParamsIndex.GenerateBits());

            CreateOne(lineIndex);
        }
    }

    public float GetSize(int index, int dis)
    {
        // Example: curDistance 100 at index 20 (angle 1) gives 100*5*1*0.00290888 ≈ 1.454, and
        // scaOffset 4 makes that about 5.82.
        float tempSize = (curDistance * 5) * angles[index] * 0.00290888f;
        // Chart position 14 also sizes the img_pos marker to the scaled size.
        if (index == 14)
        {
            img_pos.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(tempSize * scaOffset, tempSize * scaOffset);
        }
        tempSize = tempSize * scaOffset;
        return tempSize;
    }

    IEnumerator RefShowList()
    {
        // After one second the content and canvas object are hidden for half a second and then
        // shown again. This runs after every CreateLine, including redraws from SyncRotate.
        yield return new WaitForSeconds(1f);
        content.transform.gameObject.SetActive(false);
        cavobj.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        content.transform.gameObject.SetActive(true);
        cavobj.SetActive(true);
    }


    public void DesObj()
    {
        for (int i = 0; i < tempObj.Count; i++)
        {
            Destroy(tempObj[i]);
        }
        tempObj.Clear();
    }

    /// <summary>
    /// Only stores the flag; the orientation range and asset choice change at the next CreateData
    /// or redraw.
    /// </summary>
    public void ChooseType(bool ise)
    {
        isE = ise;
    }

}
