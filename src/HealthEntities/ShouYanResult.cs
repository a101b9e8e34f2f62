/*
 * Persisted record holding one result string for a patient at a given update time.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 手眼协调检查结果。
    /// </summary>
    public class ShouYanResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public string Result { get; set; }
    }
}
