/*
 * Persisted entity pairing the database OID with the doctor's name.
 */
namespace HealthEntities
{
    /// <summary>
    /// 登录的医生；患者按医生名字归属。
    /// </summary>
    public class Doctor
    {
        public int OID { get; set; }
        public string Name { get; set; }
    }
}
