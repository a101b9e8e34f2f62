/*
 * Persisted record tying a patient and an update time to four result strings, split into far and
 * near pairs.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 融合检查结果：远/近的分开与辐辏。
    /// </summary>
    public class RongHeResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public string FarFenKai { get; set; }
        public string FarFuCou { get; set; }
        public string NearFenKai { get; set; }
        public string NearFuCou { get; set; }
    }
}
