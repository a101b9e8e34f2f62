/*
 * Sets up one toggleable cell of a comparison panel. It joins a ToggleGroup, and SetImage applies
 * a sprite, then a rotation with a matching direction label, then an alpha factor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 配镜对比子组件
/// </summary>
public class ContrastChildInfo : MonoBehaviour
{
    public Image image;
    public Toggle toggle;
    public Text fangxaing;

    public void SetToggleGroup(ToggleGroup toggleGroup)
    {
        toggle.group = toggleGroup;
    }

    public void SetImage(Sprite sprite, int angle, float a)
    {
        SetImageSprite(sprite);
        SetImageRotation(angle);
        SetImageColor(a);
    }

    /// <summary>
    /// 设置图片素材
    /// </summary>
    /// <param name="sprite"></param>
    public void SetImageSprite(Sprite sprite)
    {
        image.sprite = sprite;
    }

    /// <summary>
    /// 设置图片旋转角度 小于0 右 等于0 上 大于0 左
    /// </summary>
    /// <param name="angle"></param>
    public void SetImageRotation(int angle)
    {
        // The label follows only the sign: negative is right, zero is up, positive is left. Rotate
        // adds to the current rotation, so two calls with 90 turn the image 180 degrees.
        if (angle < 0)
        {
            fangxaing.text = "右";
        }
        else if (angle == 0)
        {
            fangxaing.text = "上";
        }
        else
        {
            fangxaing.text = "左";
        }
        image.transform.Rotate(new Vector3(0, 0, angle));
    }
    /// <summary>
    /// 设置图片颜色
    /// </summary>
    /// <param name="a"></param>
    public void SetImageColor(float a)
    {
        // Multiplies the current alpha rather than setting it, so factors compound: 0.5 applied
        // twice leaves a quarter of the original alpha.
        image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a * a);
    }

    public void ShowText(bool isshow)
    {
        fangxaing.gameObject.SetActive(isshow);
    }
}
