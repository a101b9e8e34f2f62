/*
 * Counts activity records over a date range chosen in two date pickers and shows the totals in
 * text fields. OnEnable resets the counters and shows today for both ends. TongJi then copies the
 * picked dates into the labels and runs the two counts, each querying its own record type over the
 * same whole-day range.
 */
using UnityEngine;
using SpringGUI;
using Sqo;
using HealthEntities;
using System.Linq;
using System;
using UnityEngine.UI;

public class PatientTongJiQuery:MonoBehaviour
{
    /// <summary>
    /// 记录统计开始时间
    /// </summary>
    public DatePicker StartDay;
    /// <summary>
    /// 记录统计结束时间
    /// </summary>
    public DatePicker EndDay;

    /// <summary>
    /// 统计开始时间
    /// </summary>
    public Text TextStartDay;
    /// <summary>
    /// 统计结束时间
    /// </summary>
    public Text TextEndDay;
    /// <summary>
    /// 训练人数
    /// </summary>
    public Text TextXunLian;
    /// <summary>
    /// 检查人数
    /// </summary>
    public Text TextJianCha;
    /// <summary>
    /// 训练次数
    /// </summary>
    public Text TextAddXunLian;
    //训练人数数量统计
    private int countXunLian;
    //检查人数数量统计
    private int countJianCha;
    //训练次数数量统计
    private int countAddXunLian;

    void Start () {
	
	}
    void OnEnable()
    {
        // Counters and labels are reset each time the panel is shown, so earlier results are not
        // displayed.
        countXunLian = 0;
        countJianCha = 0;
        countAddXunLian = 0;
        TextStartDay.text= DateTimeHelper.ToShortDateString(DateTime.Now);
        TextEndDay.text= DateTimeHelper.ToShortDateString(DateTime.Now);
        TextXunLian.text = countXunLian.ToString();
        TextJianCha.text = countJianCha.ToString();
        TextAddXunLian.text =countAddXunLian.ToString();
    }
    void OnDisable()
    {

    }

    public void TongJi()
    {
        TextStartDay.text = DateTimeHelper.ToShortDateString(StartDay.DateTime);
        TextEndDay.text = DateTimeHelper.ToShortDateString(EndDay.DateTime);
        OperationCount();//查询记录操作详情
        XunLianCount();//查询记录训练详情
    }

    /// <summary>
    /// 更新操作详情
    /// </summary>
    public void OperationCount()
    {
        // Both counters restart at zero, so repeated queries do not accumulate.
        countXunLian = 0;
        countJianCha = 0;
        var db = DatabaseFactory.GetDB();
        // The range covers whole days: from the start day's midnight up to the midnight after the
        // end day.
        var opers = from oper in db.Cast<PatientOperationDetails>()
                    where DateTime.Compare(oper.LastUpdate, StartDay.DateTime.Date) >= 0 && DateTime.Compare(oper.LastUpdate, EndDay.DateTime.Date.AddDays(1)) < 0
                    select oper;
        // Records whose Operation matches neither string are ignored; three "训练" rows and one "检查"
        // row give 3 and 1.
        foreach (var oper in opers)
        {
            if (oper.Operation == "训练")
            {
                countXunLian++;
            }
            else if (oper.Operation == "检查")
            {
                countJianCha++;
            }
        }
        TextXunLian.text = countXunLian.ToString();
        TextJianCha.text = countJianCha.ToString();
    }

    /// <summary>
    /// 更新训练详情
    /// </summary>
    public void XunLianCount()
    {
        countAddXunLian = 0;
        var db = DatabaseFactory.GetDB();
        // Uses the same range as OperationCount: a start day D and end day D+1 take records from
        // midnight of D up to, but not including, midnight of D+2.
        var xunlians = from oper in db.Cast<PatientXunLianDetails>()
                    where DateTime.Compare(oper.LastUpdate, StartDay.DateTime.Date) >= 0 && DateTime.Compare(oper.LastUpdate, EndDay.DateTime.Date.AddDays(1)) < 0
                    select oper;
        foreach (var oper in xunlians)
        {
            // Only positive counts are added, so the -1 rows that XunLian writes per session do
            // not lower the total; rows of 5 and -1 sum to 5.
            if (oper.Count>0)
            {
                countAddXunLian=countAddXunLian+oper.Count;
            }
        }
        TextAddXunLian.text = countAddXunLian.ToString();
    }
}
