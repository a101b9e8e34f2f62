/*
 * On Awake, looks up the doctor named DoctorName in the shared database, creates and stores one
 * when absent, and exposes the result as CurrentLoginDoctor.
 */
using System.Linq;
using UnityEngine;
using HealthEntities;
using Sqo;

/// <summary>
/// 当前登录的医生：醒来时按 DoctorName 在数据库里找，没有就新建并保存。DoctorName 为空时没有医生登录。
/// </summary>
public class DoctorManager : UnitySingleton<DoctorManager>
{
    /// <summary>
    /// 登录医生的名字
    /// </summary>
    public string DoctorName = "医生";

    public Doctor CurrentLoginDoctor { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        if (string.IsNullOrEmpty(DoctorName))
        {
            CurrentLoginDoctor = null;
            return;
        }
        var db = DatabaseFactory.GetDB();
        // Takes the first exact name match; any further doctors with the same name are ignored.
        var doctor = db.Cast<Doctor>().Where(d => d.Name == DoctorName).FirstOrDefault();
        if (doctor == null)
        {
            doctor = new Doctor();
            doctor.Name = DoctorName;
            db.StoreObject(doctor);
        }
        CurrentLoginDoctor = doctor;
    }
}
