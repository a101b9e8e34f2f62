/*
 * Clears the play flag while its state is active and sets it again on leaving, with no callbacks.
 */
using UnityEngine;

public class GamePauseAction : GameStateAction
{
    protected override void OnEnter()
    {
        GameManager.Pause();
    }

    protected override void OnLeave()
    {
        GameManager.Continue();
    }
}
