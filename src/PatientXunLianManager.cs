/*
 * Keeps a per-patient count record, raises it by a number typed into an input field and lowers it
 * by one per session, writing a detail row for each change. AddXunLianCiShu stores CurrentPatient
 * and opens the entry state, PostXunLianCiShu shows the confirm state, and AddXunLianCount then
 * reads the field. The methods that write records rely on CurrentPatient being set first. Raising
 * the count draws on TopUpManager's balance, while the decrement in XunLian does not.
 */
using HealthEntities;
using Sqo;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class PatientXunLianManager : UnitySingleton<PatientXunLianManager>
{
    /// <summary>
    /// 用于提示训练的事件
    /// </summary>
    public const string PromptName = "XunLian";

    public InputField CountInputFiled;
    public Text PromptNameText;
    public Text PromptCountText;

    /// <summary>
    /// 训练增加次数
    /// </summary>
    public string AddXunLianCiShuState = "/App/AddXunLian/Main";
    /// <summary>
    /// 训练增加确定
    /// </summary>
    public string ComfirmXunLianCiShuState = "/App/AddXunLian/Comfirm";
    /// <summary>
    /// 当前患者
    /// </summary>
    public Patient CurrentPatient { get; private set; }

    public void AddXunLianCiShu(Patient patient)
    {
        CurrentPatient = patient;
        GameStateHelper.ChangeGameState(AddXunLianCiShuState);
    }

    /// <summary>
    /// 训练查询
    /// </summary>
    /// <param name="patient"></param>
    /// <returns></returns>
    public int XunLianCount(Patient patient)
    {
        // A patient without a count record is treated as having zero.
        PatientXunLianCount xunLianCount = DatabaseFactory.GetDB().Cast<PatientXunLianCount>().Where(c => c.OwnerPatient == patient).FirstOrDefault();
        if (xunLianCount == null)
        {
            return 0;
        }
        return xunLianCount.Count;
    }

    /// <summary>
    /// 训练增加
    /// </summary>
    public void AddXunLianCount()
    {
        if (CurrentPatient == null || CountInputFiled == null)
        {
            return;
        }
        int count;
        // Non-numeric, zero or negative entries are ignored without any prompt.
        if (!int.TryParse(CountInputFiled.text, out count))
        {
            return;
        }
        if (count <= 0)
        {
            return;
        }

        // Comparing the count before and after shows whether the top-up check let the addition
        // through, since the two-argument overload returns nothing.
        int countBefore = XunLianCount(CurrentPatient);
        AddXunLianCount(CurrentPatient, count);
        // The detail row is written only when the count went up (the balance check passed).
        if (XunLianCount(CurrentPatient) > countBefore) AddXunLianDetails(count);
    }

    /// <summary>
    /// 训练次数添加
    /// </summary>
    /// <param name="patient"></param>
    /// <param name="count"></param>
    public void AddXunLianCount(Patient patient, int count)
    {
        Debug.Log(string.Format("PatientXunLianManager AddXunLianCount:{0}", count));

        // Only positive counts spend balance; the -1 from XunLian skips this check.
        if(count > 0 && !UnitySingleton<TopUpManager>.Instance.UseTopUp(count))
        {
            Debug.Log("PatientXunLianManager AddXunLianCount, Error, Please TopUp.");
            UnitySingleton<PromptManager>.Instance.Prompt("充值失败：账户余额次数不足！");
            return;
        }

        // When no record exists a new one is made, owned by CurrentPatient rather than the patient
        // argument; both callers in this class make these the same patient.
        PatientXunLianCount xunLianCount = DatabaseFactory.GetDB().Cast<PatientXunLianCount>().Where(c => c.OwnerPatient == patient).FirstOrDefault();
        if (xunLianCount == null)
        {
            xunLianCount = new PatientXunLianCount();
            xunLianCount.OwnerPatient = CurrentPatient;
        }
        // Example: a stored 4 plus an added 6 stores 10, with the current time as LastUpdate.
        xunLianCount.Count += count;
        xunLianCount.LastUpdate = DateTime.Now;
        DatabaseFactory.GetDB().StoreObject(xunLianCount);
    }

    public void AddXunLianDetails(int count)
    {
        if (CurrentPatient == null)
        {
            return;
        }
        PatientXunLianDetails details = new PatientXunLianDetails();
        details.OwnerPatient = CurrentPatient;
        details.Count = count;
        details.LastUpdate = DateTime.Now;
        DatabaseFactory.GetDB().StoreObject(details);
    }

    /// <summary>
    /// 训练方法
    /// </summary>
    /// <param name="patient"></param>
    public bool XunLian(Patient patient)
    {
        int count = XunLianCount(patient);
        // A patient with no remaining count cannot train, and nothing is written.
        if (count <= 0) return false;
        // Detail rows and new count records use CurrentPatient, so it is the patient being trained.
        CurrentPatient = patient;
        AddXunLianCount(patient, -1);
        AddXunLianDetails(-1);
        // The prompt shows the remaining count: 5 before the session gives 4.
        UnitySingleton<PromptManager>.Instance.SurplusPrompt(PromptName, count - 1);
        UnitySingleton<DatabaseFactory>.Instance.Backup();
        return true;
    }

    public void PostXunLianCiShu()
    {
        if (CurrentPatient == null)
        {
            return;
        }
        if (PromptNameText != null)
        {
            PromptNameText.text = CurrentPatient.Name;
        }
        if (PromptCountText != null)
        {
            PromptCountText.text = CountInputFiled.text;
        }
        GameStateHelper.ChangeGameState(ComfirmXunLianCiShuState);
    }
}
