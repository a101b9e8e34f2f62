/*
 * On entering its game state, starts a DuiBiManager test of kind TestKind.
 */
using UnityEngine;

public class DuiBiBeginTestAction : GameStateAction
{
    public string TestKind;
    protected override void OnEnter()
    {
        UnitySingleton<DuiBiManager>.Instance.BeginTest(TestKind);
    }
}
