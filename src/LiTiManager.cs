/*
 * Drives the level sequence by switching the GameState to "Game/PageNN" pages, and records scores
 * for display and for the report. Start registers the groups set in the inspector by GroupName and
 * the scores by ScoreType, then moves to the first page. Each NextLevel call either advances one
 * page in order or, when the current group has CanNextLevel, lets that group judge its answers and
 * call back NextLevel(int) with the page to jump to. Pages past MaxLevel end in "Game/Over".
 * SaveData copies the "Near" and "Far" score texts to ReportLiTiResult.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LiTiManager : UnitySingleton<LiTiManager>, IReportSaveData
{
    public GameState Controller;

    private int currentLevel;
    public int MaxLevel = 2;
    public LiTiControllerGroup[] ControllerGroups;
    public LiTiScore[] LiTiScores;

    private LiTiControllerGroup currentControllerGroup;
    private Dictionary<string, LiTiControllerGroup> dicControllerGroups = new Dictionary<string, LiTiControllerGroup>();
    private Dictionary<string, LiTiScore> dicLiTiScores = new Dictionary<string, LiTiScore>();

    void Start()
    {
        foreach (LiTiControllerGroup group in ControllerGroups)
        {
            RegisterControllerGroup(group);
        }

        foreach (LiTiScore score in LiTiScores)
        {
            RegisterScore(score);
        }

        // currentControllerGroup is still null here, so this takes the in-order path from level 0
        // to "Game/Page01".
        NextLevel();
    }

    // 下一关：可能跳关
    public void NextLevel()
    {
        if (Controller == null)
        {
            return;
        }

        // A group without CanNextLevel, or the case where no group is current yet, advances by
        // one. Otherwise the group picks the target and calls NextLevel(int) after its delay.
        if (currentControllerGroup == null || !currentControllerGroup.CanNextLevel)
        {
            NextLevelByOrder();
        }
        else
        {
            currentControllerGroup.NextLevel();
        }
    }

    // 下一关
    public void NextLevel(int level)
    {
        // Any level above MaxLevel ends the game; with MaxLevel 2, level 3 goes to "Game/Over".
        if (level > MaxLevel)
        {
            Debug.Log("LiTiManager NextLevel: Over.");
            Controller.ChangeGameState("Game/Over");
            return;
        }

        currentLevel = level;

        // D2 pads the level to two digits, so level 3 looks up "Page03" and switches to
        // "Game/Page03".
        string groupName = string.Format("Page{0:D2}", currentLevel);
        // When no group is registered under that name, the previous group stays current.
        if (dicControllerGroups.ContainsKey(groupName))
        {
            currentControllerGroup = dicControllerGroups[groupName];
        }

        string gameStateName = string.Format("Game/{0}", groupName);
        Debug.Log(string.Format("LiTiManager NextLevel: {0}", gameStateName));
        Controller.ChangeGameState(gameStateName);
    }
    // 按关卡顺序NextLevel
    public void NextLevelByOrder()
    {
        // The increment comes before the bound check, so once the game is over currentLevel stays
        // one above MaxLevel.
        ++currentLevel;

        if (currentLevel > MaxLevel)
        {
            Debug.Log("LiTiManager NextLevel: Over.");
            Controller.ChangeGameState("Game/Over");
            return;
        }

        string groupName = string.Format("Page{0:D2}", currentLevel);
        if (dicControllerGroups.ContainsKey(groupName))
        {
            currentControllerGroup = dicControllerGroups[groupName];
        }

        string gameStateName = string.Format("Game/{0}", groupName);
        Debug.Log(string.Format("LiTiManager NextLevel: {0}", gameStateName));
        Controller.ChangeGameState(gameStateName);
    }

    public void RegisterControllerGroup(LiTiControllerGroup group)
    {
        // Null groups and groups without a name are skipped.
        if (group == null || string.IsNullOrEmpty(group.GroupName))
        {
            return;
        }

        // A later group with the same name replaces the earlier one.
        if (dicControllerGroups.ContainsKey(group.GroupName))
        {
            dicControllerGroups.Remove(group.GroupName);
        }
        dicControllerGroups.Add(group.GroupName, group);
    }

    public void RegisterScore(LiTiScore score)
    {
        // Null scores and scores without a type are skipped.
        if (score == null || string.IsNullOrEmpty(score.ScoreType))
        {
            return;
        }

        // A later score with the same type replaces the earlier one.
        if (dicLiTiScores.ContainsKey(score.ScoreType))
        {
            dicLiTiScores.Remove(score.ScoreType);
        }
        dicLiTiScores.Add(score.ScoreType, score);
    }

    public void SetScore(string scoreType, string score, bool show)
    {
        // An unknown score type is ignored completely, including the state change.
        if (!dicLiTiScores.ContainsKey(scoreType))
        {
            return;
        }

        dicLiTiScores[scoreType].SetScoreText(score);

        // The text is updated even when show is false; show also switches to the "Score/<type>"
        // page.
        if (show)
        {
            string gameStateName = string.Format("Score/{0}", scoreType);
            Debug.Log(string.Format("LiTiManager SetScore: {0}", gameStateName));
            Controller.ChangeGameState(gameStateName);
        }
    }

    public void SaveData()
    {
        Debug.Log("LiTiManager SaveData.");
        // 保存数据
        string nearScore = dicLiTiScores.ContainsKey("Near") ? dicLiTiScores["Near"].ScoreText.text : "0";
        string farScore = dicLiTiScores.ContainsKey("Far") ? dicLiTiScores["Far"].ScoreText.text : "0";
        UnitySingleton<ReportLiTiResult>.Instance.SaveData(nearScore, farScore);
    }
}
