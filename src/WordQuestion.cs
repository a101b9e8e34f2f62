/*
 * Wraps one WordItem as a sequence of WordLetter objects. A word game can then mark letters as
 * found, render the word as rich text in used and unused colours, and pick a letter to offer.
 * CanUse and MissLetter act on the first letter that accepts, so repeated letters are handled one
 * at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class WordQuestion 
{
    WordLetter[] wordLetters;

    public WordQuestion(WordItem wordItem)
    {
        WordItem = wordItem;
        var letters = wordItem.EN.ToCharArray();
        wordLetters = new WordLetter[letters.Length];
        for(int i=0; i<letters.Length; i++)
        {
            wordLetters[i] = new WordLetter(letters[i]);
        }
    }

    public WordItem WordItem {get; private set;}

    public string FormatText()
    {        
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < wordLetters.Length; i++) 
        {
            sb.Append(wordLetters[i].FormatText());
        }

        return sb.ToString();
    }

    public bool CanUse(char letter)
    {
        for(int i=0; i<wordLetters.Length; i++)
        {
            var wordLetter = wordLetters[i];
            // The loop stops at the first unused match, so in "apple" one 'p' is consumed per
            // call.
            LetterUseMode useMode = wordLetter.CanUse(letter);
            if(useMode == LetterUseMode.Use)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsAllUse()
    {
        for(int i=0; i<wordLetters.Length; i++)
        {
            if(!wordLetters[i].IsUse)
            {
                return false;
            }
        }

        return true;
    }

    public bool MissLetter(char letter)
    {
        for(int i=0; i<wordLetters.Length; i++)
        {
            if(wordLetters[i].MissLetter(letter))
            {
                return true;
            }
        }

        return false;
    }

    public char RandomLetter()
    {
        // CanRandom changes state by counting down blocks and raising thresholds, so letters after
        // the first acceptance are not touched in this call.
        foreach(var letter in wordLetters)
        {
            if(letter.CanRandom())
            {
                return letter.Letter;
            }
        }

        var defaultValue = Random.Range(0.0f, 1.0f);
        // If no letter accepted, a fallback pick happens with probability about
        // RandomLetterDefault. Otherwise '\0' signals that no letter was chosen.
        if(defaultValue > UnitySingleton<WordManager>.Instance.RandomLetterDefault)
        {
            return '\0';
        }

        List<WordLetter> randomLeters = new List<WordLetter>();
        foreach(var letter in wordLetters)
        {
            // Letters still blocked are left out of the fallback. If every letter is blocked, '\0'
            // is returned.
            if(!letter.IsMissRandom())
            {
                randomLeters.Add(letter);
            }
        }

        if(randomLeters.Count == 0)
        {
            return '\0';
        }

        var index = Random.Range(0, randomLeters.Count);
        return randomLeters.ElementAt(index).Letter;
    }
}
