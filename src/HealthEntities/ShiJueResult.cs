/*
 * Persisted record pairing a patient and an update time with one result string.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 视觉检查结果（WallDrag 保存）。
    /// </summary>
    public class ShiJueResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public string Result { get; set; }
    }
}
