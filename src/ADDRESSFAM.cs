/// <summary>
/// HttpManager.GetIP 取本机地址时的地址族
/// </summary>
public enum ADDRESSFAM
{
    IPv4,
    IPv6
}
