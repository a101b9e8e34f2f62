/*
 * Runs a picture-choice round driven by MessageHandler messages. A SetOutLine message picks a
 * level, slides WallObj2, hides that level's wall and places up to four option sprites on the
 * points slots, recording which slot is correct. A button press, accepted once per round, compares
 * the slot with the correct one and sends an OK or Cancel command through BLManager; on success
 * the level's wall is shown again. Other messages set the wall's distance for a viewing angle or
 * show the finish panel. The Y and number keys trigger the same steps from the keyboard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OutlineManager : MonoBehaviour
{
    public Camera leftCamera;
    public Camera rightCamera;
    public GameObject WallObj2;
    public Transform[] points;// 选项图紧邻白色路
    public GameObject finishPanle;// 完成提示
    public GameObject[] walls; // 白墙
    public Sprite[] guan1;//第一关的图片
    public Sprite[] guan2;//第二关的图片
    public Sprite[] guan3;//第三关的图片
    public Sprite[] guan4;//第四关的图片
    public Sprite[] guan5;//第五关的图片
    public Sprite[] guan6;//第六关的图片
    public Sprite[] guan7;//第七关的图片
    public Sprite[] guan8;//第八关的图片
    public Sprite[] guan9;//第九关的图片

    /// <summary>
    /// Index into spriteDict and walls, from 0 to 8. AddAll sets it to the level it displays.
    /// </summary>
    private int curGuan = 0;//当前关卡
    private int nextGuan = 1; //下一关卡
    public BLManager bLManager;
    /// <summary>
    /// Cleared by the first click of a round and set again only by a SetOutLine message, so any
    /// further clicks are ignored until then.
    /// </summary>
    private bool canBtn = true;
    private int trueImageId;//正确选项的Id
    /// <summary>
    /// NaN means WallObj2's starting x has not been captured yet. MoveCamers records it on its
    /// first call.
    /// </summary>
    private float fristposx = float.NaN;
    private float Imagesize;
    private float offset = -0.146f;
    public GameObject wallObj;

    private Dictionary<int, int> imageDict = new Dictionary<int, int>();//定义视角字典
    private Dictionary<int, Sprite[]> spriteDict = new Dictionary<int, Sprite[]>();//关卡与图片关联

    void Start()
    {
        // Computed once here and reused by every SetAngle call.
        Imagesize = Tools.GetPixelByDistanceAndAngle(20, 8);
        // Maps each level index to its sprite array. A level without an entry here makes AddAll
        // throw when it looks up a sprite.
        spriteDict.Add(0, guan1);
        spriteDict.Add(1, guan2);
        spriteDict.Add(2, guan3);
        spriteDict.Add(3, guan4);
        spriteDict.Add(4, guan5);
        spriteDict.Add(5, guan6);
        spriteDict.Add(6, guan7);
        spriteDict.Add(7, guan8);
        spriteDict.Add(8, guan9);

        if (GameObject.Find("MainManager(Clone)") != null)
        {
            // Uses the BLManager found on an object named MainManager(Clone) when one exists in
            // the loaded scenes.
            bLManager = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
        }
        else
        {
            bLManager = new BLManager();
        }

        // Removed again in OnDestroy, so messages do not reach a destroyed component.
        MessageHandler.Instance.OnMsg += OutLineActive;
    }
    public void SetCamera()
    {
        Debug.Log("Changecamrear");
        leftCamera.fieldOfView = 35f;
        rightCamera.fieldOfView = 35f;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Y))
        {
            // Y shows level curGuan with target 1, slot 0 holding sprite 0, slot 1 holding sprite
            // 1 (the correct one) and slots 2 and 3 empty. The counter is then incremented so the
            // next press shows the following level.
            AddAll(curGuan, 1, 0, 1, 125, 125);
            MoveCamers(offset * curGuan);

            curGuan++;

        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SetAngle(3);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            SetAngle(5);
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            SetAngle(8);
        }
    }

    void OnDestroy()
    {
        MessageHandler.Instance.OnMsg -= OutLineActive;
    }
    /// <summary>
    /// 摄像机移动
    /// </summary>
    public void MoveCamers(float distance)
    {
        // Storing the first x makes each move absolute: distance is always added to the original
        // x, so repeated calls do not accumulate. For example, level 3 gives 3 × -0.146 = -0.438,
        // which places WallObj2 at its starting x minus 0.438.
        if (float.IsNaN(fristposx))
        {
            fristposx = WallObj2.transform.localPosition.x;
        }

        Debug.Log(WallObj2.transform.localPosition.x + distance + "distance" + distance);
        WallObj2.transform.localPosition = new Vector3(fristposx + distance, WallObj2.transform.localPosition.y, WallObj2.transform.localPosition.z);
    }
    /// <summary>
    /// 设置角度
    /// </summary>
    /// <param name="angle"></param>
    public void SetAngle(int angle)
    {
        float dis = Tools.GetDistanceByAngleAndPixel(angle, Imagesize);
        Debug.Log("angle" + angle + "Imagesize" + Imagesize + "dis" + dis);
        // Only z takes the computed distance. x and y are copied from this component's own
        // transform, not from wallObj.
        wallObj.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, dis);
    }
    /// <summary>
    /// 按钮点击
    /// </summary>
    /// <param name="item"></param>
    public void BtnOnClick(int item)
    {
        if (canBtn)
        {
            canBtn = false;
            Debug.Log("点击了按钮：" + item + " " + "trueImageId:" + trueImageId);
            // item is the clicked slot index, 0 to 3, compared with the slot AddAll marked as
            // correct.
            if (item == trueImageId)
            {
                GetResult(true);
            }
            else
            {
                GetResult(false);
            }
        }
    }
    /// <summary>
    /// 添加对象
    /// </summary>
    public void AddAll(int level, int targetId, int item1SpriteId, int item2SpriteId, int item3SpriteId, int item4SpriteId)
    {
        // Hides the previous round's slots first, so a slot that held an image and now gets id 125
        // stays hidden.
        RemoveObj();
        MoveCamers(offset * level);
        walls[level].SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0:
                    // If several slots match targetId, the highest slot index wins. If none
                    // matches, trueImageId keeps its value from an earlier round.
                    if (item1SpriteId == targetId)
                        trueImageId = 0;
                    // An id of 125 still counts in the target check above but puts no image in the
                    // slot.
                    if (item1SpriteId == 125)
                        break;
                    AddTempObj(spriteDict[level][item1SpriteId], points[0]);
                    break;
                case 1:
                    if (item2SpriteId == targetId)
                        trueImageId = 1;
                    if (item2SpriteId == 125)
                        break;
                    AddTempObj(spriteDict[level][item2SpriteId], points[1]);
                    break;
                case 2:
                    if (item3SpriteId == targetId)
                        trueImageId = 2;
                    if (item3SpriteId == 125)
                        break;
                    AddTempObj(spriteDict[level][item3SpriteId], points[2]);
                    break;
                case 3:
                    if (item4SpriteId == targetId)
                        trueImageId = 3;
                    if (item4SpriteId == 125)
                        break;
                    AddTempObj(spriteDict[level][item4SpriteId], points[3]);
                    break;
                default:
                    break;
            }
        }

        // Set last, so GetResult later shows the wall of this level again.
        curGuan = level;
    }
    /// <summary>
    /// remove原先的物体
    /// </summary>
    public void RemoveObj()
    {
        for (int i = 0; i < points.Length; i++)
        {
            // Slots that never received an Image stay active. AddTempObj adds the Image the first
            // time a slot is used.
            if (points[i].GetComponent<Image>() != null)
            {
                points[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 添加临时物体
    /// </summary>
    /// <param name="sprite">图片</param>
    /// <param name="parentObj">父物体</param>
    public void AddTempObj(Sprite sprite, Transform parentObj)
    {
        if (parentObj.gameObject.GetComponent<Image>() == null)
        {
            var image = parentObj.gameObject.AddComponent<Image>();
            image.sprite = sprite;
            // SetNativeSize resizes the slot to the sprite's pixel size every time the sprite
            // changes.
            image.SetNativeSize();
        }
        else
        {
            var image = parentObj.gameObject.GetComponent<Image>();
            image.sprite = sprite;
            image.SetNativeSize();
        }

        parentObj.gameObject.SetActive(true);
    }
    /// <summary>
    /// 接受轮廓指令
    /// </summary>
    /// <param name="p"></param>
    public void OutLineActive(BluethParams p)
    {
        switch (p.Type)
        {
            case Command.SetOutLine:
                canBtn = true;
                // The cast requires the message object to be a BluethParamsSetOutLine when its
                // Type is SetOutLine; any other type throws InvalidCastException.
                BluethParamsSetOutLine item = (BluethParamsSetOutLine)p;
                AddAll(item.level, item.targetId, item.item1SpriteId, item.item2SpriteId, item.item3SpriteId, item.item4SpriteId);
                break;
            case Command.Cancel:
                // The finish panel is shown only here, and nothing in this class hides it again.
                finishPanle.SetActive(true);
                break;
            case Command.ChangeImage:
                BluethParamsChangeImage bluethParamsChangeImage = (BluethParamsChangeImage)p;
                SetAngle(bluethParamsChangeImage.ImageId);
                break;
        }
    }

    /// <summary>
    /// 结果回调
    /// </summary>
    /// <param name="isOk"></param>
    public void GetResult(bool isOk)
    {
        if (isOk)
        {
            // On success, shows again the wall that AddAll hid for the current level. Both
            // outcomes pass null as the second argument to SendCommand.
            walls[curGuan].SetActive(true);
            BluethParamsOK bluethParamsOK = new BluethParamsOK();
            bLManager.SendCommand(bluethParamsOK.GenerateBits(), null);
        }
        else
        {
            BluethParamsCancel bluethParamsCancel = new BluethParamsCancel();
            bLManager.SendCommand(bluethParamsCancel.GenerateBits(), null);
        }
    }
}
