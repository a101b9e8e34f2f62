/*
 * Shows one sprite in two images, shifts it sideways by half the given offset, and reports clicks
 * back to whoever set it up. Ini picks the shift from isFar and from which side the item sits on,
 * found by its grandparent's name, but only for correct items; incorrect ones keep both images
 * where they are. OnClick passes level, plus 1 for correct or 0 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class LitiItem : MonoBehaviour
{
    public Image left;
    public Image right;
    private int level;
    private int targetId;
    private bool isFar;
    private bool correct;
    private System.Action<int, int> onClick;
    /// <summary>
    /// Multiplies offset in Ini, so an offset of 20 moves the image by 10.
    /// </summary>
    private float scale = 0.5f;//进行缩放

    public void Ini(Sprite sprite, int level, int targetId, bool isFar, bool correct, float offset,System.Action<int, int> onClick)
    {
        left.sprite = sprite;
        right.sprite = sprite;
        this.level = level;
        this.targetId = targetId;

        this.isFar = isFar;
        this.correct = correct;
        this.onClick = onClick;

        offset *= scale;
        // True when the grandparent is named Left_contorl; any other name counts as the other
        // side.
        bool IsLeftController = gameObject.transform.parent.parent.gameObject.name == "Left_contorl";

        // For correct items the right image is hidden and the left one is moved. When far, the
        // Left_contorl side moves by -offset and the other side by +offset; when near, the signs
        // swap.
        if (correct)
        {
            //0 在近处 1 在远处
            if (isFar == true)
            {
                //B近A第一
                if (IsLeftController)
                {
                    right.gameObject.SetActive(false);
                    left.GetComponent<RectTransform>().anchoredPosition = new Vector2(left.GetComponent<RectTransform>().anchoredPosition.x - offset, left.GetComponent<RectTransform>().anchoredPosition.y);
                }
                //A近B第一
                else
                {
                    right.gameObject.SetActive(false);
                    left.GetComponent<RectTransform>().anchoredPosition = new Vector2(left.GetComponent<RectTransform>().anchoredPosition.x + offset, left.GetComponent<RectTransform>().anchoredPosition.y);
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
                }
            }
        }
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(level, correct ? 1 : 0);
        }
    }
    /// <summary>
    /// Turning off the BoxCollider stops this item from receiving clicks.
    /// </summary>
    public void DisableBtn()
    {
        GetComponent<BoxCollider>().enabled = false;
    }
    /// <summary>
    /// Drops the callback so it is not held after destruction.
    /// </summary>
    private void OnDestroy()
    {
        onClick = null;
    }

}
