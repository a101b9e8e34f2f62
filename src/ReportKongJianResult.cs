/*
 * Reads and writes the stored result of one game per patient and shows it in ResultText, and
 * registers itself with ReportManager on Start. Lookups by patient alone take the last matching
 * record. Lookups by patient and date need LastUpdate to match exactly. When nothing matches, a
 * new record stamped with the requested date, or with the current date, is returned but not saved.
 * SaveData targets the current patient on ReportManager's current date, and Print displays
 * whichever record GetData returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using HealthEntities;
using Sqo;

public class ReportKongJianResult : UnitySingleton<ReportKongJianResult>,ReportGameResult
{
    public Text ResultText;

    private void Start()
    {
        UnitySingleton<ReportManager>.Instance.RegisterGameResult(this);
    }

    public KongJianResult GetData(Patient patient)
    {
        if(patient == null)
	{
	    return null;
	}
        var date = UnitySingleton<ReportManager>.Instance.GetCurrentDate();
        Siaqodb db = DatabaseFactory.GetDB();
        // The last matching record in database order is treated as the most recent.
        var data = db.Cast<KongJianResult>().Where(r => r.OwnerPatient == patient).LastOrDefault();
        if (data == null)
        {
            data = new KongJianResult();
            data.OwnerPatient = patient;
            data.LastUpdate = date;
        }
        return data;
    }
    public KongJianResult GetData(Patient patient,System.DateTime dateTime)
    {
        if(patient == null)
	{
	    return null;
	}
        Siaqodb db = DatabaseFactory.GetDB();
        // Dates are compared with ==, so a value with a different time of day does not match.
        var data = db.Cast<KongJianResult>().Where(r => r.OwnerPatient == patient && r.LastUpdate == dateTime).FirstOrDefault();
        if (data == null)
        {
            data = new KongJianResult();
            data.OwnerPatient = patient;
            data.LastUpdate = dateTime;
        }
        return data;
    }

    public void SaveData(string score)
    {
        // A null CurrentPatient makes GetData return null, and nothing is saved.
        var data = GetData(UnitySingleton<PatientManager>.Instance.CurrentPatient,UnitySingleton<ReportManager>.Instance.GetCurrentDate());
        if(data == null)
	{
	    return;
	}
        data.Result = score;
        Siaqodb db = DatabaseFactory.GetDB();
        // The record is stored whether it was loaded or newly created in GetData.
        db.StoreObject(data);
    }

    public void Print(Patient patient)
    {
        var result = GetData(patient);
        SetResult(result);
    }

    private void SetResult(KongJianResult result)
    {
	if(result == null)
	{
	    return;
	}
        if (ResultText != null)
        {
            // An unset Result from a new, unsaved record is written to the text as is.
            ResultText.text = result.Result;
        }
    }

    public void Print(Patient patient,System.DateTime shortDate)
    {
        var result = GetData(patient,shortDate);
        SetResult(result);
    }

}
