/*
 * Persisted log entry holding the patient, the operation label as free text, and when it happened.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 患者的一次操作记录（"训练" 或 "检查"）。
    /// </summary>
    public class PatientOperationDetails
    {
        public Patient OwnerPatient { get; set; }
        public string Operation { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
