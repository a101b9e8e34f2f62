/*
 * Shows a 6 by 9 chart of rotated symbols for one eye at a time and reacts to commands from
 * MessageHandler while it is enabled. A ChangeImage command seeds Unity's random generator with
 * the image id, builds a 6 by 9 grid of directions 0 to 2, and rebuilds the chart from that grid
 * after a one-second wait. Column picks the parent and the sprite, and row picks the size from
 * grades. SyncPoint sets one toggle in the chart, Distance moves cavobj along z, and Next switches
 * drawing from the left camera to the right one. tempObjDict, keyed by column and then row, is
 * shared by the rebuild and SetToggle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Contrast2Manager : MonoBehaviour
{
    public GameObject leftCamera, rightCamera, cavobj;
    private float curDistance;
     public Sprite[] sprites;
    public GameObject imgPrefab;
    public GameObject[] parents;

    private bool isLeft = true;
    /// <summary>
    /// Scale for each row, from 1 at row 0 down to 0.01 at row 8; CreateRandom makes nine entries
    /// per column to match these nine.
    /// </summary>
    float[] grades = new float[9] { 1f, 0.66f, 0.45f, 0.3f, 0.2f, 0.12f, 0.09f, 0.06f, 0.01f };
    List<ToggleGroup> toggleGroups = new List<ToggleGroup>();
    Dictionary<int, List<GameObject>> tempObjDict = new Dictionary<int, List<GameObject>>();
    Dictionary<int, int> leftDict = new Dictionary<int, int>();
    Dictionary<int, int> rightDict = new Dictionary<int, int>();
    public Text warring;
    void Start()
    {
        // Only the left camera draws at first.
        SetCamera(leftCamera.GetComponent<Camera>(), true);
        SetCamera(rightCamera.GetComponent<Camera>(), false);
    }
    private void OnEnable()
    {
        // The handler is attached only while the object is enabled and removed in OnDisable, so a
        // disabled chart ignores commands.
        MessageHandler.Instance.OnMsg += Contrast2Active;
    }
    private void OnDisable()
    {
        MessageHandler.Instance.OnMsg -= Contrast2Active;
    }
    /// <summary>
    /// x is the column and y the row in tempObjDict; z of 1 turns the toggle on, and any other
    /// value turns it off. The chart must already be built; a symbol destroyed while the chart is
    /// rebuilt is skipped.
    /// </summary>
    public void SetToggle(Vector3 vector3)
    {
        if (tempObjDict[(int)vector3.x][(int)vector3.y] == null) return;
        if (vector3.z == 1)
        {
            tempObjDict[(int)vector3.x][(int)vector3.y].GetComponent<Toggle>().isOn = true;
        }
        else
        {
            tempObjDict[(int)vector3.x][(int)vector3.y].GetComponent<Toggle>().isOn = false;
        }
    }

    public void Contrast2Active(BluethParams p)
    {
        switch (p.Type)
        {
            case Command.SyncPoint:
                // Each case casts p to the subclass that goes with its Command value.
                var bluethParamsSyncPoint = (BluethParamsSyncPoint)p;
                Debug.Log("收到SyncPoint:  X:" + bluethParamsSyncPoint.Point.x + " Y:" + bluethParamsSyncPoint.Point.y + " Z:" + bluethParamsSyncPoint.Point.z);
                SetToggle(bluethParamsSyncPoint.Point);
                break;
            case Command.Distance:
                var bluethParamsDistance = (BluethParamsDistance)p;
                Debug.Log("收到Distance:"+bluethParamsDistance.Distance);
                ChangeDistance(bluethParamsDistance.Distance);
                break;
            case Command.Next:
                Debug.Log("收到Next");
                ChangeLeftToRight();
                break;
            case Command.ChangeImage:
                BluethParamsChangeImage bluethParamsChangeImage = (BluethParamsChangeImage)p;
                Debug.Log("收到changeImage:" + bluethParamsChangeImage.ImageId);
              CreateImage(CreateRandom(bluethParamsChangeImage.ImageId));
                break;
            default:
                break;
        }

    }

    public void Init()
    {
        // Destroys every symbol of the current chart but leaves tempObjDict filled; its entries
        // stay as destroyed objects until CreateImageIE clears it a second later, which is why
        // SetToggle checks for null.
        for (int i = 0; i < tempObjDict.Count; i++)
        {
            for (int j = 0; j < tempObjDict[i].Count; j++)
            {
                Debug.Log("删除" + i + " " + j);
                Destroy(tempObjDict[i][j]);
            }
        }



    }
    public void ChangeLeftToRight()
    {

        // The first Next hands drawing to the right camera; any later Next only changes the label
        // and keeps the right camera on.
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
    public void SetCamera(Camera camera, bool isShow)
    {
        // A shown camera clears to the skybox and renders every layer (mask -1); a hidden one
        // neither clears nor renders any layer, so it draws nothing.
        if (isShow)
        {
            camera.clearFlags = CameraClearFlags.Skybox;
            camera.cullingMask = -1;
        }
        else
        {
            camera.clearFlags = CameraClearFlags.Nothing;
            camera.cullingMask = 0;

        }

    }



    private IEnumerator CreateImageIE(List<int[]> rands)
    {
        Init();
        // The old symbols are destroyed before this wait, so the chart stays empty for one second
        // before the new one is built.
        yield return new WaitForSeconds(1);
        tempObjDict.Clear();
        for (int i = 0; i < rands.Count; i++)
        {
            List<GameObject> tempList = new List<GameObject>();
            for (int j = 0; j < rands[i].Length; j++)
            {
                tempList.Add(SetPrefab(i, j, rands[i][j]));

            }
            tempObjDict.Add(i, tempList);

        }


    }


    public void CreateImage(List<int[]> rands)
    {
        // A rebuild still waiting is dropped, so only the newest chart is made.
        StopAllCoroutines();
        StartCoroutine(CreateImageIE(rands));
    }


    public GameObject SetPrefab(int column, int row, int fangxiang)
    {
        int angle = 0;

        switch (fangxiang)
        {


            // Directions 0, 1 and 2 become -45, 0 and 45 degrees; any other value keeps 0.
            case 0:
                angle = -45;
                break;
            case 1:
                angle = 0;
                break;
            case 2:
                angle = 45;
                break;
            default:
                break;
        }


        // parents and sprites are indexed by column, so both need at least six entries for
        // CreateRandom's grid, and grades is indexed by row.
        GameObject go = Instantiate(imgPrefab, parents[column].transform);
        go.GetComponent<ContrastChildInfo>().SetImage(sprites[column], angle, grades[row]);
        go.GetComponent<ContrastChildInfo>().SetToggleGroup(parents[column].GetComponent<ToggleGroup>());

        return go;
    }




    public List<int[]> CreateRandom(int seed)
    {
        // Reseeding makes the grid depend only on the seed, so the same image id always gives the
        // same directions; Random.Range(0, 3) yields 0, 1 or 2.
        Random.InitState(seed);
        List<int[]> rands = new List<int[]>();
        for (int i = 0; i < 6; i++)
        {
            int[] randInt = new int[9];
            for (int j = 0; j < 9; j++)
            {
                randInt[j] = Random.Range(0, 3);
            }
            rands.Add(randInt);
        }
        return rands;

    }


    public void ChangeDistance(float distance)
    {
        // The distance sets the chart canvas's local z and zeroes x and y.
        cavobj.transform.localPosition = new Vector3(0, 0, distance);
    }
}
