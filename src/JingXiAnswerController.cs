using UnityEngine;

/// <summary>
/// Passes this answer's IsRight to JingXiManager the first time it is checked.
/// </summary>
public class JingXiAnswerController : AnswerController
{
    protected override void DoCheckRight()
    {
        UnitySingleton<JingXiManager>.Instance.CheckRight(IsRight);
    }
}
