using UnityEngine;

// 提示训练的Action
public class PromptXunLianAction : EnterGameStateAction
{
    // 是否进入训练模式 BeginXunLian或者EndXunLian
    public bool EnterXunLian;

    protected override void OnEnter()
    {
        // Starts or ends the training clock on entering this state, as EnterXunLian chooses.
        if (EnterXunLian)
        {
            PromptManager.Instance.BeginXunLian();
        }
        else
        {
            PromptManager.Instance.EndXunLian();
        }
    }

    protected override void OnUpdate()
    {
        if (!EnterXunLian)
        {
            return;
        }

        // Once the limit is hit the action leaves until its state is entered again, so the prompt
        // and state change happen once a training session.
        if (!PromptManager.Instance.CanXunLian())
        {
            Leave();
            PromptManager.Instance.EndXunLian();
            PromptManager.Instance.MaxXunLianPrompt();
            EnterGameState();
        }
    }
}
