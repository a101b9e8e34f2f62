/*
 * Treats GameStateName as an absolute path through GameStateHelper, or as a relative path. A
 * relative path is handed to the nearest state, from the owner upward, that has the path's first
 * segment as a child.
 */
using UnityEngine;

/// <summary>
/// 切换到 GameStateName 指定的状态。以 "/" 开头是绝对路径；否则是相对路径：
/// 从所属状态往上找第一个有该路径首段子状态的状态，在它上面切换（同级关卡或子状态都可以）。
/// 不要求本 Action 已进入（按钮、远程命令也会调用）。
/// </summary>
public class EnterGameStateAction : GameStateAction
{
    public string GameStateName;

    public void EnterGameState()
    {
        if (string.IsNullOrEmpty(GameStateName))
        {
            Debug.LogWarning("EnterGameStateAction: GameStateName is empty, " + name);
            return;
        }

        if (GameStateName.StartsWith("/"))
        {
            GameStateHelper.ChangeGameState(GameStateName);
            return;
        }

        var first = GameState.SplitPath(GameStateName);
        if (first.Length == 0)
        {
            return;
        }
        // Walks upward from OwnerState, so the closest match wins. For example, "Next" resolves on
        // the parent when the owner has no child of that name.
        for (var state = OwnerState; state != null; state = state.Parent)
        {
            if (state.GetChildState(first[0]) != null)
            {
                state.ChangeGameState(GameStateName);
                return;
            }
        }
        Debug.LogWarning("EnterGameStateAction: not found state " + GameStateName + ", " + name);
    }
}
