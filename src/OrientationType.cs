/// <summary>
/// 视标开口方向：0..3 上下左右，4..7 斜向。
/// </summary>
public enum OrientationType
{
    Top = 0,
    Down = 1,
    Left = 2,
    Right = 3,
    TopLeft = 4,
    TopRight = 5,
    DownLeft = 6,
    DownRight = 7
}
