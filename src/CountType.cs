/// <summary>
/// 检查距离档，序号即行数表的下标：0.25m、0.5m、1m、2m、3m、4~5m。
/// </summary>
public enum CountType
{
    /// <summary>
    /// The explicit values pin each index, so reordering members does not shift the lookups.
    /// </summary>
    Dis0_25 = 0,
    Dis0_5 = 1,
    Dis1 = 2,
    Dis2 = 3,
    Dis3 = 4,
    Dis4T5 = 5
}
