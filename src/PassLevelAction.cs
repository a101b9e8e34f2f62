/*
 * Counts right answers from WordManager while its state is active, and enters the next state after
 * PassAnswerRightCount of them.
 */
using UnityEngine;

// 答对X道题，自动切换到下一关，如果有选项按钮则会禁用
public class PassLevelAction : EnterGameStateAction
{
    // 通关需要答对的题数
    public int PassAnswerRightCount = 2;

    // 当前答对的题数
    private int currentAnswerRightCount;

    protected override void OnEnter()
    {
        currentAnswerRightCount = 0;
        WordManager.Instance.RandomWord();
        // Subscribes on each entry and unsubscribes in OnLeave, so handlers don't pile up across
        // visits.
        WordManager.Instance.AnswerRightCallback += OnAnswerRight;
    }

    protected override void OnLeave()
    {
        WordManager.Instance.AnswerRightCallback -= OnAnswerRight;
    }

    void OnAnswerRight()
    {
        ++currentAnswerRightCount;

        // With the default of 2, the first right answer draws a new word and the second enters the
        // next state.
        if (currentAnswerRightCount < PassAnswerRightCount)
        {
            WordManager.Instance.RandomWord();
        }
        else
        {
            EnterGameState();
        }
    }
}
