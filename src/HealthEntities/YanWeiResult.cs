/*
 * Persisted record holding odd and even result strings, each paired with a screenshot path, plus
 * the patient and update time.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 眼位检查结果：单、双眼结果和各自截图的路径。
    /// </summary>
    public class YanWeiResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public string OddResult { get; set; }
        public string OddScreenshotImagePath { get; set; }
        public string EvenResult { get; set; }
        public string EvenScreenshotImagePath { get; set; }
    }
}
