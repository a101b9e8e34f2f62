/*
 * Checks whether the draggable pieces under it have been dropped into one straight row
 * (Horizontal) or column (Vertical). Start links every child piece back to this group. After a
 * drop, Check(controller) tests the dropped piece against each other piece. Two pieces count as
 * joined when their cross-axis positions agree within a tolerance and their centres are half their
 * summed sizes apart, so their edges meet. A join plays the right sound through ShouYanManager,
 * and a full line, checked pair by pair after sorting, advances ShouYanManager to the next level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class ShouYanDragGroup : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        Vertical,
    }


    public Direction direction;
    /// <summary>
    /// The tolerance for both axes in Horizontal mode, and for the cross axis in Vertical mode.
    /// </summary>
    public float HorizontalMistake = 3;
    /// <summary>
    /// Used only for the spacing along the column in Vertical mode.
    /// </summary>
    public float VerticalMistake = 3;

    protected ShouYanDragController[] controllers;

    void Start()
    {
        controllers = GetComponentsInChildren<ShouYanDragController>();

        foreach (ShouYanDragController controller in controllers)
        {
            controller.Group = this;
        }
    }

    public void Check(ShouYanDragController controller)
    {
        bool passAll = false;

        // The first other piece that joins the dropped one is enough; the remaining pieces are not
        // tested.
        foreach (ShouYanDragController other in controllers)
        {
            if (other == controller)
            {
                continue;
            }

            if (Check(controller, other))
            {
                passAll = true;
                break;
            }
        }

        if (passAll)
        {
            // Plays on each successful join, even when the whole line is not yet complete.
            UnitySingleton<ShouYanManager>.Instance.CheckRight();

            // 等于2的时候
            if (controllers.Length == 2)
            {
                // With two pieces, one join is the whole line, so the level ends without sorting.
                NextLevel();
            }
            else
            {
                // With more pieces, every neighbouring pair must join before the level ends.
                CheckAll();
            }
        }
    }

    // 判断是否一致，交换组元素位置，安直线方向判断，左右或上下
    public bool Check(ShouYanDragController src, ShouYanDragController dst)
    {
        // Both tests must pass; && skips CheckVertical and its logging when the cross-axis test
        // fails.
        bool passAll = false;

        // Horizontal横向时，先判断Y轴对应位置，再判断X轴是否是顺序的
        // Vertical时，和横向判断逻辑是一样的，但X轴和Y轴交互了
        if (CheckHorizontal(src, dst) && CheckVertical(src, dst))
        {
            Debug.Log(string.Format("ShouYanDragGroup Check Right:{0} / {1}", src.name, dst.name));
            passAll = true;
        }

        return passAll;
    }

    public void CheckAll()
    {
        // Sorting by position along the line makes neighbours in the list neighbours on screen.
        List<ShouYanDragController> dragControllers = SortDragController();

        // 逐个检测是否连续了
        for (int index = 0; index < dragControllers.Count - 1; index++)
        {
            ShouYanDragController src = dragControllers.ElementAt(index);
            ShouYanDragController dst = dragControllers.ElementAt(index + 1);

            // Any gap or misalignment between neighbours stops the check without advancing.
            if (!Check(src, dst))
            {
                return;
            }
        }

        // 全部判断了
        NextLevel();
    }

    public List<ShouYanDragController> SortDragController()
    {
        List<ShouYanDragController> dragControllers = new List<ShouYanDragController>(controllers);

        if (direction == Direction.Horizontal)
        {
            // OrderBy sorts in ascending order and keeps hierarchy order for equal positions.
            dragControllers = dragControllers.OrderBy(controller => controller.transform.localPosition.x).ToList();
        }
        else if (direction == Direction.Vertical)
        {
            dragControllers = dragControllers.OrderBy(controller => controller.transform.localPosition.y).ToList();
        }

        return dragControllers;
    }

    // 先判断Y轴对应位置
    public bool CheckHorizontal(ShouYanDragController src, ShouYanDragController dst)
    {
        bool passHorizontal = false;

        if (direction == Direction.Horizontal)
        {
            // In Horizontal mode, dst's y must lie within src's y ± HorizontalMistake; src at 10
            // with tolerance 3 accepts 7 to 13.
            float downMistake = src.transform.localPosition.y - HorizontalMistake;
            float upMistake = src.transform.localPosition.y + HorizontalMistake;

            if (downMistake <= dst.transform.localPosition.y &&
                dst.transform.localPosition.y <= upMistake)
            {
                passHorizontal = true;
            }

            Debug.Log(string.Format("ShouYanDragGroup CheckHorizontal Horizontal:{0} / {1} / {2} / {3}", downMistake, upMistake, dst.transform.localPosition.y, passHorizontal));
        }
        else if (direction == Direction.Vertical)
        {
            // Vertical mode compares x instead, still using HorizontalMistake.
            float leftMistake = src.transform.localPosition.x - HorizontalMistake;
            float rightMistake = src.transform.localPosition.x + HorizontalMistake;

            if (leftMistake <= dst.transform.localPosition.x &&
                dst.transform.localPosition.x <= rightMistake)
            {
                passHorizontal = true;
            }

            Debug.Log(string.Format("ShouYanDragGroup CheckHorizontal Vertical:{0} / {1} / {2} / {3}", leftMistake, rightMistake, dst.transform.localPosition.x, passHorizontal));
        }

        return passHorizontal;
    }

    // 再判断X轴是否是顺序的
    public bool CheckVertical(ShouYanDragController src, ShouYanDragController dst)
    {
        // Sizes come from RectTransform, so a piece without one fails the check.
        RectTransform srcRectTransform = src.transform as RectTransform;
        RectTransform dstRectTransform = dst.transform as RectTransform;
        if (srcRectTransform == null || dstRectTransform == null)
        {
            Debug.LogWarning("ShouYanDragGroup CheckVertical Error: Can't Change RectTransform");
            return false;
        }

        Debug.Log(string.Format("ShouYanDragGroup CheckVertical:{0} / {1}", srcRectTransform.localPosition, dstRectTransform.localPosition));

        bool passVertical = false;
        if (direction == Direction.Horizontal)
        {
            float distance = Mathf.Abs(srcRectTransform.localPosition.x - dstRectTransform.localPosition.x);
            // Example: two pieces 100 wide at scale 1 give a width of 100. With tolerance 3,
            // centres 97 to 103 apart pass, so x 0 and 101 join, while 0 and 90 overlap and fail.
            float width = (srcRectTransform.sizeDelta.x * srcRectTransform.localScale.x + dstRectTransform.sizeDelta.x * dstRectTransform.localScale.x) / 2f;
            float leftMistake = width - HorizontalMistake;
            float rightMistake = width + HorizontalMistake;

            if (leftMistake <= distance && distance <= rightMistake)
            {
                passVertical = true;
            }

            Debug.Log(string.Format("ShouYanDragGroup CheckVertical Horizontal:{0} / {1} / {2} / {3}", leftMistake, rightMistake, distance, passVertical));
        }
        else if (direction == Direction.Vertical)
        {
            // The same test on y, using heights and VerticalMistake.
            float distance = Mathf.Abs(srcRectTransform.localPosition.y - dstRectTransform.localPosition.y);
            float height = (srcRectTransform.sizeDelta.y * srcRectTransform.localScale.y + dstRectTransform.sizeDelta.y * dstRectTransform.localScale.y) / 2f;
            float leftMistake = height - VerticalMistake;
            float rightMistake = height + VerticalMistake;

            if (leftMistake <= distance && distance <= rightMistake)
            {
                passVertical = true;
            }

            Debug.Log(string.Format("ShouYanDragGroup CheckVertical Vertical:{0} / {1} / {2} / {3}", leftMistake, rightMistake, distance, passVertical));
        }

        return passVertical;
    }

    // 下一关
    public void NextLevel()
    {
        Debug.Log("ShouYanDragGroup NextLevel");
        // Hands the level change to ShouYanManager, which also adds a point.
        UnitySingleton<ShouYanManager>.Instance.NextLevel();
    }
}
