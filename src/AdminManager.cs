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
        account.onClick.AddListener(GoAccount);
        number.onClick.AddListener(GoNumber);
    }

    /// <summary>
    /// Returns this so a call can be chained straight after construction; the buttons are wired
    /// once, in Start.
    /// </summary>
    public AdminManager Init()
    {
        mainManager = manager.GetComponent<MainManager>();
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
