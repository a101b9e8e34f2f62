/*
 * Lets a signed-in user change their password. The button asks for confirmation, local checks
 * compare the old password with the one held in AccountInfo and the new one with its repeat, and a
 * coroutine posts the change to the server. Init must run before the button is used, because it
 * looks up MainManager, AccountInfo and the dialog and clears the three fields.
 */
using System.Collections;
using LitJson;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ChangePassword : MonoBehaviour
{
    public GameObject manager;
    public InputField oldPass;
    public InputField newPass;
    public InputField refPass;
    public Button change;

    private MainManager mainManager;
    private AccountInfo accountInfo;
    private Dialog dialog;

    void Start()
    {
        change.onClick.AddListener(Change);
    }

    public void Init()
    {
        mainManager = manager.GetComponent<MainManager>();
        accountInfo = manager.GetComponent<AccountInfo>();
        dialog = mainManager.dialog;
        oldPass.text = string.Empty;
        refPass.text = string.Empty;
        newPass.text = string.Empty;
    }

    public void Change()
    {
        dialog.CreateDialog2(string.Empty, Tools.Log.IsChnagePass, ChangePass).Show();
    }

    public void ChangePass(bool yes)
    {
        // Declining only closes the dialog. Accepting checks the old password first, then that the
        // new password and its repeat match, and only then posts. Two empty fields count as
        // matching.
        if (!yes) dialog.CloseOrOpen(false);
        if (yes)
        {
            if (oldPass.text.ToString().Equals(accountInfo.password))
            {
                if (newPass.text.ToString().Equals(refPass.text.ToString()))
                {
                    StartCoroutine(PostChange());
                }
                else
                {
                    dialog.CreateDialog(Tools.Log.PassDifferent).Show();
                }
            }
            else
            {
                dialog.CreateDialog(Tools.Log.OldPassFailed).Show();
            }
        }
    }

    /// <summary>
    /// Builds a JSON body with userId and MD5 hashes of the stored old password and the new one.
    /// </summary>
    IEnumerator PostChange()
    {
        StringBuilder sb = new StringBuilder();

        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("userId");
        writer.Write(accountInfo.id);
        writer.WritePropertyName("oldPassword");
        writer.Write(Tools.GetMD5(accountInfo.password));
        writer.WritePropertyName("newPassword");
        writer.Write(Tools.GetMD5(newPass.text.ToString()));
        writer.WriteObjectEnd();

        UnityWebRequest webRequest = HttpManager.GetUnityWebRequest(HttpManager.EditPasswordApi, sb.ToString());
        yield return webRequest.SendWebRequest();
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);
            dialog.CreateDialog(Tools.Log.NetFailed).Show();
        }
        else
        {
            Debug.Log(webRequest.downloadHandler.text);
            JsonData result = JsonMapper.ToObject(webRequest.downloadHandler.text);
            if ((string)result["result"] == "ok")
            {
                accountInfo.password = newPass.text.ToString();
                // The saved password is overwritten only if one was saved before, so a user who
                // never stored a password still has none stored.
                if (PlayerSettingMannager.Instance.GetData(PlayerSettingMannager.Instance.passWord) != string.Empty)
                {
                    PlayerSettingMannager.Instance.SetData(PlayerSettingMannager.Instance.passWord, accountInfo.password);
                }
                dialog.CreateDialog((string)result["data"]).Show();
            }
            else
            {
                dialog.CreateDialog(Tools.Log.logFailed).Show();
            }

        }
        // Reached on both the error and the success path once the response is handled.
        webRequest.Dispose();
    }
}
