/*
 * Keeps a running score that resets to 0 when play starts and grows by a fixed amount for each
 * letter. Every change goes through Notify, which updates ShowScoreText and the UpdateScoreCount
 * listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 记分卡
public class MyGameScoreController : UnitySingleton<MyGameScoreController>, IGameCallback
{
    public int CurrentScore
    {
        get;
        private set;
    }

    public Text ShowScoreText;

    /// <summary>
    /// Called with the new total after each change; it may be null.
    /// </summary>
    public Action<int> UpdateScoreCount;

    // 正确生活技能使用的分值
    public int UseLetterCanScore = 5;
    // 错误生活技能使用的分值
    public int UnuseLetterCanScore = 1;

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public MonoBehaviour GetBehaviour()
    {
        return this;
    }

    public void OnGamePlay()
    {
        SetCurrentScore(0);
    }

    public void OnGameStop()
    {

    }

    void Notify()
    {
        if (ShowScoreText != null)
        {
            ShowScoreText.text = CurrentScore.ToString();
        }

        if (UpdateScoreCount != null)
        {
            UpdateScoreCount(CurrentScore);
        }
    }

    public void SetCurrentScore(int score)
    {
        CurrentScore = score;
        Notify();
    }

    /// <summary>
    /// Both outcomes add points. Starting from 0 with the defaults, one true call and one false
    /// call give 5 + 1 = 6.
    /// </summary>
    public void LetterToScore(bool isUse)
    {
        if (isUse)
        {
            CurrentScore += UseLetterCanScore;
        }
        else
        {
            CurrentScore += UnuseLetterCanScore;
        }
        Notify();
    }
}
