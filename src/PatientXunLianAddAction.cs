/*
 * On entering its game state, adds the typed count to the current patient.
 */
using UnityEngine;

/// <summary>
/// 用于界面跳转
/// </summary>
public class PatientXunLianAddAction : GameStateAction
{
    protected override void OnEnter()
    {
        UnitySingleton<PatientXunLianManager>.Instance.AddXunLianCount();
    }
}
