/*
 * Persisted record tying a patient and an update time to an answer result and its description,
 * both strings.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 色觉检查结果：答题结果和描述。
    /// </summary>
    public class SeJueResult
    {
        public Patient OwnerPatient { get; set; }
        public DateTime LastUpdate { get; set; }
        public string AnswerResult { get; set; }
        public string AnswerDescribe { get; set; }
    }
}
