/*
 * Menu that starts one of nine check scenes. Start wires each button to a method that loads its
 * scene by name, and that scene must be in the build settings. Create stores the user and has the
 * CheckInfo singleton initialise its data, while Init only returns the component so calls can be
 * chained.
 */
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
        sameBtn.onClick.AddListener(SameBtn);
        hessBtn.onClick.AddListener(HessBtn);
        blendBtn.onClick.AddListener(BlendBtn);
        stereoBtn.onClick.AddListener(StereoBtn);
        contrastBtn.onClick.AddListener(ContrastBtn);
        outlineBtn.onClick.AddListener(OutlineBtn);
        directionBtn.onClick.AddListener(DirectionBtn);
        exquisiteBtn.onClick.AddListener(ExquisiteBtn);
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
        // The scene buttons don't pass the user on themselves, so it is kept here alongside the
        // CheckInfo data.
        this.userInfo = userInfo;
        CheckInfo.Instance.InitData();
    }

    /// <summary>
    /// Each button method is a single LoadScene call in the default single mode, which unloads the
    /// current scene, this menu included.
    /// </summary>
    public void ColourBtn()
    {
        SceneManager.LoadScene("SeJue");
    }

    public void HessBtn()
    {
        SceneManager.LoadScene("1-1YanWei");
    }

    public void SameBtn()
    {
        SceneManager.LoadScene("Same");
    }

    public void BlendBtn()
    {
        SceneManager.LoadScene("Blend");
    }

    public void StereoBtn()
    {
        SceneManager.LoadScene("litishi");
    }

    public void ContrastBtn()
    {
        SceneManager.LoadScene("Contrast");
    }

    public void OutlineBtn()
    {
        SceneManager.LoadScene("Outline");
    }

    public void DirectionBtn()
    {
        SceneManager.LoadScene("KongJian");
    }

    public void ExquisiteBtn()
    {
        SceneManager.LoadScene("JingXi");
    }

}
