/// <summary>
/// 字母是否被用上（拼进当前单词）
/// </summary>
public enum LetterUseMode
{
    Use,
    Unuse
}
