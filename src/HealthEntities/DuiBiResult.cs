/*
 * Persisted result per patient and update time, with right- and left-eye values kept as string
 * lists, one entry per level.
 */
using System;
using System.Collections.Generic;

namespace HealthEntities
{
    /// <summary>
    /// 对比敏感度检查结果：左右眼各档的数值。
    /// </summary>
    public class DuiBiResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public List<string> RightEyeCSValues { get; set; }
        public List<string> LeftEyeCSValues { get; set; }
    }
}
