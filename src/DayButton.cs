using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 日历上的一天。它的 Button 点击时调用 DataManager.YesBtn，此时它就是选中的物体。
/// </summary>
public class DayButton : MonoBehaviour
{
    /// <summary>
    /// 显示日期数字的文本（不设置时用子物体上的 Text）
    /// </summary>
    public Text DayText;

    private int number;

    /// <summary>
    /// 这一格是当月的几号
    /// </summary>
    public int CurrentNumber()
    {
        return number;
    }

    public void SetNumber(int dayNumber)
    {
        number = dayNumber;
        if (DayText == null)
        {
            DayText = GetComponentInChildren<Text>(true);
        }
        if (DayText != null)
        {
            DayText.text = dayNumber.ToString();
        }
    }
}
