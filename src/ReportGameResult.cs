using System;
using HealthEntities;

/// <summary>
/// 报告里的一项检查结果：ReportManager 预览时让每一项按患者（和检查日期）填写自己的内容
/// </summary>
public interface ReportGameResult
{
    /// <summary>
    /// 填写该患者最新的结果
    /// </summary>
    void Print(Patient patient);

    /// <summary>
    /// 填写该患者在这次检查日期的结果
    /// </summary>
    void Print(Patient patient, DateTime shortDate);
}
