/*
 * A selectable item that draws one sprite in two images, places it by side and mode, and keeps a
 * check mark in step with a twin item. Ini hides or moves the images depending on four things:
 * whether this is the server view, whether the item is 3D, isFar, and whether its grandparent is
 * named Left_contorl. On the client, only the Left_contorl side keeps its collider, so clicks come
 * from that side. OnClick toggles selection under a cap of nine, copies the state to the child
 * with the same index under the Finish-tagged object, then calls the callback with level, id and
 * the new state.
 */
using UnityEngine;
using UnityEngine.UI;

public class LitiItemNew : MonoBehaviour
{
    public Image left;
    public Image right;
    public Image gou;
    public int level;
    /// <summary>
    /// Child index of this item, used to find its twin under the Finish-tagged object.
    /// </summary>
    public int thisId;
    private bool isFar;//虚像
    private bool isSelected;//选着栈
    private System.Action<int, int, bool> onClick;
    private float scale = 0.5f;//进行缩放

    /// <summary>
    /// Setting gou's alpha to 1 or 0 shows or hides the check mark without moving it.
    /// </summary>
    public bool IsSelected
    {
        get { return isSelected; }
        set
        {
            isSelected = value;
            if (value == true)
            {
                gou.color = new Color(1, 1, 1, 1);
            }
            else
            {
                gou.color = new Color(1, 1, 1, 0);
            }
        }
    }
    public void Ini(Sprite sprite, int level, int thisId, bool isFar, float offset, bool is3D, bool isServer, System.Action<int, int, bool> onClick)
    {
        left.sprite = sprite;
        right.sprite = sprite;
        this.level = level;
        this.isFar = isFar;
        this.onClick = onClick;
        this.thisId = thisId;

        // Halved, so an offset of 20 moves an image by 10.
        offset *= scale;
        bool IsLeftController;
        /*如果是服务器端,不隐藏一边
     * 对调用移动但是不判定点击*/
        IsLeftController = gameObject.transform.parent.parent.gameObject.name == "Left_contorl";
        // Client view: the right image is always hidden, and only the left image can move.
        if (!isServer)
        {

            // With isFar, the Left_contorl side moves by -offset and the other side by +offset;
            // without isFar the signs swap. Non-3D items stay in place.
            if (is3D)
            {
                //0 在近处 1 在远处
                if (isFar == true)
                {
                    ////B近A第一
                    if (IsLeftController)
                    {
                        right.gameObject.SetActive(false);
                        left.GetComponent<RectTransform>().anchoredPosition = new Vector2(left.GetComponent<RectTransform>().anchoredPosition.x - offset, left.GetComponent<RectTransform>().anchoredPosition.y);
                    }
                    else
                    {
                        right.gameObject.SetActive(false);
                        left.GetComponent<RectTransform>().anchoredPosition = new Vector2(left.GetComponent<RectTransform>().anchoredPosition.x + offset, left.GetComponent<RectTransform>().anchoredPosition.y);
                        // On the side not named Left_contorl the collider is turned off, so this
                        // copy never gets clicks.
                        GetComponent<BoxCollider>().enabled = false;
                    }
                }
                else
                {
                    if (IsLeftController)
                    {
                        right.gameObject.SetActive(false);
                        left.GetComponent<RectTransform>().anchoredPosition = new Vector2(left.GetComponent<RectTransform>().anchoredPosition.x + offset, left.GetComponent<RectTransform>().anchoredPosition.y);
                    }
                    else
                    {
                        right.gameObject.SetActive(false);
                        left.GetComponent<RectTransform>().anchoredPosition = new Vector2(left.GetComponent<RectTransform>().anchoredPosition.x - offset, left.GetComponent<RectTransform>().anchoredPosition.y);
                        GetComponent<BoxCollider>().enabled = false;
                    }
                }
            }
            else//两侧相同的图片所以不移动
            {
                if (IsLeftController)
                {
                    right.gameObject.SetActive(false);
                }
                else
                {
                    right.gameObject.SetActive(false);
                    GetComponent<BoxCollider>().enabled = false;
                }
            }


        }
        //是服务器端
        else
        {
            // In 3D the server view keeps both images and moves them in opposite directions, left
            // by -offset and right by +offset. In 2D it hides the right image, since both carry
            // the same sprite.
            if (is3D)
            {
                left.GetComponent<RectTransform>().anchoredPosition = new Vector2(left.GetComponent<RectTransform>().anchoredPosition.x - offset, left.GetComponent<RectTransform>().anchoredPosition.y);
                right.GetComponent<RectTransform>().anchoredPosition = new Vector2(right.GetComponent<RectTransform>().anchoredPosition.x + offset, right.GetComponent<RectTransform>().anchoredPosition.y);
            }
            else//两侧相同的图片所以不移动
            {
                right.gameObject.SetActive(false);
            }
        }
    }

    /*同步另一边的被选中状态*/
    private void SyncIsSelcetToRight()
    {
        // Uses thisId as a child index, so the Finish-tagged container must hold its items in the
        // same order as this side.
        GameObject rightContent = GameObject.FindGameObjectWithTag("Finish");
        rightContent.transform.GetChild(thisId).GetComponent<LitiItemNew>().IsSelected = this.IsSelected;
    }
    /// <summary>
    /// Counts the selected items among the children of the Respawn-tagged object. Every child there
    /// needs a LitiItemNew component.
    /// </summary>
    private int GetSelectedItemCount()
    {
        int count = 0;
        Debug.Log(1);
        GameObject parent = GameObject.FindGameObjectWithTag("Respawn");
        Debug.Log(1);
        foreach (Transform t in parent.transform)
        {
            if (t.GetComponent<LitiItemNew>().IsSelected)
            {
                count++;
            }
        }
        Debug.Log(2);
        return count;
    }

    /// <summary>
    /// Deselecting always goes through. Selecting returns early when nine or more items are already
    /// selected, and then neither the sync nor the callback runs. With nine selected, clicking a
    /// tenth changes nothing, while clicking one of the nine clears it and reports false.
    /// </summary>
    public void OnClick()
    {
        if (isSelected)
        {
            /*取消被选状态*/
            IsSelected = false;
        }
        else
        {
            if (GetSelectedItemCount() >= 9)
            {
                return;
            }
            /*被选状态*/

            IsSelected = true;
        }
        SyncIsSelcetToRight();
        if (onClick != null)
        {
            onClick(level, thisId, isSelected);
        }
    }
    /// <summary>
    /// Drops the callback so it is not held after destruction.
    /// </summary>
    private void OnDestroy()
    {
        onClick = null;
    }

}
