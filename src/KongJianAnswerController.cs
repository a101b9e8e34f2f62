using UnityEngine;

/// <summary>
/// Passes this answer's IsRight to KongJianManager the first time it is checked.
/// </summary>
public class KongJianAnswerController : AnswerController
{
    protected override void DoCheckRight()
    {
        UnitySingleton<KongJianManager>.Instance.CheckRight(IsRight);
    }
}
