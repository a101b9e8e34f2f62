/// <summary>
/// 登录状态
/// </summary>
public enum GameStateType
{
    LoginFailed
}
