/*
 * Stores one PatientOperationDetails record per call, linking the patient, the operation text and
 * the current local time. PatientManager calls it when a XunLian or JianCha action is allowed; a
 * null patient or empty text stores nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Sqo;
using HealthEntities;

public class PatientOperationDetailsManager : UnitySingleton<PatientOperationDetailsManager>
{
    public static void AddOperationDetail(Patient patient,string operation)
    {
        if (patient == null || string.IsNullOrEmpty(operation))
        {
            return;
        }
        Debug.Log(string.Format("PatientOperationDetailsManager AddOperationDetail:{0}", operation));
        var db = DatabaseFactory.GetDB();

        var patientOperationDetail = new PatientOperationDetails();
        patientOperationDetail.OwnerPatient = patient;
        patientOperationDetail.Operation = operation;
        patientOperationDetail.LastUpdate = System.DateTime.Now;
        db.StoreObject(patientOperationDetail);
    }
}
