/*
 * Loads, saves and displays a stored score per patient, and registers itself with ReportManager on
 * Start. Each GetData returns either the newest record for a patient or the record whose
 * LastUpdate equals a given date. If there is no match, it returns a new unsaved record for that
 * patient and date with Result unset. SaveData writes a score into the current patient's record
 * for ReportManager's current date and stores it. The Print overloads pass a GetData result into
 * ResultText.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using HealthEntities;
using Sqo;

public class ReportJingXiResult : UnitySingleton<ReportJingXiResult>,ReportGameResult
{
    public Text ResultText;

    private void Start()
    {
        UnitySingleton<ReportManager>.Instance.RegisterGameResult(this);
    }

    public JingXiResult GetData(Patient patient)
    {
        if(patient == null)
	{
	    return null;
	}
        var date = UnitySingleton<ReportManager>.Instance.GetCurrentDate();
        // The last match in the order the database returns records is taken as the latest one.
        var data = DatabaseFactory.GetDB().Cast<JingXiResult>().Where(r => r.OwnerPatient == patient).LastOrDefault();
        if (data == null)
        {
            data = new JingXiResult();
            data.OwnerPatient = patient;
            data.LastUpdate = date;
        }
        return data;
    }
    public JingXiResult GetData(Patient patient,System.DateTime dateTime)
    {
        if(patient == null)
	{
	    return null;
	}
        Siaqodb db = DatabaseFactory.GetDB();
        // LastUpdate must equal dateTime exactly, including any time part, or a new record is
        // built.
        var data = db.Cast<JingXiResult>().Where(r => r.OwnerPatient == patient && r.LastUpdate == dateTime).FirstOrDefault();
        if (data == null)
        {
            data = new JingXiResult();
            data.OwnerPatient = patient;
            data.LastUpdate = dateTime;
        }
        return data;
    }

    public void SaveData(string score)
    {
        var data = GetData(UnitySingleton<PatientManager>.Instance.CurrentPatient,UnitySingleton<ReportManager>.Instance.GetCurrentDate());
        if(data == null)
	{
	    return;
	}
        data.Result = score;
        Siaqodb db = DatabaseFactory.GetDB();
        // The stored object is either the fetched record or the new one built by GetData.
        db.StoreObject(data);
    }

    public void Print(Patient patient)
    {
        var result = GetData(patient);
        SetResult(result);
    }

    private void SetResult(JingXiResult result)
    {
	if(result == null)
	{
	    return;
	}
        if (ResultText != null)
        {
            // The text is only written when ResultText is assigned, and a null record leaves it
            // unchanged.
            ResultText.text = result.Result;
        }
    }

    public void Print(Patient patient,System.DateTime shortDate)
    {
        var result = GetData(patient,shortDate);
        SetResult(result);
    }

}
