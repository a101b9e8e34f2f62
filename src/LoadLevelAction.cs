/*
 * Moves the inherited level load from Start to the moment the state is entered.
 */
using UnityEngine;

public class LoadLevelAction : LoadLevelOnStart
{
    protected override void Start()
    {
    }

    protected override void OnEnter()
    {
        base.Start();
    }
}
