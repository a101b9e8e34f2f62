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
        sameBtn.onClick.AddListener(() => SceneManager.LoadScene("Same"));
        hessBtn.onClick.AddListener(HessBtn);
        blendBtn.onClick.AddListener(() => SceneManager.LoadScene("Blend"));
        stereoBtn.onClick.AddListener(() => SceneManager.LoadScene("litishi"));
        contrastBtn.onClick.AddListener(() => SceneManager.LoadScene("Contrast"));
        outlineBtn.onClick.AddListener(() => SceneManager.LoadScene("Outline"));
        directionBtn.onClick.AddListener(() => SceneManager.LoadScene("KongJian"));
        exquisiteBtn.onClick.AddListener(() => SceneManager.LoadScene("JingXi"));
        colourBtn.onClick.AddListener(ColourBtn);
    }

    public CheckManager Init()
    {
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
