/*
 * Persisted result record holding the owning patient, its update time and a single result string.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 精细检查结果。
    /// </summary>
    public class JingXiResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public string Result { get; set; }
    }
}
