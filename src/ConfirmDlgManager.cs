/*
 * Runs one shared confirm dialog. Confirm stores two callbacks, sets the text and shows
 * ConfirmPanel. The button listeners added in Start hide the panel and then call the stored
 * callback that matches the button, if it is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDlgManager : UnitySingleton<ConfirmDlgManager> 
{
    public GameObject ConfirmPanel;
    public Text ConfirmText;
    public Button ConfirmOkButton;
    public Button ConfirmCancelButton;

    System.Action onConfirmOkClick;
    System.Action onConfirmCancelClick;

    void Start ()
    {
        ConfirmOkButton.onClick.AddListener(OnConfirmOkClick);
        ConfirmCancelButton.onClick.AddListener(OnConfirmCancelClick);
	}

    void OnConfirmOkClick()
    {
        ConfirmPanel.SetActive(false);
        if(onConfirmOkClick != null)
        {
            onConfirmOkClick();
        }
    }

    void OnConfirmCancelClick()
    {
        ConfirmPanel.SetActive(false);
        if (onConfirmCancelClick != null)
        {
            onConfirmCancelClick();
        }
    }

    public void Confirm(string text, System.Action onConfirmOkClick, System.Action onConfirmCancelClick)
    {
        // A later Confirm replaces the callbacks of an earlier one that is still open.
        this.onConfirmOkClick = onConfirmOkClick;
        this.onConfirmCancelClick = onConfirmCancelClick;
        ConfirmText.text = text;
        ConfirmPanel.SetActive(true);
    }
}
