/// <summary>
/// 游戏结束时保存本次结果（ReportSaveDataAction 进入状态时调用）
/// </summary>
public interface IReportSaveData
{
    void SaveData();
}
