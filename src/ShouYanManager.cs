/*
 * Runs the levels of the drag game, switching the GameState from "Guan/01" upward. It ends in
 * "Guan/Over" after MaxLevel or when TimerManager reports that time is up. ShouYanDragGroup calls
 * NextLevel when a line is complete, and each call raises the score by one. SaveData sends the
 * final score to ReportShouYanResult. TimerCountTime entries read from filePath feed
 * TimerManager's per-level timing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

// 眼目培训倍率时间控制
[Serializable]
public class TimerCountTime
{
    public TimerCountTime(JsonData jsonData)
    {
        // The LitJson value is cast to a string, and any text that is not an integer gives 0: "30"
        // gives 30, "abc" gives 0.
        string time = (string)jsonData["CountTime"];
        int timeNum;
        if (int.TryParse(time, out timeNum))
        {
            CountTime = timeNum;
        }
        else
        {
            CountTime = 0;
        }
    }

    public int CountTime { get; private set; }
}

// 眼目训练管理
public class ShouYanManager : UnitySingleton<ShouYanManager>, IReportSaveData
{
    public GameState Controller;

    public AudioClip CheckRightClip;
    public Text ScoreText;

    private int currentLevel;

    public string filePath = "../Config/ShouYan.txt";
    public int MaxLevel = 5;

    // 分数，每正确一次+1
    private int currentScore = -1;
    /// <summary>
    /// Setting the score also refreshes ScoreText when one is assigned.
    /// </summary>
    public int CurrentScore
    {
        get { return currentScore; }
        set
        {
            currentScore = value;
            if (ScoreText != null)
            {
                ScoreText.text = currentScore.ToString();
            }
        }
    }

    // 倍率及持续时间
    private List<TimerCountTime> countTimes = new List<TimerCountTime>();

    // Use this for initialization
    void Start ()
    {
        TimerManager.ReadConfig(filePath, ref countTimes);
        TimerManager.OnTimeEndCallback += OnTimeEndCallback;

        // Falls back to a GameState on the same object; if there is none, NextLevel returns early.
        if (Controller == null)
        {
            Controller = GetComponent<GameState>();
        }

        NextLevel();
    }

    void OnDestroy()
    {
        TimerManager.OnTimeEndCallback -= OnTimeEndCallback;
    }

    // 下一关
    public void NextLevel()
    {
        // Stops the previous level's timer before anything else, even when Controller is missing.
        TimerManager.CheckStop();

        if (Controller == null)
        {
            return;
        }

        ++currentLevel;
        // currentScore starts at -1, so the call from Start gives 0 and each later call counts one
        // finished level. Once level 5 is done, the level becomes 6, the score 5, and the game
        // ends.
        ++CurrentScore;

        if (currentLevel > MaxLevel)
        {
            Debug.Log("ShouYanManager NextLevel: Over.");
            Controller.ChangeGameState("Guan/Over");
            return;
        }

        // 计算每关的时间和倍率
        TimerManager.CountTime(currentLevel, ref countTimes);

        // Two-digit padding: level 3 gives "Guan/03".
        string gameStateName = string.Format("Guan/{0:D2}", currentLevel);
        Debug.Log(string.Format("ShouYanManager NextLevel: {0}", gameStateName));
        Controller.ChangeGameState(gameStateName);
    }

    // 检测正确
    public void CheckRight()
    {
        SoundManager.PlaySound(CheckRightClip, false, 1f);
    }

    // 时间到了
    void OnTimeEndCallback()
    {
        Debug.Log("ShouYanManager Time Over.");
        // Running out of time ends the whole run at the current score.
        Controller.ChangeGameState("Guan/Over");
    }

    public void SaveData()
    {
        Debug.Log("ShouYanManager SaveData.");
        // 保存数据
        UnitySingleton<ReportShouYanResult>.Instance.SaveData(CurrentScore.ToString());
    }
}
