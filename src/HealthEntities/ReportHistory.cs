/*
 * Persisted marker holding only a patient and a time.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 一次检查的日期，报告按它查找各项结果。
    /// </summary>
    public class ReportHistory
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
