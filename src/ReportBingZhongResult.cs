/*
 * Report section that mirrors five boolean patient fields onto five toggles and registers itself
 * with ReportManager in Start. It keeps no data of its own, since GetData returns null and
 * SaveData does nothing, so the toggles reflect the patient record as it is now.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using HealthEntities;
using Sqo;

/// <summary>
/// 针对Report报告生成中并总结果的AddGameResult实现
/// </summary>
public class ReportBingZhongResult : UnitySingleton<ReportBingZhongResult>, ReportGameResult
{
    public Toggle RuoShiToggle;
    public Toggle XieShiToggle;
    public Toggle ZhunFenZiToggle;
    public Toggle JingTiToggle;
    public Toggle JinShiToggle;

    void Start()
    {
        UnitySingleton<ReportManager>.Instance.RegisterGameResult(this);
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="patient"></param>
    /// <returns></returns>
    public RongHeResult GetData(Patient patient)
    {
        return null;
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData()
    {
    }

    /// <summary>
    /// 报告打印
    /// </summary>
    /// <param name="patient"></param>
    public void Print(Patient patient)
    {
        if (patient == null)
        {
            return;
        }
        // SetToggleValue skips a null toggle, so any subset of the toggles may be assigned.
        SetToggleValue(RuoShiToggle, patient.RuoShi);
        SetToggleValue(XieShiToggle, patient.XieShi);
        SetToggleValue(ZhunFenZiToggle, patient.ZhunFenZi);
        SetToggleValue(JingTiToggle, patient.JingTi);
        SetToggleValue(JinShiToggle, patient.JinShi);
    }

    private void SetToggleValue(Toggle toggle, bool isOn)
    {
        if (toggle == null)
        {
            return;
        }
        toggle.isOn = isOn;
    }

    /// <summary>
    /// 历史记录打印
    /// </summary>
    /// <param name="patient"></param>
    /// <param name="shortDate"></param>
    public void Print(Patient patient, DateTime shortDate)
    {
        // The history variant ignores the date and shows the patient's current flags.
        Print(patient);
    }
}
