/*
 * Persisted record tying a patient and an update time to separate near and far result strings.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 立体视检查结果：近、远。
    /// </summary>
    public class LiTiResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public string NearResult { get; set; }
        public string FarResult { get; set; }
    }
}
