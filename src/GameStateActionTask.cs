using UnityEngine;

/// <summary>
/// 有完成条件的 Action：所属 GameStateTask 的全部此类 Action 都 IsFinish 时，该任务状态完成。
/// </summary>
public class GameStateActionTask : GameStateAction
{
    public bool IsFinish { get; protected set; }
}
