/*
 * Holds the current WordQuestion. RandomWord picks a new one from WordConfig, RandomLetter asks it
 * for the next letter to drop, and UseLetter checks a caught letter against it, then updates the
 * score and texts and reports completion.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 当前单词：从 WordConfig 随机一个，发放字母给 LetterSpawner；接住字母时记分并刷新显示，
/// 单词拼完时触发 AnswerRightCallback。
/// </summary>
public class WordManager : UnitySingleton<WordManager>
{
    // 本次发放单词字母的概率
    public float RandomLetterDefault = 0.5f;
    // 单个字母每次没被选中时增加的概率
    public float RandomLetterStep = 0.1f;
    // 字母被选中或漏掉后，暂停随机的次数
    public int MissAfterStopRandomCount = 2;
    // 颜色（十六进制，不带 #）
    public string LetterUseColor = "00FF00";
    public string LetterUnusedColor = "FFFFFF";

    // 显示单词（已拼的字母变色）
    public Text WordText;
    // 显示单词的中文
    public Text MeaningText;

    public Action AnswerRightCallback;

    public WordQuestion CurrentQuestion { get; private set; }

    public WordQuestion RandomWord()
    {
        if (WordConfig.Instance == null)
        {
            Debug.LogWarning("WordManager RandomWord: no WordConfig.");
            // Returning here leaves CurrentQuestion and the texts as they were.
            return null;
        }

        var wordItem = WordConfig.Instance.RandomWord();
        // A null word clears the question, so later RandomLetter and UseLetter calls do nothing.
        CurrentQuestion = wordItem != null ? new WordQuestion(wordItem) : null;
        UpdateText();
        return CurrentQuestion;
    }

    /// <summary>
    /// 当前单词里要发放的字母；不发放时返回空串。
    /// </summary>
    public string RandomLetter()
    {
        if (CurrentQuestion == null)
        {
            return string.Empty;
        }

        char letter = CurrentQuestion.RandomLetter();
        // A '\0' from the question means no letter is given out this time.
        return letter == '\0' ? string.Empty : letter.ToString();
    }

    /// <summary>
    /// 接住一个字母：是单词里未拼的字母则用上。按是否用上记分，单词拼完时触发 AnswerRightCallback。
    /// </summary>
    public bool UseLetter(string letter)
    {
        if (CurrentQuestion == null || string.IsNullOrEmpty(letter))
        {
            return false;
        }

        var question = CurrentQuestion;
        // Only the first character of the string is checked.
        bool isUse = question.CanUse(letter[0]);
        if (MyGameScoreController.Instance != null)
        {
            MyGameScoreController.Instance.LetterToScore(isUse);
        }
        // The texts are refreshed before the callback, which may replace CurrentQuestion. The
        // local question keeps the completion check on the word this letter was used in.
        UpdateText();

        if (isUse && question.IsAllUse() && AnswerRightCallback != null)
        {
            AnswerRightCallback();
        }
        return isUse;
    }

    void UpdateText()
    {
        if (WordText != null)
        {
            WordText.text = CurrentQuestion != null ? CurrentQuestion.FormatText() : string.Empty;
        }
        if (MeaningText != null)
        {
            MeaningText.text = CurrentQuestion != null ? CurrentQuestion.WordItem.CN : string.Empty;
        }
    }
}
