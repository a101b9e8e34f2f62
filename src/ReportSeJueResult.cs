/*
 * Stores one answer result and its description per patient and exam date, and shows the
 * description in a report panel. Registration, lookups and saving follow the same scheme as
 * ReportRongHeResult: ReportManager's current exam date keys saved records, and lookups that find
 * nothing give an unsaved blank record.
 */
using UnityEngine;
using UnityEngine.UI;
using HealthEntities;
using Sqo;
using System.Linq.Expressions;
using System;
public class ReportSeJueResult : UnitySingleton<ReportSeJueResult>, ReportGameResult
{
    public GameObject Panel;
    public Text ResultText;
    void Start()
    {
        ReportManager.Instance.RegisterGameResult(this);
    }
    public SeJueResult GetData(Patient patient)
    {
        if (patient == null)
            return null;
        // Only the blank record gets this date; a found record is the last the query yields for
        // the patient.
        DateTime date = ReportManager.Instance.GetCurrentDate();
        var siaqodb = DatabaseFactory.GetDB();
        var data = siaqodb.Cast<SeJueResult>()
            .Where<SeJueResult>(o => o.OwnerPatient == patient)
            .LastOrDefault();
        if (data == null)
        {
            data = new SeJueResult();
            data.OwnerPatient = patient;
            data.LastUpdate = date;
        }
        return data;
    }
    public SeJueResult GetData(Patient patient, DateTime dateTime)
    {
        if (patient == null)
            return null;
        var siaqodb = DatabaseFactory.GetDB();
        var data = siaqodb.Cast<SeJueResult>()
            .Where<SeJueResult>(o => o.OwnerPatient == patient && o.LastUpdate == dateTime)
            .FirstOrDefault();
        if (data == null)
        {
            data = new SeJueResult();
            data.OwnerPatient = patient;
            data.LastUpdate = dateTime;
        }
        return data;
    }
    public void SaveData(string answerResult, string answerDescribe)
    {
        var result = GetData(PatientManager.Instance.CurrentPatient, ReportManager.Instance.GetCurrentDate());
        // A null current patient leaves nothing saved.
        if (result == null)
            return;
        result.AnswerResult = answerResult;
        result.AnswerDescribe = answerDescribe;
        var siaqodb = DatabaseFactory.GetDB();
        siaqodb.StoreObject(result);
    }
    public void Print(Patient patient)
    {
        SeJueResult result = GetData(patient);
        SetResult(result);
    }
    void SetResult(SeJueResult result)
    {
        // The panel is visible only when a description exists, so a blank record with no
        // description hides it; SetActive is called only when the state changes.
        if (Panel != null)
        {
            if (result == null || string.IsNullOrEmpty(result.AnswerDescribe))
            {
                if (Panel.activeSelf)
                    Panel.SetActive(false);
            }
            else
            {
                if (!Panel.activeSelf)
                    Panel.SetActive(true);
            }
        }
        if (ResultText != null)
        {
            // With no result the text keeps whatever the previous print left, while an empty
            // description clears it.
            if (result != null)
            {
                ResultText.text = result.AnswerDescribe;
            }
        }
    }
    public void Print(Patient patient, System.DateTime shortDate)
    {
        SeJueResult result = GetData(patient, shortDate);
        SetResult(result);
    }
}
