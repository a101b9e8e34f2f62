/*
 * List-row component showing one stored operation record. Assigning CurrentPatientOperationDetail
 * writes the operation text and its short date into the two Text fields; assigning null stores
 * null but leaves the previous text on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatientOperationDetailItem : MonoBehaviour
{
    public Text OperationText;
    public Text DateText;

    private HealthEntities.PatientOperationDetails currentPatientOperationDetail;
    public HealthEntities.PatientOperationDetails CurrentPatientOperationDetail
    {
        get
        {
            return currentPatientOperationDetail;
        }
        set
        {
            currentPatientOperationDetail = value;
            if (currentPatientOperationDetail != null)
            {
                OperationText.text = currentPatientOperationDetail.Operation;
                DateText.text = DateTimeHelper.ToShortDateString(currentPatientOperationDetail.LastUpdate);
            }
        }
    }
}
