/*
 * Keeps near and far results for each patient and date in the database, shows them in NearText and
 * FarText, and registers itself with ReportManager on Start. GetData finds the patient's last
 * record, or the one whose LastUpdate equals a given date. When none exists, it builds an unsaved
 * record holding the patient and date. SaveData fills both results into the current patient's
 * record for ReportManager's current date and stores it. The Print overloads route a GetData
 * result to the two labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using HealthEntities;
using Sqo;

public class ReportLiTiResult : UnitySingleton<ReportLiTiResult>, ReportGameResult
{
    public Text NearText, FarText;

    private void Start()
    {
        UnitySingleton<ReportManager>.Instance.RegisterGameResult(this);
    }

    public LiTiResult GetData(Patient patient)
    {
        if(patient == null)
	{
	    return null;
	}
        var date = UnitySingleton<ReportManager>.Instance.GetCurrentDate();
        Siaqodb db = DatabaseFactory.GetDB();
        // Takes the last record the database yields for the patient and ignores the date.
        var data = db.Cast<LiTiResult>().Where(r => r.OwnerPatient == patient).LastOrDefault();
        if (data == null)
        {
            data = new LiTiResult();
            data.OwnerPatient = patient;
            data.LastUpdate = date;
        }
        return data;
    }
    public LiTiResult GetData(Patient patient,System.DateTime dateTime)
    {
        if(patient == null)
	{
	    return null;
	}
        Siaqodb db = DatabaseFactory.GetDB();
        // An exact DateTime match is needed, so only a record saved with the same value is found.
        var data = db.Cast<LiTiResult>().Where(r => r.OwnerPatient == patient && r.LastUpdate == dateTime).FirstOrDefault();
        if (data == null)
        {
            data = new LiTiResult();
            data.OwnerPatient = patient;
            data.LastUpdate = dateTime;
        }
        return data;
    }

    public void SaveData(string nearResult,string farResult)
    {
        // Saving the same date again looks up the record stored under that exact date before
        // writing.
        var data = GetData(UnitySingleton<PatientManager>.Instance.CurrentPatient,UnitySingleton<ReportManager>.Instance.GetCurrentDate());
        if(data == null)
	{
	    return;
	}
        // Both values are overwritten together, so passing null or an empty string clears one of
        // them.
        data.NearResult = nearResult;
        data.FarResult = farResult;
        Siaqodb db = DatabaseFactory.GetDB();
        db.StoreObject(data);
    }

    public void Print(Patient patient)
    {
        var result = GetData(patient);
        SetResult(result);
    }

    private void SetResult(LiTiResult result)
    {
	if(result == null)
	{
	    return;
	}
        // Each label is updated only if assigned, so one missing label does not stop the other.
        if (NearText != null)
        {
            NearText.text = result.NearResult;
        }
        if (FarText != null)
        {
            FarText.text = result.FarResult;
        }
    }

    public void Print(Patient patient,System.DateTime shortDate)
    {
        var result = GetData(patient,shortDate);
        SetResult(result);
    }

}
