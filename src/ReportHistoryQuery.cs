/*
 * Pages through the current patient's report history and shows one pooled item per record under
 * Content. Enabling the component resets it to the first page and builds the table. PrevPage and
 * NextPage move currentPage and rebuild through CreateTable, which reads the total count,
 * recomputes maxPageCount, clears the old items and updates the page label before it fetches one
 * page of records. NextPage relies on the maxPageCount set by the last CreateTable call.
 */
using UnityEngine;
using HealthEntities;
using UnityEngine.UI;

public class ReportHistoryQuery : MonoBehaviour
{
    public Transform Content;

    public string ItemPath = "UI/PersonJiLuItem";

    public int PrePageCount = 10;

    public Text PagePromptText;

    private int maxPageCount;

    private int currentPage;

    private void Awake()
    {
        if(Content == null)
	{
            // When Content is not assigned, items are parented under this object's own transform.
            Content = transform;
	}
    }

    private void OnEnable()
    {
        currentPage = 0;
        CreateTable();
    }

    private void OnDisable()
    {
    }

    public void CreateTable()
    {
        int count = UnitySingleton<ReportManager>.Instance.CurrentPatientReportHistoryCount();
        int skip = currentPage * PrePageCount;
        // With 25 records and 10 per page, 25 / 10 = 2.5 rounds up to 3 pages.
        maxPageCount = (int)Mathf.Ceil((float)count / PrePageCount);
        CleanTable();
        SetPagePromptText();
	// Past the end, or with no history at all (skip 0 >= count 0), the table is left empty.
	if(skip >= count)
	{
            Debug.Log("ReportHistoryQuery CreateTable Failed: skip count greater total.");
            return;
	}
        var histories = UnitySingleton<ReportManager>.Instance.GetCurrentPatientReportHistory(skip, PrePageCount);
	if(histories == null)
	{
	    return;
	}
	foreach (var history in histories)
	{
            CreateReportHistory(history);
	}
    }

    public void SetPagePromptText()
    {
	if(PagePromptText == null)
	{
	    return;
	}
	// With no records maxPageCount is 0, so the label shows "1/1" instead of "1/0".
	PagePromptText.text = string.Format("{0}/{1}", currentPage + 1, maxPageCount == 0 ? 1 : maxPageCount);
    }

    public void CleanTable()
    {
        // Only active children of Content go back to the pool, because pooled items that are
        // already despawned are assumed to be inactive.
        foreach (Transform t in Content)
        {
            if (t.gameObject.activeSelf)
            {
                PoolManagerHelper.Instance.Despawe(t);
            }
        }
    }
    
    public void CreateReportHistory(ReportHistory history)
    {
        // Items come from the pool by ItemPath and are parented to Content.
        Transform itemTransform = PoolManagerHelper.Instance.Spawn(ItemPath, Content);
	if(itemTransform == null)
	{
	    return;
	}
        ReportHistoryItem item = itemTransform.GetComponent<ReportHistoryItem>();
	if(item == null)
	{
	    return;
	}
        item.CurrentReportHistory = history;
    }

    public void PrevPage()
    {
        // Going back from page 0 clamps to 0 and returns without a rebuild, so the table is left
        // as it was.
        currentPage--;
	if(currentPage < 0)
	{
            currentPage = 0;
	    return;
	}
        CreateTable();
    }

    public void NextPage()
    {
        currentPage++;
	// On the last of 3 pages currentPage becomes 3, is set back to 2, and the table is not
	// rebuilt.
	if(currentPage >= maxPageCount)
	{
            currentPage = maxPageCount-1;
	    return;
	}
        CreateTable();
    }


}
