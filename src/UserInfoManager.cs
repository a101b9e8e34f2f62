/*
 * Drives a paged user list. It posts the account id and search text as JSON, fills userInfos from
 * the reply and shows six rows per page. Init sets mainManager, accountInfo and dialog and must
 * run before any search, since the request coroutine reads all three. RefUI rebuilds the rows for
 * pageCur, and the page buttons move pageCur within 1..pageTotal. Network errors and non-ok
 * replies open the NetFailed dialog and leave the shown list unchanged.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using static Tools;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UserInfoManager : MonoBehaviour {
    public GameObject manager;
    private MainManager mainManager;
    private AccountInfo accountInfo;
    private Dialog dialog;
    public Button addUserBtn;
    public Button administratorBtn;
    public InputField searchInput;
    public Button searchBtn;
    public GameObject userListParent;
    public Button pageLeftBtn;
    public Text promptText;
    public Button pageRightBtn;
    public GameObject userPrefab;
    /// <summary>
    /// Every user from the last successful reply; RefUI slices this list into pages.
    /// </summary>
    List<UserInfo> userInfos = new List<UserInfo>();
    /// <summary>
    /// Row objects currently on screen, destroyed and rebuilt on every RefUI.
    /// </summary>
    List<GameObject> userPrefab_show = new List<GameObject>();

    /// <summary>
    /// pageCur is 1-based and is 0 only when the list is empty.
    /// </summary>
    private int pageTotal;
    private int pageCur;

    void Start() {
        searchBtn.onClick.AddListener(SearchUser);
        pageLeftBtn.onClick.AddListener(PageLeft);
        pageRightBtn.onClick.AddListener(PageRight);
        addUserBtn.onClick.AddListener(GoAddUser);
        administratorBtn.onClick.AddListener(Goadministrator);
    }

    /// <summary>
    /// Runs at login and after every add or edit; the buttons are wired once, in Start.
    /// </summary>
    public UserInfoManager Init() {
        mainManager = manager.GetComponent<MainManager>();
        accountInfo = manager.GetComponent<AccountInfo>();
        dialog = mainManager.dialog;

        StartCoroutine(PostGetUserInfo());

        return this;
    }

    void Update() {

    }

    public void GoAddUser() {
        mainManager.ShowPanel(PanelType.AddUser).GetComponent<AddUser>().Init().Create(null).Show(ControlType.AddUser);
    }

    /// <summary>
    /// Sends the body {"userId": ..., "filter": ...}, with the filter taken from the search field's
    /// current text.
    /// </summary>
    IEnumerator PostGetUserInfo() {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("userId");
        writer.Write(accountInfo.id);

        writer.WritePropertyName("filter");
        writer.Write(searchInput.text);

        writer.WriteObjectEnd();
        Debug.Log(sb.ToString());
        UnityWebRequest webRequest = HttpManager.GetUnityWebRequest(HttpManager.GetPeopleApi, sb.ToString());
        yield return webRequest.SendWebRequest();
        if (webRequest.isHttpError || webRequest.isNetworkError) {
            Debug.Log(webRequest.error);
            dialog.CreateDialog(Log.NetFailed).Show();
        } else {
            Debug.Log(webRequest.downloadHandler.text);
            JsonData jsonData = JsonMapper.ToObject(webRequest.downloadHandler.text);
            // Only a reply whose result field is "ok" replaces the list; userInfos is cleared only
            // here.
            if ((string)jsonData["result"] == "ok") {
                JsonData data = jsonData["data"];
                userInfos.Clear();
                for (int i = 0; i < data.Count; i++) {
                    UserInfo info = new UserInfo();
                    info.id = (string)data[i]["id"];
                    info.name = (string)data[i]["name"];
                    info.phone = (string)data[i]["phone"];
                    info.sex = Tools.GetSexStr((string)data[i]["sex"]);
                    info.birthday = (string)data[i]["birthday"];
                    info.create_time = (string)data[i]["create_time"];
                    info.hospital = (string)data[i]["hospital"];
                    userInfos.Add(info);
                }

                // Rounds the count divided by 6 upward: 13 users give 13 / 6 + 1 = 3 pages, 12
                // give 2 and none give 0.
                if (userInfos.Count % 6 == 0) {
                    pageTotal = userInfos.Count / 6;
                } else {
                    pageTotal = userInfos.Count / 6 + 1;
                }

                // A new result always starts on page 1, or on page 0 when it is empty.
                if (pageTotal == 0) {
                    pageCur = 0;
                } else {
                    pageCur = 1;
                }

                RefUI();
            } else {
                dialog.CreateDialog(Log.NetFailed).Show();
            }
        }
        // Runs after both the error branch and the success branch, so the request is disposed
        // whether or not it failed.
        webRequest.Dispose();
    }

    public void Goadministrator() {
        mainManager.ShowPanel(PanelType.Administrator).GetComponent<AdminManager>().Init();
    }

    public void SearchUser() {
        StartCoroutine(PostGetUserInfo());
    }

    /// <summary>
    /// With one page or none, pageCur is only set to pageTotal and nothing is redrawn; otherwise it
    /// steps back and stops at page 1.
    /// </summary>
    public void PageLeft() {
        if (pageTotal <= 1) {
            pageCur = pageTotal;
        } else {
            if (pageCur > 1) {
                pageCur--;
                RefUI();
            }
        }

    }

    /// <summary>
    /// Advances only while pageCur is between 1 and pageTotal - 1, so it stops on the last page.
    /// </summary>
    public void PageRight() {
        if (pageTotal <= 1) {
            pageCur = pageTotal;
        } else {
            if (pageCur > 0 && pageCur < pageTotal) {
                pageCur++;
                RefUI();
            }
        }
    }

    /// <summary>
    /// Destroys the old rows first so rows from earlier pages do not pile up.
    /// </summary>
    void RefUI() {
        for (int i = 0; i < userPrefab_show.Count; i++) {
            Destroy(userPrefab_show[i]);
        }
        userPrefab_show.Clear();

        for (int i = 0; i < userInfos.Count; i++) {
            // Page 1 shows indices 0 to 5, and a later page p shows (p - 1) × 6 to p × 6 - 1, so
            // page 3 of 14 users shows indices 12 and 13. With pageCur 0 neither test passes and
            // no rows appear.
            if (pageCur == 1) {
                if (i < pageCur * 6) {
                    GameObject prefab = Instantiate(userPrefab, userListParent.transform);
                    prefab.GetComponent<UserInfoUI>().Create(userInfos[i]);
                    userPrefab_show.Add(prefab);
                }
            } else {
                if (i < pageCur * 6 && i > (pageCur - 1) * 6 - 1) {
                    GameObject prefab = Instantiate(userPrefab, userListParent.transform);
                    prefab.GetComponent<UserInfoUI>().Create(userInfos[i]);
                    userPrefab_show.Add(prefab);
                }
            }

        }

        // Shows for example "2/3", or "0/0" for an empty result.
        promptText.text = pageCur + "/" + pageTotal;
    }

}
