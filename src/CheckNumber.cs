/*
 * Lets the user pick a start and end date, posts them with the account id to the check endpoint,
 * and lists the returned check records six per page, with a page counter and a total count. Init
 * must run before any button is used, because every handler reaches the managers it caches; Start
 * only wires the buttons. The date pickers write into startTxt and endTxt, and Search checks those
 * texts before starting the request coroutine. That coroutine fills numberInfos, sets pageTotal
 * and pageCur, and calls RefUI, which the paging buttons also call after moving pageCur.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CheckNumber : MonoBehaviour
{
    public GameObject checkNumber;
    public GameObject numberPrefab_parent;
    public Button startBtn, endBtn, search, leftBtn, rightBtn;
    public Text startTxt, endTxt, pageTxt, totalTxt;
    public GameObject numberPrefab, manager;

    /// <summary>
    /// Records from the last successful search; the list is replaced whole on each ok reply and
    /// left as is when a request fails.
    /// </summary>
    private List<NumberInfo> numberInfos = new List<NumberInfo>();
    /// <summary>
    /// Row objects now on screen; RefUI destroys all of them before it makes the rows of the
    /// current page.
    /// </summary>
    List<GameObject> numberInfoPrefabs = new List<GameObject>();
    private int pageTotal;
    /// <summary>
    /// Current page counted from 1, or 0 when the last search returned no records.
    /// </summary>
    private int pageCur;
    private MainManager mainManager;
    private AccountInfo accountInfo;
    private Dialog dialog;
    private DataManager dataManager;

    void Start()
    {
        this.startBtn.onClick.AddListener(StartBtn);
        this.endBtn.onClick.AddListener(EndBtn);
        this.search.onClick.AddListener(Search);
        this.leftBtn.onClick.AddListener(PageLeft);
        this.rightBtn.onClick.AddListener(PageRight);
    }

    /// <summary>
    /// Caches the managers; the buttons are wired once, in Start.
    /// </summary>
    public CheckNumber Init()
    {
        mainManager = manager.GetComponent<MainManager>();
        accountInfo = manager.GetComponent<AccountInfo>();
        dialog = mainManager.dialog;
        dataManager = mainManager.dataManager;
        return this;
    }
    public void Show()
    {
        checkNumber.SetActive(true);
    }

    public void StartBtn()
    {
        dataManager.CreateData(SetStartData).Show();
    }
    /// <summary>
    /// chosen is false when the picker is left without a choice; the old text stays, and the picker
    /// closes either way.
    /// </summary>
    public void SetStartData(bool chosen, string data)
    {
        if (chosen)
        {
            startTxt.text = Tools.DateChange(data);
        }
        dataManager.CloseOrOpen(false);
    }
    public void EndBtn()
    {
        dataManager.CreateData(SetEndData).Show();
    }

    public void SetEndData(bool chosen, string data)
    {
        if (chosen)
        {
            endTxt.text = Tools.DateChange(data);
        }
        dataManager.CloseOrOpen(false);
    }

    public void Search()
    {
        // Both date texts must be non-blank, and the start must pass Tools.DateCompare against the
        // end, before any request is sent; otherwise a dialog reports the check that failed.
        if (!Tools.Rule.IsBlank(startTxt.text.ToString()) && !Tools.Rule.IsBlank(endTxt.text.ToString()))
        {
            if (Tools.DateCompare(startTxt.text.ToString(), endTxt.text.ToString()))
            {
                StartCoroutine(PostGetNumberInfo());
            }
            else
            {
                dialog.CreateDialog(Tools.Log.EndDateFailed).Show();
            }
        }
        else
        {
            dialog.CreateDialog(Tools.Log.DateIsBlank).Show();
        }

    }

    private void RefUI()
    {
        // The old page's rows are destroyed and the list is emptied first, so rows from earlier
        // pages never pile up under the parent.
        for (int i = 0; i < numberInfoPrefabs.Count; i++)
        {
            Destroy(numberInfoPrefabs[i]);
        }


        numberInfoPrefabs.Clear();


        for (int i = 0; i < numberInfos.Count; i++)
        {
            // Page 1 takes indices 0 to 5, and any later page p takes indices 6(p-1) to 6p-1; for
            // example, page 3 of 14 records shows only indices 12 and 13.
            if (pageCur == 1)
            {
                if (i < pageCur * 6)
                {
                    GameObject go = Instantiate(numberPrefab, numberPrefab_parent.transform);
                    go.GetComponent<NumberUI>().Create(numberInfos[i]);
                    numberInfoPrefabs.Add(go);
                }
            }
            else
            {

                if (i < pageCur * 6 && i > (pageCur - 1) * 6 - 1)
                {
                    GameObject go = Instantiate(numberPrefab, numberPrefab_parent.transform);
                    go.GetComponent<NumberUI>().Create(numberInfos[i]);
                    numberInfoPrefabs.Add(go);
                }
            }
        }

        // Reads like 2/3, or 0/0 after an empty result.
        pageTxt.text = pageCur + "/" + pageTotal;


        // The total counts every record from the search, not just the rows on this page.
        totalTxt.text = "总检查次数为：" + numberInfos.Count + "次";
    }
    private IEnumerator PostGetNumberInfo()
    {
        // The body is one JSON object with userId, startTime and endTime, and each date text gets
        // a fixed time suffix appended.
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("userId");
        writer.Write(accountInfo.id);
        writer.WritePropertyName("startTime");
        writer.Write(startTxt.text.ToString() + " 00:00:00");
        writer.WritePropertyName("endTime");
        writer.Write(endTxt.text.ToString() + " 24:00:00");
        writer.WriteObjectEnd();

        Debug.Log(sb.ToString());
        UnityWebRequest webRequest = HttpManager.GetUnityWebRequest(HttpManager.CheckApi, sb.ToString());
        // Suspends until the reply arrives; HTTP and network errors show the same dialog as a
        // reply whose result isn't ok.
        yield return webRequest.SendWebRequest();
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);
            dialog.CreateDialog(Tools.Log.NetFailed).Show();
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);


            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            // Only a result field equal to ok is accepted, and each record's fields are cast to
            // int or string, so they must hold those JSON types.
            if ((string)jsonData["result"] == "ok")
            {
                JsonData data = jsonData["data"];
                // The old records are cleared only here, so a failed search keeps the previous
                // list and page on screen.
                numberInfos.Clear();
                for (int i = 0; i < data.Count; i++)
                {
                    NumberInfo numberInfo = new NumberInfo();
                    numberInfo.item = (int)data[i]["id"];
                    numberInfo.log = (string)data[i]["log"];
                    numberInfo.create_time = (string)data[i]["create_time"];
                    numberInfo.hospital = (string)data[i]["hospital"];
                    numberInfo.people = (string)data[i]["people"];
                    UserInfo userInfo = new UserInfo();
                    userInfo.name = (string)data[i]["name"];
                    userInfo.birthday = (string)data[i]["birthday"];
                    numberInfo.userInfo = userInfo;

                    numberInfos.Add(numberInfo);
                }
                // Rounds Count/6 up: 12 records give 2 pages, 13 give 3, and 0 give 0.
                if (numberInfos.Count % 6 == 0)
                {
                    pageTotal = numberInfos.Count / 6;
                }
                else
                {
                    pageTotal = numberInfos.Count / 6 + 1;
                }

                // An empty result sets the page to 0, so the counter reads 0/0 and RefUI builds no
                // rows.
                if (pageTotal == 0)
                {
                    pageCur = 0;
                }
                else
                {
                    pageCur = 1;
                }
                RefUI();

            }
            else
            {

                dialog.CreateDialog(Tools.Log.NetFailed).Show();
            }

        }

        // The request is released on every path that reaches the end, whether it failed or
        // succeeded.
        webRequest.Dispose();
    }

    public void PageLeft()
    {
        // With one page or none there is nowhere to move; pageCur is set to pageTotal and RefUI
        // isn't called.
        if (pageTotal <= 1)
        {
            pageCur = pageTotal;
        }
        else
        {
            if (pageCur > 1)
            {
                pageCur--;
                RefUI();
            }
        }
    }

    public void PageRight()
    {
        if (pageTotal <= 1)
        {
            pageCur = pageTotal;
        }
        else
        {
            // The pageCur > 0 test stops a page of 0 from stepping forward; on the last page
            // nothing happens.
            if (pageCur > 0 && pageCur < pageTotal)
            {
                pageCur++;
                RefUI();
            }
        }
    }
}
