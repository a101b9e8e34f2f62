/*
 * Persisted patient record that references its doctor both as a Doctor object and as a DoctorName
 * string. Personal details, including Birthday, are kept as strings.
 */
using System;

namespace HealthEntities
{
    /// <summary>
    /// 一个医生名下的患者：基本信息、双眼检查值和病症勾选。
    /// </summary>
    public class Patient
    {
        public int OID { get; set; }
        public Doctor OwnerDoctor { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string Birthday { get; set; }
        public string PhoneNumber { get; set; }
        public string DoctorName { get; set; }
        public DateTime LastLogin { get; set; }

        /// <summary>
        /// Right- and left-eye fields mirror each other name for name and hold their values as
        /// strings.
        /// </summary>
        public string RightEyeLuoYan { get; set; }
        public string RightEyeJiuZheng { get; set; }
        public string RightEyeQiuJing { get; set; }
        public string RightEyeZhuJing { get; set; }
        public string RightEyeZhouXiang { get; set; }
        public string LeftEyeLuoYan { get; set; }
        public string LeftEyeJiuZheng { get; set; }
        public string LeftEyeQiuJing { get; set; }
        public string LeftEyeZhuJing { get; set; }
        public string LeftEyeZhouXiang { get; set; }

        /// <summary>
        /// Condition flags; each is an independent yes/no, so several can be set at once.
        /// </summary>
        public bool RuoShi { get; set; }
        public bool XieShi { get; set; }
        public bool ZhunFenZi { get; set; }
        public bool JingTi { get; set; }
        public bool JinShi { get; set; }
    }
}
