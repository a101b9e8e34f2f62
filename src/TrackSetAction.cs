/*
 * On entering its game state, sets the track scroll speed to this action's MoveSpeed.
 */
using UnityEngine;

public class TrackSetAction : GameStateAction
{
    public float MoveSpeed = 10.0f;

    protected override void OnEnter() 
    {
        UnitySingleton<TrackManager>.Instance.MoveSpeed = MoveSpeed;
    }
}
