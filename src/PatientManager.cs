/*
 * Drives the patient form and the actions on patients. SetPatientInfo copies values from the Unity
 * input fields, dropdown, text and toggles onto a Patient, which is then stored through the
 * database from DatabaseFactory; SetPatientInfoToUI copies a stored Patient back into the same
 * controls. ModifyPatient is shared state: EditPatient sets it and fills the form, SavePatient
 * then updates that patient instead of adding one, and CleanAllUI clears it so the next save adds.
 * Actions on a chosen patient set CurrentPatient, which mirrors the name into a label, and then
 * switch the app state by path strings through GameStateHelper.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using HealthEntities;
using Sqo;

public class PatientManager : UnitySingleton<PatientManager>
{
    public InputField Name;
    public Dropdown GenderDropdown;
    public Text Birthday;
    public InputField PhoneNumber;
    public InputField DoctorName;
    public InputField RightEyeLuoYan;
    public InputField RightEyeJiuZheng;
    public InputField RightEyeQiuJing;
    public InputField RightEyeZhuJing;
    public InputField RightEyeZhouXiang;
    public InputField LeftEyeLuoYan;
    public InputField LeftEyeJiuZheng;
    public InputField LeftEyeQiuJing;
    public InputField LeftEyeZhuJing;
    public InputField LeftEyeZhouXiang;
    public Toggle ToggleRuoShi;
    public Toggle ToggleXieShi;
    public Toggle ToggleZhunFenZi;
    public Toggle ToggleJingTi;
    public Toggle ToggleJinShi;
    public Text CurrentPatientNameText;

    /// <summary>
    /// Backing field, written only through the CurrentPatient setter so that the name label stays
    /// in step with it.
    /// </summary>
    private Patient currentPatient;
    public Patient CurrentPatient
    {
        get
        {
            return currentPatient;
        }
        // The setter reads currentPatient.Name, so it needs a non-null patient. Callers here check
        // for null first, except AddPatient, which passes a patient it has just created.
        private set
        {
            currentPatient = value;
            if (CurrentPatientNameText != null)
            {
                CurrentPatientNameText.text = currentPatient.Name;
            }
        }
    }

    /// <summary>
    /// The patient being edited. While it is non-null, SavePatient updates instead of adding.
    /// EditPatient sets it and CleanAllUI clears it.
    /// </summary>
    public Patient ModifyPatient { get; private set; }

    /// <summary>
    /// State paths handed to GameStateHelper.ChangeGameState. Because they are public fields, Unity
    /// serializes them, so a value set in the inspector replaces the default.
    /// </summary>
    public string EditChagneState = "/App/Patient/Edit";
    public string SelectPatientChagneState = "/App/Patient/Main";
    public string HidePatientChagneState = "/App/Patient/None";
    public string SaveSuccessChagneState = "/App/Prompt/SaveSuccess";

    public string XunLianChagneState = "/MainMenu/UI/XunLian";
    public string XunLianCantChagneState = "/App/Prompt/XunLianCant";
    public string JianChaChagneState = "/MainMenu/UI/JianCha";

    public string JianChaXunLianChaXunChagneState = "/App/PatientOperationDetailsQuery/Show";

    /// <summary>
    /// Counts every stored Patient whatever its owner. SavePatient compares this count before and
    /// after AddPatient.
    /// </summary>
    public static int TotalPatient()
    {
        var db = DatabaseFactory.GetDB();
        return db.Count<Patient>();
    }

    public static int TotalPatient(Doctor doctor)
    {
        var db = DatabaseFactory.GetDB();
        // Owners are matched by Name, not by object identity, so doctors who share a name share a
        // count.
        return db.Cast<Patient>().Where(p => p.OwnerDoctor.Name==doctor.Name).Count();
    }

    /// <summary>
    /// The save-success state is entered only when a patient was stored: AddPatient stores nothing
    /// with no login or a duplicate name.
    /// </summary>
    public void SavePatient()
    {
        if (ModifyPatient == null)
        {
            // Example: with 5 patients stored, a duplicate name keeps the count at 5 and the
            // method returns without the success prompt; a stored patient makes it 6.
            int countBefore = TotalPatient();
            AddPatient();
            if (TotalPatient() == countBefore) return;
        }
        else
        {
            UpdatePatient();
        }

        GameStateHelper.ChangeGameState(SaveSuccessChagneState);
    }

    /// <summary>
    /// Copies every form control onto the given patient, overwriting each field it names. Text
    /// inputs are trimmed, and an unassigned input becomes an empty string. The five toggles are
    /// read without null checks, so they must be assigned.
    /// </summary>
    public void SetPatientInfo(Patient patient)
    {
        patient.Name = TryGetInputFieldValue(Name);
        // Without a dropdown, the gender falls back to the fixed literal shown.
        patient.Gender = GenderDropdown != null ? GenderDropdown.captionText.text : "男";
        patient.Birthday = Birthday != null ? Birthday.text : string.Empty;
        patient.PhoneNumber = TryGetInputFieldValue(PhoneNumber);
        patient.DoctorName = TryGetInputFieldValue(DoctorName);

        // Set on every add and update, but not when a patient is only selected.
        patient.LastLogin = DateTime.Now;

        patient.RightEyeLuoYan = TryGetInputFieldValue(RightEyeLuoYan);
        patient.RightEyeJiuZheng = TryGetInputFieldValue(RightEyeJiuZheng);
        patient.RightEyeQiuJing = TryGetInputFieldValue(RightEyeQiuJing);
        patient.RightEyeZhuJing = TryGetInputFieldValue(RightEyeZhuJing);
        patient.RightEyeZhouXiang = TryGetInputFieldValue(RightEyeZhouXiang);

        patient.LeftEyeLuoYan = TryGetInputFieldValue(LeftEyeLuoYan);
        patient.LeftEyeJiuZheng = TryGetInputFieldValue(LeftEyeJiuZheng);
        patient.LeftEyeQiuJing = TryGetInputFieldValue(LeftEyeQiuJing);
        patient.LeftEyeZhuJing = TryGetInputFieldValue(LeftEyeZhuJing);
        patient.LeftEyeZhouXiang = TryGetInputFieldValue(LeftEyeZhouXiang);

        patient.RuoShi = ToggleRuoShi.isOn;
        patient.XieShi = ToggleXieShi.isOn;
        patient.ZhunFenZi = ToggleZhunFenZi.isOn;
        patient.JingTi = ToggleJingTi.isOn;
        patient.JinShi = ToggleJinShi.isOn;
    }

    public void AddPatient()
    {
        // With no logged-in doctor there is no owner, so nothing is stored and SavePatient sees an
        // unchanged count.
        if (UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor == null)
        {
            return;
        }

        var db = DatabaseFactory.GetDB();
        //check is the patient exist
        var newPatient = db.Cast<Patient>().Where(p => p.Name == TryGetInputFieldValue(Name) && p.OwnerDoctor.Name == UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor.Name).FirstOrDefault();
        // A name already used by one of this doctor's patients blocks the add. The trimmed input
        // is compared, so "X " and "X" collide.
        if(newPatient!=null)
        {
            Debug.Log("AddPatient Pass: already exist.");
            return;
        }

        newPatient = new Patient();
        // The owner is set before SetPatientInfo, which never touches OwnerDoctor.
        newPatient.OwnerDoctor = UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor;

        SetPatientInfo(newPatient);
        db.StoreObject(newPatient);

        // The new patient becomes current before the state changes, so the next screen shows its
        // name.
        CurrentPatient = newPatient;
        GameStateHelper.ChangeGameState(SelectPatientChagneState);
    }

    /// <summary>
    /// Writes the form values onto the edited object in place and stores that same object. No
    /// duplicate-name check is made on this path.
    /// </summary>
    public void UpdatePatient()
    {
        if (ModifyPatient == null)
        {
            return;
        }

        var db = DatabaseFactory.GetDB();
        SetPatientInfo(ModifyPatient);
        db.StoreObject(ModifyPatient);

        GameStateHelper.ChangeGameState(SelectPatientChagneState);
    }

    /// <summary>
    /// Null-tolerant read that returns trimmed text. Every text input goes through it, so an
    /// unassigned field saves as empty.
    /// </summary>
    public string TryGetInputFieldValue(InputField inputField)
    {
        if (inputField == null)
        {
            return string.Empty;
        }

        return inputField.text.Trim();
    }

    /// <summary>
    /// Null-tolerant write, so the form works with only some of its inputs assigned.
    /// </summary>
    public void TrySetInputFieldValue(InputField inputField,string value)
    {
        if (inputField == null)
        {
            return;
        }

        inputField.text = value;
    }

    /// <summary>
    /// Reverse of SetPatientInfo: fills the controls from a patient, leaving out LastLogin and
    /// OwnerDoctor. Gender is written only to the dropdown's caption text, so the selected option
    /// does not change.
    /// </summary>
    public void SetPatientInfoToUI(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        TrySetInputFieldValue(Name, patient.Name);

        if (GenderDropdown != null)
        {
            GenderDropdown.captionText.text = patient.Gender;
        }

        if (Birthday != null)
        {
            Birthday.text = patient.Birthday;
        }
        
        TrySetInputFieldValue(PhoneNumber, patient.PhoneNumber);
        TrySetInputFieldValue(DoctorName, patient.DoctorName);

        TrySetInputFieldValue(RightEyeLuoYan, patient.RightEyeLuoYan);
        TrySetInputFieldValue(RightEyeJiuZheng, patient.RightEyeJiuZheng);
        TrySetInputFieldValue(RightEyeQiuJing, patient.RightEyeQiuJing);
        TrySetInputFieldValue(RightEyeZhuJing, patient.RightEyeZhuJing);
        TrySetInputFieldValue(RightEyeZhouXiang, patient.RightEyeZhouXiang);

        TrySetInputFieldValue(LeftEyeLuoYan, patient.LeftEyeLuoYan);
        TrySetInputFieldValue(LeftEyeJiuZheng, patient.LeftEyeJiuZheng);
        TrySetInputFieldValue(LeftEyeQiuJing, patient.LeftEyeQiuJing);
        TrySetInputFieldValue(LeftEyeZhuJing, patient.LeftEyeZhuJing);
        TrySetInputFieldValue(LeftEyeZhouXiang, patient.LeftEyeZhouXiang);

        ToggleRuoShi.isOn = patient.RuoShi;
        ToggleXieShi.isOn = patient.XieShi;
        ToggleZhunFenZi.isOn = patient.ZhunFenZi;
        ToggleJingTi.isOn = patient.JingTi;
        ToggleJinShi.isOn = patient.JinShi;
    }

    /// <summary>
    /// Blanks the text inputs and toggles and leaves edit mode by clearing ModifyPatient. The
    /// gender caption and the Birthday text keep their current values.
    /// </summary>
    public void CleanAllUI()
    {
        ModifyPatient = null;

        TrySetInputFieldValue(Name, string.Empty);
        TrySetInputFieldValue(PhoneNumber, string.Empty);
        TrySetInputFieldValue(DoctorName, string.Empty);

        TrySetInputFieldValue(RightEyeLuoYan, string.Empty);
        TrySetInputFieldValue(RightEyeJiuZheng, string.Empty);
        TrySetInputFieldValue(RightEyeQiuJing, string.Empty);
        TrySetInputFieldValue(RightEyeZhuJing, string.Empty);
        TrySetInputFieldValue(RightEyeZhouXiang, string.Empty);

        TrySetInputFieldValue(LeftEyeLuoYan, string.Empty);
        TrySetInputFieldValue(LeftEyeJiuZheng, string.Empty);
        TrySetInputFieldValue(LeftEyeQiuJing, string.Empty);
        TrySetInputFieldValue(LeftEyeZhuJing, string.Empty);
        TrySetInputFieldValue(LeftEyeZhouXiang, string.Empty);

        ToggleRuoShi.isOn = false;
        ToggleXieShi.isOn = false;
        ToggleZhunFenZi.isOn = false;
        ToggleJingTi.isOn = false;
        ToggleJinShi.isOn = false;
    }


    /// <summary>
    /// Selects a patient as current without filling the form or storing an operation record.
    /// </summary>
    public void ChangePatient(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        CurrentPatient = patient;

        GameStateHelper.ChangeGameState(SelectPatientChagneState);
    }

    /// <summary>
    /// ModifyPatient is set before the form is filled, so a later SavePatient updates this patient
    /// rather than adding a new one.
    /// </summary>
    public void EditPatient(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        ModifyPatient = patient;
        SetPatientInfoToUI(ModifyPatient);

        GameStateHelper.ChangeGameState(EditChagneState);
    }

    /// <summary>
    /// Deletes only the given object. It does not change CurrentPatient or ModifyPatient.
    /// </summary>
    public void DeletePatient(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        var db = DatabaseFactory.GetDB();
        db.Delete(patient);
    }

    public void XunLian(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        // PatientXunLianManager.XunLian decides whether to go ahead. If it does, the patient
        // becomes current, an operation record is stored, and the patient UI state is hidden
        // before the XunLian state is entered.
        if (UnitySingleton<PatientXunLianManager>.Instance.XunLian(patient))
        {
            CurrentPatient = patient;
            PatientOperationDetailsManager.AddOperationDetail(patient, "训练");
            GameStateHelper.ChangeGameState(HidePatientChagneState);
            GameStateHelper.ChangeGameState(XunLianChagneState);
        }
        else
        {
            // On refusal, the current patient stays the same and no record is stored.
            GameStateHelper.ChangeGameState(XunLianCantChagneState);
        }
    }

    public void JianCha(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        // Uses the same XunLian check as the XunLian method. On success it also asks ReportManager
        // to record the time, after the state has changed.
        if(UnitySingleton<PatientXunLianManager>.Instance.XunLian(patient))
        {
            CurrentPatient = patient;
            PatientOperationDetailsManager.AddOperationDetail(patient, "检查");
            GameStateHelper.ChangeGameState(HidePatientChagneState);
            GameStateHelper.ChangeGameState(JianChaChagneState);
            UnitySingleton<ReportManager>.Instance.AddDateTimeToHistory();
        }
        else
        {
        GameStateHelper.ChangeGameState(XunLianCantChagneState);
        }

    }

    /// <summary>
    /// Passes the patient straight through, with no null check here.
    /// </summary>
    public void AddXunLianCiShu(Patient patient)
    {
        UnitySingleton<PatientXunLianManager>.Instance.AddXunLianCiShu(patient);
    }

    /// <summary>
    /// Makes the patient current so that the query screen entered next can read CurrentPatient.
    /// </summary>
    public void JianChaXunLianChaXun(Patient patient)
    {
        if (patient == null)
        {
            return;
        }

        CurrentPatient = patient;

        GameStateHelper.ChangeGameState(JianChaXunLianChaXunChagneState);
    }
}
