/*
 * Form panel for adding a new person record or editing an existing one, sending it to the server
 * as JSON. Init must run first, because it takes MainManager, AccountInfo, the dialog and the date
 * picker from the manager object, and every later step uses them. Create fills or clears the
 * inputs, Show picks the mode, and the save button runs SaveUser, which validates and then starts
 * the add or edit coroutine chosen by controlType. On a successful reply the user list panel is
 * shown and searched again; each failure is reported through the dialog.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Text;
using LitJson;
using UnityEngine.Networking;
using System.Collections;
using System;
using LCPrinter;

public class AddUser : MonoBehaviour
{
    public GameObject manager;
    #region 物体
    public InputField nameInput;
    public InputField phoneInput;
    public InputField sexInput;
    public Text birthday;
    public Button birthdayBtn;
    public Button save;
    #endregion

    /// <summary>
    /// Picks the endpoint in Post. Show sets it, so a panel opened without Show keeps whatever
    /// value the inspector holds.
    /// </summary>
    public ControlType controlType;
    /// <summary>
    /// Record being edited. Only its id is read, and it is sent as peopleId in the edit request.
    /// </summary>
    public UserInfo userInfo;

    #region 管理者
    MainManager mainManager;
    AccountInfo accountInfo;
    Dialog dialog;
    DataManager dataManager;
    #endregion

    /// <summary>
    /// The buttons are wired here, but the managers they use come from Init, so Init has to run
    /// before either button is pressed.
    /// </summary>
    void Start()
    {
        save.onClick.AddListener(SaveUser);
        birthdayBtn.onClick.AddListener(ShowData);
    }
    // Update is called once per frame
    void Update()
    {

    }
    #region 初始化加绑定事件
    public AddUser Init()
    {
        mainManager = manager.GetComponent<MainManager>();
        accountInfo = manager.GetComponent<AccountInfo>();
        dialog = mainManager.dialog;
        dataManager = mainManager.dataManager;
        return this;
    }

    public void ShowData()
    {
        // Opens the date picker with SetData as its callback.
        dataManager.CreateData(SetData).Show();
    }

    /// <summary>
    /// Date picker callback. When a date was chosen, its text goes through Tools.DateChange into
    /// the birthday label, and the picker is closed either way.
    /// </summary>
    public void SetData(bool chosen, string data)
    {
        if (chosen)
        {
            birthday.text = Tools.DateChange(data);
        }
        dataManager.CloseOrOpen(false, null);
    }
    #endregion
    #region 用户信息的加载保存
    /// <summary>
    /// Fills the inputs from an existing record, or clears all four when given null. In the null
    /// case the userInfo field is left as it was. Returns this so calls can be chained.
    /// </summary>
    public AddUser Create(UserInfo userInfo)
    {
        if (userInfo != null)
        {
            this.userInfo = userInfo;
            nameInput.text = userInfo.name;
            phoneInput.text = userInfo.phone;
            sexInput.text = userInfo.sex;
            // The birthday label holds the converted text, and that text is what both requests
            // send as birthDay.
            birthday.text = Tools.DateChange(userInfo.birthday);
        }
        else
        {
            nameInput.text = string.Empty;
            phoneInput.text = string.Empty;
            sexInput.text = string.Empty;
            birthday.text = string.Empty;
        }
        return this;
    }



    public void Show(ControlType controlType)
    {
        this.controlType = controlType;
    }

    /// <summary>
    /// Stops at the first failed check and shows its dialog. A request goes out only when no field
    /// is blank and the sex text passes Tools.Rule.JudgeSex.
    /// </summary>
    public void SaveUser()
    {
        if (HasBlankField())
        {
            dialog.CreateDialog(Tools.Log.notFillUserInfo).Show();
            return;
        }
        if (!Tools.Rule.JudgeSex(sexInput.text.ToString()))
        {
            dialog.CreateDialog(Tools.Log.sexError).Show();
            return;
        }
        Post();
    }
    #endregion
    #region Post
    void Post()
    {
        // A controlType other than AddUser or ChangeUser falls to default and sends nothing, with
        // no message.
        switch (controlType)
        {
            case ControlType.AddUser:

                StartCoroutine(PostAddUserInfo());

                break;

            case ControlType.ChangeUser:

                StartCoroutine(PostEditUserInfo());

                break;

            default:

                break;
        }
    }

    /// <summary>
    /// Builds the edit body, posts it and handles the reply. The body reads
    /// {"userId":…,"peopleId":…,"name":…,"birthDay":…,"phone":…,"sex":…}, where userId is the
    /// logged-in account and peopleId is the edited record.
    /// </summary>
    IEnumerator PostEditUserInfo()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("userId");
        writer.Write(accountInfo.id);

        writer.WritePropertyName("peopleId");
        writer.Write(userInfo.id);

        writer.WritePropertyName("name");
        writer.Write(nameInput.text.ToString());
        writer.WritePropertyName("birthDay");
        writer.Write(birthday.text.ToString());
        writer.WritePropertyName("phone");
        writer.Write(phoneInput.text.ToString());

        writer.WritePropertyName("sex");
        // The sex is sent as the string returned by Tools.GetSexIntStr, not as typed.
        writer.Write(Tools.GetSexIntStr(sexInput.text.ToString()));
        writer.WriteObjectEnd();

        Debug.Log(sb.ToString());

        UnityWebRequest webRequest = HttpManager.GetUnityWebRequest(HttpManager.EditPeopleApi, sb.ToString());

        yield return webRequest.SendWebRequest();

        // A transport or HTTP status error shows the network-failure message and skips parsing.
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);

            dialog.CreateDialog(Tools.Log.NetFailed).Show();
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);

            JsonData data = JsonMapper.ToObject(webRequest.downloadHandler.text);

            // Success needs result "ok" and this exact data literal, and it reloads the user list.
            // A reply of "ok" with other data shows RegisterFailed, and any other result shows the
            // server's msg text.
            if ((string)data["result"] == "ok")
            {
                if (((string)data["data"]).Equals("修改成功"))
                {
                    mainManager.ShowPanel(PanelType.UserInfo).GetComponent<UserInfoManager>().Init().SearchUser();
                }
                else
                {
                    dialog.CreateDialog(Tools.Log.RegisterFailed).Show();
                }
            }
            else
            {
                dialog.CreateDialog((string)data["msg"]).Show();
            }
        }
        // Frees the request created by HttpManager.GetUnityWebRequest once the reply has been
        // handled.
        webRequest.Dispose();
    }

    /// <summary>
    /// Same flow as PostEditUserInfo, but sent to AddPeopleApi, without peopleId, and checked
    /// against its own success literal.
    /// </summary>
    IEnumerator PostAddUserInfo()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("userId");
        writer.Write(accountInfo.id);
        writer.WritePropertyName("name");
        writer.Write(nameInput.text.ToString());
        writer.WritePropertyName("birthDay");
        writer.Write(birthday.text.ToString());
        writer.WritePropertyName("phone");
        writer.Write(phoneInput.text.ToString());

        writer.WritePropertyName("sex");
        writer.Write(Tools.GetSexIntStr(sexInput.text.ToString()));
        writer.WriteObjectEnd();

        Debug.Log(sb.ToString());

        UnityWebRequest webRequest = HttpManager.GetUnityWebRequest(HttpManager.AddPeopleApi, sb.ToString());

        yield return webRequest.SendWebRequest();

        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);

            dialog.CreateDialog(Tools.Log.NetFailed).Show();
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);

            JsonData data = JsonMapper.ToObject(webRequest.downloadHandler.text);

            if ((string)data["result"] == "ok")
            {
                if (((string)data["data"]).Equals("注册成功"))
                {
                    mainManager.ShowPanel(PanelType.UserInfo).GetComponent<UserInfoManager>().Init().SearchUser();
                }
                else
                {
                    dialog.CreateDialog(Tools.Log.RegisterFailed).Show();
                }
            }
            else
            {
                dialog.CreateDialog((string)data["msg"]).Show();
            }
        }
        webRequest.Dispose();
    }
    #endregion

    /// <summary>
    /// Checks all four fields without stopping early and returns true if Tools.Rule.IsBlank reports
    /// any of them blank.
    /// </summary>
    public bool HasBlankField()
    {
        bool empty = false;
        if (Tools.Rule.IsBlank(nameInput.text.ToString()))
        {
            empty = true;
        }
        if (Tools.Rule.IsBlank(phoneInput.text.ToString()))
        {
            empty = true;
        }
        if (Tools.Rule.IsBlank(sexInput.text.ToString()))
        {
            empty = true;
        }
        if (Tools.Rule.IsBlank(birthday.text.ToString()))
        {
            empty = true;
        }
        return empty;
    }
}
