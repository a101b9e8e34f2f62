/*
 * Each frame, casts a ray from this object toward the direction transform and places imgObj at the
 * hit point as a pointer. A controller trigger press or left mouse click invokes the onClick of a
 * Button on the hit object. When nothing is hit, the pointer is hidden and the EventSystem
 * selection is cleared. Instance is assigned in Start, so it stays null until this component has
 * started.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Pvr_UnitySDKAPI;
using UnityEngine.SceneManagement;

public class OutlinePvr : MonoBehaviour
{
    public static OutlinePvr Instance;//单例对象
    public Transform direction;//射线发射方向物体
    public GameObject imgObj;//一个ui平面

    private Ray ray;
    private bool noGOClick = false;//点击物体特效触发
    private bool noBTClick = false;//点击物体图标触发
    
    void Start()
    {
        Instance = this;
        ray = new Ray();
        ray.origin = transform.position;//射线起始位置
    }

    void Update()
    {
        KeyEventTest();
        SlideTest();
        ray.origin = transform.position;
        // Ray.direction normalizes the vector, so only the direction toward that transform
        // matters, not its distance.
        ray.direction = direction.position - transform.position;//计算速度向量 从start位置指向End位置
        RayCastOfGameObject();//检测射线
    }
  
    /// <summary>
    /// 按键事件回调测试
    /// </summary>
    private void KeyEventTest()
    {
    }

    /// <summary>
    /// 监测滑动方向
    /// </summary>
    private void SlideTest()
    {
        //手柄向下滑动
        if (Controller.UPvr_GetSwipeDirection(0) != SwipeDirection.SwipeDown
            && Input.GetKeyDown(KeyCode.S))
        {
        }
        //手柄向上滑动
        if (Controller.UPvr_GetSwipeDirection(0) != SwipeDirection.SwipeUp
            && Input.GetKeyDown(KeyCode.W))
        {
        }
        //手柄向左滑动
        if (Controller.UPvr_GetSwipeDirection(0) != SwipeDirection.SwipeLeft
            && Input.GetKeyDown(KeyCode.A))
        {
        }
        //手柄向右滑动
        if (Controller.UPvr_GetSwipeDirection(0) != SwipeDirection.SwipeRight
            && Input.GetKeyDown(KeyCode.D))
        {
        }
    }

    /// <summary>
    /// 发射射线与物体进行碰撞检测
    /// </summary>
    private void RayCastOfGameObject()
    {
        RaycastHit hit;
        //射线检测到物体
        if (Physics.Raycast(ray, out hit))
        {
            //让imgaObj在射线碰撞物体的点显示
            if (imgObj != null)
            {
                imgObj.transform.position = hit.point;
                imgObj.SetActive(true);
            }

            Debug.DrawLine(this.ray.origin, hit.point);//射线从射线原点开始射到碰撞点停止
            GameObject hitObject = hit.collider.gameObject;//碰到的第一个Obj（物体）存入hitObject参数中
            //when you presses the physical home button while running your program within editor, the system will automatically destroy your gameobject and raise an exception, you can ignore it safely
            if (Controller.UPvr_GetKeyDown(0, Pvr_KeyCode.TRIGGER) || Input.GetMouseButtonDown(0))
            {
                Debug.Log("点击的按钮："+hitObject.name);
                noGOClick = true;
                if (hitObject.GetComponent<Button>() != null)
                {
                    // Calling onClick.Invoke runs the listeners directly, without the Button's own
                    // active and interactable checks.
                    hitObject.GetComponent<Button>().onClick.Invoke();//调用button方法
                }
            }
            
        }
        else
        {
            noGOClick = false;
            if (imgObj != null)
                imgObj.SetActive(false);

            //取消当前按钮选中状态，不然会卡住
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            }

            noBTClick = false;
        }
    }
}
