/*
 * Formats a DateTime as text, as a date with or without the hour and minute in 24-hour form.
 */
using System;
using UnityEngine;
public class DateTimeHelper:UnitySingleton<DateTimeHelper>
{
    public static string ToDateString(DateTime dateTime) 
    {
        return dateTime.ToString("yyyy-MM-dd HH:mm");
    }

    public static string ToShortDateString(DateTime dateTime)
    {
        return dateTime.ToString("yyyy-MM-dd");
    }
}
