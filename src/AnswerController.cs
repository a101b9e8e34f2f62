/*
 * Lets an answer be checked once: CheckRight sets isAnswer, then runs the DoCheckRight hook that
 * subclasses override.
 */
using UnityEngine;

public class AnswerController : MonoBehaviour
{
    public bool IsRight;
    protected bool isAnswer;

    public virtual void CheckRight()
    {
        if (isAnswer)
        {
            return;
        }

        isAnswer = true;
        DoCheckRight();
    }

    protected virtual void DoCheckRight()
    {

    }
}
