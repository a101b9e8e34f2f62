/*
 * Collects a patient's report for preview and keeps each patient's list of exam dates in the
 * database. Result components register here, and a preview fills the patient's base fields, asks
 * every registered result to print for one exam date, then hands that date to ReportPrintManager.
 * AddDateTimeToHistory fixes the exam date that GetCurrentDate returns, so results saved during an
 * exam and the ReportHistory entry share one timestamp, which later previews match exactly.
 * CurrentPatient is set by PrintPatientInfo and is separate from PatientManager's current patient
 * used when storing history.
 */
using UnityEngine;
using HealthEntities;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Sqo;
using System.Linq.Expressions;
public class ReportManager : UnitySingleton<ReportManager> {

    public Text Name;
    public Text Gender;
    public Text Birthday;
    public Text PhoneNumber;
    public Text DoctorName;
    public Text RightEyeLuoYan;
    public Text RightEyeJiuZheng;
    public Text RightEyeQiuJing;
    public Text RightEyeZhuJing;
    public Text RightEyeZhouXiang;
    public Text LeftEyeLuoYan;
    public Text LeftEyeJiuZheng;
    public Text LeftEyeQiuJing;
    public Text LeftEyeZhuJing;
    public Text LeftEyeZhouXiang;
    public Text XunLianCount;
    /// <summary>
    /// Exam date set by AddDateTimeToHistory; while null, GetCurrentDate falls back to the clock.
    /// </summary>
    DateTime? currentJianChaDateTime;
    /// <summary>
    /// Game state paths passed to GameStateHelper.ChangeGameState: the history list, its print
    /// view, and the user info screen.
    /// </summary>
    public string PrintPatientInfoState = "/App/ReportPrint/ReportHistory";
    public string ViewPatientInfoState = "/App/ReportPrint/ReportHistory/PrintView";
    public string UserInfoState = "/App/ReportPrint/UserInfo";
    /// <summary>
    /// Filled by result components in their Start; a component registered twice prints twice, and
    /// Remove drops one entry.
    /// </summary>
    List<ReportGameResult> reportGameResults = new List<ReportGameResult>();
    /// <summary>
    /// 当前查看的病人报告历史
    /// </summary>
    public Patient CurrentPatient { get; private set; }
    public void RegisterGameResult(ReportGameResult gameResult)
    {
        reportGameResults.Add(gameResult);
    }
    public void UnRegisterGameResult(ReportGameResult gameResult)
    {
        reportGameResults.Remove(gameResult);
    }
    public void PrintPatientInfo(Patient patient)
    {
        if (patient == null)
            return;
        CurrentPatient = patient;
        GameStateHelper.ChangeGameState(PrintPatientInfoState);
    }
    /// <summary>
    /// 直接预览
    /// </summary>
    /// <param name="patient"></param>
    public void ScreenshotPreview(Patient patient)
    {
        SetPatientBaseInfo(patient);
        // Uses the patient's last history entry; with no history each result gets Print(patient)
        // without a date, and the print manager receives null.
        DateTime? lastShortDate = GetLastPatientReportHistory(patient);
        foreach (var item in reportGameResults)
        {
            if (lastShortDate.HasValue)
                item.Print(patient, lastShortDate.Value);
            else
                item.Print(patient);
        }
        ReportPrintManager.Instance.ScreenshotPreview(lastShortDate);
    }
    /// <summary>
    /// Every Text field must be assigned, as none is null-checked here; the training count comes
    /// from PatientXunLianManager.
    /// </summary>
    void SetPatientBaseInfo(Patient patient)
    {
        Name.text = patient.Name;
        Gender.text = patient.Gender;
        Birthday.text = patient.Birthday;
        PhoneNumber.text = patient.PhoneNumber;
        DoctorName.text = patient.DoctorName;
        RightEyeLuoYan.text = patient.RightEyeLuoYan;
        RightEyeJiuZheng.text = patient.RightEyeJiuZheng;
        RightEyeQiuJing.text = patient.RightEyeQiuJing;
        RightEyeZhuJing.text = patient.RightEyeZhuJing;
        RightEyeZhouXiang.text = patient.RightEyeZhouXiang;
        LeftEyeLuoYan.text = patient.LeftEyeLuoYan;
        LeftEyeJiuZheng.text = patient.LeftEyeJiuZheng;
        LeftEyeQiuJing.text = patient.LeftEyeQiuJing;
        LeftEyeZhuJing.text = patient.LeftEyeZhuJing;
        LeftEyeZhouXiang.text = patient.LeftEyeZhouXiang;
        XunLianCount.text = PatientXunLianManager.Instance.XunLianCount(patient).ToString();

    }
    public void ScreenshotPreview(DateTime shortDate)
    {
        // Needs CurrentPatient from PrintPatientInfo; without it nothing is shown and the state
        // stays unchanged.
        if (CurrentPatient == null)
            return;
        SetPatientBaseInfo(CurrentPatient);
        foreach (var item in reportGameResults)
        {
            item.Print(CurrentPatient, shortDate);
        }
        ReportPrintManager.Instance.ScreenshotPreview(shortDate);
        GameStateHelper.ChangeGameState(ViewPatientInfoState);
    }
    public void UserInfoChaXun(Patient patient)
    {
        if (patient == null)
            return;
        // The state switches before the preview is filled, because the patient overload of
        // ScreenshotPreview leaves the state alone.
        GameStateHelper.ChangeGameState(UserInfoState);
        ScreenshotPreview(patient);
    }
    /// <summary>
    /// 添加日期到检查历史
    /// </summary>
    /// <param name="dateTime"></param>
    public void AddDateTimeToHistory(DateTime? dateTime=null)
    {
        // Cleared first so that, with no argument, GetCurrentDate reads the clock instead of
        // returning the previous exam's timestamp.
        currentJianChaDateTime = null;
        if (!dateTime.HasValue)
            dateTime = GetCurrentDate();
        currentJianChaDateTime = dateTime;
        var siaqodb = DatabaseFactory.GetDB();
        //当前检查是否已经添加过
        var reportHistory= siaqodb.Cast<ReportHistory>()
            .Where<ReportHistory>(r => r.LastUpdate == dateTime)
            .FirstOrDefault();
        // The lookup matches on the timestamp alone; when an entry with it exists nothing is
        // stored, so repeated calls for one date add a single entry.
        if (reportHistory != null)
            return;
        reportHistory = new ReportHistory();
        // Owner is PatientManager's current patient, not this class's CurrentPatient.
        reportHistory.OwnerPatient = PatientManager.Instance.CurrentPatient;
        reportHistory.LastUpdate = dateTime.Value;
        siaqodb.StoreObject(reportHistory);
    }
    /// <summary>
    /// 获取当前的检查时间
    /// </summary>
    /// <returns></returns>
    public DateTime GetCurrentDate()
    {
        // Returns the fixed exam date when set, so every save during one exam uses the same key;
        // otherwise each call reads the clock anew.
        if (currentJianChaDateTime != null)
            return currentJianChaDateTime.Value;
        return DateTime.Now;
    }
    /// <summary>
    /// 查看检查历史
    /// </summary>
    /// <returns></returns>
    public int CurrentPatientReportHistoryCount()
    {
        if (CurrentPatient == null)
            return 0;
        var siaqodb = DatabaseFactory.GetDB();
        return siaqodb.Cast<ReportHistory>()
            .Where<ReportHistory>(r => r.OwnerPatient == CurrentPatient)
            .Count();
    }
    public ISqoQuery<ReportHistory> GetCurrentPatientReportHistory(int skip=0,int prePageCount=10)
    {
        // Returns null rather than an empty query when no patient is selected, so callers must
        // check. Example: page 3 at 10 per page passes skip 20 and takes at most 10 entries.
        if (CurrentPatient == null)
            return null;
        var siaqodb = DatabaseFactory.GetDB();
        return siaqodb.Cast<ReportHistory>()
            .Where<ReportHistory>(r => r.OwnerPatient == CurrentPatient)
            .Skip(skip)
            .Take(prePageCount);
    }
    /// <summary>
    /// 获取病人最后更新日期
    /// </summary>
    /// <param name="patient"></param>
    /// <returns></returns>
    public DateTime? GetLastPatientReportHistory(Patient patient)
    {
        if (patient == null)
            return null;
        var siaqodb = DatabaseFactory.GetDB();
        var reportHistory = siaqodb.Cast<ReportHistory>()
            .Where<ReportHistory>(r => r.OwnerPatient == patient)
            .LastOrDefault();
        // The last entry the query yields for the patient supplies the date; a patient with no
        // entries gives null.
        if (reportHistory == null)
            return null;
        return reportHistory.LastUpdate;
    }
}
