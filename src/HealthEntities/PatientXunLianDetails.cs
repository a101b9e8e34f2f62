/*
 * Persisted single signed change to a patient's count, with the time it was made.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 训练次数的一次增减（正数为充入，负数为使用）。
    /// </summary>
    public class PatientXunLianDetails
    {
        public Patient OwnerPatient { get; set; }
        public int Count { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
