/*
 * Lays out one month on a fixed set of child day buttons. Awake caches the buttons and starts at
 * today's month, and OnEnable and each month step call Refresh. Refresh shows only the cells that
 * fall inside the month and numbers them. ReturnDate formats the current year and month with
 * whatever day number the caller passes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 日期选择用的月历：一个月的日期按钮（6 行 × 7 列，星期日在前），上一月/下一月翻页。
/// 日期按钮是子物体上的 DayButton，按顺序使用，不属于本月的格子隐藏。
/// </summary>
public class Calendar : MonoBehaviour
{
    /// <summary>
    /// 显示 "yyyy年M月"
    /// </summary>
    public Text MonthText;
    public Button PrevMonthButton;
    public Button NextMonthButton;

    /// <summary>
    /// Collected once in Awake, inactive children included, so buttons hidden by Refresh are reused
    /// later. Their order is the cell order.
    /// </summary>
    private DayButton[] dayButtons;
    private int year;
    private int month;

    void Awake()
    {
        dayButtons = GetComponentsInChildren<DayButton>(true);
        year = DateTime.Today.Year;
        month = DateTime.Today.Month;
        if (PrevMonthButton != null)
        {
            PrevMonthButton.onClick.AddListener(PrevMonth);
        }
        if (NextMonthButton != null)
        {
            NextMonthButton.onClick.AddListener(NextMonth);
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    public void PrevMonth()
    {
        // Stepping from day 1 lets AddMonths roll the year, e.g. January 2024 goes back to
        // December 2023.
        SetMonth(new DateTime(year, month, 1).AddMonths(-1));
    }

    public void NextMonth()
    {
        SetMonth(new DateTime(year, month, 1).AddMonths(1));
    }

    void SetMonth(DateTime date)
    {
        year = date.Year;
        month = date.Month;
        Refresh();
    }

    /// <summary>
    /// 按当前年月重排日期按钮
    /// </summary>
    public void Refresh()
    {
        if (MonthText != null)
        {
            MonthText.text = string.Format("{0}年{1}月", year, month);
        }
        // DayOfWeek counts Sunday as 0, so day 1 lands at button index offset. March 2024 starts
        // on a Friday, so offset is 5 and button 5 shows 1.
        int offset = (int)new DateTime(year, month, 1).DayOfWeek;
        int days = DateTime.DaysInMonth(year, month);
        for (int i = 0; i < dayButtons.Length; i++)
        {
            int day = i - offset + 1;
            bool inMonth = day >= 1 && day <= days;
            dayButtons[i].gameObject.SetActive(inMonth);
            if (inMonth)
            {
                dayButtons[i].SetNumber(day);
            }
        }
    }

    /// <summary>
    /// 当前月的第 dayNumber 天，如 "2024年3月5日"
    /// </summary>
    public string ReturnDate(int dayNumber)
    {
        return string.Format("{0}年{1}月{2}日", year, month, dayNumber);
    }
}
