/*
 * Runs a fixed sequence of picture questions, one GameState per level named "1" up to
 * MaxLevelCount, and collects the answers. Each NextLevel stops the timer, shows that level's
 * picture and starts a PreLevelTime countdown; when TimerManager reports the end, the picture is
 * hidden. CheckRight and CheckError record the answer and move on. After the last level, the error
 * descriptions are shown in the "End" state, and SaveData sends them with the answer string to
 * ReportSeJueResult.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 色觉检查结果描述
[Serializable]
public class SeJueResultDescribe
{
    public Image Question; // 色觉图片
    public string ResultDescribe; // 对应图片描述
}

// 色觉检查管理
public class SeJueManager : UnitySingleton<SeJueManager>, IReportSaveData
{
    public GameState Controller;

    public Text AnswerDescribeText;

    // 游戏流程说明：
    // 1.等待5秒出现一列数字、图片、字母。
    // 2.1秒之后就不显示这列数字、图片、字母了。
    // 3.IPad上有其他可能的答案，可以是一些数字（例如：79）的组合，也可以是一个写着“字母未看清”的按钮。
    // 4.回答正确或错误之后，会开始下一轮。
    // 注意：第5和第6轮没有可能的答案

    public int PreLevelTime = 5;
    public int MaxLevelCount = 6;
    public SeJueResultDescribe[] ResultDescribes;

    /// <summary>
    /// Counts from 1; it is 0 until the NextLevel in Start.
    /// </summary>
    int currentLevel;
    // 回答结果 0为错 1为正确
    string answerResult;
    // 回答错误的描述
    string answerDescribe;

    void Start()
    {
        // This is a static event, so OnDestroy removes the handler again.
        TimerManager.OnTimeEndCallback += OnTimeEndCallback;

        NextLevel();
    }

    void OnDestroy()
    {
        TimerManager.OnTimeEndCallback -= OnTimeEndCallback;
    }

    // 下一关
    public void NextLevel()
    {
        TimerManager.CheckStop();

        ++currentLevel;

        if (currentLevel <= MaxLevelCount) // 还未做完所有的题
        {
            EnableQuestion(true);

            Controller.ChangeGameState(currentLevel.ToString());

            // 计时开始
            TimerManager.CheckStart(PreLevelTime);
        }
        else // 结束
        {
            if (AnswerDescribeText != null)
            {
                // With no wrong answers, the fixed normal text is shown.
                AnswerDescribeText.text = string.IsNullOrEmpty(answerDescribe) ? "正常" : answerDescribe;
            }
            Controller.ChangeGameState("End");
        }
    }

    public void CheckRight()
    {
        // 记录回答正确
        answerResult += "1/";

        NextLevel();
    }

    /// <summary>
    /// Answers build up in order: right, wrong, right gives "1/0/1/". Wrong answers on levels 2 and
    /// 4 also leave those two descriptions joined by "/".
    /// </summary>
    public void CheckError()
    {
        // 记录回答错误
        answerResult += "0/";

        // 记录回答错误的描述
        if (currentLevel <= ResultDescribes.Length)
        {
            // A level without a ResultDescribes entry records only the "0/".
            string curAnswerDescribe = ResultDescribes[currentLevel - 1].ResultDescribe;

            // 附加 / 到之前描述
            if (!string.IsNullOrEmpty(answerDescribe))
            {
                answerDescribe = answerDescribe + "/" + curAnswerDescribe;
            }
            else
            {
                answerDescribe = curAnswerDescribe;
            }
        }

        NextLevel();
    }

    public void CheckAnswer()
    {
        // Level 3, for example, switches to "3/CheckAnswer".
        Controller.ChangeGameState(string.Format("{0}/CheckAnswer", currentLevel));
    }

    void OnTimeEndCallback()
    {
        EnableQuestion(false);
    }

    void EnableQuestion(bool enable)
    {
        // Levels beyond ResultDescribes have no picture to toggle.
        if (currentLevel > ResultDescribes.Length)
        {
            return;
        }

        Image image = ResultDescribes[currentLevel - 1].Question;
        image.enabled = enable;
    }

    public void SaveData()
    {
        Debug.Log("SeJueManager SaveData.");
        // 保存数据
        string describe = string.IsNullOrEmpty(answerDescribe) ? "正常" : answerDescribe;
        UnitySingleton<ReportSeJueResult>.Instance.SaveData(answerResult, describe);
    }
}
