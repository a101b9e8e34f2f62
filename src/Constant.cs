/// <summary>
/// 常量（对比度场景 using static 引入；视标方向 OrientationType、距离档 CountType 在顶层）。
/// </summary>
public static class Constant
{
}
