/*
 * Runs a sequence of levels for one test kind and records every answer. BeginTest sets the kind
 * and resets the level, and NextLevel moves the GameState to the next level. Each CheckRight plays
 * a sound, adds a point when the answer is right, appends the answer's value to the current kind's
 * list and advances. After MaxLevel levels it moves to the kind's End state, and SaveData hands
 * the RightEye and LeftEye lists to the report.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DuiBiManager : UnitySingleton<DuiBiManager>, IReportSaveData
{
    public GameState Controller;
    public AudioClip RightClip;
    public AudioClip ErrorClip;
    public Text ScoreText;
    int currentLevel;
    int currentScore;
    string currentTestKind;
    public int MaxLevel = 9;
    /// <summary>
    /// One list of answer values per test kind, in the order the answers came.
    /// </summary>
    Dictionary<string, List<string>> testKindResults = new Dictionary<string, List<string>>();

    public int CurrentScore
    {
        get { return currentScore; }
        private set
        {
            currentScore = value;
            if (ScoreText != null)
            {
                ScoreText.text = currentScore.ToString();
            }
        }
    }

    void Start()
    {
        if (Controller == null)
        {
            Controller = GetComponent<GameState>();
        }
    }

    public void NextLevel()
    {
        if (Controller == null)
        {
            return;
        }

        // With MaxLevel 9, levels 1 to 9 are played and the tenth advance ends the test.
        currentLevel++;
        if (currentLevel > MaxLevel)
        {
            Debug.Log("KongJianManager NextLevel: Over.");
            // Guan/None is entered before the kind's End state, for example TestKind/LeftEye/End.
            Controller.ChangeGameState("Guan/None");
            Controller.ChangeGameState(string.Format("TestKind/{0}/End", currentTestKind));
        }
        else
        {
            // Level numbers use two digits, so level 3 gives Guan/Guan03.
            string stateName = string.Format("Guan/Guan{0:D2}", currentLevel);
            Debug.Log(string.Format("KongJianManager NextLevel: {0}", stateName));
            Controller.ChangeGameState(stateName);
        }
    }

    public void CheckRight(bool right, string csValue)
    {
        Debug.Log("KongJianManager CheckRight:" + right);
        if (right)
        {
            DoRight();
        }
        else
        {
            DoError();
        }

        // A new kind gets its own list, and the value is appended whether the answer was right or
        // wrong.
        if(!testKindResults.ContainsKey(currentTestKind))
        {
            testKindResults.Add(currentTestKind, new List<string>());
        }

        testKindResults[currentTestKind].Add(csValue);

        NextLevel();
    }

    public void DoRight()
    {
        if (RightClip != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.Play(RightClip);
        }

        CurrentScore++;
    }

    public void DoError()
    {
        if (ErrorClip != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.Play(ErrorClip);
        }
    }

    /// <summary>
    /// 保存测试结果
    /// </summary>
    public void SaveData()
    {
        Debug.Log("DuiBiManager SaveData.");
        // A kind that was never tested is passed to the report as null.
        List<string> righteye = testKindResults.ContainsKey("RightEye") ? testKindResults["RightEye"] : null;
        List<string> lefteye = testKindResults.ContainsKey("LeftEye") ? testKindResults["LeftEye"] : null;

        ReportDuiBiResult.Instance.SaveData(righteye, lefteye);
    }

    public void BeginTest(string kind)
    {
        currentTestKind = kind;
        // Setting the level to 0 makes the following NextLevel enter level 1. The score is not
        // reset between kinds.
        currentLevel = 0;
        NextLevel();
    }
}
