/*
 * Fills one row with a user's fields and wires its three buttons to open panels through the main
 * manager: edit the user, view check records and open check management. Create must run first,
 * because it finds the manager object by name and stores the user that Init and the handlers read.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoUI : MonoBehaviour
{
    public UserInfo userInfo;

    public Button nameBtn;
    public Text name;
    public Text phone;
    public Text sex;
    public Text birthday;
    public Button changeBtn;
    public Button checkBtn;
    private MainManager mainManager;
    private Dialog dialog;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Create(UserInfo userInfo)
    {
        // If no object with this name exists, GameObject.Find returns null and this line throws.
        mainManager = GameObject.Find("Managers(Clone)").GetComponent<MainManager>();
        dialog = mainManager.dialog;
        this.userInfo = userInfo;
        Init();

    }

    public void Init()
    {
        name.text = userInfo.name;
        phone.text = userInfo.phone;
        sex.text = userInfo.sex;
        birthday.text = userInfo.birthday;
        // Listeners are added rather than replaced, so each extra call to Init makes a click run
        // its handler one more time.
        changeBtn.onClick.AddListener(ChangeInfo);
        checkBtn.onClick.AddListener(Check);
        nameBtn.onClick.AddListener(GoCheckRecord);
    }


    public void ChangeInfo()
    {

        mainManager.ShowPanel(PanelType.AddUser).GetComponent<AddUser>().Init().Create(userInfo).Show(ControlType.ChangeUser);
        mainManager.title.text = "修改信息";
    }

    public void GoCheckRecord()
    {
        mainManager.ShowPanel(PanelType.CheckRecord).GetComponent<CheckRecord>().Init().Create();

    }

    public void Check()
    {
        mainManager.ShowPanel(PanelType.CheckManager).GetComponent<CheckManager>().Init().Create(userInfo);
    }
}
