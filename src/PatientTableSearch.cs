/*
 * Wires a name field and two buttons to the patient table: search replaces the table with the
 * matching patients, and clear empties the field and rebuilds the paged list.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 患者查询
/// </summary>
public class PatientTableSearch : MonoBehaviour
{
    /// <summary>
    /// 患者表格
    /// </summary>
    public PatientTableCreator patientTableCreator;
    /// <summary>
    /// 患者名称输入框
    /// </summary>
    public InputField patientNameInput;
    /// <summary>
    /// 查询按钮
    /// </summary>
    public Button searchButton;
    /// <summary>
    /// 清空按钮
    /// </summary>
    public Button clearButton;

	void Start () 
    {
        if (searchButton != null)
        {
            // Listeners are added once in Start; a button left unassigned just leaves that action
            // unbound.
            searchButton.onClick.AddListener(OnSearchClick);
        }
        if (clearButton != null)
        {
            clearButton.onClick.AddListener(OnClearButton);
        }
	}

    /// <summary>
    /// 查找按钮
    /// </summary>
    private void OnSearchClick()
    {
        // An empty field does nothing, so search cannot list every patient; the clear button
        // restores the full paged list.
        if (patientTableCreator == null || patientNameInput == null || string.IsNullOrEmpty(patientNameInput.text))
        {
            return;
        }
        patientTableCreator.CreateSearchPatient(patientNameInput.text);
    }

    /// <summary>
    /// 清空
    /// </summary>
    private void OnClearButton()
    {
        if (patientNameInput != null)
        {
            patientNameInput.text = string.Empty;
        }
        if (patientTableCreator != null)
        {
            patientTableCreator.CreateTable();
        }
    }
}
