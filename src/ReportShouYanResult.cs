/*
 * Keeps ShouYanResult records in the Siaqodb database and displays one record's Result in a UI
 * text. Start registers the component with ReportManager. SaveData writes a score for the current
 * patient under the current report date. Print either takes the patient's last record or the
 * record whose LastUpdate equals a given date, and SetResult copies its Result into ResultText
 * when both exist.
 */
using Sqo;
using HealthEntities;
using System;
using UnityEngine;
using System.Linq;
using System.Linq.Expressions;



 public class ReportShouYanResult : UnitySingleton<ReportShouYanResult>,ReportGameResult
 {
     public UnityEngine.UI.Text ResultText;
     void Start(){
         ReportManager.Instance.RegisterGameResult(this);
     }
     public ShouYanResult GetData(Patient patient)
     {
     if (patient == null)
             return null;
         DateTime currentDate =ReportManager.Instance.GetCurrentDate();
         Siaqodb siaqodb = DatabaseFactory.GetDB();
         // LastOrDefault takes the final match in the order the query yields it, not the match
         // with the latest LastUpdate.
         ShouYanResult data = siaqodb.Cast<ShouYanResult> ().Where(r => r.OwnerPatient==patient).LastOrDefault();
         if (data == null) {
             data = new ShouYanResult ();
             data.OwnerPatient = patient;
             data.LastUpdate = currentDate;
         }
         return data;
     }
     public HealthEntities.ShouYanResult GetData(HealthEntities.Patient patient,DateTime dateTime)
     {
		
		if (patient == null)
             return null;
         Siaqodb siaqodb = DatabaseFactory.GetDB();
         // The match is on the exact DateTime, including its time part; a miss returns a new
         // unsaved record carrying this dateTime.
         HealthEntities.ShouYanResult data = siaqodb.Cast<HealthEntities.ShouYanResult> ().Where (r => r.OwnerPatient == patient && r.LastUpdate==dateTime ).FirstOrDefault ();
         if(data==null)
         {
			data = new HealthEntities.ShouYanResult();
             data.OwnerPatient = patient;
             data.LastUpdate =dateTime;
         }
         return data;
     }
     public void SaveData(string score){
         // Null comes back only when no current patient is set. Otherwise, if no record exists for
         // this date, the record built by GetData is stored as a new one.
         ShouYanResult data=GetData(PatientManager.Instance.CurrentPatient,ReportManager.Instance.GetCurrentDate());
         if(data==null)
             return;
         // The whole Result string is replaced, so an empty score clears what was shown before.
         data.Result=score;
         DatabaseFactory.GetDB().StoreObject(data);
     }
     public void Print(Patient patient)
     {
         ShouYanResult result = GetData (patient);
         SetResult (result);
     }
     private void SetResult(ShouYanResult result){
         if(result==null)
             return;
         if(this.ResultText!=null)
             this.ResultText.text=result.Result;
     }

public void Print (Patient patient, DateTime shortDate)
{
    ShouYanResult result=GetData(patient,shortDate);
	if (result == null)
		return;
    SetResult (result);
}
 }
