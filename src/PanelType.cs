/// <summary>
/// 界面类型：MainManager.panels 里的界面按这些名字命名（Enum.Parse 界面名）。
/// LogIn 为 0，是 oldPanelType 的默认值。
/// </summary>
public enum PanelType
{
    LogIn,
    UserInfo,
    AddUser,
    Administrator,
    AccountPanel,
    ChangePassword,
    CheckRecord,
    CheckNumber,
    CheckManager
}
