/*
 * Awake caches the row's child texts and hooks its buttons so the CurrentPatient setter can write
 * into them. A missing child leaves its field null and its button unbound. Each action reads
 * CurrentPatient at click time, and Delete rebuilds the owning table after the row goes back to
 * the pool.
 */
using HealthEntities;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 患者表格的一行（预制体 Resources/UI/PatientItem，由 PatientTableCreator 从对象池生成）。
/// 预制体的直接子物体按名字查找，缺少的跳过：
///   Text：  NameText（姓名）、GenderText（性别）、BirthdayText（出生日期）、PhoneNumberText（电话）、
///           XunLianCountText（剩余训练次数）
///   Button：SelectButton（选择）、EditButton（编辑）、DeleteButton（删除，先确认）、
///           XunLianButton（训练）、JianChaButton（检查）、AddXunLianButton（增加训练次数）、
///           OperationHistoryButton（检查训练记录）、ReportHistoryButton（报告历史）、
///           ReportPreviewButton（最新报告预览）
/// 按钮在 Awake 里绑定到本行的方法，每个方法把 CurrentPatient 交给 PatientManager 或 ReportManager。
/// </summary>
public class PatientItem : MonoBehaviour
{
    private Text nameText;
    private Text genderText;
    private Text birthdayText;
    private Text phoneNumberText;
    private Text xunLianCountText;

    private Patient currentPatient;

    /// <summary>
    /// 设置时重填本行的全部文本（行会被对象池复用）
    /// </summary>
    public Patient CurrentPatient
    {
        get
        {
            return currentPatient;
        }
        set
        {
            // A null patient clears every text instead of failing, so a row can be blanked. Text
            // fields that were not found are skipped by SetText.
            currentPatient = value;
            SetText(nameText, currentPatient == null ? string.Empty : currentPatient.Name);
            SetText(genderText, currentPatient == null ? string.Empty : currentPatient.Gender);
            SetText(birthdayText, currentPatient == null ? string.Empty : currentPatient.Birthday);
            SetText(phoneNumberText, currentPatient == null ? string.Empty : currentPatient.PhoneNumber);
            if (xunLianCountText != null)
            {
                // The count is fetched when the patient is set, so the shown value does not change
                // until CurrentPatient is set again.
                xunLianCountText.text = currentPatient == null ? string.Empty : UnitySingleton<PatientXunLianManager>.Instance.XunLianCount(currentPatient).ToString();
            }
        }
    }

    /// <summary>
    /// Awake runs once per instance, so a pooled row that is reused keeps one listener per button
    /// rather than gaining more.
    /// </summary>
    void Awake()
    {
        nameText = FindChild<Text>("NameText");
        genderText = FindChild<Text>("GenderText");
        birthdayText = FindChild<Text>("BirthdayText");
        phoneNumberText = FindChild<Text>("PhoneNumberText");
        xunLianCountText = FindChild<Text>("XunLianCountText");

        Bind("SelectButton", Select);
        Bind("EditButton", Edit);
        Bind("DeleteButton", Delete);
        Bind("XunLianButton", XunLian);
        Bind("JianChaButton", JianCha);
        Bind("AddXunLianButton", AddXunLian);
        Bind("OperationHistoryButton", OperationHistory);
        Bind("ReportHistoryButton", ReportHistory);
        Bind("ReportPreviewButton", ReportPreview);
    }

    T FindChild<T>(string childName) where T : Component
    {
        // Transform.Find with a plain name searches direct children only, so nested texts or
        // buttons are not found.
        Transform child = transform.Find(childName);
        return child == null ? null : child.GetComponent<T>();
    }

    void Bind(string childName, UnityEngine.Events.UnityAction action)
    {
        Button button = FindChild<Button>(childName);
        if (button != null)
        {
            button.onClick.AddListener(action);
        }
    }

    void SetText(Text text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }

    public void Select()
    {
        // A null patient is passed on as is when none has been set; only Delete checks for null.
        UnitySingleton<PatientManager>.Instance.ChangePatient(CurrentPatient);
    }

    public void Edit()
    {
        UnitySingleton<PatientManager>.Instance.EditPatient(CurrentPatient);
    }

    /// <summary>
    /// 确认后删除患者，本行回到对象池，表格重算页数并重建当前页
    /// </summary>
    public void Delete()
    {
        if (CurrentPatient == null)
        {
            return;
        }
        ConfirmDlgManager confirmDlgManager = UnitySingleton<ConfirmDlgManager>.Instance;
        if (confirmDlgManager == null)
        {
            // With no confirmation dialog in the loaded scenes, the patient is deleted at once.
            DeleteConfirmed();
            return;
        }
        confirmDlgManager.Confirm(string.Format("确定要删除患者“{0}”吗？", CurrentPatient.Name), DeleteConfirmed, null);
    }

    void DeleteConfirmed()
    {
        // The table is looked up while the row still sits under it, before Despawe below takes the
        // row back into the pool.
        PatientTableCreator tableCreator = GetComponentInParent<PatientTableCreator>();
        UnitySingleton<PatientManager>.Instance.DeletePatient(CurrentPatient);
        UnitySingleton<PoolManagerHelper>.Instance.Despawe(transform);
        if (tableCreator != null)
        {
            // The page count is recalculated first, so CreateCurrentPagePatient builds the page
            // from the patient list as it is after the deletion.
            tableCreator.ReCalcMaxPage();
            tableCreator.CreateCurrentPagePatient();
        }
    }

    public void XunLian()
    {
        UnitySingleton<PatientManager>.Instance.XunLian(CurrentPatient);
    }

    public void JianCha()
    {
        UnitySingleton<PatientManager>.Instance.JianCha(CurrentPatient);
    }

    public void AddXunLian()
    {
        UnitySingleton<PatientManager>.Instance.AddXunLianCiShu(CurrentPatient);
    }

    public void OperationHistory()
    {
        UnitySingleton<PatientManager>.Instance.JianChaXunLianChaXun(CurrentPatient);
    }

    public void ReportHistory()
    {
        UnitySingleton<ReportManager>.Instance.PrintPatientInfo(CurrentPatient);
    }

    public void ReportPreview()
    {
        UnitySingleton<ReportManager>.Instance.UserInfoChaXun(CurrentPatient);
    }
}
