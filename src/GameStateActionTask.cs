using UnityEngine;

/// <summary>
/// 有完成条件的 Action：Finish 后通知所属的 GameStateTask，全部完成时该任务状态完成。每次进入重新计。
/// </summary>
public class GameStateActionTask : GameStateAction
{
    public bool IsFinish { get; protected set; }

    public override void Enter()
    {
        if (!IsEnter)
        {
            IsFinish = false;
        }
        base.Enter();
    }

    public virtual void Finish()
    {
        if (IsFinish)
        {
            return;
        }
        IsFinish = true;
        var task = OwnerState as GameStateTask;
        if (task != null)
        {
            task.ChildActionFinish();
        }
    }
}
