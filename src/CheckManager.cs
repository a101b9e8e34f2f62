using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CheckManager : MonoBehaviour
{
    public GameObject manager;

    public Button sameBtn;
    public Button hessBtn;
    public Button blendBtn;
    public Button stereoBtn;
    public Button contrastBtn;
    public Button outlineBtn;
    public Button directionBtn;
    public Button exquisiteBtn;
    public Button colourBtn;

    public UserInfo userInfo;

    private void Start()
    {
        
    }

    public CheckManager Init()
    {
        colourBtn.onClick.AddListener(ColourBtn);
        hessBtn.onClick.AddListener(HessBtn);
        return this;
    }

    void Update()
    {
        
    }

    public void Create(UserInfo userInfo)
    {
        this.userInfo = userInfo;
        CheckInfo.Instance.InitData();
    }

    public void ColourBtn()
    {
        SceneManager.LoadScene("SeJue");
    }

    public void HessBtn()
    {
        SceneManager.LoadScene("1-1YanWei");
    }

}
