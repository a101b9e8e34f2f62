using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a timed level sequence that ends on the first wrong answer or timeout. Start reads
/// per-level times through TimerManager, subscribes to its time-end event and enters level 1. Each
/// right answer plays a sound, adds a point and moves to the next level with that level's timer. A
/// wrong answer or an expired timer plays the error sound, stops the timer and enters Guan/Over,
/// and clearing MaxLevel levels also leads to Guan/Over. SaveData reports the score.
/// </summary>
public class JingXiManager : UnitySingleton<JingXiManager>, IReportSaveData
{
    public GameState Controller;
    public AudioClip RightClip;
    public AudioClip ErrorClip;
    public Text ScoreText;
    public string filePath = "../Config/JingXi.txt";
    int currentLevel;
    int currentScore;
    public int MaxLevel = 9;

    System.Collections.Generic.List<TimerCountTime> countTimes = new System.Collections.Generic.List<TimerCountTime>();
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

	void Start ()
    {
        // The config must be read before NextLevel, which passes countTimes and the level number
        // to TimerManager.CountTime.
        TimerManager.ReadConfig(filePath, ref countTimes);
        // The static event is unsubscribed in OnDestroy, so a destroyed manager is not called when
        // a timer ends.
        TimerManager.OnTimeEndCallback += OnTimeEndCallback;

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

    public void NextLevel()
    {
        if(Controller == null)
        {
            return;
        }

        currentLevel++;
        // With MaxLevel 9, the tenth advance ends the game.
        if(currentLevel > MaxLevel)
        {
            Debug.Log("JingXiManager NextLevel: Over.");
            Controller.ChangeGameState("Guan/Over");
            // The level timer is stopped here when all levels are cleared, and in DoError otherwise.
            TimerManager.CheckStop();
        }
        else
        {
            // Level 7 gives Guan/Guan07.
            string stateName = string.Format("Guan/Guan{0:D2}", currentLevel);
            Debug.Log(string.Format("JingXiManager NextLevel: {0}", stateName));
            Controller.ChangeGameState(stateName);
            TimerManager.CountTime(currentLevel, ref countTimes);
        }
    }

    public void CheckRight(bool right)
    {
        Debug.Log("JingXiManager CheckRight:" + right);
        if (right)
        {
            DoRight();
        }
        else
        {
            DoError();
        }
    }

    public void DoRight()
    {
        if (RightClip != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.Play(RightClip);
        }

        // The point is counted before moving on, so the score equals the number of levels cleared.
        CurrentScore++;
        NextLevel();
    }

    public void DoError()
    {
        if (ErrorClip != null && SoundManager.Instance != null)
        {
            SoundManager.Instance.Play(ErrorClip);
        }

        TimerManager.CheckStop();
        Debug.Log("JianXiManager DoError Over.");
        Controller.ChangeGameState("Guan/Over");
    }

    void OnTimeEndCallback()
    {      
        // A timeout is handled exactly like a wrong answer.
        DoError();
    }

    /// <summary>
    /// The score is sent as text, so five right answers report "5".
    /// </summary>
    public void SaveData()
    {
        Debug.Log("JingXiManager SaveData.");
        //保存测试结果
        ReportJingXiResult.Instance.SaveData(CurrentScore.ToString());
    }
}
