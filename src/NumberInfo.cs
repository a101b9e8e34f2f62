using System;

/// <summary>
/// 一条检查记录（检查次数查询的一行）
/// </summary>
[Serializable]
public class NumberInfo
{
    /// <summary>
    /// 记录编号（接口的 id）
    /// </summary>
    public int item;
    public string log;
    public string create_time;
    public string hospital;
    public string people;
    /// <summary>
    /// 被检查的用户，只填 name 和 birthday
    /// </summary>
    public UserInfo userInfo;
}
