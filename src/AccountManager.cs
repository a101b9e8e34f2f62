/*
 * Fills a panel's text fields from the AccountInfo component on the manager object, and opens the
 * change-password panel when its button is clicked. GoChangePass uses the MainManager that Init
 * caches, so Init has to run before the button is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccountManager : MonoBehaviour 
{
    public GameObject manager;
    private MainManager mainManager;
    private AccountInfo accountInfo;
    public Text hospital_name;
    public Text account;
    public Text password;
    public Text balance;

    public Button changePass;


    void Start () 
	{
        changePass.onClick.AddListener(GoChangePass);
	}

    public void Init()
    {
        mainManager = manager.GetComponent<MainManager>();
        accountInfo = manager.GetComponent<AccountInfo>();

        hospital_name.text = accountInfo.hospital_name;
        account.text = accountInfo.login_account;
        // The stored password is shown only after Tools.StrToStar has converted it, never as
        // stored.
        password.text = Tools.StrToStar(accountInfo.password);
        balance.text = accountInfo.balance+"次";
    }

    public void GoChangePass()
    {
        //加载修改密码界面
        ChangePassword changePassword =  mainManager.ShowPanel(PanelType.ChangePassword).GetComponent<ChangePassword>();
        changePassword.Init();
    }
}
