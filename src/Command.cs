/// <summary>
/// 遥控命令，帧的第一个字节（两端共用这一份编号）。
/// </summary>
public enum Command : byte
{
    /// <summary>
    /// The explicit values pin each command's byte, so reordering or inserting members does not
    /// shift existing codes.
    /// </summary>
    Add = 0,
    Cancel = 1,
    Last = 2,
    Next = 3,
    OK = 4,
    OpenScene = 5,
    ChangeImage = 6,
    Distance = 7,
    Reduce = 8,
    SyncPoint = 9,
    SyncRotate = 10,
    ChangeEye_CL = 11,
    NotSee_CL = 12,
    Close = 13,
    SetLitiImage = 14,
    SetOutLine = 15,
    Heart = 16
}
