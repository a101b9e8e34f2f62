/*
 * Reads and writes ShiJueResult records through the Siaqodb database and shows a record's Result
 * string in a UI text. Start registers the component with ReportManager as a ReportGameResult.
 * SaveData stores a score under the current patient and the current report date. Each Print
 * overload fetches either the patient's last record or the record for a given date, and passes it
 * to SetResult.
 */
using Sqo;
using HealthEntities;
using System;
using UnityEngine;
using System.Linq;
using System.Linq.Expressions;

public class ReportShiJueResult : UnitySingleton<ReportShiJueResult>,ReportGameResult
{
    public UnityEngine.UI.Text ResultText;
    void Start(){
        ReportManager.Instance.RegisterGameResult(this);
    }
    public ShiJueResult GetData(Patient patient)
    {
        if (patient == null)
            return null;
        DateTime currentDate =ReportManager.Instance.GetCurrentDate();
        Siaqodb siaqodb = DatabaseFactory.GetDB();
        ShiJueResult data = siaqodb.Cast<ShiJueResult> ().Where(r => r.OwnerPatient==patient).LastOrDefault();
        // When the patient has no record, a new unsaved one dated with the current report date is
        // returned, so callers get null only for a null patient.
        if (data == null) {
            data = new ShiJueResult ();
            data.OwnerPatient = patient;
            data.LastUpdate = currentDate;
        }
        return data;
    }
    public ShiJueResult GetData(Patient patient,DateTime dateTime)
    {
        if (patient == null)
            return null;
        Siaqodb siaqodb = DatabaseFactory.GetDB();
        // LastUpdate must equal dateTime exactly, so a save and a later Print only meet when both
        // are given the same DateTime value.
        ShiJueResult data = siaqodb.Cast<ShiJueResult> ().Where (r => r.OwnerPatient == patient && r.LastUpdate==dateTime ).FirstOrDefault ();
        if(data==null)
        {
            data = new ShiJueResult();
            data.OwnerPatient = patient;
            data.LastUpdate =dateTime;
        }
        return data;
    }
    public void SaveData(string score){
        ShiJueResult data=GetData(PatientManager.Instance.CurrentPatient,ReportManager.Instance.GetCurrentDate());
        if(data==null)
            return;
        data.Result=score;
        DatabaseFactory.GetDB().StoreObject(data);
    }
    public void Print(Patient patient)
    {
        ShiJueResult result = GetData (patient);
        SetResult (result);
    }
    private void SetResult(ShiJueResult result){
        // Null here means a null patient; the text also stays untouched when ResultText is
        // unassigned.
        if(result==null)
            return;
        if(this.ResultText!=null)
            this.ResultText.text=result.Result;
    }

    public void Print (Patient patient, DateTime shortDate)
    {
        ShiJueResult result=GetData(patient,shortDate);
        SetResult (result);
    }
}
