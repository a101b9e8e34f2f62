/*
 * Message dialog reused for every prompt. A CreateDialog variant fills the texts, chooses which
 * buttons are visible and stores the handler both buttons call; Show then activates the panel. Yes
 * passes true to that handler and No passes false.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示框管理器
/// </summary>
public class Dialog : MonoBehaviour
{
    public GameObject dialog;
    public Text titleTex, messgeTex;
    public Button yesBtn, noBtn;

    private System.Action<bool> btnAction;

    // Use this for initialization
    void Start()
    {
        // Listeners are added once here; each CreateDialog call only swaps the handler they reach.
        yesBtn.onClick.AddListener(YESBtn);
        noBtn.onClick.AddListener(NOBtn);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void YESBtn()
    {
        btnAction.Invoke(true);
    }

    public void NOBtn()
    {
        btnAction.Invoke(false);
    }
    /// <summary>
    /// 关闭面板
    /// </summary>
    public void CloseOrOpen(bool b)
    {
        // Hides the dialog whatever the bool, which is why the variants without a caller's handler
        // use it for both buttons.
        dialog.SetActive(false);
    }

    /// <summary>
    /// 生成对话框
    /// </summary>
    /// <param name="title"></param>
    /// <param name="messge"></param>
    public Dialog CreateDialog(string title, string messge)
    {
        titleTex.text = title;
        messgeTex.text = messge;
        btnAction = CloseOrOpen;
        yesBtn.gameObject.SetActive(true);
        noBtn.gameObject.SetActive(false);
        return this;
    }

    /// <summary>
    /// 生成对话框
    /// </summary>
    /// <param name="messge"></param>
    public Dialog CreateDialog(string messge)
    {
        // Only the message changes; the title keeps whatever the previous dialog set.
        messgeTex.text = messge;
        btnAction = CloseOrOpen;
        yesBtn.gameObject.SetActive(true);
        noBtn.gameObject.SetActive(false);
        return this;
    }

    /// <summary>
    /// 生成对话框
    /// </summary>
    /// <param name="title"></param>
    /// <param name="messge"></param>
    public Dialog CreateDialog(string title, string messge, System.Action<bool> action)
    {
        titleTex.text = title;
        messgeTex.text = messge;
        btnAction = action;
        yesBtn.gameObject.SetActive(true);
        noBtn.gameObject.SetActive(false);
        return this;
    }

    /// <summary>
    /// 生成对话框
    /// </summary>
    /// <param name="title"></param>
    /// <param name="messge"></param>
    public Dialog CreateDialog2(string title, string messge, System.Action<bool> action)
    {
        // The only variant that also shows the No button; the others leave just Yes visible.
        titleTex.text = title;
        messgeTex.text = messge;
        btnAction = action;
        yesBtn.gameObject.SetActive(true);
        noBtn.gameObject.SetActive(true);
        return this;
    }

    public void Show()
    {
        dialog.SetActive(true);
    }
}
