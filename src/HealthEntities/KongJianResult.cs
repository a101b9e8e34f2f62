/*
 * Persisted record linking a patient and an update time to one result string.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 空间检查结果。
    /// </summary>
    public class KongJianResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public string Result { get; set; }
    }
}
