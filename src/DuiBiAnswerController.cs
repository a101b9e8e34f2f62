/*
 * Reports this answer and its CSValue to DuiBiManager, then lets itself be clicked again.
 */
using UnityEngine;

public class DuiBiAnswerController : AnswerController
{
    public string CSValue;

    protected override void DoCheckRight()
    {
        UnitySingleton<DuiBiManager>.Instance.CheckRight(IsRight, CSValue);
        // Clearing isAnswer lets this same answer be clicked again in later levels.
        isAnswer = false;
    }
}
