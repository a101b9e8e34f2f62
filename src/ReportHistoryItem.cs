/*
 * Represents one entry in the report history list: assigning CurrentReportHistory shows its
 * LastUpdate as text, and Print asks ReportManager for a screenshot preview of that time.
 */
using HealthEntities;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 历史报告的条目单位
/// </summary>
public class ReportHistoryItem : MonoBehaviour
{
    /// <summary>
    /// 最后更新时间
    /// </summary>
    public Text LastUpdateText;

    private ReportHistory currentReportHistory;

    /// <summary>
    /// 当前报告历史
    /// </summary>
    public ReportHistory CurrentReportHistory
    {
        get
        {
            return currentReportHistory;
        }
        set
        {
            currentReportHistory = value;
            // A null value or a missing label leaves the previous text in place.
            if (currentReportHistory != null && LastUpdateText != null)
            {
                LastUpdateText.text = DateTimeHelper.ToDateString(currentReportHistory.LastUpdate);
            }
        }
    }

    public void Print()
    {
        if (CurrentReportHistory == null)
        {
            return;
        }
        // Only the timestamp is passed on to ReportManager.
        UnitySingleton<ReportManager>.Instance.ScreenshotPreview(CurrentReportHistory.LastUpdate);
    }
}
