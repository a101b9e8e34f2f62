/*
 * Logs a user in by posting the username and password fields as a JSON body. A reply whose result
 * is "ok" fills the AccountInfo component, switches MainManager to the UserInfo panel and updates
 * the remembered credentials through PlayerSettingMannager. MainManager and AccountInfo must sit
 * on the same GameObject as this component, because Start looks them up there. Network failures
 * and rejected logins each show a dialog through MainManager's Dialog.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ManagerLog : MonoBehaviour
{
    private MainManager mainManager;
    private Dialog dialog;
    public InputField userNameInput;
    public InputField passWordInput;
    public Toggle rememberPassWord;
    public Button logInBtn;
    public Button exitBtn;
    private AccountInfo accountInfo;
    void Start()
    {
        // GetComponent searches only this object, so these references are null if the components
        // live elsewhere, and later uses of them fail.
        mainManager = transform.GetComponent<MainManager>();
        accountInfo = transform.GetComponent<AccountInfo>();
        dialog = mainManager.dialog;

        logInBtn.onClick.AddListener(Btn_LogIn);
        exitBtn.onClick.AddListener(Btn_Exit);

        // Prefills the inputs from the stored values. PlayerPrefs.GetString returns an empty
        // string for a key that was never set.
        if (PlayerSettingMannager.Instance.GetData(PlayerSettingMannager.Instance.passWord) != null
            || PlayerSettingMannager.Instance.GetData(PlayerSettingMannager.Instance.passWord) != string.Empty)
        {
            userNameInput.text = PlayerSettingMannager.Instance.GetData(PlayerSettingMannager.Instance.userName);
            passWordInput.text = PlayerSettingMannager.Instance.GetData(PlayerSettingMannager.Instance.passWord);
        }
        else
        {
            userNameInput.text = null;
            passWordInput.text = null;
        }
    }
    /// <summary>
    /// 登录按钮回调
    /// </summary>
    public void Btn_LogIn()
    {
        StartCoroutine(Post());
    }

    public void Btn_Exit()
    {
        Application.Quit();
    }
    //登录协程
    IEnumerator Post()
    {
        StringBuilder sb = new StringBuilder();
        // Builds a body of the form {"username":"<name>","password":"<password>"}. LitJson's
        // writer escapes quotes in the typed text.
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("username");
        writer.Write(userNameInput.text);
        writer.WritePropertyName("password");
        writer.Write(passWordInput.text.ToString());
        writer.WriteObjectEnd();
        //打印登录用户名
        Debug.Log("login: " + userNameInput.text);
        UnityWebRequest webRequest = HttpManager.GetUnityWebRequest(HttpManager.LogApi, sb.ToString());
        yield return webRequest.SendWebRequest();
        // HTTP error statuses and transport failures both lead to the same network-failure dialog.
        // Only a response that arrived without error is parsed.
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);
            dialog.CreateDialog(Tools.Log.NetFailed).Show();
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
            JsonData root = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if ((string)root["result"] == "ok")
            {
                JsonData data = root["data"];
                accountInfo.id = (string)data["id"];
                accountInfo.hospital_name = (string)data["name"];
                // Only description is checked for null before the cast. The other fields are cast
                // directly.
                if (data["description"] != null)
                    accountInfo.description = (string)data["description"];
                accountInfo.contact_phone = (string)data["contact_phone"];
                accountInfo.contact_name = (string)data["contact_name"];
                accountInfo.address = (string)data["address"];
                accountInfo.create_time = (string)data["create_time"];
                // The explicit int cast requires the reply to carry balance as a JSON integer.
                accountInfo.balance = (int)data["balance"];
                //转换界面
                mainManager.ShowPanel(PanelType.UserInfo).GetComponent<UserInfoManager>().Init();

                // These are assigned after the panel switch, so UserInfoManager.Init has already
                // run before login_account and password hold the entered values.
                accountInfo.login_account = userNameInput.text.ToString();
                accountInfo.password = passWordInput.text.ToString();
                //是否记住密码
                if (rememberPassWord.isOn)
                {
                    // With the toggle on, the entered values are stored under the key names held
                    // by PlayerSettingMannager. With it off, both keys are set to empty strings,
                    // so the next Start fills the inputs with empty text.
                    PlayerSettingMannager.Instance.SetData(PlayerSettingMannager.Instance.userName, userNameInput.text);
                    PlayerSettingMannager.Instance.SetData(PlayerSettingMannager.Instance.passWord, passWordInput.text);
                }
                else
                {
                    PlayerSettingMannager.Instance.SetData(PlayerSettingMannager.Instance.userName, string.Empty);
                    PlayerSettingMannager.Instance.SetData(PlayerSettingMannager.Instance.passWord, string.Empty );
                }
            }
            else
            {
                dialog.CreateDialog(Tools.Log.logFailed).Show();
            }
        }
        // Releases the request after whichever branch handled the response.
        webRequest.Dispose();
    }
}
