/*
 * Sets a named bool parameter on one Animator when entered and, if ResetWhenExit is set, writes
 * the inverse value when left.
 */
using UnityEngine;

public class SetAnimatorBoolParameterAction : GameStateAction
{
    public Animator TargetAnimator;
    public string AnimatorParameterName;
    public bool ChangeValue;
    public bool ResetWhenExit;

    protected override void OnEnter()
    {
        TargetAnimator.SetBool(AnimatorParameterName, ChangeValue);
    }

    protected override void OnLeave()
    {
        if (ResetWhenExit)
        {
            TargetAnimator.SetBool(AnimatorParameterName, !ChangeValue);
        }
    }

}
