using UnityEngine;
using UnityEngine.UI;

public class AdminManager : MonoBehaviour
{
    public GameObject manager;
    public Button account;
    public Button number;
    private MainManager mainManager;

    void Start()
    {

    }

    /// <summary>
    /// Returns this so a call can be chained straight after construction; listeners pile up if Init
    /// is called more than once.
    /// </summary>
    public AdminManager Init()
    {
        mainManager = manager.GetComponent<MainManager>();
        account.onClick.AddListener(GoAccount);
        number.onClick.AddListener(GoNumber);
        return this;
    }

    public void GoAccount()
    {
        mainManager.ShowPanel(PanelType.AccountPanel).GetComponent<AccountManager>().Init();
    }

    public void GoNumber()
    {
        mainManager.ShowPanel(PanelType.CheckNumber).GetComponent<CheckNumber>().Init().Show();
    }
}
