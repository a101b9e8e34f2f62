/*
 * Each time the object is enabled, writes today's date in year-month-day form into the Text,
 * falling back to the Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDateTimeToText : MonoBehaviour
{
    public Text TargetText;
    void Start()
    {

    }

    void OnEnable()
    {
        if (TargetText == null)
        {
            TargetText = GetComponent<Text>();
        }
        if (TargetText != null)
        {
            TargetText.text = DateTimeHelper.ToShortDateString(System.DateTime.Now);
        }
    }
}
