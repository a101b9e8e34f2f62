/*
 * Shows the current patient's operation records one page at a time. OnEnable resets to the first
 * page and builds it. CreateTable counts the records, sets the page total and the prompt, then
 * queries again for that page's slice and spawns one pooled item per record. PrevPage and NextPage
 * move within the counted range and rebuild; OnDisable returns the items to the pool.
 */
using UnityEngine;
using UnityEngine.UI;
using Sqo;
using HealthEntities;

/// <summary>
/// 检查训练记录查询：把 PatientManager 当前患者的操作记录分页放进对象池生成的 PatientOperationDetailItem，
/// 每页 PrePageCount 条，按记录先后排列；currentPage 从 0 计。
/// </summary>
public class PatientOperationDetailsQuery : MonoBehaviour
{
    public Transform Content;

    public string ItemPath = "UI/PatientOperationDetailItem";

    public int PrePageCount = 10;

    public Text PagePromptText;

    private int maxPageCount;

    private int currentPage;

    private void Start()
    {
        // OnEnable runs before Start, so on the first display Content may still be null;
        // CleanTable and CreateOperationDetail fall back to transform themselves.
        if (Content == null)
        {
            Content = transform;
        }
    }

    private void OnEnable()
    {
        // 每次显示都从第一页开始
        currentPage = 0;
        CreateTable();
    }

    private void OnDisable()
    {
        CleanTable();
    }

    public int CurrentPatientOperationDetailsCount()
    {
        Patient patient = UnitySingleton<PatientManager>.Instance.CurrentPatient;
        if (patient == null)
        {
            return 0;
        }
        // Each query filters all stored PatientOperationDetails by owner; a null current patient
        // gives 0 without running a query.
        return DatabaseFactory.GetDB().Cast<PatientOperationDetails>()
            .Where(o => o.OwnerPatient == patient)
            .Count();
    }

    public void CreateTable()
    {
        CleanTable();
        int count = CurrentPatientOperationDetailsCount();
        // For example, 23 records with PrePageCount 10 give CeilToInt(2.3) = 3 pages, and page 2
        // skips 20 records and takes the last 3.
        maxPageCount = Mathf.CeilToInt((float)count / PrePageCount);
        SetPagePromptText();
        if (count <= 0)
        {
            return;
        }
        Patient patient = UnitySingleton<PatientManager>.Instance.CurrentPatient;
        var details = DatabaseFactory.GetDB().Cast<PatientOperationDetails>()
            .Where(o => o.OwnerPatient == patient)
            .Skip(currentPage * PrePageCount)
            .Take(PrePageCount);
        foreach (var detail in details)
        {
            CreateOperationDetail(detail);
        }
    }

    public void SetPagePromptText()
    {
        if (PagePromptText == null)
        {
            return;
        }
        // 从 1 开始显示；没有记录时显示 "1/1"
        PagePromptText.text = string.Format("{0}/{1}", currentPage + 1, maxPageCount == 0 ? 1 : maxPageCount);
    }

    public void CleanTable()
    {
        // 场景卸载时对象池可能已不在
        if (PoolManagerHelper.Instance == null)
        {
            return;
        }
        // 只回收 Content 下激活的子物体，未激活的已在对象池里
        foreach (Transform t in Content == null ? transform : Content)
        {
            if (t.gameObject.activeSelf)
            {
                PoolManagerHelper.Instance.Despawe(t);
            }
        }
    }

    public void CreateOperationDetail(PatientOperationDetails detail)
    {
        // A null spawn, or a prefab without PatientOperationDetailItem, is skipped silently,
        // leaving the page one row shorter.
        Transform itemTransform = PoolManagerHelper.Instance.Spawn(ItemPath, Content == null ? transform : Content);
        if (itemTransform == null)
        {
            return;
        }
        PatientOperationDetailItem item = itemTransform.GetComponent<PatientOperationDetailItem>();
        if (item == null)
        {
            return;
        }
        item.CurrentPatientOperationDetail = detail;
    }

    public void PrevPage()
    {
        if (currentPage <= 0)
        {
            return;
        }
        currentPage--;
        CreateTable();
    }

    public void NextPage()
    {
        // With no records maxPageCount is 0, so this returns and currentPage stays at 0.
        if (currentPage + 1 >= maxPageCount)
        {
            return;
        }
        currentPage++;
        CreateTable();
    }
}
