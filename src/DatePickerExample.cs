/*
 * Exposes a date picker and a calendar for the inspector; Awake does nothing.
 */
using UnityEngine;
using SpringGUI;

public class DatePickerExample : MonoBehaviour
{
    public DatePicker DatePicker;

    public Calendar Calendar;

    public void Awake()
    {
    }
}
