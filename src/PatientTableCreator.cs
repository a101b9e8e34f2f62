/*
 * Fills a UI list with pooled patient items for the logged-in doctor, one page at a time, and can
 * swap in a name search instead. OnEnable builds the first page through CreateTable and OnDisable
 * despawns the active items, while PrevPage and NextPage move currentPage and rebuild. The paging
 * methods and the prompt text share currentPage and maxPageCount, so ReCalcMaxPage has to run when
 * the patient total changes. Each rebuild first returns the active children of Content to the pool
 * and then spawns one item per patient from the database query.
 */
using HealthEntities;
using Sqo;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 添加患者的数据表格生成
/// </summary>
public class PatientTableCreator : MonoBehaviour
{
    /// <summary>
    /// Patient项目创建的父类
    /// </summary>
    public Transform Content;
    /// <summary>
    /// 项目路径
    /// </summary>
    public string PatientItemPath = "UI/PatientItem";
    /// <summary>
    /// 页码控制显示文本
    /// </summary>
    public Text PagePromptText;
    /// <summary>
    /// 每页展示数量
    /// </summary>
    public int PrePageCount = 10;
    /// <summary>
    /// 总页码
    /// </summary>
    private int maxPageCount;
    /// <summary>
    /// Zero-based page index; the prompt text shows it plus one.
    /// </summary>
    private int currentPage;

    void Awake()
    {
        // Without an assigned parent, items are spawned under this object itself.
        if (Content == null)
        {
            Content = this.transform;
        }
    }

    void OnEnable()
    {
        CreateTable();
    }

    void OnDisable()
    {
        CleanTable();
    }

    /// <summary>
    /// 创建菜单
    /// </summary>
    public void CreateTable()
    {
        // With no logged-in doctor the table keeps whatever it showed before; with no patients it is emptied.
        if (UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor == null)
        {
            return;
        }
        var patientCount = PatientManager.TotalPatient(UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor);
        if (patientCount <= 0)
        {
            CleanTable();
            return;
        }
        currentPage = 0;
        // Worked example: 25 patients with PrePageCount 10 gives ceil(2.5) = 3 pages; the float
        // division is what lets a partial last page count.
        maxPageCount = Mathf.CeilToInt(patientCount * 1.0f / PrePageCount);
        //创建
        CreateCurrentPagePatient();
    }

    /// <summary>
    /// 创建当前页面数据
    /// </summary>
    public void CreateCurrentPagePatient()
    {
        var patientCount = PatientManager.TotalPatient(UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor);
        //跳过数量
        int skipCount = currentPage * PrePageCount;
        // Guards against a page beyond the data, e.g. page index 3 with 25 patients skips 30; the
        // current items and prompt are then left as they were.
        if (skipCount >= patientCount)
        {
            Debug.Log("CreateCurrentPagePatient Failed: skip count greater total.");
            return;
        }
        SetPagePromptText();
        //清空
        CleanTable();

        //创建
        var db = DatabaseFactory.GetDB();
        // Patients are matched to the doctor by name, then the page window is cut with Skip and
        // Take in query order.
        var patients = from patient in db.Cast<Patient>()
                       where patient.OwnerDoctor.Name == UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor.Name
                       select patient;
        var query = patients.Skip(skipCount).Take(PrePageCount);

        foreach (var patient in query)
        {
            CreatePatientItem(patient);
        }
    }

    public void SetPagePromptText()
    {
        if (PagePromptText == null)
        {
            return;
        }
        // A zero page count is shown as 1, so the prompt reads 1/1 rather than 1/0.
        var shownMaxPage = maxPageCount == 0 ? 1 : maxPageCount;
        PagePromptText.text = string.Format("{0}/{1}", currentPage + 1, shownMaxPage);
    }

    /// <summary>
    /// 用于实例化患者条目
    /// </summary>
    public void CreatePatientItem(Patient patient)
    {
        // Items come from the pool rather than being instantiated; if the path yields nothing or
        // the object lacks a PatientItem component, that patient is silently skipped.
        var patientItemTransform = UnitySingleton<PoolManagerHelper>.Instance.Spawn(PatientItemPath, Content, string.Empty);
        if (patientItemTransform == null)
        {
            return;
        }
        var patientItem = patientItemTransform.GetComponent<PatientItem>();
        if (patientItem == null)
        {
            return;
        }
        patientItem.CurrentPatient = patient;
    }

    /// <summary>
    /// 清空表格
    /// </summary>
    public void CleanTable()
    {
        // Only active children are despawned; inactive ones are treated as already back in the
        // pool.
        foreach (Transform t in Content)
        {
            if (t.gameObject.activeSelf)
            {
                UnitySingleton<PoolManagerHelper>.Instance.Despawe(t);
            }
        }
    }

    /// <summary>
    /// 显示上一页
    /// </summary>
    public void PrevPage()
    {
        // On the first page the index is clamped back to 0 and nothing is rebuilt.
        currentPage--;
        if (currentPage < 0)
        {
            currentPage = 0;
            return;
        }
        CreateCurrentPagePatient();
    }

    /// <summary>
    /// 显示下一页
    /// </summary>
    public void NextPage()
    {
        // Past the last page the index is put back to maxPageCount - 1 and the shown page stays.
        currentPage++;
        if (currentPage >= maxPageCount)
        {
            currentPage = maxPageCount - 1;
            return;
        }
        CreateCurrentPagePatient();
    }

    /// <summary>
    /// 重新计算总页数，当前总页数发生变化时调用
    /// </summary>
    public void ReCalcMaxPage()
    {
        var patientCount = PatientManager.TotalPatient(UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor);
        // Same ceiling formula as CreateTable, but without resetting currentPage or rebuilding the
        // items.
        maxPageCount = Mathf.CeilToInt(patientCount * 1.0f / PrePageCount);
    }

    /// <summary>
    /// 创建患者搜索结果
    /// </summary>
    /// <param name="patientName"></param>
    public void CreateSearchPatient(string patientName)
    {
        //清空
        CleanTable();
        // A search result is one unpaged list: the page count is zeroed and the prompt is fixed at
        // 1/1.
        currentPage = 0;
        maxPageCount = 0;
        if (PagePromptText != null)
        {
            PagePromptText.text = string.Format("{0}/{1}", 1, 1);
        }
        //创建
        var db = DatabaseFactory.GetDB();
        // Matches any part of the name, ignoring case under the current culture, and compares the
        // owning doctor object itself rather than its name.
        var patients = from patient in db.Cast<Patient>()
                       where patient.Name.Contains(patientName, StringComparison.CurrentCultureIgnoreCase) && patient.OwnerDoctor == UnitySingleton<DoctorManager>.Instance.CurrentLoginDoctor
                       select patient;

        foreach (var patient in patients)
        {
            CreatePatientItem(patient);
        }
    }
}
