/*
 * Report section for per-eye contrast values: it loads or creates a DuiBiResult for a patient,
 * saves two string lists into it, and writes them into two arrays of text fields. The latest
 * record feeds the live report. History printing and saving select the record whose LastUpdate
 * equals a given date, which for saving is ReportManager's current date. When no record matches, a
 * new unsaved one is returned, so printing shows empty fields and saving creates the record.
 */
using HealthEntities;
using Sqo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 针对Report报告生成中对比结果的AddGameResult实现
/// </summary>
public class ReportDuiBiResult : UnitySingleton<ReportDuiBiResult>, ReportGameResult
{
    /// <summary>
    /// 右眼对比度
    /// </summary>
    public Text[] RightCSValues;
    /// <summary>
    /// 左眼对比度
    /// </summary>
    public Text[] LeftCSValues;

    void Start()
    {
        UnitySingleton<ReportManager>.Instance.RegisterGameResult(this);
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="patient"></param>
    /// <returns></returns>
    public DuiBiResult GetData(Patient patient)
    {
        if(patient == null)
        {
            return null;
        }
        var currentDate = UnitySingleton<ReportManager>.Instance.GetCurrentDate();

        var db = DatabaseFactory.GetDB();
        // LastOrDefault takes the last match in query order as the patient's result.
        var result = (from r in db.Cast<DuiBiResult>()
                      where r.OwnerPatient == patient
                      select r).LastOrDefault();
        // This placeholder is not stored, so printing a patient without results shows empty
        // fields.
        if (result == null)
        {
            result = new DuiBiResult();
            result.OwnerPatient = patient;
            result.LastUpdate = currentDate;
        }

        return result;
    }

    /// <summary>
    /// 根据时间点获取报告数据
    /// </summary>
    /// <param name="patient"></param>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    public DuiBiResult GetData(Patient patient, DateTime dateTime)
    {
        if (patient == null)
        {
            return null;
        }
        var db = DatabaseFactory.GetDB();
        var result = (from r in db.Cast<DuiBiResult>()
                      where r.OwnerPatient == patient && r.LastUpdate == dateTime
                      select r).FirstOrDefault();
        if (result == null)
        {
            // A new record stamped with dateTime lets SaveData create the entry for that date on
            // the first save.
            result = new DuiBiResult();
            result.OwnerPatient = patient;
            result.LastUpdate = dateTime;
        }

        return result;
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="rightEyeCSValues"></param>
    /// <param name="leftEyeCSValues"></param>
    public void SaveData(List<string> rightEyeCSValues, List<string> leftEyeCSValues)
    {
        var result = GetData(UnitySingleton<PatientManager>.Instance.CurrentPatient, UnitySingleton<ReportManager>.Instance.GetCurrentDate());
        if (result == null)
        {
            return;
        }
        // An eye not tested in this run (a null list) keeps what is stored for this date.
        rightEyeCSValues = rightEyeCSValues ?? new List<string>(result.RightEyeCSValues ?? new List<string>());
        leftEyeCSValues = leftEyeCSValues ?? new List<string>(result.LeftEyeCSValues ?? new List<string>());
        // Stored lists are refilled in place when present and created otherwise; a stored right
        // list of three values saved with two new ones ends up with those two.
        if (result.RightEyeCSValues == null)
        {
            result.RightEyeCSValues = new List<string>(rightEyeCSValues);
        }
        else
        {
            result.RightEyeCSValues.Clear();
            result.RightEyeCSValues.AddRange(rightEyeCSValues);
        }
        if (result.LeftEyeCSValues == null)
        {
            result.LeftEyeCSValues = new List<string>(leftEyeCSValues);
        }
        else
        {
            result.LeftEyeCSValues.Clear();
            result.LeftEyeCSValues.AddRange(leftEyeCSValues);
        }

        // Both found and newly made records go through StoreObject.
        DatabaseFactory.GetDB().StoreObject(result);
    }

    /// <summary>
    /// 报告打印
    /// </summary>
    /// <param name="patient"></param>
    public void Print(Patient patient)
    {
        var result = GetData(patient);
        if (result == null)
        {
            return;
        }
        SetCSValue(result.RightEyeCSValues, RightCSValues);
        SetCSValue(result.LeftEyeCSValues, LeftCSValues);
    }

    private void SetCSValue(List<string> listCSValue, Text[] arrayText)
    {
        // Every text field is cleared first, so an earlier patient's values do not linger when the
        // new list is shorter or null.
        if (arrayText != null && arrayText.Length > 0)
        {
            foreach (var txt in arrayText)
            {
                if (txt != null)
                {
                    txt.text = string.Empty;
                }
            }
        }

        if (listCSValue == null)
        {
            return;
        }
        // Fills up to the shorter of the two: five fields and three values set the first three and
        // leave two blank.
        for (int i = 0; i < arrayText.Length; i++)
        {
            if (i >= listCSValue.Count)
            {
                break;
            }
            var txt = arrayText[i];
            if (txt != null)
            {
                txt.text = listCSValue.ElementAt(i);
            }

        }
    }

    /// <summary>
    /// 历史记录打印
    /// </summary>
    /// <param name="patient"></param>
    /// <param name="shortDate"></param>
    public void Print(Patient patient, DateTime shortDate)
    {
        var result = GetData(patient, shortDate);
        if (result == null)
        {
            return;
        }
        SetCSValue(result.RightEyeCSValues, RightCSValues);
        SetCSValue(result.LeftEyeCSValues, LeftCSValues);
    }
}
