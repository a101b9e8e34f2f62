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

        // Once the limit is hit the flag is cleared so the prompt and state change happen only
        // once.
        if (!PromptManager.Instance.CanXunLian())
        {
            EnterXunLian = false;
            PromptManager.Instance.EndXunLian();
            PromptManager.Instance.MaxXunLianPrompt();
            EnterGameState();
        }
    }
}
