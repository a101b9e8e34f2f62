/*
 * Turns every listed Animator on or off when entered, and sets them to the opposite value on
 * leaving if ResetWhenExit is set.
 */
using UnityEngine;

public class EnableAnimatorAction : GameStateAction
{
    public Animator[] TargetAnimators;

    public bool Enable;
    public bool ResetWhenExit;


    protected override void OnEnter()
    {
        SetEnable(Enable);
    }

    protected override void OnLeave()
    {
        if (ResetWhenExit)
        {
            SetEnable(!Enable);
        }
    }

    void SetEnable(bool enable)
    {
        foreach (var item in TargetAnimators)
        {
            item.enabled = enable;
        }
    }
}
