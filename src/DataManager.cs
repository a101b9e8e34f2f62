/*
 * Date picker panel: CreateData stores a callback and returns the manager for chaining. YesBtn
 * reads the number from the DayButton on the selected UI object, converts it with the scene's
 * Calendar and passes (true, date). NoBtn passes (false, null).
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DataManager : MonoBehaviour
{
    public GameObject dataChoose;
    private System.Action<bool, string> btnAction;
    private Calendar calendar;
    void Start()
    {

    }
    public void YesBtn()
    {
        int number = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<DayButton>().CurrentNumber();
        calendar = FindObjectOfType<Calendar>();
        string data = calendar.ReturnDate(number);
        btnAction.Invoke(true, data);
    }


    public void NoBtn()
    {
        btnAction.Invoke(false, null);
    }


    public DataManager CreateData(System.Action<bool, string> action)
    {
        btnAction = action;
        return this;
    }

    public void CloseOrOpen(bool isOpen, string data = null)
    {
        dataChoose.SetActive(isOpen);
    }

    public void Show()
    {
        dataChoose.SetActive(true);
    }
}
