/// <summary>
/// AddUser 界面的用途：新增用户或修改用户信息
/// </summary>
public enum ControlType
{
    AddUser,
    ChangeUser
}
