/*
 * Persisted running total for a patient, with the time it last changed.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 患者剩余的训练次数（每个患者一条）。
    /// </summary>
    public class PatientXunLianCount
    {
        public Patient OwnerPatient { get; set; }
        public int Count { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
