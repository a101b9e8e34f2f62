using System;

/// <summary>
/// 服务器上的用户（患者）信息，字段名与接口返回的键相同
/// </summary>
[Serializable]
public class UserInfo
{
    public string id;
    public string name;
    public string phone;
    /// <summary>
    /// 界面上显示的 "男"/"女"
    /// </summary>
    public string sex;
    public string birthday;
    public string create_time;
    public string hospital;
}
