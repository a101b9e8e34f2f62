/*
 * Stores four text results per patient and exam date and writes them to four report Text fields.
 * It registers with ReportManager in Start so previews call its Print. SaveData keys the record to
 * PatientManager's current patient and ReportManager's current exam date, the same date later
 * previews match exactly. Both lookups return an unsaved blank record when nothing matches.
 */
using UnityEngine;
using UnityEngine.UI;
using HealthEntities;
using Sqo;
using System;
using System.Linq.Expressions;
public class ReportRongHeResult : UnitySingleton<ReportRongHeResult>,ReportGameResult
{

    public Text FarFenKaiText;
    public Text FarFuCouText;
    public Text NearFenKaiText;
    public Text NearFuCouText;

    void Start()
    {
        ReportManager.Instance.RegisterGameResult(this);
    }
    public RongHeResult GetData(Patient patient)
    {
        if (patient == null)
            return null;
        // The date is used only for the blank record returned when the patient has no saved
        // result; a found record is the last one the query yields, whatever its date.
        DateTime date = ReportManager.Instance.GetCurrentDate();
        var siaqodb = DatabaseFactory.GetDB();
        var data = siaqodb.Cast<RongHeResult>()
            .Where<RongHeResult>(o => o.OwnerPatient == patient)
            .LastOrDefault();
        if (data == null)
        {
            data = new RongHeResult();
            data.OwnerPatient = patient;
            data.LastUpdate = date;
        }
        return data;
    }
    public RongHeResult GetData(Patient patient,DateTime dateTime)
    {
        if (patient == null)
            return null;
        var siaqodb = DatabaseFactory.GetDB();
        var data = siaqodb.Cast<RongHeResult>()
            .Where<RongHeResult>(o => o.OwnerPatient == patient && o.LastUpdate == dateTime)
            .FirstOrDefault();
        // The blank record is not stored here; only SaveData persists it.
        if (data == null)
        {
            data = new RongHeResult();
            data.OwnerPatient = patient;
            data.LastUpdate = dateTime;
        }
        return data;
    }
    public void SaveData(string farFenKai, string farFuCou, string nearFenKai, string nearFuCou)
    {

        var result = GetData(PatientManager.Instance.CurrentPatient,ReportManager.Instance.GetCurrentDate());
        // Nothing is saved when no current patient is set, since GetData then returns null.
        if (result == null)
            return;
        result.FarFenKai = farFenKai;
        result.FarFuCou = farFuCou;
        result.NearFenKai = nearFenKai;
        result.NearFuCou = nearFuCou;
        var siaqodb = DatabaseFactory.GetDB();
        siaqodb.StoreObject(result);
    }

    public void Print(Patient patient)
    {
        RongHeResult result = GetData(patient);
        SetResult(result);
    }
    void SetResult(RongHeResult result)
    {
        if (result == null)
            return;
        // Each Text is optional, so a layout can omit any of the four values.
        if (FarFenKaiText != null)
            FarFenKaiText.text = result.FarFenKai;
        if (FarFuCouText != null)
            FarFuCouText.text = result.FarFuCou;
        if (NearFenKaiText != null)
            NearFenKaiText.text = result.NearFenKai;
        if (NearFuCouText != null)
            NearFuCouText.text = result.NearFuCou;
    }
    public void Print(Patient patient, System.DateTime shortDate)
    {
        RongHeResult result = GetData(patient, shortDate);
        SetResult(result);
    }
}
