/*
 * Tracks one letter of a quiz word: whether it has been used, and whether it is offered when a
 * random letter is drawn. Each refusal raises the refusal threshold by RandomLetterStep. An
 * acceptance resets the threshold to 0 and blocks the letter for the next MissAfterStopRandomCount
 * draws, and MissLetter starts the same block.
 */
using UnityEngine;

public class WordLetter 
{
    float randomValue = 0;
    int missAfterStopRandomCount = 0;
    
    public WordLetter(char letter)
    {
        Letter = letter;

        randomValue = UnitySingleton<WordManager>.Instance.RandomLetterDefault;
    }

    public char Letter {get; private set;}
    public bool IsUse {get; private set;}

    public string FormatText()
    {
        return string.Format("<color=#{0}>{1}</color>", IsUse? UnitySingleton<WordManager>.Instance.LetterUseColor : UnitySingleton<WordManager>.Instance.LetterUnusedColor, Letter);
    }

    /// <summary>
    /// Only an unused matching letter is consumed, so each call consumes at most one copy of a
    /// repeated letter.
    /// </summary>
    public LetterUseMode CanUse(char letter)
    {
        if(!IsUse && Letter == letter)
        {
            IsUse = true;
            return LetterUseMode.Use;
        }

        return LetterUseMode.Unuse;
    }

    public bool MissLetter(char letter)
    {
        // A letter already blocked is not blocked again, so the next matching letter in the word
        // gets the chance.
        if(Letter == letter && missAfterStopRandomCount ==0)
        {
            missAfterStopRandomCount = UnitySingleton<WordManager>.Instance.MissAfterStopRandomCount;
            return true;
        }

        return false;
    }

    public bool CanRandom()
    {
        // While the letter is blocked, each call uses up one step of the block, so a block of 2
        // refuses the next two calls.
        if(missAfterStopRandomCount > 0)
        {
            missAfterStopRandomCount --;
            return false;
        }

        var value = Random.Range(0.0f, 1.0f);
        // The draw is refused when it falls below the threshold. With a threshold of 0.3, a draw
        // of 0.2 is refused and raises the threshold, while 0.5 is accepted.
        if(value < randomValue)
        {
            randomValue += UnitySingleton<WordManager>.Instance.RandomLetterStep;
            return false;
        }

        randomValue = 0;
        missAfterStopRandomCount = UnitySingleton<WordManager>.Instance.MissAfterStopRandomCount;
        return true;
    }

    public bool IsMissRandom()
    {
        return missAfterStopRandomCount > 0? true : false;
    }
}
